/*
 * Keeps a single instance across scene loads by destroying later copies, and on Android stops the
 * screen from sleeping.
 */
using UnityEngine;

public class DonotDestroyOnLoad : MonoBehaviour
{
    public static DonotDestroyOnLoad instance;

    void Awake()
    {

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        SetUpAppSettings();

    }

    private void SetUpAppSettings()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // NeverSleep keeps the display on while the app runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }

}
