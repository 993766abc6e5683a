/*
 * Checks the game's rules at their edges through the same GameTest harness: how many quests a
 * window holds, quests that need too many hosts, repeated army openings, travel timer format and
 * resume, the shop when money runs short, and when boosts unlock. Several tests write PlayerPrefs
 * before Army or a restart so the game starts from a prepared save.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>
    /// Each row gives quests already done in the window, hours since the window began and quests
    /// expected; for example, three done one hour ago leaves none, while a window begun four hours
    /// ago is over and hands out three again.
    /// </summary>
    [Theory]
    [InlineData(0, 1, 3)]
    [InlineData(1, 1, 2)]
    [InlineData(2, 1, 1)]
    [InlineData(3, 1, 0)]
    [InlineData(3, 4, 3)]
    public void QuestsAreHandedOutThreeAWindow(int done, int hoursAgo, int offered)
    {
        PlayerPrefs.SetInt("nQuestsAvailable", done);
        // The window start is stored as the string of DateTime.ToBinary.
        PlayerPrefs.SetString("questManagerPP", DateTime.Now.AddHours(-hoursAgo).ToBinary().ToString());
        Army(20);
        // One extra mark belongs to the travel host.
        Assert.Equal(offered + 1, Marks());
    }

    [Fact]
    public void AQuestNeedingTooManyWarriorsIsSkipped()
    {
        // Starting the level first lets the test change every cats variant before the army opens.
        Play("notify start_new_level 14");
        foreach (var q in Find<QuestItem>("questCats").qs) q.numberOfButtons = 5;
        Army(14);
        // With five hosts needed the cats quest takes no buttons, leaving rabbits and travel as
        // the two marks.
        Assert.Equal(2, Marks());
        Assert.Empty(Find<QuestItem>("questCats").buttons);
    }

    [Fact]
    public void OpeningTheArmyAgainHandsOutNothingMore()
    {
        Army(14);
        int free = QuestManager.Instance.armyManager.buttons.Count;
        Play("call UIController GoToArmy");
        // A second opening of the army takes no more free buttons.
        Assert.Equal(free, QuestManager.Instance.armyManager.buttons.Count);
    }

    [Fact]
    public void TravelTimeShowsMinutesAndSecondsUnderAnHour()
    {
        Army(14);
        StartTrip();
        // Three ads cut an hour, so 1:29:59 becomes 29:59, which is shown as minutes:seconds, and
        // the price drops to 6.
        Play("call Travel ShowAdClicked", "call Travel ShowAdClicked", "call Travel ShowAdClicked", "click SliderHelperTravel", "wait 0.1");
        Assert.Equal("29:59", Find<Text>("sliderValueTravel").text);
        Assert.Equal("6", Find<Text>("priceForQuest").text);
    }

    [Fact]
    public void TooLittleMoneyOpensTheShopWhichSellsNothingUnpaid()
    {
        Army(14);
        StartTrip();
        // With no ads and no money, trying to pay opens the shop and hides its ad button.
        Play("ads none", "click SliderHelperTravel", "wait 0.1", "call Travel SpeedByMoney");
        Assert.True(Find<Animator>("Shop").GetBool("Open"));
        Assert.False(Go("AdButton").activeSelf);
        Play("call Travel MoneyBuyClicked 1", "call Travel OfferBigBuy", "call Travel ShowAdClicked");
        // While the store answers unpaid, buying, offering and ads add no money and leave the
        // timer where it was.
        Assert.Equal(0, Constants.Instance.money);
        Assert.Equal("01:29", Find<Text>("sliderValueTravel").text);
        Store.AnswerPaidForTest(true);
        Play("call Travel MoneyBuyClicked 1");
        // Once purchases are paid, pack 1 brings the money shown to 500.
        Assert.Equal("500", Find<Text>("moneyInfoText").text);
    }

    [Fact]
    public void AStartedTripResumesWithTheTimeAwayCounted()
    {
        Army(14);
        StartTrip();
        Engine.Quit();
        // The saved start time is moved an hour back between quit and relaunch, so an hour of
        // progress is counted.
        PlayerPrefs.SetString("ppTravelTime", DateTime.Now.AddHours(-1).ToBinary().ToString());
        Engine.Reset();
        Program.Start();
        Play("call UIController GoToArmy", "wait 0.1");
        // The slider holds elapsed seconds, 3600 plus the short waits.
        Assert.InRange(Find<Slider>("sliderTravel").value, 3600, 3610);
        Assert.Equal("29:59", Find<Text>("sliderValueTravel").text);
    }

    /// <summary>
    /// Each row gives a level, the ground hits before losing, and whether the retry unlocks rewind.
    /// </summary>
    [Theory]
    [InlineData(14, 2, true)]
    [InlineData(15, 1, false)]
    [InlineData(16, 2, false)]
    [InlineData(17, 3, true)]
    [InlineData(18, 2, true)]
    [InlineData(19, 2, false)]
    [InlineData(22, 5, false)]
    [InlineData(26, 2, true)]
    [InlineData(30, 3, true)]
    public void RewindUnlocksOnARetryAfterEnoughGroundHits(int level, int hits, bool unlocked)
    {
        Play("notify start_new_level " + level, "notify start");
        for (int i = 0; i < hits; i++) Play("notify ground circle1");
        Play("notify lost", "notify start");
        Assert.Equal(unlocked, PlayerPrefs.HasKey("rewindUnlocked"));
    }

    [Fact]
    public void LevelThirtyUnlocksRewindMidAttemptAtFiveHits()
    {
        Play("notify start_new_level 30", "notify start");
        for (int i = 0; i < 5; i++) Play("notify ground circle1");
        // On level 30, the fifth hit brings the prompt and unlocks rewind before the attempt is
        // lost.
        Assert.True(Go("bubbleBoost").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("rewindUnlocked"));
    }

    [Fact]
    public void SlowPromptWaitsForItsBubbleThenForTheBoost()
    {
        Play("notify start_new_level 10", "notify ground circle1");
        // A hit on an ordinary circle does not unlock slow on level 10; only the bubble hit and a
        // slow start bring the prompt.
        Assert.False(PlayerPrefs.HasKey("slowUnlocked"));
        Play("notify ground Bubble", "notify slowStart", "wait 0.5");
        Assert.Equal("This bubble is fast.", Find<Text>("bubbleTextBoost").text);
        Assert.Equal(0f, Time.timeScale);
        Play("call Tutorial BoostBubbleClicked", "wait 0.1");
        Assert.False(Go("bubbleBoost").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Closing the prompt grants one slow charge and unpauses, and the next level raises the
        // charges to 3.
        Assert.Equal(1, Constants.Instance.slowBoost);
        Play("notify start_new_level 11");
        Assert.Equal(3, Constants.Instance.slowBoost);
    }

    [Fact]
    public void EraserPromptGivesItsChargeAndLeavesTheGamePaused()
    {
        Play("notify start_new_level 20", "notify ground circle1");
        Assert.False(Go("bubbleBoost").activeSelf);
        // Setting the level's circle count to 1 makes the next hit bring the eraser prompt, which
        // the first hit did not.
        Play("set Level _numberOfCirclesInLevel 1", "notify ground circle1", "call Tutorial BoostBubbleClicked", "wait 0.1");
        Assert.Equal(1, Constants.Instance.eraserBoost);
        Assert.True(Go("handE").activeSelf);
        Play("notify EraserBoostButtonClicked", "wait 0.1");
        Assert.False(Go("handE").activeSelf);
        // Using the eraser hides its hand but leaves the game paused.
        Assert.Equal(0f, Time.timeScale);
        Play("notify start_new_level 21");
        // The next level keeps one eraser charge and saves eraserReward.
        Assert.Equal(1, Constants.Instance.eraserBoost);
        Assert.Equal(1, PlayerPrefs.GetInt("eraserReward"));
    }
}
