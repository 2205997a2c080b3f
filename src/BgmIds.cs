public enum BgmIds
{
    NONE, MATCH_MAKING, SHOPPING
}
