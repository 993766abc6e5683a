/*
 * Editor-creatable asset holding one quest's type, title, description, target quantity, experience
 * reward, button count and unlock level.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "QuestData", menuName = "Quests", order = 1)]
public class QuestObject : ScriptableObject
{
	public QuestManager.QuestType Type;
	public string Title;
	public string Decription;
	public int Quantity;
	public int Experience;
    public int numberOfButtons;
    public int SinceWhatLevelIsAvailable;
}
