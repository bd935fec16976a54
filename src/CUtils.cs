/*
 * Static helpers shared by the game, kept together with no state of their own beyond player prefs.
 * The remove-ads flag links several of them: SetRemoveAds stores 1 or 0 under one key,
 * IsAdsRemoved checks for 1, and ShowInterstitialAd skips the ad when it is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZKWCryptoPlayerPrefs;

public static class CUtils
{
    const string REMOVE_ADS_KEY = "remove_ads";

    /// <summary>
    /// The middle of a and b pushed sideways by offset times their distance, for a curved path.
    /// </summary>
    public static Vector3 GetMiddlePoint(Vector3 a, Vector3 b, float offset)
    {
        Vector3 delta = b - a;
        // side is delta turned a quarter turn anticlockwise, same length; e.g. a (0,0), b (2,0),
        // offset 0.25 gives side (0,2) and the point (1, 0.5).
        Vector3 side = new Vector3(-delta.y, delta.x, 0);
        return (a + b) / 2 + side * offset;
    }

    public static void LoadScene(int sceneIndex, bool useScreenFader)
    {
        SceneManager.LoadScene(sceneIndex);
    }

    public static bool IsAdsRemoved()
    {
        return CPlayerPrefs.GetInt(REMOVE_ADS_KEY) == 1;
    }

    public static void SetRemoveAds(bool value)
    {
        CPlayerPrefs.SetInt(REMOVE_ADS_KEY, value ? 1 : 0);
    }

    public static void ShowInterstitialAd(AdmobController.InterstitialType type)
    {
        if (IsAdsRemoved()) return;
        AdmobController.instance.ShowInterstitial();
    }

    public static List<T> BuildListFromString<T>(string values, char separator)
    {
        List<T> list = new List<T>();
        foreach (string value in values.Split(separator))
        {
            // Empty pieces are skipped, so "1,,2," with ',' gives [1, 2]; a piece
            // Convert.ChangeType cannot convert throws.
            if (value == string.Empty) continue;
            list.Add((T)Convert.ChangeType(value, typeof(T)));
        }
        return list;
    }

    public static void RateGame()
    {
        Application.OpenURL("market://details?id=" + ConfigController.Config.androidPackageID);
    }
}
