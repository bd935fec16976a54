using UnityEngine;

/// <summary>
/// Base of every dialog. DialogController instantiates it from its prefab; Close removes it and
/// tells the controller.
/// </summary>
public class Dialog : MonoBehaviour
{
    public DialogType dialogType;

    protected virtual void Start()
    {
    }

    public virtual void Close()
    {
        if (DialogController.instance != null)
        {
            DialogController.instance.OnDialogClosed(this);
        }
        Destroy(gameObject);
    }
}
