/*
 * Destroys its GameObject destroyTime seconds after Start, using a delayed Invoke.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
    public float destroyTime = 2;

    void Start()
    {
        Invoke("DestroyGameObject", destroyTime);
    }

    void DestroyGameObject()
    {
        Destroy(gameObject);
    }
}
