/*
 * Daily reward popup that keeps a consecutive-day streak in Prefs and pays it out as flying
 * rubies. Start updates the streak, fills each reward cell with its price, then lets each cell
 * update its state from the streak. Claiming splits the day's stars among ruby objects that fly to
 * the ruby balance, then closes the dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DailyRewardDialog : Dialog {
    public static int MAX_DAY_ID;

    // buttons -------------------------------
    public GameObject claimButton;

    [HideInInspector]
    public int bonusQuantity = 0;

	int claimQuantity = 1;
    public int minStarsForRandom = 100;
    public int maxStarsForRandom = 1000;

    bool isClickedOnCollectButton = false;

    [Header("Prefab starFly:")]
    public GameObject rubyFly;

    [HideInInspector]
    public int dailyRewardDays = 0;

    public List<CellDailyReward> cellDailyRewardList;

    public int[] Prices;

    protected override void Start()
    {
        // Set before base.Start and the day methods, since InitPrices compares the streak against
        // it.
        MAX_DAY_ID = cellDailyRewardList.Count - 1;

        base.Start();

        // DayCheck must run first because InitPrices and GiveGift both read the streak it writes
        // to Prefs.
        DayCheck();
        InitPrices();
        GiveGift();
    }

    public void Claim()
    {
        // Guards against double taps so the reward coroutine, and its payout, runs only once per
        // dialog.
        if (isClickedOnCollectButton) return;
        isClickedOnCollectButton = true;

        StartCoroutine(ClaimEffect());
    }

    IEnumerator ClaimEffect()
    {
        Vector3 startPosition = Vector3.zero;

        CellDailyReward cellDailyReward;
		// Streaks past the last cell keep paying from the last cell, with one fly per cell.
		if (dailyRewardDays < cellDailyRewardList.Count) 
		{
			cellDailyReward = cellDailyRewardList [dailyRewardDays];
			claimQuantity = dailyRewardDays + 1;
		} 
		else 
		{
			cellDailyReward = cellDailyRewardList [cellDailyRewardList.Count - 1];
			claimQuantity = cellDailyRewardList.Count;
		}

        bonusQuantity = cellDailyReward.stars;
        startPosition = cellDailyReward.CenterPointTr.position;

		// Integer split with the remainder added to the last fly: 10 stars on day index 2 gives
		// three flies carrying 3, 3 and 4.
		bonusQuantity = Mathf.FloorToInt (cellDailyReward.stars / claimQuantity);

        Transform rubyBalance = GameObject.FindWithTag("RubyBalance").transform;
        Transform ruby = rubyBalance.Find("Ruby").transform;

        Vector3 middlePoint = CUtils.GetMiddlePoint(startPosition, ruby.position, -0.4f);
        Vector3[] waypoints = new Vector3[3] { startPosition, middlePoint, ruby.position };

        for (int i = 0; i < claimQuantity; i++)
        {
            GameObject gameObj = Instantiate(rubyFly);
            gameObj.transform.position = waypoints[0];
            gameObj.transform.localScale = 0.5f * Vector3.one;

			if (i == claimQuantity - 1)
				bonusQuantity += cellDailyReward.stars % claimQuantity;

			iTween.MoveTo(gameObj, iTween.Hash("path", waypoints, "speed", 20, "oncomplete", "OnMoveCompleteWithCountRuby", "oncompleteparams", bonusQuantity));
            iTween.ScaleTo(gameObj, iTween.Hash("scale", 0.7f * Vector3.one, "time", 0.3f));
            
            yield return new WaitForSeconds(0.1f);
        }

        Invoke("Close", 0.5f);
    }

    void InitPrices()
    {
        dailyRewardDays = Prefs.dailyRewardDays;

        int count = cellDailyRewardList.Count;
        for (int i = 0; i < count; i++)
        {
            CellDailyReward cell = cellDailyRewardList[i];
            // Prices needs at least as many entries as there are cells; cell i gets day i and
            // Prices[i].
            cell.InitCellsVars(i, i, Prices[i]);
        }

        // random
        if (dailyRewardDays > MAX_DAY_ID)
        {
            // Past the last day, the last cell is re-set with the real streak day and a random
            // star count from min up to but not including max.
            int randStars = UnityEngine.Random.Range(minStarsForRandom, maxStarsForRandom);
            int lastId = count - 1;
            CellDailyReward cell = cellDailyRewardList[lastId];
            cell.InitCellsVars(lastId, dailyRewardDays, randStars);
        }
    }

    void DayCheck()
    {
        int diff = DailyRewardController.GetDifferenceDays();
        const int minDayForNewReward = 1;
        // Only a difference of exactly one day extends the streak; zero, gaps or any other value
        // reset it to 0.
        if (diff == minDayForNewReward)
        {
            Debug.Log(" -- > New Reward!");
            dailyRewardDays = Prefs.dailyRewardDays;
            Prefs.dailyRewardDays =  dailyRewardDays + 1;
        }
        else
        {
            Prefs.dailyRewardDays = 0;
        }

        WriteLastDateReward();
    }

    void WriteLastDateReward()
    {
        DateTime lastDate = TimeProvider.LastReceovedDateTime;
        // Stored as text in the current culture's default date format.
        Prefs.dailyRewardLastDate = System.Convert.ToString(lastDate);
    }

    void GiveGift()
    {
        dailyRewardDays = Prefs.dailyRewardDays;

        print("[GiveGift] dailyRewardDays = " + dailyRewardDays);

        for (int i = 0; i < cellDailyRewardList.Count; i++)
        {
            CellDailyReward cell = cellDailyRewardList[i];
            cell.UpdateStateByDay(dailyRewardDays);
        }
    }
}
