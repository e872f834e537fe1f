/*
 * Drives one enemy. At Start it picks random speeds, and it destroys itself if spawned while the
 * game is in the menu. Each frame it moves along its facing at a fixed height. Each physics step
 * it turns toward the player and drops pitch and roll. All of this freezes while the player is
 * dead or in the menu. StopMovement and ResumeMovement switch movement and turning together.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    public float movementSpeed = 2;
    public float rotationSpeed = 1;

    public float minMovementSpeed = 2;
    public float maxMovementSpeed = 5;

    public float minRotationSpeed = 2;
    public float maxRotationSpeed = 5;

    private bool moveEnemy = true;
    private bool rotateEnemy = true;

    void Start()
    {
        RandomizeEnemy();
        if (SingletonForScripts<References>.Instance.playerBehavior.isMenu)
            Destroy(gameObject);
    }

    void Update()
    {
        if (SingletonForScripts<References>.Instance.playerBehavior.isDead || SingletonForScripts<References>.Instance.playerBehavior.isMenu)
            return;
        if (moveEnemy)
            Move();
        
        CheckPlayerDistance();
    }


    void FixedUpdate()
    {
        if (SingletonForScripts<References>.Instance.playerBehavior.isDead || SingletonForScripts<References>.Instance.playerBehavior.isMenu)
            return;
        if (rotateEnemy)
            Rotate();

        AdjustRotation();
    }

    public void StopMovement()
    {
        moveEnemy = false;
        rotateEnemy = false;
    }

    public void ResumeMovement()
    {
        moveEnemy = true;
        rotateEnemy = true;
    }

    void RandomizeEnemy()
    {
        // The float Random.Range result lies between min and max inclusive, for example 2..5.
        movementSpeed = Random.Range(minMovementSpeed, maxMovementSpeed);
        rotationSpeed = Random.Range(minRotationSpeed, maxRotationSpeed);
    }

    void Move()
    {
        transform.position += transform.forward * movementSpeed * Time.deltaTime;
        // Pinning y to 0.1 keeps the enemy at ground height even if its forward vector tilts.
        transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
    }

    void Rotate()
    {
        Vector3 vectorToTarget = SingletonForScripts<References>.Instance.player.transform.position - transform.position;
        // The y component becomes the enemy's own height instead of the height difference;
        // AdjustRotation removes any pitch this adds.
        vectorToTarget = new Vector3(vectorToTarget.x, transform.position.y, vectorToTarget.z);
        Quaternion rotation = Quaternion.LookRotation(vectorToTarget);

        // Time.deltaTime here is the fixed step, so for example 3·0.02 turns 6% of the remaining
        // angle per step.
        transform.rotation = Quaternion.Lerp(transform.rotation, rotation, rotationSpeed * Time.deltaTime);
    }

    void AdjustRotation()
    {
        // Keeps only yaw, so the enemy stays upright.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
    }

    void CheckPlayerDistance()
    {
        // Once the player is further along z than the enemy, the enemy drops to minMovementSpeed
        // for good.
        if (SingletonForScripts<References>.Instance.player.transform.position.z > transform.position.z)
        {
            movementSpeed = minMovementSpeed;
        }
    }
}
