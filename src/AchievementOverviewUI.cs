/*
 * Adds achievement pips to a grid. AddAchievement instantiates the pip prefab, parents it under
 * AchievementGrid and returns its Image so the caller can style it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementOverviewUI : MonoBehaviour
{
    public string IndustryId;
    public GameObject AchievementPipPrefab;
    public Transform AchievementGrid;

    public Image AddAchievement()
    {
        GameObject achievementPip = Instantiate(AchievementPipPrefab);
        achievementPip.transform.SetParent(AchievementGrid);
        return achievementPip.GetComponent<Image>();
    }
}
