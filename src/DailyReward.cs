/*
 * Shows the reward panel with the quantity and adds that many boosts of the given type through
 * Constants, which stores them.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyReward : MonoBehaviour
{
    public GameObject rewardPanel;
    public Text rewardText;

    /// <summary>
    /// type 1 is slow, 2 rewind and 3 eraser.
    /// </summary>
    public void ShowRewardForTutorial(int type, int quantity)
    {
        rewardPanel.SetActive(true);
        rewardText.text = "x " + quantity;
        // Any other type shows the panel but adds nothing.
        if (type == 1)
        {
            Constants.Instance.ChangeSlowBoost(quantity);
        }
        else if (type == 2)
        {
            Constants.Instance.ChangeRewindBoost(quantity);
        }
        else if (type == 3)
        {
            Constants.Instance.ChangeEraserBoost(quantity);
        }
    }
}
