/*
 * Drives the player. It always moves forward, and while a press on the touch trigger is held it
 * eases toward the touched ground point and tilts its sprite toward that side. After half a second
 * of holding, a fast swipe starts a full 360° sprite spin. Every frame the sprite scale eases
 * toward double or original size depending on isScaledUp. Pointer methods set the flags, Update
 * sets the target, and LateUpdate moves toward it. SetGameStartValues and RestartGame reset the
 * scene objects, enemies, speed, scale and score through the References singleton.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerBehaviour : MonoBehaviour
{
    /// <summary>
    /// Base and doubled speeds are captured once in Start; RestartGame restores the base value.
    /// </summary>
    [HideInInspector]
    public float movementSpeedOriginal;
    [HideInInspector]
    public float movementSpeedUp;

    public float movementSpeed = 0.1f;
    /// <summary>
    /// The target sits this far ahead in z of the touched point, so the player leads the finger.
    /// </summary>
    public float moveDistanceFromTouchPosition = 0.5f;
    public float movementDamping = 10;
    public float rotationDamping = 10;
    /// <summary>
    /// Sprite yaw in degrees used when the touch is more than rotationOffset to either side of the
    /// player.
    /// </summary>
    public float rotation = 30;

    public float rotationOffset = 0.1f;
    public float spinSpeed = 10;

    /// <summary>
    /// Per-frame Mouse X or Y axis value beyond which a swipe starts a spin.
    /// </summary>
    public float spinDistance = 1.5f;
    public float spinResetDistance = 0.2f;

    [HideInInspector]
    public bool isPointerDown = false;
    [HideInInspector]
    public bool isPointerEntered = false;
    /// <summary>
    /// Set true by GroundBehavior when the player enters a ground trigger, and by RestartGame.
    /// </summary>
    [HideInInspector]
    public bool isGoalAllowed = true;
    /// <summary>
    /// True at launch. While set, new enemies destroy themselves, enemy AI and spawning halt, and
    /// spins are suppressed. RestartGame clears it.
    /// </summary>
    public bool isMenu = true;

    /// <summary>
    /// Set only on a frame with no pointer movement, so one continuous swipe starts at most one
    /// spin.
    /// </summary>
    private bool isSpinReset = true;

    private Vector3 targetPosition;
    private Vector3 targetRotation;

    private bool spin = false;
    /// <summary>
    /// Degrees turned in the current spin; the spin ends at 360.
    /// </summary>
    private float spunAngle = 0;

    /// <summary>
    /// Read by EnemyManager for delay steps and effect thresholds; reset to 0 in RestartGame.
    /// </summary>
    public int goals;

    private float mouseX;
    private float mouseY;

    private bool isSpinAllowed;

    /// <summary>
    /// Read by the camera, the enemies and Update to freeze play; both reset methods clear it.
    /// </summary>
    public bool isDead = false;

    [HideInInspector]
    public float adTime = 45;

    [HideInInspector]
    public int rateUs = 0;

    [HideInInspector]
    public float timePast = 0;

    /// <summary>
    /// Half-width of the allowed target x; multiplied once by SetGroundWidth.newWidth, one second
    /// after Start.
    /// </summary>
    public float horizontalclampValue = 3f;

    public bool isSpeedUp = false;
    public bool isScaledUp = false;
    public Transform spriteTransform;

    public float speedUpDuration = 5;
    /// <summary>
    /// Base interval for EnemyManager's first speed-up threshold and the offset for choosing later
    /// ones; scaleUpAfterGoals plays the same role for scale-ups.
    /// </summary>
    public int speedUpAfterGoals = 3;

    public float scaleUpDuration = 10;
    public int scaleUpAfterGoals = 3;

    public float forceValueOnEnemies = 10f;
    public float scaleDamping = 1f;

    private Vector3 spriteScaleUpValue;
    private Vector3 spriteOriginalScale;

    public bool scaleUp = false;

    public GameObject playerSpeedUpEffect;

    private float groundCheck;

    void Start()
    {
        Invoke("SetHorizontalclampValue", 1);
        spriteTransform.eulerAngles = new Vector3(spriteTransform.eulerAngles.x, 0, spriteTransform.eulerAngles.z);
        spriteOriginalScale = SingletonForScripts<References>.Instance.playerSprite.transform.localScale;
        // Both scale targets are fixed here, so ScaleUp and ScaleDown always ease between the same
        // two values.
        spriteScaleUpValue = SingletonForScripts<References>.Instance.playerSprite.transform.localScale * 2;
        movementSpeedOriginal = movementSpeed;
        movementSpeedUp = movementSpeed * 2;
    }

    void SetHorizontalclampValue()
    {
        if (FindObjectOfType<SetGroundWidth>())
        {
            // For example, 3 with newWidth 1.5 becomes 4.5.
            horizontalclampValue *= FindObjectOfType<SetGroundWidth>().newWidth;
        }
    }

    void Update()
    {
        if (isDead)
            return;

        // Forward movement runs every frame, whether or not a press is held.
        MovePlayer();

        // Steering needs both a press that hit the touch trigger and the pointer still inside the
        // touch area.
        if(isPointerDown && isPointerEntered)
        {
            if (isSpinAllowed)
            {
                GetMouseInput();
                CheckForSpin();
            }

            MoveAndRotatePlayer();
        }
        
        // A spin keeps going after release until SpinPlayer reaches 360°.
        if(spin && !isMenu)
        {
            SpinPlayer();
        }

        // Runs every frame, so the scale keeps easing toward whichever target isScaledUp selects.
        if (isScaledUp)
        {
            ScaleUp();
        }
        else
        {
            ScaleDown();
        }
    }

    void LateUpdate()
    {
        if (isDead)
            return;
        if (isPointerDown && isPointerEntered)
        {
            // A factor of 10·0.016 = 0.16 covers 16% of the remaining distance per frame. Doing
            // this in LateUpdate applies it after Update's forward move and target update.
            transform.position = Vector3.Lerp(transform.position, targetPosition, movementDamping * Time.deltaTime);
        }
    }

    public void ForcedOnPointerDown()
    {
        // Sends synthetic enter and then down events to the touch button, so its handlers run as
        // if it were touched.
        PointerEventData data = new PointerEventData(SingletonForScripts<References>.Instance.currentEventSystem);
        ExecuteEvents.Execute<IPointerEnterHandler>(SingletonForScripts<References>.Instance.touchButton, data, ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute<IPointerDownHandler>(SingletonForScripts<References>.Instance.touchButton, data, ExecuteEvents.pointerDownHandler);
    }

    public void OnPointerDown()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Debug.DrawRay(ray.origin, ray.direction * 10, Color.red);

        // isPointerDown is set only when the ray hits a collider tagged TouchTrigger, but the spin
        // delay below is queued either way.
        if (Physics.Raycast(ray, out RaycastHit raycastHit))
        {
            if (raycastHit.collider.CompareTag("TouchTrigger"))
            {
                isPointerDown = true;
            }
        }

        // OnPointerUp cancels this pending call, so a tap shorter than 0.5 s never enables
        // spinning.
        Invoke("AllowSpin", 0.5f);
    }

    public void OnPointerUp()
    {
        isPointerDown = false;
        CancelInvoke("AllowSpin");
        isSpinAllowed = false;
        // Resets only the sprite's yaw and keeps its x and z tilt; OnPointerExit does the same.
        spriteTransform.eulerAngles = new Vector3(spriteTransform.eulerAngles.x, 0, spriteTransform.eulerAngles.z);
    }

    public void OnPointerExit()
    {
        isPointerEntered = false;
        spriteTransform.eulerAngles = new Vector3(spriteTransform.eulerAngles.x, 0, spriteTransform.eulerAngles.z);
    }

    public void OnPointerEnter()
    {
        isPointerEntered = true;
    }

    void AllowSpin()
    {
        isSpinAllowed = true;
    }

    void GetMouseInput()
    {
        // GetAxis gives pointer movement this frame, so these values measure swipe speed, not
        // position.
        mouseX = Input.GetAxis("Mouse X");
        mouseY = Input.GetAxis("Mouse Y");
    }

    void CheckForSpin()
    {
        // With spinDistance 1.5, a mouseX of 2 or a mouseY of -1.7 qualifies.
        if(mouseX > spinDistance || mouseY > spinDistance || mouseX < -spinDistance || mouseY < -spinDistance)
        {
            if (isSpinReset)
            {
                SingletonForScripts<SoundManager>.Instance.PlaySound(SoundManager.SoundName.SPINSOUND);
                isSpinReset = false;
                this.spin = true;
                // Zeroing yaw makes the 360° count start from a straight heading.
                spriteTransform.eulerAngles = new Vector3(spriteTransform.eulerAngles.x, 0f, spriteTransform.eulerAngles.z);
                CheckSpinAngle();
            }
        }
        else if(mouseX == 0 && mouseY == 0)
        {
            // Only a frame with no pointer movement at all rearms spinning.
            isSpinReset = true;
        }
    }

    void CheckSpinAngle()
    {
        // Positive motion on either axis gives a positive direction. For example, mouseX 2 gives
        // +10 per frame and mouseY -2 gives -10.
        if (mouseX > spinDistance || mouseY > spinDistance)
        {
            spinSpeed = Mathf.Abs(spinSpeed);
        }
        else
        {
            spinSpeed = Mathf.Abs(spinSpeed) * -1;
        }
    }

    void SpinPlayer()
    {
        // The turn per frame is not scaled by time, so at 10 degrees a spin always takes 36
        // frames.
        spriteTransform.Rotate(0, spinSpeed, 0);
        spunAngle += Mathf.Abs(spinSpeed);

        // Resetting yaw to 0 discards any overshoot, for example 364° with a speed of 7.
        if(spunAngle >= 360)
        {
            spin = false;
            spunAngle = 0f;
            spriteTransform.eulerAngles = new Vector3(spriteTransform.eulerAngles.x, 0, spriteTransform.eulerAngles.z);
        }
    }

    void MovePlayer()
    {
        transform.position += transform.forward * movementSpeed * Time.deltaTime;
    }

    void MoveAndRotatePlayer()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out RaycastHit raycastHit))
        {
            // x is clamped to ±horizontalclampValue, y stays the player's and z is the hit
            // point's; a hit at x 5 with clamp 3 gives x 3.
            targetPosition = new Vector3(Mathf.Clamp(raycastHit.point.x,-horizontalclampValue, horizontalclampValue), transform.position.y, raycastHit.point.z);
            targetPosition += Vector3.forward * moveDistanceFromTouchPosition;

            // During a spin, SpinPlayer alone controls the sprite's yaw.
            if (!spin)
            {
                // rotationOffset is a dead zone: a hit within ±0.1 of the player's x eases the yaw
                // back to 0.
                if (raycastHit.point.x > transform.position.x + rotationOffset)
                {
                    targetRotation = AngleLerp(spriteTransform.eulerAngles, new Vector3(spriteTransform.eulerAngles.x, rotation, spriteTransform.eulerAngles.z), rotationDamping * Time.deltaTime);
                }
                else if (raycastHit.point.x < transform.position.x - rotationOffset)
                {
                    targetRotation = AngleLerp(spriteTransform.eulerAngles, new Vector3(spriteTransform.eulerAngles.x, -rotation, spriteTransform.eulerAngles.z), rotationDamping * Time.deltaTime);
                }
                else
                {
                    targetRotation = AngleLerp(spriteTransform.eulerAngles, new Vector3(spriteTransform.eulerAngles.x, 0, spriteTransform.eulerAngles.z), rotationDamping * Time.deltaTime);
                }
                spriteTransform.eulerAngles = targetRotation;
            }

        }
    }

    /// <summary>
    /// Maps 0..360 to -180..180, for example 270 → -90; nothing calls it.
    /// </summary>
    float ClampAngle(float angle)
    {
        if (angle >= 0 && angle <= 180)
            return angle;
        else
            return angle - 360;

    }

    /// <summary>
    /// LerpAngle takes the short way around on each axis, so easing from 350 to 30 passes through 0
    /// rather than 180.
    /// </summary>
    Vector3 AngleLerp(Vector3 StartAngle, Vector3 FinishAngle, float t)
    {
        float xLerp = Mathf.LerpAngle(StartAngle.x, FinishAngle.x, t);
        float yLerp = Mathf.LerpAngle(StartAngle.y, FinishAngle.y, t);
        float zLerp = Mathf.LerpAngle(StartAngle.z, FinishAngle.z, t);
        return new Vector3(xLerp, yLerp, zLerp);
    }

    void ScaleUp()
    {
        // The factor is deltaTime·scaleDamping, for example 0.016 per frame with damping 1.
        SingletonForScripts<References>.Instance.playerSprite.transform.localScale = Vector3.Lerp(SingletonForScripts<References>.Instance.playerSprite.transform.localScale, spriteScaleUpValue, Time.deltaTime * scaleDamping);
    }

    void ScaleDown()
    {
        SingletonForScripts<References>.Instance.playerSprite.transform.localScale = Vector3.Lerp(SingletonForScripts<References>.Instance.playerSprite.transform.localScale, spriteOriginalScale, Time.deltaTime * scaleDamping);
    }

    /// <summary>
    /// Hides the HUD and resets positions and enemies; it does not start spawning or change goals
    /// or isMenu.
    /// </summary>
    public void SetGameStartValues()
    {
        SingletonForScripts<HUD>.Instance.hudCanvasGroup.interactable = false;
        SingletonForScripts<HUD>.Instance.hudCanvasGroup.blocksRaycasts = false;
        SingletonForScripts<HUD>.Instance.hudCanvasGroup.alpha = 0;

        isDead = false;
        SetValues();

    }

    public void DestroyAllEnemies()
    {
        // Only objects tagged Enemy are removed.
        foreach(GameObject _enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Destroy(_enemy);
        }
    }

    public void RestartGame()
    {
        // The delay window returns to its starting values before the two spawn chains below are
        // queued, so their first delays use it.
        SingletonForScripts<EnemyManager>.Instance.minDelayRange = SingletonForScripts<EnemyManager>.Instance.startingMinDelayRange;
        SingletonForScripts<EnemyManager>.Instance.maxDelayRange = SingletonForScripts<EnemyManager>.Instance.startingMaxDelayRange;
        SetValues();

        // Two calls start two independent spawn chains.
        SingletonForScripts<EnemyManager>.Instance.InstantiateEnemyAfterWait();
        SingletonForScripts<EnemyManager>.Instance.InstantiateEnemyAfterWait();
        isGoalAllowed = true;
        goals = 0;
        SingletonForScripts<References>.Instance.goalsText.text = goals.ToString();
        isDead = false;
        isMenu = false;

        // The move is relative, so each restart shifts the hit particles another 20 units along x.
        SingletonForScripts<References>.Instance.hitParticles.transform.position += Vector3.right * 20;
        SingletonForScripts<References>.Instance.hitParticles.GetComponent<ParticleSystem>().Stop();
        SingletonForScripts<References>.Instance.hitParticles.SetActive(false);
        SingletonForScripts<References>.Instance.hitParticles.SetActive(true);
        gameObject.SetActive(true);

        isSpeedUp = false;
        movementSpeed = movementSpeedOriginal;
        // The camera gets the player's base speed, so both advance at the same rate while the
        // player faces +z.
        SingletonForScripts<References>.Instance.cameraBehavior.movementSpeed = movementSpeedOriginal;
        SingletonForScripts<References>.Instance.playerBehavior.playerSpeedUpEffect.SetActive(false);

        isScaledUp = false;
        SingletonForScripts<References>.Instance.playerSprite.transform.localScale = spriteOriginalScale;
        SingletonForScripts<References>.Instance.playerTrigger.transform.localScale = Vector3.one;

        // The effect thresholds go back to the configured goal intervals.
        SingletonForScripts<EnemyManager>.Instance.speedUpRandom = speedUpAfterGoals;
        SingletonForScripts<EnemyManager>.Instance.scaleUpRandom = scaleUpAfterGoals;

        // ResumeGame also shows the HUD and sets timeScale back to 1.
        SingletonForScripts<HUD>.Instance.ResumeGame();
    }

    void SetValues()
    {
        // Enemies are destroyed before the player and grounds are moved back to their starting
        // poses.
        DestroyAllEnemies();
        SingletonForScripts<References>.Instance.hitParticles.SetActive(false);
        SingletonForScripts<References>.Instance.BallGoalParticles.SetActive(false);

        // Only position and rotation are restored; scale is reset separately in RestartGame.
        CopyTransform(transform, SingletonForScripts<References>.Instance.playerStartingTransform);
        CopyTransform(SingletonForScripts<References>.Instance.ground1.transform, SingletonForScripts<References>.Instance.ground1StartingTransform);
        CopyTransform(SingletonForScripts<References>.Instance.ground2.transform, SingletonForScripts<References>.Instance.ground2StartingTransform);
        CopyTransform(SingletonForScripts<References>.Instance.ground3.transform, SingletonForScripts<References>.Instance.ground3StartingTransform);
        CopyTransform(SingletonForScripts<References>.Instance.camera.transform, SingletonForScripts<References>.Instance.cameraStartingTransform);
        spriteTransform.eulerAngles = new Vector3(spriteTransform.eulerAngles.x, 0, spriteTransform.eulerAngles.z);

    }

    public void CopyTransform(Transform t1, Transform t2)
    {
        // Copies t2's world position and rotation onto t1.
        t1.position = t2.position;
        t1.rotation = t2.rotation;
    }
}
