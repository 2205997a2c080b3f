/// <summary>
/// Five categories under which Google Analytics events are grouped here.
/// </summary>
public enum GoogleAnalyticsEventCategory
{
    GameAccess, UserEvent, CharacterEvent, ItemEvent, MatchEvent
}
