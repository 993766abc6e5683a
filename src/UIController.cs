using UnityEngine;

public class UIController : MonoBehaviour
{
    public GameObject army;

    void Start()
    {
        // Reminders are on until a setting turns them off.
        if (!PlayerPrefs.HasKey("pppushNotif"))
        {
            PlayerPrefs.SetInt("pppushNotif", 1);
        }
    }

    public void GoToArmy()
    {
        army.SetActive(true);
        QuestManager.Instance.Init();
    }
}
