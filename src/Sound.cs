/*
 * Plays a one-shot clip through audioSource, taking it from othersClips at the index of the Others
 * value.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    public enum Others { Win }

    public static Sound instance;

    public AudioSource audioSource;
    public AudioClip[] othersClips;

    void Awake()
    {
        instance = this;
    }

    public void Play(Others type)
    {
        audioSource.PlayOneShot(othersClips[(int)type]);
    }
}
