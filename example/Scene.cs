/*
 * Builds the game's scene in code and drives it. Load creates each object, adds its components and
 * fills both the References fields and the public fields that the scripts read. Run advances the
 * engine by whole frames, and Press and Release send pointer events to the touch button. Press and
 * Release find the button and event system through SingletonForScripts<References>, so they work
 * only after Load. Templates for enemies, effects and the pause popup go through Engine.Prefab,
 * which keeps them out of the frame loop and the Find calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code on the engine stand-in and wired as the inspector wires it.
/// Placeholder art only: plain sprites and a named blank clip.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Length of one ground tile along z, 10.825. Load lays three tiles end to end at z 0, 10.825
    /// and 21.65.
    /// </summary>
    public const float TileLength = 21.65f / 2;

    /// <summary>
    /// The parent is set before the position, and position is the world position. So a child lands
    /// at the given point, not offset by its parent.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged")
    {
        GameObject gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.parent = parent;
        gameObject.transform.position = position;
        return gameObject;
    }

    static BoxCollider Box(GameObject gameObject, Vector3 size, bool isTrigger = false)
    {
        BoxCollider collider = gameObject.AddComponent<BoxCollider>();
        collider.size = size;
        collider.isTrigger = isTrigger;
        return collider;
    }

    /// <summary>
    /// Steps the frame loop at 60 frames a second.
    /// </summary>
    public static void Run(float seconds)
    {
        // The frame count is seconds times 60, rounded. 0.25 s gives 15 frames and 1/60 s gives
        // one, while anything under 1/120 s gives none.
        for (int frame = 0; frame < System.Math.Round(seconds * 60); frame++)
        {
            // Always a 1/60 s step. Engine.Step scales it by Time.timeScale, so with a time scale
            // of 0 frames still pass but Time.time stays put.
            Engine.Step(1f / 60);
        }
    }

    /// <summary>
    /// A finger put down on the touch button at a screen point: the event system's pointer enter and down.
    /// </summary>
    public static void Press(Vector3 screenPoint)
    {
        // The pointer moves before the events are sent, so the handlers read the touch point.
        Input.mousePosition = screenPoint;
        PointerEventData data = new PointerEventData(SingletonForScripts<References>.Instance.currentEventSystem);
        // Enter, then down, the order in which the event system reports a finger landing on the
        // button.
        ExecuteEvents.Execute<IPointerEnterHandler>(SingletonForScripts<References>.Instance.touchButton, data, ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute<IPointerDownHandler>(SingletonForScripts<References>.Instance.touchButton, data, ExecuteEvents.pointerDownHandler);
    }

    /// <summary>
    /// The finger lifted: the event system's pointer up and exit.
    /// </summary>
    public static void Release()
    {
        EventTrigger touchButton = SingletonForScripts<References>.Instance.touchButton.GetComponent<EventTrigger>();
        // Release calls the trigger's methods directly with null event data, unlike Press, which
        // builds a PointerEventData and goes through ExecuteEvents.
        touchButton.OnPointerUp(null);
        touchButton.OnPointerExit(null);
    }

    public static References Load()
    {
        Engine.LoadScene();
        References references = Make("References", Vector3.zero).AddComponent<References>();

        GameObject camera = Make("Main Camera", new Vector3(0, 6, -6), null, "MainCamera");
        camera.transform.eulerAngles = new Vector3(35, 0, 0);
        camera.AddComponent<Camera>();
        references.camera = camera;
        references.cameraBehavior = camera.AddComponent<CameraBehavior>();
        // A separate unparented marker copies the camera's start position and rotation, so it
        // keeps them while the camera moves.
        references.cameraStartingTransform = Make("CameraStart", camera.transform.position).transform;
        references.cameraStartingTransform.rotation = camera.transform.rotation;

        // The player's box is 1 high, centred at y 0.5, so it spans y 0 to 1. It therefore
        // overlaps the ground tiles' triggers, which span y -0.05 to 0.05.
        GameObject player = Make("Player", new Vector3(0, 0.5f, 0), null, "Player");
        Box(player, new Vector3(0.6f, 1, 0.6f));
        PlayerBehaviour playerBehaviour = player.AddComponent<PlayerBehaviour>();
        playerBehaviour.movementSpeed = 4;
        references.player = player;
        references.playerBehavior = playerBehaviour;
        references.cameraBehavior.player = player.transform;
        references.playerStartingTransform = Make("PlayerStart", player.transform.position).transform;
        references.playerSprite = Make("PlayerSprite", player.transform.position, player.transform);
        references.playerSprite.AddComponent<SpriteRenderer>();
        playerBehaviour.spriteTransform = references.playerSprite.transform;
        references.playerTrigger = Make("PlayerTrigger", player.transform.position, player.transform);
        playerBehaviour.playerSpeedUpEffect = Make("PlayerSpeedUpEffect", player.transform.position, player.transform);
        playerBehaviour.playerSpeedUpEffect.SetActive(false);

        // A thin trigger plane parented to the camera, so it travels with it. At build it spans x
        // -10 to 10 and z -20 to 40, and the Physics.Raycast here counts triggers.
        Box(Make("TouchArea", new Vector3(0, 0.05f, 10), camera.transform, "TouchTrigger"), new Vector3(20, 0.02f, 60), true);

        GameObject ground = Make("Ground", Vector3.zero);
        ground.AddComponent<SetGroundWidth>();
        GameObject[] tiles = new GameObject[3];
        Transform[] tileStarts = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            tiles[i] = Make("Ground" + (i + 1), new Vector3(0, 0, i * TileLength), ground.transform);
            Box(tiles[i], new Vector3(8, 0.1f, TileLength), true);
            tiles[i].AddComponent<GroundBehavior>();
            tileStarts[i] = Make("Ground" + (i + 1) + "Start", tiles[i].transform.position).transform;
        }
        for (int i = 0; i < 3; i++)
        {
            // (i + 2) % 3 links tile 0 to tile 2, tile 1 to tile 0 and tile 2 to tile 1: each tile
            // points to the one before it in the ring.
            tiles[i].GetComponent<GroundBehavior>().otherGroundTransform = tiles[(i + 2) % 3].transform;
        }
        references.ground1 = tiles[0];
        references.ground2 = tiles[1];
        references.ground3 = tiles[2];
        references.ground1StartingTransform = tileStarts[0];
        references.ground2StartingTransform = tileStarts[1];
        references.ground3StartingTransform = tileStarts[2];

        GameObject enemy = Make("Enemy", Vector3.zero, null, "Enemy");
        Box(enemy, new Vector3(0.6f, 1, 0.6f));
        enemy.AddComponent<EnemyAI>();
        GameObject enemySprite = Make("EnemySprite", Vector3.zero, enemy.transform);
        enemySprite.AddComponent<SpriteRenderer>();
        enemySprite.AddComponent<EnemySpriteBehavior>().enemy = enemy;

        EnemyManager enemyManager = Make("EnemyManager", Vector3.zero).AddComponent<EnemyManager>();
        enemyManager.enemyPrefab = Engine.Prefab(enemy);
        // Spawn points sit at x -6 and 6, at world z 12 and 16 when built. They are camera
        // children, so they move with the camera.
        enemyManager.enemySpawnPointsLeft = new[] { Make("Left1", new Vector3(-6, 0.1f, 12), camera.transform).transform, Make("Left2", new Vector3(-6, 0.1f, 16), camera.transform).transform };
        enemyManager.enemySpawnPointsRight = new[] { Make("Right1", new Vector3(6, 0.1f, 12), camera.transform).transform, Make("Right2", new Vector3(6, 0.1f, 16), camera.transform).transform };
        enemyManager.speedUpPosition = Make("SpeedUpPosition", new Vector3(-1.5f, 0.5f, 14), camera.transform).transform;
        enemyManager.scaleUpPosition = Make("ScaleUpPosition", new Vector3(1.5f, 0.5f, 14), camera.transform).transform;
        references.speedUpEffect = Engine.Prefab(Make("SpeedUp", Vector3.zero, null, "SpeedUp"));
        references.scaleUpEffect = Engine.Prefab(Make("ScaleUp", Vector3.zero, null, "ScaleUp"));

        GameObject hud = Make("HUD", Vector3.zero);
        hud.AddComponent<CanvasGroup>();
        hud.AddComponent<HUD>();
        references.goalsText = Make("GoalsText", Vector3.zero, hud.transform).AddComponent<Text>();
        references.currentEventSystem = Make("EventSystem", Vector3.zero).AddComponent<EventSystem>();
        EventTrigger touchButton = Make("TouchButton", Vector3.zero, hud.transform).AddComponent<EventTrigger>();
        // The touch button's events go straight to the player's handlers. Press and Release reach
        // those handlers only through this trigger.
        touchButton.pointerEnter = playerBehaviour.OnPointerEnter;
        touchButton.pointerDown = playerBehaviour.OnPointerDown;
        touchButton.pointerUp = playerBehaviour.OnPointerUp;
        touchButton.pointerExit = playerBehaviour.OnPointerExit;
        references.touchButton = touchButton.gameObject;

        references.hitParticles = Make("HitParticles", Vector3.zero);
        references.hitParticles.AddComponent<ParticleSystem>();
        references.BallGoalParticles = Make("BallGoalParticles", Vector3.zero);
        references.BallGoalParticles.AddComponent<ParticleSystem>();

        GameObject managers = Make("Managers", Vector3.zero);
        // popups is indexed by MenuManager.PopupName, so index 0 must be the PauseMenu prefab.
        managers.AddComponent<MenuManager>().popups = new[] { Engine.Prefab(Make("PauseMenu", Vector3.zero, null, "Popup")) };
        SoundManager soundManager = managers.AddComponent<SoundManager>();
        soundManager.audioSource = managers.AddComponent<AudioSource>();
        // Index 0 matches SoundManager.SoundName.SPINSOUND.
        soundManager.sounds = new[] { new AudioClip { name = "SpinSound" } };
        managers.AddComponent<GAManager>();
        managers.AddComponent<LeaderboardManager>().Leaderboard_ID = "leaderboard_best_run";
        managers.AddComponent<LeaderBoardUIHandler>();
        return references;
    }
}
