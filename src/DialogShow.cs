/// <summary>
/// What ShowDialog does when a dialog is open: skip, replace or stack.
/// </summary>
public enum DialogShow
{
    DONT_SHOW_IF_OTHERS_SHOWING,
    REPLACE_CURRENT,
    STACK
}
