using UnityEngine;

public static class CGameState
{
    /// <summary>
    /// Friends' avatar sprites by friend index, loaded once a session.
    /// </summary>
    public static Sprite[] friendAvatars = new Sprite[100];
}
