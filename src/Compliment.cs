/*
 * Shows a floating compliment: picks the sprite for the requested Type, then fires the Animator's
 * show trigger.
 */
using UnityEngine;

public class Compliment : MonoBehaviour
{
    public enum Type { WellDone, Nice, Sweet, Delicious, Candy_Rush, Fantastic}

    public Animator anim;
    public SpriteRenderer sRenderer;
    public Sprite[] sprites;

    public void Show(Type type)
    {
        sRenderer.sprite = sprites[(int)type - 1];
        anim.SetTrigger("show");
    }
}
