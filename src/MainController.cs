/*
 * Scene controller registered as a static instance: it counts sessions, runs the daily reward day
 * check, shows the win dialog once per game, opens pause on Escape, and saves the game when the
 * app is paused.
 */
using UnityEngine;

public class MainController : BaseController
{
	public static MainController instance;
    public Music.Type[] musicByWorld;

    protected override void Awake()
    {
        base.Awake();

        instance = this;
        Prefs.countGameSession++;

        // Once cleared, the first-start flag stays false; it remains true only during the first
        // session.
        if (Prefs.isNowFirstStartApplication)
            Prefs.isNowFirstStartApplication = (Prefs.countGameSession == 1);        
    }

    protected override void Start()
    {
        base.Start();
        DailyRewardController.Instance.DayCheck();

        if (!Prefs.firstTutorialPanelState)
            return;
    }

    bool isGameComplete = false;
    public void OnComplete()
    {
        // Later calls are ignored so the win dialog and sound are scheduled only once, one second
        // later.
        if (isGameComplete) return;
        isGameComplete = true;
        ShowDialogWin ();
    }

    public void ShowDialogWin()
    {
        Timer.Schedule(this, 1.0f, () => {
            DialogController.instance.ShowDialog(DialogType.Win, DialogShow.REPLACE_CURRENT);
            Sound.instance.Play (Sound.Others.Win);
        });
    }

    void Update()
    {
        if (Input.GetKeyDown (KeyCode.Escape) && !DialogController.instance.IsDialogShowing ()) {
            DialogController.instance.ShowDialog (DialogType.Pause, DialogShow.DONT_SHOW_IF_OTHERS_SHOWING);
        }
    }

    public override void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            GameManager.Instance.SaveGameJson();
        }
        base.OnApplicationPause(pause);
    }
}
