/*
 * Runs the base claim animation, closes the dialog after half a second, and 1.5 seconds later
 * calls InitGSControler on MainController.
 */
using UnityEngine;

public class BonusDialog : ClaimEffectDialog
{
    public override void Claim()
    {
        base.Claim();

        if (GameManager.Instance != null)
        {
            Timer.Schedule(GameManager.Instance, 1.5f , () => {
                if (MainController.instance != null)
                {
                    MainController.instance.InitGSControler();
                }
            });
        }

        Invoke ("Close", 0.5f);
    }
}
