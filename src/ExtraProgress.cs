/*
 * Progress bar that resizes its RectTransform width to the ratio of current to target whenever
 * current is set.
 */
using UnityEngine;

public class ExtraProgress : MonoBehaviour {
    public float target;
    public float _current = 0;
    RectTransform rt;

    public float current
    {
        get
        {
            return _current;
        } 
        set
        {
            _current = value;
            UpdateUI();
        }
    }

    public float maxWidth;

    void Awake() {
        rt = GetComponent<RectTransform>();
        maxWidth = rt.rect.width;
    }

    void UpdateUI() {
        if (target == 0)
            return;

        // With maxWidth 200, current 30 and target 60, the width becomes 100; overshoot clamps to
        // full width.
        float percent = Mathf.Clamp(current / target, 0.0f, 1.0f);
        rt.sizeDelta = new Vector2(maxWidth * percent, rt.rect.height);
    }
}
