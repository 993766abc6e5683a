using UnityEngine;

/// <summary>
/// Controller of the level game. The level gameplay itself (circles, dot, ground) is not in this code:
/// its events ("start_new_level", "start", "lost", "ground", "win", "rewindStart", "slowStart",
/// "EraserBoostButtonClicked") reach TutorialNorm through ZedoApp's Notify, sent by example/ as the
/// player plays.
/// </summary>
public class ControllerZedo : MonoBehaviour
{
    public int _numberOfCirclesInLevel;

    public void Pause()
    {
        Time.timeScale = 0f;
    }

    public void UnPause()
    {
        Time.timeScale = 1f;
    }
}
