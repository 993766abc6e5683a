/*
 * Editor-creatable asset describing one travel quest: its texts, duration in hours, warriors sent,
 * experience reward and icon.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "QuestDataTravel", menuName = "QuestTravel")]
public class QuestObjectTravel : ScriptableObject
{
	public QuestManager.QuestType Type;
	public string Title;
	public string Decription;
	public float TimeInHoursToTravel;
	public int NumberOfWarriorsToLeave;
	public int Experience;
    public Sprite image;
}
