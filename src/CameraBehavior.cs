/*
 * Moves the camera forward at a constant speed and eases its x toward the player's x, clamped to
 * ±clampValueX; it holds still while the player is dead.
 */
using UnityEngine;

public class CameraBehavior : MonoBehaviour
{
    public float clampValueX = 1.74f;
    public float movementSpeed = 0.1f;
    public float movementDamping = 1f;

    public Transform player;

    void Update()
    {
        if (SingletonForScripts<References>.Instance.playerBehavior.isDead)
            return;

        transform.position += Vector3.forward * movementSpeed * Time.deltaTime;
        // The lerp factor movementDamping·deltaTime (for example 1·0.016) closes about 1.6% of the
        // x gap per frame.
        transform.position = Vector3.Lerp(transform.position, new Vector3(Mathf.Clamp(player.position.x, -clampValueX, clampValueX), transform.position.y, transform.position.z), movementDamping * Time.deltaTime);
    }
}
