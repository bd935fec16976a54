/*
 * Keeps a list of open dialogs, the last entry being the top one; ShowDialog adds a copy of the
 * type's prefab parented under the controller. Destroyed entries, which Unity compares equal to
 * null, are dropped whenever the top is looked up, and Dialog.Close calls OnDialogClosed so the
 * list forgets the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows dialogs from one prefab per DialogType (indexed by the type) and keeps the open ones,
/// the last one on top.
/// </summary>
public class DialogController : MonoBehaviour
{
    public static DialogController instance;

    public Dialog[] baseDialogs;

    List<Dialog> dialogs = new List<Dialog>();

    void Awake()
    {
        instance = this;
    }

    public void ShowDialog(DialogType type, DialogShow option = DialogShow.REPLACE_CURRENT)
    {
        Dialog current = GetCurrentDialog();
        if (current != null)
        {
            if (option == DialogShow.DONT_SHOW_IF_OTHERS_SHOWING) return;
            // STACK leaves the current dialog open beneath the new one.
            if (option == DialogShow.REPLACE_CURRENT) current.Close();
        }

        Dialog dialog = Instantiate(baseDialogs[(int)type]);
        dialog.dialogType = type;
        dialog.transform.SetParent(transform);
        dialogs.Add(dialog);
    }

    public Dialog GetCurrentDialog()
    {
        dialogs.RemoveAll(d => d == null);
        return dialogs.Count > 0 ? dialogs[dialogs.Count - 1] : null;
    }

    public bool IsDialogShowing()
    {
        return GetCurrentDialog() != null;
    }

    public void CloseDialog(DialogType type)
    {
        // A copy is walked because Close calls OnDialogClosed, which removes from dialogs during
        // the loop.
        foreach (var dialog in dialogs.ToArray())
        {
            if (dialog != null && dialog.dialogType == type)
            {
                dialog.Close();
            }
        }
    }

    public void OnDialogClosed(Dialog dialog)
    {
        dialogs.Remove(dialog);
    }
}
