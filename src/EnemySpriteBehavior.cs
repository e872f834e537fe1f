/*
 * When the sprite is no longer seen by any camera, it waits enemyDestroyTime, then destroys the
 * enemy and queues a replacement spawn if still unseen. Becoming visible again clears outOfScreen
 * and cancels that.
 */
using UnityEngine;

public class EnemySpriteBehavior : MonoBehaviour
{
    public bool outOfScreen = false;
    public GameObject enemy;
    public float enemyDestroyTime = 1;

    public void OnBecameInvisible()
    {
        outOfScreen = true;
        Invoke("DestroyEnemy", enemyDestroyTime);
    }

    public void OnBecameVisible()
    {
        outOfScreen = false;
    }

    public void DestroyEnemy()
    {
        if (outOfScreen)
        {
            Destroy(enemy);
            SingletonForScripts<EnemyManager>.Instance.InstantiateEnemyAfterWait();
        }
    }
}
