/// <summary>
/// Wraps the music kinds that MainController.musicByWorld holds.
/// </summary>
public class Music
{
    public enum Type { None, MainMusic }
}
