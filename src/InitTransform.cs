/*
 * Records the transform's world position, local scale and rotation when the object awakes.
 * UpdateTransformByInit writes those values back, returning the object to its starting placement
 * and size.
 */
using UnityEngine;

public class InitTransform : MonoBehaviour {

    Vector3 startPosition;
    Vector3 startLocalScale;
    Quaternion startRotation;

    void Awake()
    {
        startPosition = this.transform.position;
        startLocalScale = this.transform.localScale;
        startRotation = this.transform.rotation;
    }

    void Init()
    {
        startPosition = this.transform.position;
        startLocalScale = this.transform.localScale;
        startRotation = this.transform.rotation;
    }

    public void UpdateTransformByInit()
    {
        this.transform.position = startPosition;
        this.transform.localScale = startLocalScale;
        this.transform.rotation = startRotation;
    }
}
