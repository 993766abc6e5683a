/*
 * Hands out a limited batch of quests to army buttons, gated by tutorial state and a three-hour
 * window tracked in PlayerPrefs. Init runs once: it checks the time since the stored timestamp and
 * either starts a fresh window or works out how many quests remain. It then gives each quest one
 * random button plus its extra buttons, and finally picks a button and warriors for the travel
 * quest. Dialogue clicks, experience gains and camera swipes are routed to curQuest and
 * travelQuest. On disable it saves the done count and the window start, and it schedules a
 * notification for when the window ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using Assets.SimpleAndroidNotifications;
using UnityEngine.Serialization;

public class QuestManager : MonoBehaviour {

	public SwypeCamera cameraWithSwype;

	[HeaderAttribute("Parameter")]
	public float PriceForOneMinute;
	public float TimeForWatchingAdInMinutes;

	/// <summary>
	/// Size of each batch of quests; Init resets numberOfQuestsAvailable to this when a new window
	/// starts.
	/// </summary>
	private const int numberOfQuestsAvailableForTime = 3;
	/// <summary>
	/// Window length in hours; CheckTime compares it in seconds, so 3 * 3600 = 10800.
	/// </summary>
	private const int timeInHoursQuestAvailable = 3;

	private const string PP_TIMESINCELASTENTER = "questManagerPP";
	private const string PP_QUESTSAVAILABLE = "nQuestsAvailable";

	public int numberOfQuestsAvailable;
	public int numberOfQuestsDone;
	/// <summary>
	/// Set only by SetNewQuestsAvailable; Init and OnDisable read it.
	/// </summary>
	private bool newQuestsAvailable;

	[HeaderAttribute("Items")]
	public ArmyManager armyManager;
	public ArmyTutorial armyTutorial;
	public List<QuestItem> quests;
	public QuestItem curQuest;
	public TravelQuestItem travelQuest;
	public Experience experienceManager;
	public enum QuestType{
		find,
		wakeUp,
		travel,
		fire,
		findEj,
		collect
	}

	[HeaderAttribute("SliderHelper")]
	public Image icon;
	public Slider slider;
	public Text sliderValue;
	public GameObject greenNotif;
	public GameObject SliderHelper;

	[HeaderAttribute("Dialogue")]
	public Transform dialogueWindowLookDown;
	[HeaderAttribute("Dialogue")]
	public Transform dialogueWindowLookUp;
	public float dialogueWindowMaxYForLookUp;
	public Text dialogueTitleDown;
	public Text dialogueDescrDown;
	public Text dialogueTitleUp;
	public Text dialogueDescrUp;

	private bool _inited = false;
	private static QuestManager _instance;
	public static QuestManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<QuestManager> ();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Seconds elapsed since the stored window start, or 0 when a new window begins; OnDisable
	/// back-dates the saved timestamp by this amount.
	/// </summary>
	public float time;

	void Start(){
	}

	public void Init()
	{
		if (_inited){
			return;
		}

		armyTutorial.Init ();
		// Returns before _inited is set, so a later Init call tries again.
		if (!armyTutorial.questsAvailable) return;
		// Shuffles quest order with random keys except during the second tutorial, which keeps the
		// serialized order.
		if (!armyTutorial.secondTutorial)
			quests = quests.OrderBy(x => UnityEngine.Random.value).ToList();
		else if (!armyTutorial.secondTutorialQuestPhase) {
			// Also returns before _inited, so Init reruns its checks after the coroutine advances
			// the tutorial.
			StartCoroutine (armyTutorial.SecondTutorial ());
			return;
		}
		_inited = true;
		CheckTime ();

		if (newQuestsAvailable) {
			numberOfQuestsAvailable = numberOfQuestsAvailableForTime;
			PlayerPrefs.SetInt (PP_QUESTSAVAILABLE, 0);
		} else {
			// The stored count holds quests already done in this window: two done leave one.
			numberOfQuestsAvailable = numberOfQuestsAvailableForTime - PlayerPrefs.GetInt (PP_QUESTSAVAILABLE);
			if (numberOfQuestsAvailable < 0)
			{
				numberOfQuestsAvailable = 0;
			}
		}

		foreach (QuestItem q in quests) {
			if (numberOfQuestsAvailable <= 0) {
				break;
			}
			q.GetQuest ();
			// Skips a quest whose extra-button need reaches the pool size minus one: with 5
			// buttons, a quest needing 4 is skipped and does not use up a slot in the batch.
			if (q.numberOfButtonsNeeded >= armyManager.buttons.Count-1)
			{
				continue;
			}
			q.Init ();
			if (q.available) {
				if (armyManager.buttons.Count > 0) {
					ButtonInArmy button = armyManager.buttons [UnityEngine.Random.Range (0, armyManager.buttons.Count)];
					armyManager.buttons.Remove (button);
					button.InitQuest (q);
				} else {
					// With no button left, the quest is marked not started and Init exits
					// completely, so the travel quest is not set up.
					q._notYetStarted = true;
					return;
				}
			}
			// Extra buttons are taken even when the quest is not available, and the loop stops
			// early if the pool runs dry.
			for (int i = 0; i < q.numberOfButtonsNeeded; i++) {
				if (armyManager.buttons.Count <= 0) break;
				ButtonInArmy button = armyManager.buttons [UnityEngine.Random.Range (0, armyManager.buttons.Count)];
				armyManager.buttons.Remove (button);
				q.buttons.Add (button);
			}
			// In the second tutorial the first quest handed out becomes curQuest, which the
			// dialogue and helper methods act on.
			if (armyTutorial.secondTutorial && curQuest == null) {
				curQuest = q;
			}
			numberOfQuestsAvailable--;
		}


		if (armyManager.buttons.Count <= 0)
		{
			return;
		}

		ButtonInArmy buttonTravel = armyManager.buttons [UnityEngine.Random.Range (0, armyManager.buttons.Count)];
		armyManager.buttons.Remove (buttonTravel);
		travelQuest.ButtonInArmy = buttonTravel.transform;
		travelQuest.Init ();
		int numberOfButtons = travelQuest.q.NumberOfWarriorsToLeave;
		// A travel quest that has already started takes no more warriors from the pool.
		if (travelQuest._started) {
			numberOfButtons = 0;
		}
		for (int i = 0; i < numberOfButtons; i++) {
			if (armyManager.buttons.Count <= 0) break;
			ButtonInArmy button = armyManager.buttons [UnityEngine.Random.Range (0, armyManager.buttons.Count)];
			armyManager.buttons.Remove (button);
			travelQuest.buttonsToTravel.Add (button);
		}
		if (travelQuest.available) {
		    buttonTravel.InitQuest(travelQuest);
		}
	}

	public event OnQuestChoose OnQuestChoose;

	public void OnDialogueClick(){
		if (curQuest != null) {
			curQuest.OnClickButton ();
		}
	}
		
	public void HideOtherQuests(){
		OnQuestChoose ();
	}

	public event OnQuestChoose OnQuestDone;
	public void ShowOtherQuests(){
		OnQuestDone ();
	}

	public void SetDialogueAsDone(){
		dialogueTitleDown.text = ScriptLocalization.Get ("Nice job!");
		dialogueDescrDown.text = ScriptLocalization.Get ("Thanks!");
		dialogueTitleUp.text = ScriptLocalization.Get ("Nice job!");
		dialogueDescrUp.text = ScriptLocalization.Get ("Thanks!");
	}

	public void AddExperience(int exp){
		experienceManager.particleSlider.Play ();
		experienceManager.AddExp (exp);
		ShowOtherQuests ();
	}

	/// <summary>
	/// Scales the sprite to a height of 180 while keeping its aspect ratio; a native size of 90x45
	/// gives coef 2 and a size of 360x180.
	/// </summary>
	public void SetIcon(Sprite s){
		icon.sprite = s;
		icon.SetNativeSize ();
		RectTransform rect = icon.GetComponent<RectTransform> ();
		float coef = rect.rect.width / rect.rect.height;
		rect.sizeDelta = new Vector2 (180 * coef, 180);
	}

	public void SetSliderValue(int value){
		slider.value = value;
		// Shows progress as value over maximum, for example 3/10.
		sliderValue.text = value + "/" + slider.maxValue;
	}

	public void SwypeToButtonWithDoneDialogue(){
		if (curQuest == null)
			return;
		curQuest.ShowDialogueByClickOnHelper ();
		cameraWithSwype.SwypeToX (curQuest.ButtonInArmy.position.x);
	    if (armyTutorial.secondTutorial)
	    {
	        armyTutorial.DisableHandForHelper();
	    }
    }

    public void SwypeToButtonWithDoneDialogueTravel()
	{
		if (travelQuest == null)
			return;
		cameraWithSwype.SwypeToX(travelQuest.ButtonInArmy.position.x);
	}

	private void SetNewQuestsAvailable()
	{
		newQuestsAvailable = true;
		time = 0;
	}

	/// <summary>
	/// A missing timestamp, or more than 10800 seconds since it, starts a new window.
	/// </summary>
	private void CheckTime(){
		if (!PlayerPrefs.HasKey (PP_TIMESINCELASTENTER)) {
			SetNewQuestsAvailable ();
			return;
		}
		time = ParseTime (PP_TIMESINCELASTENTER);
		if (time > 60 * 60 * timeInHoursQuestAvailable)
		{
			SetNewQuestsAvailable ();
		}
	}

    /// <summary>
    /// Reads a string holding DateTime.ToBinary ticks and returns the seconds from then until now,
    /// or 0 when the key is absent.
    /// </summary>
    public static float ParseTime(string s)
    {
        if (PlayerPrefs.HasKey(s))
        {
			DateTime now = DateTime.Now;
			long tickTime = Convert.ToInt64 (PlayerPrefs.GetString (s));
			DateTime lastTicks = DateTime.FromBinary (tickTime);
			return (float)((now - lastTicks).TotalSeconds);
		}
		return 0;
	}

	void OnDisable() {
		// Once the second-tutorial key exists, adds this session's done count to the stored one;
		// with 1 stored and 1 done, 2 is saved and the next Init leaves 3 - 2 = 1.
		if (newQuestsAvailable || numberOfQuestsDone > 0) {
			if (PlayerPrefs.HasKey ("ppSecondTutorial")) {
				int addition = PlayerPrefs.GetInt (PP_QUESTSAVAILABLE);
				numberOfQuestsDone += addition;
				PlayerPrefs.SetInt (PP_QUESTSAVAILABLE, numberOfQuestsDone);
			}
		}

		if (PlayerPrefs.HasKey ("pppushNotif") && PlayerPrefs.HasKey ("ppSecondTutorial")) {
			// Saves the window start as now minus elapsed time, so the next CheckTime measures
			// from the start of the window and not from this exit.
			PlayerPrefs.SetString (PP_TIMESINCELASTENTER, DateTime.Now.AddSeconds(-time).ToBinary().ToString());

			// Seconds left in the window, for example 10800 - 3600 = 7200. A notification is
			// scheduled only if at least 600 remain, and id 4 is cancelled first so only one stays
			// pending.
			float delay = 60 * 60 * timeInHoursQuestAvailable - this.time;
			if (delay >= 600) {
				NotificationManager.Cancel (4);
				NotificationManager.SendCustom (new NotificationParams {
					Id = 4,
					Delay = System.TimeSpan.FromSeconds (delay),
					LargeIcon = string.Empty,
					Title = "New quests are available! 🎉",
					Message = "Citizens need your help! 🌟",
					SmallIcon = NotificationIcon.Star,
					SmallIconColor = Color.white
				});
			}
		}
	}

	void OnApplicationFocus(bool hasFocus) {
		// Reschedules the same notification when focus is lost, without saving the timestamp or
		// the count.
		if (PlayerPrefs.HasKey ("pppushNotif") && !hasFocus) {
			float delay = 60 * 60 * timeInHoursQuestAvailable - this.time;
			if (delay >= 600) {
				NotificationManager.Cancel (4);
				NotificationManager.SendCustom (new NotificationParams {
					Id = 4,
					Delay = System.TimeSpan.FromSeconds (delay),
					LargeIcon = string.Empty,
					Title = "New quests are available! 🎉",
					Message = "Citizens need your help! 🌟",
					SmallIcon = NotificationIcon.Star,
					SmallIconColor = Color.white
				});
			}
		}
	}

}
