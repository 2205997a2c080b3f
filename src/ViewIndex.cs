/// <summary>
/// Member names are resource names: "Views/" + name + "_ViewPrefab".
/// </summary>
public enum ViewIndex
{
    NONE, EMPTY, ACHIEVEMENT, CHARACTER, FAIRY, GAMEPLAY, HOME, ITEM, LANDING, LOBBY,
    OUTLOOK_PREVIEW, REGISTER_SELECTCHARACTER, REGISTER_SETNAME, RESULT, SETTING, SOCIAL,
    SOCIAL_SEARCH, TALENT, TEAMMATCH
}
