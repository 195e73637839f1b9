using UnityEngine;

/// <summary>
/// Records each achievement once and keeps it between runs.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public void SumbitAchievement(AchievementName achievement)
    {
        if (PlayerPrefs.GetInt(achievement.ToString()) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt(achievement.ToString(), 1);
        Debug.Log("Achievement unlocked: " + achievement);
    }
}
