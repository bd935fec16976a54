/// <summary>
/// Dialog that calls its yes or no callback, if one is set, and then closes.
/// </summary>
public class YesNoDialog : Dialog
{
    public System.Action onYesClick;
    public System.Action onNoClick;

    public virtual void OnYesClick()
    {
        onYesClick?.Invoke();
        Close();
    }

    public virtual void OnNoClick()
    {
        onNoClick?.Invoke();
        Close();
    }
}
