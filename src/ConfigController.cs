using UnityEngine;

//controller for game config
public class ConfigController : MonoBehaviour
{
    public GameConfig config; //game configuration data

    public static GameConfig Config
    {
        get
        {
            // Reading Config before any Awake has run throws, since instance is still null.
            return instance.config;
        }
    }

    public static ConfigController instance;

    void Awake()
    {
        instance = this;
    }
}
