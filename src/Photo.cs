using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An image loaded from url and shown at the size set by SetSize.
/// </summary>
public class Photo : MonoBehaviour
{
    public string url;
    public Image image;

    int realWidth = 100;

    public void SetSize(int width, int height)
    {
        image.rectTransform.sizeDelta = new Vector2(width, height);
    }

    /// <summary>
    /// The width in pixels that the loaded (square) picture stands for.
    /// </summary>
    public void SetRealSize(int width, int height)
    {
        realWidth = width;
    }

    public void SetPhoto(Sprite sprite)
    {
        image.sprite = sprite;
    }

    public void Load()
    {
        StartCoroutine(LoadPhoto());
    }

    IEnumerator LoadPhoto()
    {
        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[Photo] " + url + ": " + www.error);
            yield break;
        }

        Texture2D texture = www.texture;
        float pixelsPerUnit = 100f * texture.width / realWidth;
        OnPhotoLoaded(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit));
    }

    protected virtual void OnPhotoLoaded(Sprite sprite)
    {
        SetPhoto(sprite);
    }
}
