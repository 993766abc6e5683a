using System.Collections;
using UnityEngine;

/// <summary>
/// The quest tutorial: quests open once level 13 is won, and the first army visit after that plays the
/// second tutorial, whose key "ppSecondTutorial" ends it for later visits.
/// </summary>
public class ArmyTutorial : MonoBehaviour
{
    public GameObject hand;
    public GameObject fade;

    [HideInInspector]
    public bool questsAvailable;
    [HideInInspector]
    public bool secondTutorial;
    [HideInInspector]
    public bool secondTutorialQuestPhase;

    bool _inited;

    public void Init()
    {
        if (_inited)
        {
            return;
        }
        _inited = true;
        questsAvailable = Constants.Instance.currentLevel > 13;
        secondTutorial = !PlayerPrefs.HasKey("ppSecondTutorial");
    }

    public IEnumerator SecondTutorial()
    {
        hand.SetActive(true);
        fade.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        fade.SetActive(false);
        secondTutorialQuestPhase = true;
        PlayerPrefs.SetInt("ppSecondTutorial", 1);
        QuestManager.Instance.Init();
    }

    public void DisableHandForHelper()
    {
        hand.SetActive(false);
    }
}
