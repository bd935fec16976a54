using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day of the daily reward dialog: its stars, and whether it is claimed, today or later.
/// </summary>
public class CellDailyReward : MonoBehaviour
{
    public int stars;
    public Transform CenterPointTr;
    public Text dayText;
    public Text starsText;
    public GameObject claimedGO;
    public GameObject todayGO;

    int index;
    int day;

    public void InitCellsVars(int index, int day, int stars)
    {
        this.index = index;
        this.day = day;
        this.stars = stars;
        dayText.text = "Day " + (day + 1);
        starsText.text = stars.ToString();
    }

    public void UpdateStateByDay(int currentDay)
    {
        claimedGO.SetActive(day < currentDay);
        todayGO.SetActive(day == currentDay);
    }
}
