using UnityEngine;
using System;

// A class to check is there a day since last check.
// If there is, show the daily reward dialog

public class DailyRewardController : MonoBehaviour
{
    private static DailyRewardController _instance;
    public static DailyRewardController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DailyRewardController>();
            }
            return _instance;
        }
    }

    public GameObject dailyDialogPrefab;

    private void Awake()
    {
        _instance = this;
        TimeProvider.ReceiveDateTimeNow();
    }

    private void Disable()
    {
        Destroy(gameObject);
    }

    // do all job
    public void DayCheck()
    {
        int differenceDays = GetDifferenceDays();
        // Int32.MinValue marks a stored date that could not be parsed; that case also shows the
        // dialog.
        if (differenceDays == Int32.MinValue || differenceDays > 0)
        {
            CreateDailyDialogGO();
            // The controller destroys itself in both branches, so each instance checks only once.
            Disable();
        }
        else
        {
            Disable();
        }
    }

    // show daily dialog
    private void CreateDailyDialogGO()
    {
        DialogController.instance.ShowDialog(DialogType.DailyReward, DialogShow.STACK);
    }

    // returns a number of days since last use.
    public static int GetDifferenceDays()
    {
        string oldDate = Prefs.dailyRewardLastDate;
        DateTime curDate = TimeProvider.LastReceovedDateTime;
        DateTime PrevDate;
        if (DateTime.TryParse(oldDate, out PrevDate))
        {
            // Days counts whole days only: 23 hours since the last date gives 0, and 25 hours
            // gives 1.
            return curDate.Subtract(PrevDate).Days;
        }
        else
        {
           return Int32.MinValue;
        }
    }

}
