/*
 * Star-rating dialog: a slider sets a star count, and rating with four or five stars opens the
 * store rating page before moving on to a second panel, while lower ratings go straight to that
 * panel. Claim then flies a bonus object toward the ruby balance display and closes the dialog
 * shortly after.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateDialog : Dialog
{
    bool isClickedOnCollectButton = false;
    public GameObject[] listStartGO;
    public Slider starsSlider;
    public GameObject subPanel1;
    public GameObject subPanel2;
    public GameObject rateButtonGO;
    public GameObject plus100StarsGO;
    public int bonusQuantity = 100;

    public int countAllStars = 5;

    protected override void Start()
    {
        base.Start();
    }

    public void OnRate()
    {
        // Recorded as rated whatever star count is chosen.
        Prefs.ratePanelState = true;
        int starsCount = GetCountCurrentStars();
        if(starsCount > 3)
        {
            // Four or five stars open the store after 0.8 s; OpenRateURL then switches panels
            // itself.
            Invoke("OpenRateURL", 0.8f);
        }
        else
        {
            subPanel1.SetActive(false);
            subPanel2.SetActive(true);
        }
    }

    public void OnValueChangedStarsSlider()
    {
        int starsCount = GetCountCurrentStars();
        for (int i = 0; i < countAllStars; i++)
        {
            if(i < starsCount)
            {
                listStartGO[i].SetActive(true);
            }
            else
            {
                listStartGO[i].SetActive(false);
            }
        }
        // The rate button is hidden until at least one star is chosen.
        rateButtonGO.SetActive(starsCount > 0);
    }

    /// <summary>
    /// Each star is reached a third of a step before its mark. With 5 stars, step is 0.2 and offset
    /// about 0.133; a value of 0.5 gives (0.633)/0.2 = 3.17, so 3 stars, and one star appears from
    /// about 0.067.
    /// </summary>
    int GetCountCurrentStars()
    {
        float step = 1.0f / countAllStars;
        float offset = 2.0f * step / 3.0f;
        int countCurrentStars = (int)((starsSlider.value + offset) / step);
        return countCurrentStars;
    }

    public void OpenRateURL()
    {
        CUtils.RateGame();
        subPanel1.SetActive(false);
        subPanel2.SetActive(true);
    }

    public void Claim()
    {
        if(isClickedOnCollectButton)
        {
            return;
        }
        // Later clicks return early, so the bonus flies and is paid once; ClaimEffect closes the
        // dialog.
        isClickedOnCollectButton = true;
        ClaimEffect();
    }

    void ClaimEffect()
    {
        if(plus100StarsGO == null)
            return;
        
        // Detaches the bonus object from the dialog before the dialog closes 0.5 s later.
        plus100StarsGO.transform.SetParent(transform.root);
        Transform panelRuby = GameObject.FindWithTag("RubyBalance").transform;
        Vector3 middlePoint = CUtils.GetMiddlePoint(plus100StarsGO.transform.position, panelRuby.position, -0.4f);

        Vector3[] path = new Vector3[] { plus100StarsGO.transform.position, middlePoint, panelRuby.position };
        // iTween sends OnMoveCompleteWithCountRuby with bonusQuantity to the moved object when its
        // 0.3 s curved path ends.
        iTween.MoveTo(plus100StarsGO, iTween.Hash("path", path, "time", 0.3f, "oncomplete", "OnMoveCompleteWithCountRuby", "oncompleteparams", bonusQuantity));
        iTween.ScaleTo(plus100StarsGO, iTween.Hash("scale", 0.7f * Vector3.one, "time", 0.3f));
        Invoke("Close", 0.5f);
    }
}
