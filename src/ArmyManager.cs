using System.Collections.Generic;
using UnityEngine;

public class ArmyManager : MonoBehaviour
{
    /// <summary>
    /// Free citizens; QuestManager takes quest hosts and warriors from here.
    /// </summary>
    public List<ButtonInArmy> buttons;
}
