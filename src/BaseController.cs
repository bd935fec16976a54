using UnityEngine;

public class BaseController : MonoBehaviour
{
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        InitGSControler();
    }

    public virtual void OnApplicationPause(bool pause)
    {
    }

    /// <summary>
    /// Creates the game services; their constructor signs in unless it was declined before.
    /// </summary>
    public void InitGSControler()
    {
        GoogleGameServices.instance = new GoogleGameServices();
    }
}
