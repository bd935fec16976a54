/*
 * Quits the application after the base Yes handling runs.
 */
using UnityEngine;

public class QuitDialog : YesNoDialog
{
    public override void OnYesClick()
    {
        base.OnYesClick();
        Application.Quit();
    }

    public override void OnNoClick()
    {
        base.OnNoClick();
    }
}
