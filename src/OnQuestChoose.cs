/// <summary>
/// Raised by QuestManager when a quest is chosen and when one is done.
/// </summary>
public delegate void OnQuestChoose();
