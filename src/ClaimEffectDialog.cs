/*
 * Base dialog for rewards: claiming flies a configured object along a curved three-point path to
 * the object tagged RubyBalance, shrinking it as it goes, then closes the dialog half a second
 * later.
 */
using UnityEngine;

public class ClaimEffectDialog : Dialog
{
    public GameObject flyGameObject;
    public int bonusQuantity = 5;
    public bool debugOffAnim = false;

    public virtual void Claim(){
        ClaimEffect();
    }

    void ClaimEffect(){
        // Without a fly object nothing animates and Close is not scheduled here.
        if (flyGameObject == null) return;
        flyGameObject.transform.SetParent(this.transform.root);
        Transform buttonBall = GameObject.FindWithTag("RubyBalance").transform;

        Vector3 middlePoint = CUtils.GetMiddlePoint(flyGameObject.transform.position, buttonBall.position, -0.4f);
        Vector3[] waypoints = new Vector3[3] { flyGameObject.transform.position, middlePoint, buttonBall.position };

        // The 0.3-second move hands bonusQuantity to the OnMoveCompleteWithCountRuby completion
        // callback.
        iTween.MoveTo (flyGameObject, iTween.Hash ("path", waypoints, "time", 0.3f, "oncomplete", "OnMoveCompleteWithCountRuby", "oncompleteparams", bonusQuantity));
        iTween.ScaleTo (flyGameObject, iTween.Hash ("scale", 0.7f * Vector3.one, "time", 0.3f));
        Invoke("Close", 0.5f);
    }
}
