using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cell of the board, or the next figure. weight is an exponent: the tile shows 2^weight, and
/// 0 is an empty cell.
/// </summary>
public class MapTile : MonoBehaviour
{
    /// <summary>
    /// The weights a new figure can get, up to CURRENT_MAX_INIT_WEIGHT.
    /// </summary>
    public static readonly int[] INIT_WEIGHT = { 1, 2, 3, 4, 5, 6 };
    public static int CURRENT_MAX_INIT_WEIGHT = 4;

    public static float SCALE_TIME_FOR_HAMMER_BOOSTER = .2f;
    public static float FLY_TIME_TO_TARGETGO = .25f;
    public static float FLY_TIME_TO_DOWN = .2f;
    /// <summary>
    /// How long the next figure stays over each column while it swings.
    /// </summary>
    public static float SWING_TIME_ONE_COLUMN = .3f;

    public int weight;
    public int row;
    public int column;
    public bool dead;
    public int needFlyColumns;
    public bool isLastChangedWeight;
    public Vector3[] waypoint;
    public int indexWayPoint;
    public Color color;

    public SpriteRenderer figureSprite;
    public Text weightText;
    public GameObject substrate;
    /// <summary>
    /// One sprite per skin: circle, square, hex.
    /// </summary>
    public Sprite[] skins;

    Vector3 defaultPosition;
    Vector3 defaultScale;
    Coroutine animNextFigure;

    /// <summary>
    /// A tile that is dead or still moving cannot join a chain.
    /// </summary>
    public bool Occupied
    {
        get { return dead || iTween.Count(gameObject) > 0; }
    }

    /// <summary>
    /// Raises the cap on new figures as bigger tiles appear, never past INIT_WEIGHT's last entry.
    /// </summary>
    public static void UpdateCURRENT_MAX_INIT_WEIGHT(int weight)
    {
        int cap = Mathf.Min(weight - 2, INIT_WEIGHT[INIT_WEIGHT.Length - 1]);
        if (cap > CURRENT_MAX_INIT_WEIGHT)
        {
            CURRENT_MAX_INIT_WEIGHT = cap;
        }
    }

    public void InitDefaultPosition()
    {
        defaultPosition = transform.position;
        defaultScale = transform.localScale;
    }

    public void SetDefaultPosition()
    {
        transform.position = defaultPosition;
        transform.localScale = defaultScale;
    }

    public void UpdateWeightAndColor()
    {
        bool empty = weight == 0;
        figureSprite.enabled = !empty;
        weightText.enabled = !empty;
        weightText.text = empty ? string.Empty : System.Math.Pow(2, weight).ToString("0");
        if (empty) return;

        color = FigureColors.GetColorByKey(weight);
        figureSprite.color = color;
        UpdateSkin();
    }

    public void UpdateSkin()
    {
        figureSprite.sprite = skins[Prefs.selectedFigure];
    }

    public void InitAndClear()
    {
        iTween.Stop(gameObject);
        weight = 0;
        dead = false;
        isLastChangedWeight = false;
        needFlyColumns = 0;
        SetDefaultPosition();
        HideSubstrate();
        UpdateWeightAndColor();
    }

    public void ExplodeByHammerBooster()
    {
        dead = true;
        weight = 0;
        iTween.ScaleTo(gameObject, Vector3.zero, SCALE_TIME_FOR_HAMMER_BOOSTER);
    }

    /// <summary>
    /// Redraws the new weight with a pop; the tile counts as changed, so Merging can keep it. A cell
    /// left empty dies, so the tiles above it fall in AnimExplode.
    /// </summary>
    public void ExplodeByShuffleBooster()
    {
        isLastChangedWeight = true;
        dead = weight == 0;
        UpdateWeightAndColor();
        transform.localScale = defaultScale * 1.2f;
        iTween.ScaleTo(gameObject, defaultScale, SCALE_TIME_FOR_HAMMER_BOOSTER);
    }

    /// <summary>
    /// Flies to the target; every tile but the target dies.
    /// </summary>
    public void Explode(GameObject target)
    {
        if (target != gameObject)
        {
            dead = true;
        }
        iTween.MoveTo(gameObject, target.transform.position, FLY_TIME_TO_TARGETGO);
    }

    public void ShowSubstrate()
    {
        substrate.SetActive(true);
    }

    public void HideSubstrate()
    {
        substrate.SetActive(false);
    }

    public void StartCoroutine_IAnimNextFigure()
    {
        StopCoroutine_IAnimNextFigure();

        List<int> weights = new List<int>();
        foreach (int initWeight in INIT_WEIGHT)
        {
            if (initWeight <= CURRENT_MAX_INIT_WEIGHT) weights.Add(initWeight);
        }
        weight = weights[Random.Range(0, weights.Count)];
        UpdateWeightAndColor();

        animNextFigure = StartCoroutine(IAnimNextFigure());
    }

    public void StopCoroutine_IAnimNextFigure()
    {
        if (animNextFigure != null)
        {
            StopCoroutine(animNextFigure);
            animNextFigure = null;
        }
    }

    /// <summary>
    /// Swings over the waypoints, back and forth, from the column it is over.
    /// </summary>
    IEnumerator IAnimNextFigure()
    {
        int direction = 1;
        while (true)
        {
            transform.position = waypoint[indexWayPoint];
            yield return new WaitForSeconds(SWING_TIME_ONE_COLUMN);

            if (indexWayPoint + direction < 0 || indexWayPoint + direction >= waypoint.Length)
            {
                direction = -direction;
            }
            indexWayPoint += direction;
        }
    }

    public void FlyDownToNewPosition(GameObject target)
    {
        StopCoroutine_IAnimNextFigure();
        iTween.MoveTo(gameObject, iTween.Hash("position", target.transform.position, "time", FLY_TIME_TO_DOWN, "oncomplete", "OnFlyDownComplete"));
    }

    /// <summary>
    /// Waits out of sight at its slot until the next turn gives it a new weight.
    /// </summary>
    void OnFlyDownComplete()
    {
        figureSprite.enabled = false;
        weightText.enabled = false;
        SetDefaultPosition();
    }
}
