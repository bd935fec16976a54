/*
 * Plays a "show" trigger on the Animator found on this object or, failing that, its children. It
 * fires at Awake and again on every enable, either at once or after delayTime seconds when that is
 * positive.
 */
using UnityEngine;

public class DelayStartAnim : MonoBehaviour {
    public float delayTime;
    Animator animator;
    void Awake() {
        animator = GetComponent<Animator>();
        if(animator == null) {
            animator = GetComponentInChildren<Animator>();
        }
        animator.StopPlayback();
        if(delayTime > 0) {
            Invoke("PlayAnim", delayTime);
        } else {
            PlayAnim();
        }
    }
    void OnEnable() {
        if(delayTime > 0) {
            Invoke("PlayAnim", delayTime);
        } else {
            PlayAnim();
        }
    }
    void PlayAnim() {
        animator.SetTrigger("show");
    }
}
