using UnityEngine;

/// <summary>
/// The first-game tutorial panel; nothing in the game starts it yet.
/// </summary>
public class UITutorial : MonoBehaviour
{
    public static UITutorial Instance;

    public bool animationRunningState;
    public GameObject[] fields;
    public GameObject hand;

    int fieldIndex;

    void Awake()
    {
        Instance = this;
    }

    public void NextField()
    {
        fields[fieldIndex].SetActive(false);
        fieldIndex++;
        if (fieldIndex < fields.Length)
        {
            fields[fieldIndex].SetActive(true);
        }
    }

    public void HideHand()
    {
        hand.SetActive(false);
        animationRunningState = false;
    }
}
