/*
 * Holds money, level and three boost counts, read from PlayerPrefs in Awake under keys named like
 * the fields. Each Change method adds to one field, stores the new value and raises OnStatChange.
 */
using System;
using UnityEngine;

public class Constants : MonoBehaviour
{
    public static Constants Instance;

    public int money;
    public int currentLevel;
    public int rewindBoost;
    public int slowBoost;
    public int eraserBoost;

    public event Action OnStatChange;

    void Awake()
    {
        Instance = this;
        // A missing key reads as 0.
        money = PlayerPrefs.GetInt("money");
        currentLevel = PlayerPrefs.GetInt("currentLevel");
        rewindBoost = PlayerPrefs.GetInt("rewindBoost");
        slowBoost = PlayerPrefs.GetInt("slowBoost");
        eraserBoost = PlayerPrefs.GetInt("eraserBoost");
    }

    public void ChangeMoney(int change)
    {
        Change("money", ref money, change);
    }

    public void ChangeRewindBoost(int change)
    {
        Change("rewindBoost", ref rewindBoost, change);
    }

    public void ChangeSlowBoost(int change)
    {
        Change("slowBoost", ref slowBoost, change);
    }

    public void ChangeEraserBoost(int change)
    {
        Change("eraserBoost", ref eraserBoost, change);
    }

    void Change(string key, ref int value, int change)
    {
        // There is no lower bound: money 50 with a change of -80 stores -30.
        value += change;
        PlayerPrefs.SetInt(key, value);
        if (OnStatChange != null)
        {
            OnStatChange();
        }
    }
}
