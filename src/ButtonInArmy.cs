using UnityEngine;

/// <summary>
/// A citizen of the army. As a quest's host it shows a quest mark, and a click on it offers the quest.
/// </summary>
public class ButtonInArmy : MonoBehaviour
{
    public GameObject questMark;

    QuestItem _quest;
    TravelQuestItem _travelQuest;

    public void InitQuest(QuestItem q)
    {
        _quest = q;
        q.ButtonInArmy = transform;
        SetAsHost();
    }

    public void InitQuest(TravelQuestItem q)
    {
        _travelQuest = q;
        SetAsHost();
    }

    void SetAsHost()
    {
        questMark.SetActive(true);
        QuestManager.Instance.OnQuestChoose += HideMark;
        QuestManager.Instance.OnQuestDone += ShowMark;
    }

    bool QuestOffered()
    {
        if (_quest != null)
        {
            return _quest.available && !_quest._started;
        }
        return _travelQuest != null && _travelQuest.available && !_travelQuest._started;
    }

    void HideMark()
    {
        questMark.SetActive(false);
    }

    void ShowMark()
    {
        questMark.SetActive(QuestOffered());
    }

    public void OnClick()
    {
        if (!QuestOffered())
        {
            return;
        }
        QuestManager.Instance.HideOtherQuests();
        if (_quest != null)
        {
            _quest.ShowQuest();
        }
        else
        {
            _travelQuest.ShowQuest();
        }
    }

    /// <summary>
    /// 1 sends the citizen away on a trip.
    /// </summary>
    public void Travel(int state)
    {
        gameObject.SetActive(state != 1);
    }
}
