/*
 * Pause menu that can resume, restart, open help or the leaderboard, switch day and night, and
 * choose a figure skin. Day or night is applied to the background image. The chosen skin is drawn
 * at full size.
 */
using UnityEngine.UI;
using UnityEngine;

public class PauseDialog : Dialog
{
    public Image Bg_Image;
    public Transform[] skinsArray;

    protected override void Start()
    {
        base.Start();
        GameManager.Instance.SetUIDayNightForImage(Bg_Image);
        // Prefs.selectedFigure is used directly as an index into skinsArray.
        var selectedSkin = skinsArray[Prefs.selectedFigure];
        selectedSkin.localScale = Vector3.one * 1f;
    }

    public void OnContinueClick()
    {
        Close();
    }

    public void OnRestartClick()
    {
        // The game is saved before scene 0 is reloaded, and the interstitial is requested after
        // the dialog closes.
        GameManager.Instance.SaveGame0();
        CUtils.LoadScene(0, true);
        Close();
        CUtils.ShowInterstitialAd(AdmobController.InterstitialType.PauseQuit);
    }

    public void OnHowToPlayClick()
    {
        DialogController.instance.ShowDialog(DialogType.HowtoPlay, DialogShow.REPLACE_CURRENT);
    }

    public void OnUILeaderBoard()
    {
        GoogleGameServices.instance.ShowLeaderboard();
    }

    public void OnDayNightClick()
    {
        // The preference is flipped first so that SetDayNight and the background both read the new
        // mode.
        Prefs.isNightMode = !Prefs.isNightMode;
        GameManager.Instance.SetDayNight();
        GameManager.Instance.SetUIDayNightForImage(Bg_Image);
    }

    public void OnSelectFigureClick(int id)
    {
        // This reads the old selection, so the old skin must shrink to 0.7 before Prefs is
        // overwritten; the map tiles are then refreshed.
        Transform selectedSkin = skinsArray[Prefs.selectedFigure];
        selectedSkin.localScale = Vector3.one * 0.7f;

        selectedSkin = skinsArray[id];
        selectedSkin.localScale = Vector3.one * 1f;

        Prefs.selectedFigure = id;
        MapManager.instance.UpdateSkinsMapTiles();
    }
}
