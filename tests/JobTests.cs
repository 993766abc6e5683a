/*
 * Drives the game scene through text commands and checks what the player would see for quests,
 * trips, tutorial hints, boosts and animals. GameTest's constructor wipes engine state,
 * PlayerPrefs, pending notifications and the store answer, seeds Unity's random with 7 and starts
 * the program, so each test begins from the same empty save. Play passes each command line to
 * Program.Run in order, and Go and Find look objects up by name among Engine.Objects. Army,
 * PlayQuest and StartTrip bundle command sequences that many tests repeat. Tests run one at a time
 * because they all share this static engine state.
 */
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene through its commands, from empty player data and a seeded random.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        // The engine is reset before Program.Start so the new scene does not inherit objects or
        // timers from the previous test.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // A fixed seed keeps random choices, such as which host button a quest takes, the same on
        // every run.
        UnityEngine.Random.InitState(7);
        NotificationManager.Pending.Clear();
        // The store starts out answering that purchases are unpaid; only the shop test switches
        // this to paid.
        Store.AnswerPaidForTest(false);
        // Rewarded ads start as ready so ad speed-ups work; a test can turn them off with the "ads
        // none" command.
        IronSource.Agent.rewardedVideoReady = true;
        Program.Start();
    }

    protected static void Play(params string[] lines)
    {
        foreach (var line in lines) Program.Run(line);
    }

    /// <summary>
    /// First throws when no object has the name and returns the earliest match when several share
    /// it.
    /// </summary>
    protected static GameObject Go(string name) { return Engine.Objects.First(o => o.name == name); }

    protected static T Find<T>(string name) { return Go(name).GetComponent<T>(); }

    /// <summary>
    /// Quit runs before Reset, so anything saved or scheduled on quit is kept; PlayerPrefs are not
    /// cleared, which lets a test check what survives a relaunch.
    /// </summary>
    protected static void Restart()
    {
        Engine.Quit();
        Engine.Reset();
        Program.Start();
    }

    /// <summary>Opens the army at a level, with the second tutorial already played.</summary>
    protected static void Army(int level)
    {
        // Marking the second tutorial as played skips its intro, which otherwise holds the hand on
        // screen and hands out no quests for two seconds.
        PlayerPrefs.SetInt("ppSecondTutorial", 1);
        Play("notify start_new_level " + level, "call UIController GoToArmy");
    }

    /// <summary>
    /// Counts citizen1 to citizen6 whose quest mark is showing; a host that is hidden in the
    /// hierarchy counts as zero even if its mark is set.
    /// </summary>
    protected static int Marks()
    {
        return Enumerable.Range(1, 6).Count(i => Go("citizen" + i).activeInHierarchy && Find<ButtonInArmy>("citizen" + i).questMark.activeSelf);
    }

    /// <summary>Host click, dialogue click, then a click on each object the quest asks for.</summary>
    protected static QuestItem PlayQuest(string slot)
    {
        var q = Find<QuestItem>(slot);
        // Both dialogue buttons are clicked because the dialogue opens above or below the host
        // depending on where the host stands.
        Play("click " + q.ButtonInArmy.name, "click dialogueDown", "click dialogueUp");
        // Only the first Quantity objects are clicked, which is exactly enough to finish the
        // quest.
        foreach (var o in q.ObjectFindObjects.Take(q.q.Quantity)) Play("click " + o.name);
        return q;
    }

    protected static void StartTrip()
    {
        // The short wait lets the started trip update its timer and slider before the test reads
        // them.
        Play("click " + Find<TravelQuestItem>("Travel").ButtonInArmy.name, "click travelDialogueDown", "click travelDialogueUp", "wait 0.1");
    }
}

public class JobTests : GameTest
{
    [Fact]
    public void ArmyStatsLabelsShowTheCountOfTheirType()
    {
        Play("call ArmyStats Set Warrior 5");
        // Labels use the "x N" format, and a type that was never set shows zero.
        Assert.Equal("x 5", Find<Text>("warriorsLabel").text);
        Assert.Equal("x 0", Find<Text>("archersLabel").text);
    }

    [Fact]
    public void ComicShowsAFrameEveryTwoAndAHalfSecondsUntilTheArmyOpens()
    {
        Play("call Tutorial ShowComix", "wait 0.1");
        var frames = Find<ComixHandler>("Comix").frames;
        // After 0.1 seconds only the first of the three frames shows.
        Assert.Equal(new[] { true, false, false }, frames.Select(f => f.activeSelf));
        Play("wait 2.5");
        Assert.True(frames[1].activeSelf);
        // Leaving for the army stops the sequence, so five more seconds never reveal the third
        // frame.
        Play("call Comix GoToArmy", "wait 5");
        Assert.True(Go("Army").activeSelf);
        Assert.False(Go("Comix").activeSelf);
        Assert.False(frames[2].activeSelf);
    }

    [Fact]
    public void OpeningTheArmyHandsQuestsToFreeButtons()
    {
        Army(14);
        var m = QuestManager.Instance;
        // Cats and rabbits from level 14, owls only from 20; the travel quest takes the fourth host.
        Assert.Equal(3, Marks());
        var cats = Find<QuestItem>("questCats");
        // The cats quest takes as many host buttons as it needs, and the host it uses is taken out
        // of the army's free buttons.
        Assert.Equal(cats.numberOfButtonsNeeded, cats.buttons.Count);
        Assert.Single(m.travelQuest.buttonsToTravel);
        Assert.DoesNotContain(cats.ButtonInArmy.GetComponent<ButtonInArmy>(), m.armyManager.buttons);
    }

    [Fact]
    public void SecondTutorialPlaysItsIntroThenHandsOutQuests()
    {
        Play("notify start_new_level 14", "call UIController GoToArmy");
        Assert.True(Go("hand").activeSelf);
        // Without the second-tutorial flag the intro hand shows first and no marks appear until
        // two seconds have passed.
        Assert.Equal(0, Marks());
        Play("wait 2");
        Assert.True(PlayerPrefs.HasKey("ppSecondTutorial"));
        Assert.Equal(Find<QuestItem>("questCats"), QuestManager.Instance.curQuest);
        Assert.Equal(3, Marks());
        PlayQuest("questCats");
        Play("click SliderHelper");
        Assert.False(Go("hand").activeSelf);
    }

    [Fact]
    public void AQuestIsPlayedToItsExperience()
    {
        Army(14);
        var q = Find<QuestItem>("questCats");
        Play("click " + q.ButtonInArmy.name);
        // The title lands in titleDown when the host stands above y 350 and in titleUp otherwise.
        Assert.Equal(q.q.Title, (q.ButtonInArmy.position.y > 350 ? Find<Text>("titleDown") : Find<Text>("titleUp")).text);
        PlayQuest("questCats");
        Assert.True(Go("SliderHelper").activeSelf);
        // A finished quest fills its slider to Quantity out of Quantity and turns the notice
        // green.
        Assert.Equal(q.q.Quantity + "/" + q.q.Quantity, Find<Text>("sliderValue").text);
        Assert.True(Go("greenNotif").activeSelf);
        Assert.Equal("Nice job!", Find<Text>("titleDown").text);
        Play("click SliderHelper");
        // Clicking the finished slider brings the camera to the host's x position.
        Assert.Equal(q.ButtonInArmy.position.x, Go("Camera").transform.position.x);
        Play("click dialogueDown", "click dialogueUp");
        Assert.False(Go("SliderHelper").activeSelf);
        Assert.Equal(q.q.Experience, Find<Slider>("experienceSlider").value);
        Assert.Equal(1, QuestManager.Instance.numberOfQuestsDone);
        // Three marks at level 14, minus the finished cats quest, leaves two.
        Assert.Equal(2, Marks());
    }

    [Fact]
    public void TheQuestWindowAndItsReminderOutlastARestart()
    {
        Army(20);
        // Level 20 adds owls, so three quests plus the travel host give four marks.
        Assert.Equal(4, Marks());
        PlayQuest("questCats");
        Play("click SliderHelper", "click dialogueDown", "click dialogueUp", "focus off");
        // Losing focus schedules notification 4 to announce the next quest window.
        Assert.Equal("New quests are available! 🎉", NotificationManager.Pending[4].Title);
        Restart();
        Assert.Equal(1, PlayerPrefs.GetInt("nQuestsAvailable"));
        // The reminder is rescheduled on relaunch for what is left of a three-hour window, just
        // under three hours here.
        Assert.InRange(NotificationManager.Pending[4].Delay.TotalHours, 2.9, 3);
        Play("call UIController GoToArmy");
        // One quest of the window is used, so two quests plus the travel host show.
        Assert.Equal(3, Marks());
    }

    [Fact]
    public void ATripIsTakenCollectedAndFollowedByTheNextOne()
    {
        Army(14);
        var travel = Find<TravelQuestItem>("Travel");
        StartTrip();
        Assert.All(travel.buttonsToTravel, b => Assert.False(b.gameObject.activeSelf));
        // Above an hour the timer reads hours:minutes, so a trip of an hour and a half reads 01:29
        // after 0.1 seconds.
        Assert.Equal("01:29", Find<Text>("sliderValueTravel").text);
        Play("set Constants money 100", "call Travel SpeedByMoney", "wait 0.1");
        Assert.True(Go("greenNotifTravel").activeSelf);
        Play("click travelDialogueDown", "click travelDialogueUp");
        // Collecting the trip adds 50 experience and moves on to the trip titled "Sea", clearing
        // the started flag.
        Assert.Equal(50, Find<Slider>("experienceSlider").value);
        Assert.Equal("Sea", travel.q.Title);
        Assert.Equal(0, PlayerPrefs.GetInt("ppTravelStarted"));
    }

    [Fact]
    public void ATripIsSpedUpByMoneyOrByAnAd()
    {
        Army(14);
        StartTrip();
        Play("click SliderHelperTravel", "wait 0.1");
        Assert.Equal("24", Find<Text>("priceForQuest").text);
        Play("call Travel ShowAdClicked", "wait 0.1");
        // One ad cuts the trip by twenty minutes, from 01:29 to 01:09, and the price falls from 24
        // to 18.
        Assert.Equal("01:09", Find<Text>("sliderValueTravel").text);
        Assert.Equal("18", Find<Text>("priceForQuest").text);
        Play("set Constants money 20", "call Travel SpeedByMoney", "wait 0.1");
        // Paying 18 out of 20 leaves 2, closes the speed-up panel and finishes the trip.
        Assert.Equal(2, Constants.Instance.money);
        Assert.False(Go("SpeedUpPanel").activeSelf);
        Assert.True(Go("greenNotifTravel").activeSelf);
    }

    [Fact]
    public void TheTravelReminderIsScheduledOnFocusLossAndOnQuit()
    {
        Army(14);
        StartTrip();
        Play("focus off");
        var reminder = NotificationManager.Pending[3];
        Assert.Equal("Come into the Buttonland for the reward. 🎈", reminder.Message);
        // Notification 3 is due when the trip ends, about 5400 seconds after it started.
        Assert.InRange(reminder.Delay.TotalSeconds, 5390, 5400);
        // Clearing the pending list first proves that quitting schedules the reminder again on its
        // own.
        NotificationManager.Pending.Clear();
        Engine.Quit();
        Assert.Contains(3, NotificationManager.Pending.Keys);
    }

    [Fact]
    public void ContainersAreDrawnInTheOrderTheyAreRaised()
    {
        var layers = Go("Layers").transform;
        Play("call Layers SetAsLast1");
        // Each raised container moves to child index 1 of Layers.
        Assert.Equal("container1", layers.GetChild(1).name);
        Play("call Layers SetAsLast2");
        Assert.Equal("container2", layers.GetChild(1).name);
        Play("call Layers Disable");
        Assert.False(Go("Layers").activeSelf);
    }

    [Fact]
    public void EarlyLevelsShowHintsAndArrows()
    {
        Play("notify start_new_level 1", "wait 1");
        Assert.True(Go("bubble").activeSelf);
        Assert.Equal("Tap to jump!", Find<Text>("bubbleText").text);
        // On level 1 the level arrows start fully visible, with alpha 1.
        Assert.Equal(1, Find<SpriteRenderer>("arrowLevel1Part2").color.a);
        Play("notify lost", "notify start", "wait 0.5");
        // Losing and starting again swaps in a longer hint, and winning hides the bubble and fades
        // the arrows to alpha 0.
        Assert.Equal("Tap the button to jump!", Find<Text>("bubbleText").text);
        Play("notify win", "wait 0.1");
        Assert.False(Go("bubble").activeSelf);
        Assert.Equal(0, Find<SpriteRenderer>("arrowLevel1Part0").color.a);
        Play("notify start_new_level 4", "wait 0.2");
        Assert.Equal("Collect all the stars!", Find<Text>("bubbleText").text);
    }

    [Fact]
    public void RewindUnlocksThroughItsPromptAndIsRewardedOnTheNextLevel()
    {
        // Two ground hits on level 14, a loss and a retry bring up the rewind prompt.
        Play("notify start_new_level 14", "notify start", "notify ground circle1", "notify ground circle1", "notify lost", "notify start", "wait 0.1");
        // The prompt pauses the game and moves the current circle to "Bubble".
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Too hard?", Find<Text>("bubbleTextBoost").text);
        Assert.Equal("Bubble", Find<ModelZedo>("Level").currentCircle.name);
        // Two clicks on the prompt, each followed by a wait, advance it to the "Tap rewind!" step
        // with its hand.
        Play("call Tutorial BoostBubbleClicked", "wait 0.1", "call Tutorial BoostBubbleClicked", "wait 0.1");
        Assert.Equal("Tap rewind!", Find<Text>("bubbleTextBoost").text);
        Assert.True(Go("handR").activeSelf);
        Play("notify rewindStart", "wait 0.1");
        Assert.False(Go("bubbleBoost").activeSelf);
        // Starting a rewind closes the prompt, unpauses the game and saves rewindUnlocked.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("rewindUnlocked"));
        Play("notify start_new_level 15");
        // The next level grants two rewind charges, shows "x 2" and sets rewindReward.
        Assert.Equal(2, Constants.Instance.rewindBoost);
        Assert.Equal("x 2", Find<Text>("rewardText").text);
        Assert.Equal(1, PlayerPrefs.GetInt("rewindReward"));
    }

    [Fact]
    public void WinningLevelThirteenLeadsToTheArmy()
    {
        // 3.8 seconds after the level 13 win, the army button and its hand show and Next is
        // disabled.
        Play("notify start_new_level 13", "notify win", "wait 3.8");
        Assert.True(Go("FadeBgArmy").activeSelf);
        Assert.True(Go("HandArmy").activeSelf);
        Assert.True(Go("ArmyButton").activeSelf);
        Assert.False(Find<Button>("NextButton").interactable);
    }

    [Fact]
    public void AnAnimalHopsAtItsSpawnPointAndVanishesWhenClicked()
    {
        Play("call UIController GoToArmy");
        var zver = Find<ZverObject>("cat1");
        var home = Go("cat1Home").transform;
        // Init puts the animal in its home container at one of its spawn heights.
        zver.Init(true);
        Assert.Same(home, zver.container);
        float baseY = home.position.y, highest = baseY;
        Assert.Contains(baseY, zver.spawnPoints.Select(p => p.position.y));
        // Over 100 frames the home rises above its starting height while the spawn points stay at
        // 140 and 60.
        for (int i = 0; i < 100; i++)
        {
            Engine.Frame(Engine.FrameTime);
            highest = System.Math.Max(highest, home.position.y);
            Assert.Equal(new[] { 140f, 60f }, zver.spawnPoints.Select(p => p.position.y));
        }
        Assert.True(highest > baseY);
        Play("click cat1", "wait 0.2");
        // A click enlarges the animal, plays its particles and disables its button, and a second
        // later the animal is gone.
        Assert.True(zver.transform.localScale.x > 1);
        Assert.True(zver.particle.isPlaying);
        Assert.False(zver.button.enabled);
        Play("wait 1");
        Assert.False(zver.gameObject.activeSelf);
    }
}
