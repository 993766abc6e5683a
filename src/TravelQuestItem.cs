/*
 * Runs one repeating travel quest whose progress survives app restarts through PlayerPrefs. Init
 * resumes a started quest or picks the next asset from qs. ShowQuest opens the dialogue, then
 * StartQuest launches the Timer coroutine, which advances time until it passes the quest's
 * duration and shows the done state; a later click runs CloseQuest to grant experience and move
 * on. When disabled or unfocused it saves a start moment derived from time and can schedule an
 * Android notification for the remaining seconds. A speed-up panel shortens the wait with an ad
 * reward or with money, and opens the shop when money is short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using DG.Tweening.Core;

using I2.Loc;

public class TravelQuestItem : MonoBehaviour {

    [Header("UI")]
    public Image iconTravel;
    public Slider sliderTravel;
    public Text sliderValueTravel;
    public GameObject greenNotifTravel;
    public GameObject SliderHelperTravel;

    [Header("SpeedUp")]
    public GameObject SpeedUpPanel;
    /// <summary>
    /// Cost in money to finish at once; ShowTime recomputes it on every timer tick and SpeedByMoney
    /// reads it.
    /// </summary>
    int currentPrice;
    public GameObject AdButton;



    [Header("Dialogue")]
    public Transform dialogueWindowLookDown;
    [Header("Dialogue")]
    public Transform dialogueWindowLookUp;
    public Text dialogueTitleDown;
    public Text dialogueDescrDown;
    public Text dialogueTitleUp;
    public Text dialogueDescrUp;

    [Header("Other")]
    protected float time;
    public QuestObjectTravel[] qs;
    [HideInInspector]
    public QuestObjectTravel q;
    public Transform ButtonInArmy;
    public List<ButtonInArmy> buttonsToTravel;
    [HideInInspector]
    Transform currentDialogueWindow;


    [HideInInspector]
    public bool _started;
    /// <summary>
    /// Set by ShowQuest and cleared by StartQuest; OnClickButton uses it to choose between starting
    /// and closing.
    /// </summary>
    [HideInInspector]
    public bool _shown;

    /// <summary>
    /// PlayerPrefs keys set per instance in the inspector: the saved start moment, the index into
    /// qs, and a 1/0 started flag.
    /// </summary>
    public string PP_TIMESINCELASTENTER;
    public string PP_CURRENTQUEST;
    public string PP_TRAVELSTARTED;

    bool _inited = false;
    [HideInInspector]
    public bool available = false;

    [Header("Shop")]
    public Animator Shop;
    public Text moneyInfoText;

    public Text priceForQuest;
    public Text timeForAd;
    public GameObject moneyInfo;

    public void Init()
    {
        // Only the first call does anything, so repeated calls can't advance the quest index
        // twice.
        if (_inited)
        {
            return;
        }

        _inited = true;

        // A stored flag of 1 means a quest was running when state was last saved, so it is resumed
        // instead of replaced.
        if (PlayerPrefs.GetInt(PP_TRAVELSTARTED) == 1)
        {
            SetOldQuest();
        }
        else
        {
            SetNewQuest();
            SetAsAvailable();
        }
    }



    void SetNewQuest()
    {
        // The index advances by one and wraps: with no saved key it goes from -1 to 0; with
        // qs.Length 3 and a saved 2 it becomes 3 % 3 = 0.
        int num = PlayerPrefs.GetInt(PP_CURRENTQUEST, -1);
        num++;
        num = num % qs.Length;
        PlayerPrefs.SetInt(PP_CURRENTQUEST, num);

        q = qs[num];

        _started = false;



        Debug.Log(num + "currentNumberOfQuest");
    }

    void SetOldQuest()
    {
        // Reuses the saved index without advancing, so the same asset is resumed; time is restored
        // from the saved timestamp before StartQuest restarts the Timer.
        int num = PlayerPrefs.GetInt(PP_CURRENTQUEST);
        q = qs[num];
        _started = true;

        time = QuestManager.ParseTime(PP_TIMESINCELASTENTER);
        StartQuest();
    }

    public static float ParseTime(string s)
    {
        // The key holds DateTime.ToBinary as text; the result is the seconds from that moment to
        // now, or 0 when nothing was saved.
        if (PlayerPrefs.HasKey(s))
        {
            DateTime timeNow = System.DateTime.Now;
            Int64 savedTime = Convert.ToInt64(PlayerPrefs.GetString(s));
            DateTime startTime = DateTime.FromBinary(savedTime);
            return (float)timeNow.Subtract(startTime).TotalSeconds;
        }

        return 0;
    }



    void SetAsAvailable()
    {
        this.available = true;
    }

    void SetAsNotAvailable()
    {
        this.available = false;
    }

    void OnDisable()
    {
        // Scheduling happens only when the pppushNotif key exists and a quest is running.
        if (PlayerPrefs.HasKey("pppushNotif") && PlayerPrefs.GetInt(PP_TRAVELSTARTED) == 1)
        {
            // Remaining seconds: a 2-hour quest with time 1800 gives 7200 - 1800 = 5400 s of
            // delay.
            float delay = q.TimeInHoursToTravel * 3600f - time;

            // Cancelling id 3 first leaves a single pending notification for this quest instead of
            // one per disable.
            Assets.SimpleAndroidNotifications.NotificationManager.Cancel(3);

            Assets.SimpleAndroidNotifications.NotificationManager.SendCustom(new Assets.SimpleAndroidNotifications.NotificationParams
            {
                Id = 3,
                Delay = TimeSpan.FromSeconds(delay),
                LargeIcon = string.Empty,
                Title = "The citizens returned from the " + q.Title + "! 🌟",
                Message = "Come into the Buttonland for the reward. 🎈",
                SmallIcon = Assets.SimpleAndroidNotifications.NotificationIcon.Star,
                SmallIconColor = new Color(1, 1, 1)
            });
        }

        // Saves now minus elapsed time, the effective start moment, so a later ParseTime of this
        // key yields the elapsed seconds including time spent away.
        PlayerPrefs.SetString(PP_TIMESINCELASTENTER, DateTime.Now.AddSeconds(-time).ToBinary().ToString());

        if(Constants.Instance!=null)
        {
            // Unsubscribing mirrors OnEnable, so a disabled item no longer refreshes its money
            // text or receives ad rewards.
            Constants.Instance.OnStatChange -= UpdateMoneyInfo;
        }
        AdManager.onVideoForSpeedUpQuestShown -= SpeedByAd;
    }

    private void OnEnable()
    {
        AdManager.onVideoForSpeedUpQuestShown += SpeedByAd;
        if (Constants.Instance != null)
        {
            Constants.Instance.OnStatChange += UpdateMoneyInfo;
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus saves state and schedules the notification as OnDisable does; regaining
        // focus reloads time from the saved start moment, so the wait keeps counting while in the
        // background.
        if (!hasFocus)
        {
            if (PlayerPrefs.HasKey("pppushNotif") && PlayerPrefs.GetInt(PP_TRAVELSTARTED) == 1)
            {
                float delay = q.TimeInHoursToTravel * 3600f - time;

                Assets.SimpleAndroidNotifications.NotificationManager.Cancel(3);

                Assets.SimpleAndroidNotifications.NotificationManager.SendCustom(new Assets.SimpleAndroidNotifications.NotificationParams
                {
                    Id = 3,
                    Delay = TimeSpan.FromSeconds(delay),
                    LargeIcon = string.Empty,
                    Title = "The citizens returned from the " + q.Title + "! 🌟",
                    Message = "Come into the Buttonland for the reward. 🎈",
                    SmallIcon = Assets.SimpleAndroidNotifications.NotificationIcon.Star,
                    SmallIconColor = new Color(1, 1, 1)
                });
            }

            PlayerPrefs.SetString(PP_TIMESINCELASTENTER, DateTime.Now.AddSeconds(-time).ToBinary().ToString());
        }
        else
        {
            time = QuestManager.ParseTime(PP_TIMESINCELASTENTER);
        }
    }

    //___API___

    public void ShowQuest()
    {
        _shown = true;
        // Above the configured y threshold the downward-looking window is used, otherwise the
        // upward one; either is placed at the army button.
        if (ButtonInArmy.position.y > QuestManager.Instance.dialogueWindowMaxYForLookUp)
        {
            currentDialogueWindow = dialogueWindowLookDown;
            dialogueTitleDown.text = q.Title;
            dialogueDescrDown.text = q.Decription;
        }
        else
        {
            currentDialogueWindow = dialogueWindowLookUp;
            dialogueTitleUp.text = q.Title;
            dialogueDescrUp.text = q.Decription;
        }

        currentDialogueWindow.position = ButtonInArmy.position;
        currentDialogueWindow.gameObject.SetActive(true);

        // Clears elapsed time so the countdown started by StartQuest begins at zero.
        time = 0;
    }

    public void StartQuest()
    {
        // Persisting the started flag makes Init resume this quest after a restart.
        PlayerPrefs.SetInt(PP_TRAVELSTARTED, 1);
        _started = true;
        _shown = false;
        if (currentDialogueWindow != null)
        {
            currentDialogueWindow.gameObject.SetActive(false);
        }

        SliderHelperTravel.SetActive(true);
        // The slider range is the duration in seconds, the same unit as time.
        sliderTravel.maxValue = q.TimeInHoursToTravel * 3600f;
       

        SetIcon(q.image);

        StartCoroutine(Timer());

        foreach (var t in buttonsToTravel)
        {
            t.Travel(1);
        }
    }

    public void SetIcon(Sprite s)
    {
        iconTravel.sprite = s;
        iconTravel.SetNativeSize();
        RectTransform rt = iconTravel.GetComponent<RectTransform>();

        // Keeps the sprite's aspect while fixing the height at 180: a native 360x240 image becomes
        // 270x180.
        float ratio = rt.rect.width / rt.rect.height;
        rt.sizeDelta = new Vector2(180f * ratio, 180f);
    }

    IEnumerator Timer()
    {
        while (true)
        {
            // Unscaled delta keeps the countdown independent of Time.timeScale.
            time += Time.unscaledDeltaTime;

            sliderTravel.value = time;
            ShowTime();

            yield return new WaitForEndOfFrame();

            // Completion is checked after the frame ends; once time exceeds the duration the done
            // state is shown and the coroutine stops.
            if (time > q.TimeInHoursToTravel * 3600f)
            {
                ShowDoneQuest();
                yield break;
            }
        }
    }

    public void CloseQuest()
    {
        // Clears the started flag, grants q's experience, hides the dialogue, slider and green
        // marker, then loads the next quest from qs.
        PlayerPrefs.SetInt(PP_TRAVELSTARTED, 0);
        _started = false;
        SetAsNotAvailable();
        time = 0;
        QuestManager.Instance.AddExperience(q.Experience);

        currentDialogueWindow.gameObject.SetActive(false);
        SliderHelperTravel.SetActive(false);
        greenNotifTravel.SetActive(false);

        SetNewQuest();
        SetAsAvailable();
    }


    public void ShowDoneQuest()
    {
        ShowTime();

        SetDialogueAsDone();

        greenNotifTravel.SetActive(true);
        // When the quest finishes without ShowQuest in this session, as after a resume, no window
        // is chosen yet, so it is picked by the same y rule.
        if (currentDialogueWindow == null)
        {
            if (ButtonInArmy.position.y > QuestManager.Instance.dialogueWindowMaxYForLookUp)
            {
                currentDialogueWindow = dialogueWindowLookDown;
            }
            else
            {
                currentDialogueWindow = dialogueWindowLookUp;
            }
        }
        currentDialogueWindow.position = ButtonInArmy.position;
        currentDialogueWindow.gameObject.SetActive(true);
    }

    public void OnClickButton()
    {
        // _shown is true only between ShowQuest and StartQuest, so that click starts the quest;
        // any other click closes it and claims the reward.
        if (_shown)
        {
            StartQuest();
        }
        else
        {
            CloseQuest();
        }
    }

    void ShowTime()
    {
        // Seconds left, clamped at 0 once the timer overruns.
        float rest = sliderTravel.maxValue - time;
        if (rest < 0)
        {
            rest = 0;
        }

        // Price is 3 per full 10 minutes left, rounded down by integer division: 47 minutes left
        // gives 4 * 3 = 12. An overrun gives 0.
        currentPrice = ((int)(rest / 60)) / 10*3;
        if (priceForQuest.IsActive())
        {
            priceForQuest.text = currentPrice.ToString();
        }


        TimeSpan t = TimeSpan.FromSeconds(rest);
        int hours = t.Hours;
        int minutes = t.Minutes;
        int seconds = t.Seconds;
        string s = seconds.ToString();
        if (seconds < 10)
        {
            s = "0" + seconds;
        }
        string m = minutes.ToString();
        if (minutes < 10)
        {
            m = "0" + minutes;
        }
        string h = hours.ToString();
        if (hours < 10)
        {
            h = "0" + hours;
        }

        // The format depends on size: 3725 s shows 01:02 (hours:minutes), 125 s shows 02:05
        // (minutes:seconds), and 45 s shows 00:45.
        if (hours == 0)
        {
            if (minutes == 0)
            {
                sliderValueTravel.text = "00:" + s;
            }
            else
            {
                sliderValueTravel.text = m + ":" + s;
            }
        }
        else
        {
            sliderValueTravel.text =  h + ":" + m;
        }
    }

    public void SetDialogueAsDone()
    {
        // Both windows get the localized completion texts, since either may be the one displayed.
        dialogueTitleDown.text = ScriptLocalization.Get("Nice job!");
        dialogueDescrDown.text = ScriptLocalization.Get("Thanks!");
        dialogueTitleUp.text = ScriptLocalization.Get("Nice job!");
        dialogueDescrUp.text = ScriptLocalization.Get("Thanks!");
    }

    void SpeedByAd()
    {
        // An ad reward skips 1200 s, the 20 minutes that ShowSpeedUpPanel's label shows; the panel
        // closes only if that passes the duration, and the Timer then reports completion.
        time += 60 * 20;
        if (time > q.TimeInHoursToTravel * 3600f)
        {
            HideSpeedPanel();
        }
    }

    public void ShowAdClicked()
    {
        AdManager.Instance.ShowVideo("SpeedUpQuest");
    }

    public void SpeedByMoney()
    {
        // Paying sets time to exactly the duration; the Timer's strict check passes on the next
        // frame, after it adds that frame's delta.
        if (Constants.Instance.money >= currentPrice)
        {
            Constants.Instance.ChangeMoney(-currentPrice);
            time = q.TimeInHoursToTravel * 3600f;
            HideSpeedPanel();
        }
        else
        {
            ShowShop();
        }
    }

    public void HelperButtonClicked()
    {
        // After completion the helper button moves to the finished dialogue through QuestManager;
        // before that it opens the speed-up panel.
        if (time > q.TimeInHoursToTravel * 3600f)
        {
            QuestManager.Instance.SwypeToButtonWithDoneDialogueTravel();
        }
        else
        {
            ShowSpeedUpPanel();
        }
    }

    void ShowSpeedUpPanel()
    {
        timeForAd.text = 20.ToString()+"min";
        SpeedUpPanel.SetActive(true);
        moneyInfo.SetActive(true);
        // Fills the balance text at once instead of waiting for the next stat change event.
        UpdateMoneyInfo();
    }

    public void HideSpeedPanel()
    {
        SpeedUpPanel.SetActive(false);
        moneyInfo.SetActive(false);
    }

    public void ShowShop()
    {
        // Hides the ad button when IronSource has no rewarded video ready, and shows it again when one is.
        if(!IronSource.Agent.isRewardedVideoAvailable())
        {
            AdButton.SetActive(false);
        }
        else
        {
            AdButton.SetActive(true);
        }
        Shop.gameObject.SetActive(true);
        Shop.SetBool("Open", true);
    }

    public void ShowMessageAdNotAvailable()
    {
    }

    public void HideShop()
    {
        Shop.SetBool("Open", false);
    }


    public void MoneyBuyClicked(int number)
    {
        Purchaser.Instance.BuyShopItem(number);
    }

    public void OfferBigBuy()
    {
        Offers.Instance.BuyBigOffer();
        // Refreshes the shown balance after the offer purchase call returns.
        UpdateMoneyInfo();
    }

    void UpdateMoneyInfo()
    {
        moneyInfoText.text = Constants.Instance.money.ToString();
    }
}
