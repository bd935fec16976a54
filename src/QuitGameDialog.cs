/// <summary>
/// Yes-no dialog whose yes callback, set after base setup, quits the application.
/// </summary>
public class QuitGameDialog : YesNoDialog
{
    protected override void Start()
    {
        base.Start();

        onYesClick = Quit;
    }

    void Quit()
    {
        UnityEngine.Application.Quit();
    }
}
