/*
 * Takes one find-quest slot through its states. GetQuest picks a quest at random and Init sets
 * availability from the level; both must follow each other in that order, since Init reads q.
 * ShowQuest opens a dialogue at the host, and OnClickButton first starts the quest and later
 * closes it. Clicks on the find objects, hooked up in Awake, are counted by ObjectFound toward
 * q.Quantity. The slider helper and green notice on QuestManager show progress, and closing adds
 * experience and counts one more quest done.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One find quest slot: its quest is picked from qs, offered at its host button, played on the
/// QuestManager's slider helper, and closed for experience.
/// </summary>
public class QuestItem : MonoBehaviour {

    [Header("UI")]
    public Sprite icon;

    [Header("Other")]
    public QuestObject[] qs;
    [HideInInspector]
    public QuestObject q;
    public Transform ButtonInArmy;
    public List<ButtonInArmy> buttons;
    public List<ObjectFindObject> ObjectFindObjects;
    [HideInInspector]
    public int numberOfButtonsNeeded;
    Transform currentDialogueWindow;

    [HideInInspector]
    public bool available = false;
    [HideInInspector]
    public bool _notYetStarted;
    [HideInInspector]
    public bool _started;
    bool _shown;
    bool _done;
    int _found;

    void Awake()
    {
        // Listeners are added only here, so ObjectFindObjects must be set before Awake; Scene does
        // this before activation.
        foreach (var o in ObjectFindObjects)
        {
            o.button.onClick.AddListener(ObjectFound);
        }
    }

    public void GetQuest()
    {
        // The integer Range excludes its upper end, so any index from 0 to Length-1 can be picked;
        // qs needs at least one quest.
        q = qs[Random.Range(0, qs.Length)];
        numberOfButtonsNeeded = q.numberOfButtons;
    }

    public void Init()
    {
        // A quest for level 14 is available once currentLevel reaches 14.
        available = Constants.Instance.currentLevel >= q.SinceWhatLevelIsAvailable;
    }

    public void ShowQuest()
    {
        QuestManager m = QuestManager.Instance;
        m.curQuest = this;
        _shown = true;
        // A host higher than the limit gets the downward window; with Scene's 350, a host at y 400
        // uses it.
        if (ButtonInArmy.position.y > m.dialogueWindowMaxYForLookUp)
        {
            currentDialogueWindow = m.dialogueWindowLookDown;
            m.dialogueTitleDown.text = q.Title;
            m.dialogueDescrDown.text = q.Decription;
        }
        else
        {
            currentDialogueWindow = m.dialogueWindowLookUp;
            m.dialogueTitleUp.text = q.Title;
            m.dialogueDescrUp.text = q.Decription;
        }
        ShowDialogue();
    }

    void ShowDialogue()
    {
        // The window is moved to the host each time it is shown.
        currentDialogueWindow.position = ButtonInArmy.position;
        currentDialogueWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// A shown quest starts on the dialogue click; a done one is closed by it.
    /// </summary>
    public void OnClickButton()
    {
        // Done is checked first, so a finished quest closes instead of restarting.
        if (_done)
        {
            CloseQuest();
        }
        else if (_shown)
        {
            StartQuest();
        }
    }

    void StartQuest()
    {
        QuestManager m = QuestManager.Instance;
        _shown = false;
        _started = true;
        _found = 0;
        currentDialogueWindow.gameObject.SetActive(false);

        m.SliderHelper.SetActive(true);
        m.SetIcon(icon);
        m.slider.maxValue = q.Quantity;
        m.SetSliderValue(0);

        for (int i = 0; i < ObjectFindObjects.Count; i++)
        {
            // The first Quantity objects are used and the rest are not.
            ObjectFindObjects[i].Init(i < q.Quantity);
        }
    }

    void ObjectFound()
    {
        // Clicks before the start or after the quest is done are ignored, so extra clicks cannot
        // push the count past Quantity.
        if (!_started || _done)
        {
            return;
        }
        _found++;
        QuestManager.Instance.SetSliderValue(_found);
        if (_found >= q.Quantity)
        {
            _done = true;
            QuestManager.Instance.greenNotif.SetActive(true);
            QuestManager.Instance.SetDialogueAsDone();
        }
    }

    public void ShowDialogueByClickOnHelper()
    {
        if (_done)
        {
            ShowDialogue();
        }
    }

    void CloseQuest()
    {
        QuestManager m = QuestManager.Instance;
        _done = false;
        _started = false;
        // With available false, the host's quest mark stays off until Init runs again.
        available = false;
        currentDialogueWindow.gameObject.SetActive(false);
        m.SliderHelper.SetActive(false);
        m.greenNotif.SetActive(false);
        m.numberOfQuestsDone++;
        m.AddExperience(q.Experience);
    }
}
