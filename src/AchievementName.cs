/// <summary>
/// Each name, as text, is the PlayerPrefs key that marks it unlocked.
/// </summary>
public enum AchievementName
{
    achievement_beautifull,
    achievement_upgrader,
    achievement_finish_wave_4
}
