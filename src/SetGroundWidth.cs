using UnityEngine;

/// <summary>
/// Widens the ground for the screen: newWidth is the camera's aspect over the aspect that the
/// ground was laid out for.
/// </summary>
public class SetGroundWidth : MonoBehaviour
{
    public float groundAspect = 9f / 16f;

    [HideInInspector]
    public float newWidth = 1;

    void Start()
    {
        newWidth = Camera.main.aspect / groundAspect;
        transform.localScale = new Vector3(transform.localScale.x * newWidth, transform.localScale.y, transform.localScale.z);
    }
}
