/// <summary>
/// Saved as a number in the player settings; English and ChineseTraditional are the same members.
/// </summary>
public enum LanguageId
{
    EN, ZHTW, English = EN, ChineseTraditional = ZHTW
}
