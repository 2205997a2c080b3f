public enum AchievementViewMode
{
    CURRENT, COMPLETED
}
