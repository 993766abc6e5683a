/*
 * Runs the in-level tutorial. It reacts to game notifications ("start_new_level", "start", "lost",
 * "ground", "win" and the boost-start events) by showing hint bubbles and animated arrows on early
 * levels. It also unlocks the rewind, slow and eraser boosts through a paused, click-through
 * explanation. Unlock and reward flags are read from PlayerPrefs on the first "start_new_level"
 * and written back as each boost is unlocked or rewarded. ShowBoostText blocks the UI, pages
 * through localized strings on bubble clicks, then waits for boostClicked, which the boost-start
 * notifications set. CheckFirstTutors polls every 0.1 s while levelPlaying; showArrow tells
 * "start", "lost" and "win" which arrow to replay or hide.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialNorm : thelab.mvc.Controller<ZedoApp>
{
	public string rewIconPath;

	public string slowIconPath;

	public string erasIconPath;

	public Animator boostReward;

	public Image boostIcon;

	public Image BlockPanel;

	public Image BlockEnergy;

	public Image BlockSettings;

	public Image BlockRewind;

	public Image BlockSlow;

	public Image BlockEraser;

	public Sprite RewIcon;

	public Sprite SlowIcon;

	public Sprite EraserIcon;

	public GameObject FadeLockBg;

	public GameObject lockRewind;

	public GameObject lockSlow;

	public GameObject lockEraser;

	public GameObject bubbleR;

	public GameObject bubbleS;

	public GameObject bubbleE;

	public Text textTutorial;

	public string[] tutorJump;

	public string[] tutorJumpOnButton;

	public string[] tutorStars;

	public string[] tutorBoostRewind;

	public string[] tutorBoostFrost;

	public string[] tutorBoostEraser;

	public GameObject arrowLevel1;

	public GameObject arrowLevel2;

	public GameObject arrowLevel3;

	public GameObject arrowLevel11;

	public GameObject arrowLevel12;

	public GameObject arrowLevel13;

	public GameObject arrowLevel14;

	public GameObject arrowLevel15;

	public GameObject arrowLevel19;

	public GameObject arrowLevel25;

	public Image ArrowBoost;

	/// <summary>
	/// Failed attempts on the current level, reset to 0 on each "start_new_level"; CheckFirstTutors
	/// compares it against per-level thresholds.
	/// </summary>
	private int _numberOfLost;

	private int levelN;

	private bool _wasClicked;

	private bool _textShow;

	/// <summary>
	/// In-memory unlock and reward flags mirror the PlayerPrefs keys below. An unlock flag becomes
	/// true only when ShowBoostText finishes, even though its PlayerPrefs key is written when the
	/// explanation starts.
	/// </summary>
	private bool _rewindUnlocked;

	private bool _rewindReward;

	private bool _slowUnlocked;

	private bool _slowReward;

	private bool _eraserUnlocked;

	private bool _eraserReward;

	private const string REWINDUNLOCKED = "rewindUnlocked";

	private const string REWINDREWARD = "rewindReward";

	private const string SLOWUNLOCKED = "slowUnlocked";

	private const string SLOWREWARD = "slowReward";

	private const string ERASERUNLOCKED = "eraserUnlocked";

	private const string ERASERREWARD = "eraserReward";

	private bool _groundOnExactCircle;

	/// <summary>
	/// Ground events counted during one attempt while rewind is locked and the level is at least
	/// 14; "start" reads it and then resets it.
	/// </summary>
	private int _groundCounter;

	private bool boostClicked;

	private bool levelPlaying;

	/// <summary>
	/// Code of the hint text last shown, 0 after a win; it stops the 0.1 s poll from re-showing the
	/// same text.
	/// </summary>
	private int showText;

	/// <summary>
	/// Level number of the arrow currently shown, or 0; it selects which arrow "start" replays and
	/// "lost" hides.
	/// </summary>
	private int showArrow;

	public UIController uiController;

	public ControllerZedo controllerZedo;

	public UnityStandardAssets.ImageEffects.Blur blurForObjects;

	public GameObject fadeBg;

	public GameObject handR;

	public GameObject handS;

	public GameObject handE;

	public GameObject ButtonNext;

	public RectTransform bubble;

	public RectTransform bubbleBoost;

	public Text bubbleText;

	public Text bubbleTextBoost;

	public GameObject bubbleNextButton;

	public GameObject BubbleGotItButton;

	[Header("ArmyTutorial")]
	public GameObject FadeBgArmy;

	[Header("ArmyTutorial")]
	public GameObject HandArmy;

	public Button NextButton;

	public GameObject ArmyButton;

	public GameObject ArmyTutorButton;

	private bool _init;

	public DailyReward rewardController;

	/// <summary>
	/// Level numbers that trigger the slow and eraser explanations; the rewind value is used only
	/// as the lowest level at which grounds are counted.
	/// </summary>
	public const int SLOW_TUTOR_SHOW = 10;

	public const int ERASER_TUTOR_SHOW = 20;

	public const int REWIND_TUTOR_SHOW = 14;

	public GridLayoutGroup recruitsContainer;

	private bool _wasClickedBoost;

	/// <summary>
	/// A reward flag is read only when its unlock flag is 1, so a stored reward without its unlock
	/// stays false. With all three rewards taken, the component disables itself.
	/// </summary>
	private void Init()
	{
		if (PlayerPrefs.GetInt("rewindUnlocked") == 1)
		{
			_rewindUnlocked = true;
			if (PlayerPrefs.GetInt("rewindReward") == 1)
			{
				_rewindReward = true;
			}
		}
		if (PlayerPrefs.GetInt("slowUnlocked") == 1)
		{
			_slowUnlocked = true;
			if (PlayerPrefs.GetInt("slowReward") == 1)
			{
				_slowReward = true;
			}
		}
		if (PlayerPrefs.GetInt("eraserUnlocked") == 1)
		{
			_eraserUnlocked = true;
			if (PlayerPrefs.GetInt("eraserReward") == 1)
			{
				_eraserReward = true;
			}
		}
		if (_rewindReward && _slowReward && _eraserReward)
		{
			enabled = false;
		}
	}

	/// <summary>
	/// Dispatches on the event name through nested negated comparisons; names not matched here do
	/// nothing.
	/// </summary>
	public override void OnNotification(string p_event, Object p_target, params object[] p_data)
	{
		if (p_event != null)
		{
			if (!(p_event == "start_new_level"))
			{
				if (!(p_event == "start"))
				{
					if (!(p_event == "lost"))
					{
						if (p_event == "ground")
						{
							// Rewind explanation on ground events. For example, on level 30
							// grounds one to four only count, and the fifth starts it.
							if (!_rewindUnlocked && levelN >= REWIND_TUTOR_SHOW)
							{
								_groundCounter++;
								if (levelN == 30 && _groundCounter >= 5)
								{
									// Renaming the current circle lets SetBubbleBoost find it
									// among the level items and anchor the boost bubble to it.
									app.model.currentCircle.name = "Bubble";
									StartCoroutine(ShowBoostText(tutorBoostRewind, 1));
									PlayerPrefs.SetInt("rewindUnlocked", 1);
								}
							}
							if (levelN == SLOW_TUTOR_SHOW)
							{
								if (!_slowUnlocked)
								{
									// p_data[0] must be a GameObject; the slow explanation starts
									// only when the grounded object is named "Bubble".
									if (((GameObject)p_data[0]).name == "Bubble")
									{
										StartCoroutine(ShowBoostText(tutorBoostFrost, 2));
										PlayerPrefs.SetInt("slowUnlocked", 1);
									}
								}
								// Shown on level 10 whenever one circle remains, whatever the slow
								// unlock state.
								if (app.controller._numberOfCirclesInLevel == 1)
								{
									handS.SetActive(true);
								}
							}
							else if (levelN == ERASER_TUTOR_SHOW && !_eraserUnlocked && app.controller._numberOfCirclesInLevel == 1)
							{
								// The eraser explanation starts on level 20 once one circle
								// remains.
								app.model.currentCircle.name = "Bubble";
								StartCoroutine(ShowBoostText(tutorBoostEraser, 3));
								PlayerPrefs.SetInt("eraserUnlocked", 1);
							}
						}
						else if (p_event == "win")
						{
							// Clearing showText lets the next level's hints show again; setting
							// levelPlaying false ends the CheckFirstTutors loop.
							bubble.gameObject.SetActive(false);
							textTutorial.gameObject.SetActive(false);
							showText = 0;
							levelPlaying = false;
							// Hides the arrow of the won level and clears showArrow so "start" no
							// longer replays it.
							if (levelN == 1)
							{
								StartCoroutine(HideArrow(arrowLevel1));
								showArrow = 0;
							}
							else if (levelN == 2)
							{
								StartCoroutine(HideArrow(arrowLevel2));
								showArrow = 0;
							}
							else if (levelN == 3)
							{
								StartCoroutine(HideArrow(arrowLevel3));
								showArrow = 0;
							}
							else if (levelN == 11)
							{
								StartCoroutine(HideArrow(arrowLevel11));
								showArrow = 0;
							}
							else if (levelN == 12)
							{
								StartCoroutine(HideArrow(arrowLevel12));
								showArrow = 0;
							}
							else if (levelN == 13)
							{
								StartCoroutine(HideArrow(arrowLevel13));
								showArrow = 0;
							}
							else if (levelN == 14)
							{
								StartCoroutine(HideArrow(arrowLevel14));
								showArrow = 0;
							}
							else if (levelN == 15)
							{
								StartCoroutine(HideArrow(arrowLevel15));
								showArrow = 0;
							}
							else if (levelN == 19)
							{
								StartCoroutine(HideArrow(arrowLevel19));
								showArrow = 0;
							}
							else if (levelN == 25)
							{
								StartCoroutine(HideArrow(arrowLevel25));
								showArrow = 0;
							}
							if (levelN == 13)
							{
								StartCoroutine(ArmyTutorial());
							}
						}
						else if (!(p_event == "rewindStart"))
						{
							if (!(p_event == "slowStart"))
							{
								// Only releases ShowBoostText's final wait; the eraser boost
								// itself is granted inside ShowBoostText.
								if (p_event == "EraserBoostButtonClicked" && !_eraserUnlocked)
								{
									boostClicked = true;
								}
							}
							else if (!_slowUnlocked)
							{
								// While slow is locked, using it grants one slow boost and
								// releases the wait in ShowBoostText.
								Constants.Instance.ChangeSlowBoost(1);
								boostClicked = true;
							}
						}
						else if (!_rewindUnlocked)
						{
							// While rewind is locked, using it grants one rewind boost and
							// releases the wait in ShowBoostText.
							Constants.Instance.ChangeRewindBoost(1);
							boostClicked = true;
						}
					}
					else
					{
						_numberOfLost++;
						if (levelN <= 2)
						{
							// On levels 1 and 2 the text vanishes at once, then fades back in over
							// 0.35 s after 0.6 s.
							DOTween.Sequence().Append(textTutorial.DOFade(0f, 0f)).AppendInterval(0.6f)
								.Append(textTutorial.DOFade(1f, 0.35f));
						}
						// The arrow is hidden but showArrow is kept, so the next "start" replays
						// the same arrow.
						if (showArrow == 1)
						{
							StartCoroutine(HideArrow(arrowLevel1));
						}
						else if (showArrow == 2)
						{
							StartCoroutine(HideArrow(arrowLevel2));
						}
						else if (showArrow == 3)
						{
							StartCoroutine(HideArrow(arrowLevel3));
						}
						else if (showArrow == 11)
						{
							StartCoroutine(HideArrow(arrowLevel11));
						}
						else if (showArrow == 12)
						{
							StartCoroutine(HideArrow(arrowLevel12));
						}
						else if (showArrow == 13)
						{
							StartCoroutine(HideArrow(arrowLevel13));
						}
						else if (showArrow == 14)
						{
							StartCoroutine(HideArrow(arrowLevel14));
						}
						else if (showArrow == 15)
						{
							StartCoroutine(HideArrow(arrowLevel15));
						}
						else if (showArrow == 19)
						{
							StartCoroutine(HideArrow(arrowLevel19));
						}
						else if (showArrow == 25)
						{
							StartCoroutine(HideArrow(arrowLevel25));
						}
					}
				}
				else
				{
					if (showArrow == 1)
					{
						// Started by name so that HideArrow's StopCoroutine("AnimateArrow") can
						// stop it.
						StartCoroutine("AnimateArrow", arrowLevel1);
					}
					else if (showArrow == 2)
					{
						StartCoroutine("AnimateArrow", arrowLevel2);
					}
					else if (showArrow == 3)
					{
						StartCoroutine("AnimateArrow", arrowLevel3);
					}
					else if (showArrow == 11)
					{
						StartCoroutine("AnimateArrow", arrowLevel11);
					}
					else if (showArrow == 12)
					{
						StartCoroutine("AnimateArrow", arrowLevel12);
					}
					else if (showArrow == 13)
					{
						StartCoroutine("AnimateArrow", arrowLevel13);
					}
					else if (showArrow == 14)
					{
						StartCoroutine("AnimateArrow", arrowLevel14);
					}
					else if (showArrow == 15)
					{
						StartCoroutine("AnimateArrow", arrowLevel15);
					}
					else if (showArrow == 19)
					{
						StartCoroutine("AnimateArrow", arrowLevel19);
					}
					else if (showArrow == 25)
					{
						StartCoroutine("AnimateArrow", arrowLevel25);
					}
					// Rewind explanation after at least one loss, judged on grounds counted in the
					// attempt just ended. For example, on level 16 with three grounds, 3 > 2
					// triggers it; on level 15 two grounds are enough.
					if (!_rewindUnlocked && _numberOfLost > 0)
					{
						if (levelN >= 14 && levelN < 16)
						{
							if (_groundCounter > 1)
							{
								app.model.currentCircle.name = "Bubble";
								StartCoroutine(ShowBoostText(tutorBoostRewind, 1));
								PlayerPrefs.SetInt("rewindUnlocked", 1);
							}
						}
						else if (levelN >= 16 && levelN < 18)
						{
							if (_groundCounter > 2)
							{
								app.model.currentCircle.name = "Bubble";
								StartCoroutine(ShowBoostText(tutorBoostRewind, 1));
								PlayerPrefs.SetInt("rewindUnlocked", 1);
							}
						}
						else if (levelN == 18)
						{
							if (_groundCounter > 1)
							{
								app.model.currentCircle.name = "Bubble";
								StartCoroutine(ShowBoostText(tutorBoostRewind, 1));
								PlayerPrefs.SetInt("rewindUnlocked", 1);
							}
						}
						else if (levelN == 19)
						{
							if (_groundCounter > 2)
							{
								app.model.currentCircle.name = "Bubble";
								StartCoroutine(ShowBoostText(tutorBoostRewind, 1));
								PlayerPrefs.SetInt("rewindUnlocked", 1);
							}
						}
						else if (levelN >= 26 && levelN <= 29)
						{
							if (_groundCounter > 1)
							{
								app.model.currentCircle.name = "Bubble";
								StartCoroutine(ShowBoostText(tutorBoostRewind, 1));
								PlayerPrefs.SetInt("rewindUnlocked", 1);
							}
						}
						else if (levelN == 30 && _groundCounter > 2)
						{
							app.model.currentCircle.name = "Bubble";
							StartCoroutine(ShowBoostText(tutorBoostRewind, 1));
							PlayerPrefs.SetInt("rewindUnlocked", 1);
						}
					}
					// Reset after the check so each attempt is counted on its own.
					_groundCounter = 0;
				}
			}
			else
			{
				// Handles "start_new_level": one-time load of flags, per-level resets, lock icons,
				// any reward, then hint polling.
				bubble.gameObject.SetActive(false);
				if (!_init)
				{
					_init = true;
					Init();
				}
				// This check reads Constants' current level, not the model's level number stored
				// in levelN below.
				if (Constants.Instance.currentLevel == 11)
				{
					handS.SetActive(false);
				}
				ArmyButton.SetActive(true);
				ArmyTutorButton.SetActive(false);
				levelN = app.model.currrentNumberOfLevel;
				_numberOfLost = 0;
				bubbleE.SetActive(true);
				bubbleR.SetActive(true);
				bubbleS.SetActive(true);
				// Locked boosts get a lock icon and lose their bubble.
				if (!_rewindUnlocked)
				{
					lockRewind.SetActive(true);
					bubbleR.SetActive(false);
				}
				if (!_slowUnlocked)
				{
					lockSlow.SetActive(true);
					bubbleS.SetActive(false);
				}
				if (!_eraserUnlocked)
				{
					lockEraser.SetActive(true);
					bubbleE.SetActive(false);
				}
				// At most one reward per level start. Rewind comes first and is given on the first
				// start after unlocking, on any level. Slow is given only on level 11, eraser only
				// on level 21.
				if (_rewindUnlocked && !_rewindReward)
				{
					_rewindReward = true;
					PlayerPrefs.SetInt("rewindReward", 1);
					ShowReward(0);
				}
				else if (levelN == 11 && !_slowReward)
				{
					_slowReward = true;
					PlayerPrefs.SetInt("slowReward", 1);
					ShowReward(1);
				}
				else if (levelN == 21 && !_eraserReward)
				{
					_eraserReward = true;
					PlayerPrefs.SetInt("eraserReward", 1);
					ShowReward(2);
				}
				// Hint polling runs only on levels up to 25; later levels keep levelPlaying false.
				if (levelN <= 25)
				{
					if (!levelPlaying)
					{
						levelPlaying = true;
					}
					StartCoroutine(CheckFirstTutors());
				}
				else
				{
					levelPlaying = false;
				}
			}
		}
	}

	/// <summary>
	/// Clicks count only while boost text is being shown.
	/// </summary>
	public void OnClick()
	{
		if (_textShow)
		{
			_wasClicked = true;
		}
	}

	private void ResetText()
	{
		// The instant fade to 0 before activating makes the text fade in over one second instead
		// of popping up.
		textTutorial.DOFade(0f, 0f);
		textTutorial.gameObject.SetActive(true);
		textTutorial.DOFade(1f, 1f);
	}

	/// <summary>
	/// Both bubble buttons advance ShowBoostText by one page.
	/// </summary>
	public void BoostBubbleClicked()
	{
		_wasClickedBoost = true;
	}

	public void BoostBubbleNextClicked()
	{
		_wasClickedBoost = true;
	}

	/// <summary>
	/// type selects the boost: 1 rewind, 2 slow, 3 eraser. The game is paused and the energy,
	/// settings and boost buttons are covered by blockers until the player uses the taught boost.
	/// </summary>
	private IEnumerator ShowBoostText(string[] str, int type)
	{
		bubbleS.SetActive(false);
		bubbleR.SetActive(false);
		bubbleE.SetActive(false);
		BlockRewind.gameObject.SetActive(true);
		BlockSlow.gameObject.SetActive(true);
		BlockEraser.gameObject.SetActive(true);
		BlockSettings.gameObject.SetActive(true);
		BlockEnergy.gameObject.SetActive(true);
		fadeBg.SetActive(true);
		controllerZedo.Pause();
		_textShow = true;
		bubbleNextButton.SetActive(true);
		SetBubbleBoost(type);
		ResetText();
		boostClicked = false;
		// The last string is shown after the loop. An empty array would fail at str.Length - 1.
		for (int i = 0; i < str.Length - 1; i++)
		{
			bubbleTextBoost.text = ScriptLocalization.Get(str[i]);
			// Cleared before each wait so an earlier click cannot skip a page.
			_wasClickedBoost = false;
			while (!_wasClickedBoost)
			{
				yield return null;
			}
		}
		bubbleTextBoost.text = ScriptLocalization.Get(str[str.Length - 1]);
		// Removes the blocker and lock of the taught boost only, so that button is the one the
		// player can press.
		if (type != 1)
		{
			if (type == 2)
			{
				BlockSlow.gameObject.SetActive(false);
				lockSlow.SetActive(false);
			}
			else if (type == 3)
			{
				BlockEraser.gameObject.SetActive(false);
				lockEraser.SetActive(false);
				Constants.Instance.ChangeEraserBoost(1);
			}
		}
		else
		{
			BlockRewind.gameObject.SetActive(false);
			lockRewind.SetActive(false);
		}
		if (type != 1)
		{
			if (type == 2)
			{
				handS.SetActive(true);
			}
			else if (type == 3)
			{
				handE.SetActive(true);
			}
		}
		else
		{
			handR.SetActive(true);
		}
		// The last page has no next button; the player must use the boost to continue.
		ButtonNext.SetActive(false);
		bubbleNextButton.SetActive(false);
		// Set by the rewindStart, slowStart or EraserBoostButtonClicked notification, and cleared
		// before paging began.
		while (!boostClicked)
		{
			yield return null;
		}
		bubbleBoost.gameObject.SetActive(false);
		textTutorial.gameObject.SetActive(false);
		if (type != 1)
		{
			if (type == 2)
			{
				handS.SetActive(false);
			}
			else if (type == 3)
			{
				bubbleS.SetActive(true);
				handE.SetActive(false);
			}
		}
		else
		{
			// Adds one rewind boost here, besides the one the rewindStart notification granted.
			Constants.Instance.ChangeRewindBoost(1);
			handR.SetActive(false);
			bubbleS.SetActive(true);
			bubbleE.SetActive(true);
		}
		if (type == 1)
		{
			_rewindUnlocked = true;
		}
		else if (type == 2)
		{
			_slowUnlocked = true;
		}
		else if (type == 3)
		{
			_eraserUnlocked = true;
		}
		BlockSlow.gameObject.SetActive(false);
		BlockRewind.gameObject.SetActive(false);
		BlockEraser.gameObject.SetActive(false);
		BlockSettings.gameObject.SetActive(false);
		BlockEnergy.gameObject.SetActive(false);
		fadeBg.SetActive(false);
		// For type 3 the game is left paused here.
		if (type != 3)
		{
			controllerZedo.UnPause();
		}
	}

	private IEnumerator CheckFirstTutors()
	{
		int rotates = 0;
		while (levelPlaying)
		{
			// Whole turns of the dot, truncated; for example, 725 degrees gives 2.
			rotates = (int)app.model.TotalAngleOfDot;
			rotates /= 360;
			switch (levelN)
			{
			case 1:
				// Level 1: if the angle is not negative, rotates >= 0 holds, so the first hint and
				// arrow appear at once before any loss. After a loss they switch to the second
				// text.
				if (_numberOfLost < 1)
				{
					if (rotates >= 0 && showText != 1)
					{
						showText = 1;
						ShowTutorText(1);
						ShowTutorText(5);
					}
				}
				else if ((_numberOfLost > 0 || rotates >= 1) && showText != 2)
				{
					showText = 2;
					ShowTutorText(2);
					ShowTutorText(5);
				}
				break;
			case 2:
				// Level 2: the first hint waits for one full turn; from the second loss the second
				// text is used.
				if (_numberOfLost <= 1)
				{
					if (rotates >= 1 && showText != 1)
					{
						showText = 1;
						ShowTutorText(1);
						ShowTutorText(6);
					}
				}
				else if ((_numberOfLost > 1 || rotates >= 1) && showText != 2)
				{
					showText = 2;
					ShowTutorText(2);
					ShowTutorText(6);
				}
				break;
			case 3:
				// From level 3 on, a listed level shows its arrow once losses pass its threshold;
				// for example, level 19 shows it after the sixth loss.
				if (_numberOfLost > 0 && showText != 4)
				{
					ShowTutorText(7);
				}
				break;
			case 11:
				if (_numberOfLost > 2)
				{
					ShowTutorText(11);
				}
				break;
			case 12:
				if (_numberOfLost > 3)
				{
					ShowTutorText(12);
				}
				break;
			case 13:
				if (_numberOfLost > 4)
				{
					ShowTutorText(13);
				}
				break;
			case 14:
				if (_numberOfLost > 4)
				{
					ShowTutorText(14);
				}
				break;
			case 15:
				if (_numberOfLost > 4)
				{
					ShowTutorText(15);
				}
				break;
			case 19:
				if (_numberOfLost > 5)
				{
					ShowTutorText(19);
				}
				break;
			case 25:
				if (_numberOfLost > 6)
				{
					ShowTutorText(25);
				}
				break;
			}
			// Levels above 3 show the stars text once per level.
			if (levelN > 3 && showText != 3)
			{
				ShowTutorText(3);
				showText = 3;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Anchors the boost bubble to the last level item named "Bubble", or to this object if none is
	/// found. It is parented to that item only to set a local anchored height of 12, then moved to
	/// the items container; SetParent keeps the world position by default.
	/// </summary>
	private void SetBubbleBoost(int type)
	{
		bubbleBoost.gameObject.SetActive(true);
		Transform parent = transform;
		int i = 0;
		int childCount = app.model.currentLevelItemsObject.transform.childCount;
		for (; i < childCount; i++)
		{
			if (app.model.currentLevelItemsObject.transform.GetChild(i).name == "Bubble")
			{
				parent = app.model.currentLevelItemsObject.transform.GetChild(i).transform;
			}
		}
		bubbleBoost.transform.SetParent(parent);
		bubbleBoost.anchoredPosition = new Vector2(bubbleBoost.anchoredPosition.x, 12f);
		bubbleBoost.transform.SetParent(app.model.currentLevelItemsObject.transform);
		// For the eraser or on level 30, the first child is hidden and a fixed position relative
		// to the items container is used.
		if (type == 3 || levelN == 30)
		{
			bubbleBoost.GetChild(0).gameObject.SetActive(false);
			bubbleBoost.anchoredPosition = new Vector2(1f, 5f);
		}
	}

	/// <summary>
	/// Pops the hint bubble in: its first child starts at scale 0, after 0.5 s grows to 1.2 times
	/// over 0.8 s, then settles over 0.4 s. It is placed the same way as in SetBubbleBoost, at
	/// offset (3.65, 8.5).
	/// </summary>
	private void SetBubble()
	{
		bubble.gameObject.SetActive(true);
		Vector3 localScale = bubble.GetChild(0).localScale;
		bubble.GetChild(0).localScale = Vector3.zero;
		DOTween.Sequence().AppendInterval(0.5f).Append(bubble.GetChild(0).DOScale(localScale * 1.2f, 0.8f))
			.Append(bubble.GetChild(0).DOScale(localScale, 0.4f));
		Transform parent = transform;
		int i = 0;
		int childCount = app.model.currentLevelItemsObject.transform.childCount;
		for (; i < childCount; i++)
		{
			if (app.model.currentLevelItemsObject.transform.GetChild(i).name == "Bubble")
			{
				parent = app.model.currentLevelItemsObject.transform.GetChild(i).transform;
			}
		}
		bubble.transform.SetParent(parent);
		bubble.anchoredPosition = new Vector2(3.65f, 8.5f);
		bubble.transform.SetParent(app.model.currentLevelItemsObject.transform);
	}

	/// <summary>
	/// Codes 1–3 set bubble text; 5 and 6 add the level 1 and 2 arrows beside the bubble; the
	/// others hide the bubble and show their level's arrow. Each arrow code records showArrow;
	/// unlisted codes do nothing.
	/// </summary>
	private void ShowTutorText(int type)
	{
		float duration = 0.8f;
		switch (type)
		{
		case 1:
			SetBubble();
			bubbleText.DOFade(1f, duration);
			bubbleText.text = tutorJump[0];
			break;
		case 2:
			SetBubble();
			bubbleText.DOFade(1f, duration);
			bubbleText.text = tutorJumpOnButton[0];
			break;
		case 3:
			// No SetBubble call, so the bubble is not activated or moved here.
			bubbleText.DOFade(1f, duration);
			bubbleText.text = tutorStars[0];
			break;
		case 5:
			arrowLevel1.SetActive(true);
			StartCoroutine("AnimateArrow", arrowLevel1);
			showArrow = 1;
			break;
		case 6:
			arrowLevel2.SetActive(true);
			StartCoroutine("AnimateArrow", arrowLevel2);
			showArrow = 2;
			break;
		case 7:
			bubble.gameObject.SetActive(false);
			arrowLevel3.SetActive(true);
			StartCoroutine("AnimateArrow", arrowLevel3);
			showArrow = 3;
			break;
		case 11:
			bubble.gameObject.SetActive(false);
			arrowLevel11.SetActive(true);
			StartCoroutine("AnimateArrow", arrowLevel11);
			showArrow = 11;
			break;
		case 12:
			bubble.gameObject.SetActive(false);
			arrowLevel12.SetActive(true);
			StartCoroutine("AnimateArrow", arrowLevel12);
			showArrow = 12;
			break;
		case 13:
			bubble.gameObject.SetActive(false);
			arrowLevel13.SetActive(true);
			StartCoroutine("AnimateArrow", arrowLevel13);
			showArrow = 13;
			break;
		case 14:
			bubble.gameObject.SetActive(false);
			arrowLevel14.SetActive(true);
			StartCoroutine("AnimateArrow", arrowLevel14);
			showArrow = 14;
			break;
		case 15:
			bubble.gameObject.SetActive(false);
			arrowLevel15.SetActive(true);
			StartCoroutine("AnimateArrow", arrowLevel15);
			showArrow = 15;
			break;
		case 19:
			bubble.gameObject.SetActive(false);
			arrowLevel19.SetActive(true);
			StartCoroutine("AnimateArrow", arrowLevel19);
			showArrow = 19;
			break;
		case 25:
			bubble.gameObject.SetActive(false);
			arrowLevel25.SetActive(true);
			StartCoroutine("AnimateArrow", arrowLevel25);
			showArrow = 25;
			break;
		}
	}

	/// <summary>
	/// After 0.6 s, reveals the arrow's child sprites one by one, 0.15 s apart; every child needs a
	/// SpriteRenderer.
	/// </summary>
	private IEnumerator AnimateArrow(GameObject arrow)
	{
		yield return new WaitForSeconds(0.6f);
		for (int i = 0; i < arrow.transform.childCount; i++)
		{
			arrow.transform.GetChild(i).GetComponent<SpriteRenderer>().DOFade(1f, 0f);
			yield return new WaitForSeconds(0.15f);
		}
	}

	private IEnumerator HideArrow(GameObject arrow)
	{
		// Stops every AnimateArrow started by name on this component, not only the one for this
		// arrow, then hides all sprites at once.
		StopCoroutine("AnimateArrow");
		int childCount = arrow.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			arrow.transform.GetChild(i).GetComponent<SpriteRenderer>().DOFade(0f, 0f);
		}
		yield return null;
	}

	/// <summary>
	/// Zeroes the boost's count by subtracting its current amount before the reward dialog shows.
	/// </summary>
	private void ShowReward(int type)
	{
		switch (type)
		{
		case 0:
			Constants.Instance.ChangeRewindBoost(-Constants.Instance.rewindBoost);
			rewardController.ShowRewardForTutorial(2, 2);
			break;
		case 1:
			Constants.Instance.ChangeSlowBoost(-Constants.Instance.slowBoost);
			rewardController.ShowRewardForTutorial(1, 3);
			break;
		case 2:
			Constants.Instance.ChangeEraserBoost(-Constants.Instance.eraserBoost);
			rewardController.ShowRewardForTutorial(3, 1);
			break;
		}
	}

	/// <summary>
	/// The fade comes first; after 3.7 s the army button and hand appear and NextButton is
	/// disabled.
	/// </summary>
	private IEnumerator ArmyTutorial()
	{
		FadeBgArmy.SetActive(true);
		yield return new WaitForSeconds(3.7f);
		ArmyButton.SetActive(true);
		HandArmy.SetActive(true);
		NextButton.interactable = false;
	}

	public void ShowComix()
	{
		// Loads the "Comix" prefab from Resources and places it under the tutorial text's parent.
		GameObject original = (GameObject)Resources.Load("Comix");
		GameObject comix = Object.Instantiate(original, textTutorial.transform.parent);
		comix.transform.localScale = Vector3.one;
		RectTransform rect = comix.GetComponent<RectTransform>();
		rect.transform.localScale = Vector3.one;
		// Read in order, these four assignments leave both offsets at zero on both axes.
		rect.offsetMin = new Vector2(rect.offsetMin.x, 0f);
		rect.offsetMax = new Vector2(rect.offsetMax.x, 0f);
		rect.offsetMin = new Vector2(rect.offsetMin.y, 0f);
		rect.offsetMax = new Vector2(rect.offsetMax.y, 0f);
		rect.anchoredPosition3D = Vector3.zero;
	}
}
