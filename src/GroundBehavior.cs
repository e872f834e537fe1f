/*
 * When the player enters this trigger, moves the other ground piece groundsGap ahead of this one
 * in z, so the tiles leapfrog, and allows goals again.
 */
using UnityEngine;

public class GroundBehavior : MonoBehaviour
{
    public Transform otherGroundTransform;
    public float groundsGap = 21.65f;

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("Player"))
        {
            otherGroundTransform.position = transform.position + Vector3.forward * groundsGap;
            SingletonForScripts<References>.Instance.playerBehavior.isGoalAllowed = true;
        }
    }
}
