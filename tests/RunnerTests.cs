using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, in the example's scene, stepping the frame loop; then the rules
/// that the jobs rest on.
/// </summary>
public class RunnerTests
{
    /// <summary>
    /// Object references of the loaded scene; SteeringClampAndTiltDeadZone loads a new scene and
    /// replaces them.
    /// </summary>
    References r;
    /// <summary>
    /// A press point right of the centre of the 1080-wide screen (800 &gt; 540), used to steer the
    /// player right.
    /// </summary>
    readonly Vector3 right = new Vector3(800, 700, 0);

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own reloaded scene; the
    /// 0.1 s run lets the scene's first frames pass before the test acts.
    /// </summary>
    public RunnerTests()
    {
        Screen.width = 1080;
        Screen.height = 1920;
        r = Scene.Load();
        Scene.Run(0.1f);
    }

    PlayerBehaviour Player => r.playerBehavior;
    EnemyManager Enemies => SingletonForScripts<EnemyManager>.Instance;
    /// <summary>
    /// LerpAngle from 0 with t = 1 maps the yaw into the range -180 to 180, so a yaw of 335 reads
    /// as -25 and left and right tilts differ in sign.
    /// </summary>
    float Tilt => Mathf.LerpAngle(0, Player.spriteTransform.eulerAngles.y, 1);
    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    /// <summary>
    /// Swaps Console.Out for a string writer while the action runs, then puts the old writer back
    /// and returns everything written in between.
    /// </summary>
    static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        action();
        Console.SetOut(console);
        return log.ToString();
    }

    /// <summary>
    /// Moves the pointer sideways by the given pixels and runs one 60 Hz frame, so the whole move
    /// is seen as a single frame's drag.
    /// </summary>
    void Swipe(float distance)
    {
        Input.mousePosition += new Vector3(distance, 0, 0);
        Scene.Run(1f / 60);
    }

    /// <summary>
    /// Steps frames until the number of "Enemy" objects changes, for at most 600 frames (10 s at 60
    /// fps). It returns the object at the old count's index, or null when nothing new appeared in
    /// that window.
    /// </summary>
    static GameObject NextSpawn()
    {
        int count = Tagged("Enemy").Length;
        for (int frame = 0; frame < 600 && Tagged("Enemy").Length == count; frame++)
        {
            Engine.Step(1f / 60);
        }
        return Tagged("Enemy").ElementAtOrDefault(count);
    }

    [Fact]
    public void RunAndCamera()
    {
        Scene.Run(1);
        Assert.Equal(4.4f, Player.transform.position.z, 2);
        Assert.Equal(-5.89f, r.camera.transform.position.z, 2);
        Player.transform.position = new Vector3(5, 0.5f, 5);
        Scene.Run(10);
        Assert.Equal(1.74f, r.camera.transform.position.x, 2);
        // While the player is dead, neither the player nor the camera may move during a full
        // second.
        Player.isDead = true;
        Vector3 player = Player.transform.position, camera = r.camera.transform.position;
        Scene.Run(1);
        Assert.Equal(player, Player.transform.position);
        Assert.Equal(camera, r.camera.transform.position);
    }

    [Fact]
    public void Steer()
    {
        // Holding the right side for 0.25 s must carry the player past x 1 and tilt the sprite
        // over 25 degrees. After release and a short settle, x must stay fixed and the tilt must
        // return to 0.
        Scene.Press(right);
        Scene.Run(0.25f);
        Assert.True(Player.transform.position.x > 1);
        Assert.True(Tilt > 25);
        Scene.Release();
        Scene.Run(0.1f);
        float x = Player.transform.position.x;
        Scene.Run(0.5f);
        Assert.Equal(x, Player.transform.position.x);
        Assert.Equal(0, Tilt, 3);
    }

    [Fact]
    public void ForcedPress()
    {
        // The pointer is placed without Scene.Press, so only ForcedOnPointerDown can start the
        // steering here.
        Input.mousePosition = right;
        Player.ForcedOnPointerDown();
        Scene.Run(0.25f);
        Assert.True(Player.transform.position.x > 1);
    }

    [Fact]
    public void Spin()
    {
        // After 0.6 s of holding, a 20 px swipe to the left tilts to -10. The tilt is back at 0
        // after 35 frames, and the spin sound must play exactly once. Splitting the log on the
        // sound text counts its occurrences: one occurrence gives two parts, so 2 - 1 = 1.
        Player.isMenu = false;
        Scene.Press(right);
        Scene.Run(0.6f);
        string log = Log(() =>
        {
            Swipe(-20);
            Assert.Equal(-10, Tilt, 3);
            Scene.Run(35f / 60);
            Assert.Equal(0, Tilt, 3);
            Scene.Run(1);
        });
        Assert.Equal(1, log.Split("Sound: SpinSound").Length - 1);
    }

    [Fact]
    public void EndlessGround()
    {
        // After 1.5 s the first ground tile must stand three tile lengths ahead, and the goal must
        // be allowed again.
        Player.isGoalAllowed = false;
        Scene.Run(1.5f);
        Assert.Equal(Scene.TileLength * 3, r.ground1.transform.position.z, 3);
        Assert.True(Player.isGoalAllowed);
    }

    [Fact]
    public void EnemySpawning()
    {
        Player.RestartGame();
        Scene.Run(3.9f);
        Assert.Empty(Tagged("Enemy"));
        // Labels an enemy by which spawn point list holds its exact position.
        string Side(GameObject enemy) =>
            Enemies.enemySpawnPointsLeft.Any(p => p.position.Equals(enemy.transform.position)) ? "left" :
            Enemies.enemySpawnPointsRight.Any(p => p.position.Equals(enemy.transform.position)) ? "right" : "elsewhere";
        var spawns = new System.Collections.Generic.List<string>();
        while (spawns.Count < 2)
        {
            Engine.Step(1f / 60);
            // Skip(spawns.Count) labels only the enemies that appeared since the last frame, so
            // each spawn is recorded once.
            spawns.AddRange(Tagged("Enemy").Skip(spawns.Count).Select(Side));
        }
        Assert.InRange(Time.time, 4.1f, 6.2f);
        // The first two spawns must come between 4.1 and 6.2 s of game time, first on the left and
        // then on the right.
        Assert.Equal(new[] { "left", "right" }, spawns);
    }

    [Fact]
    public void EnemyChase()
    {
        Player.RestartGame();
        EnemyAI enemy = NextSpawn().GetComponent<EnemyAI>();
        Assert.InRange(enemy.movementSpeed, enemy.minMovementSpeed, enemy.maxMovementSpeed);
        Scene.Run(1.5f);
        Vector3 toPlayer = Player.transform.position - enemy.transform.position;
        Vector3 forward = enemy.transform.forward;
        // The enemy's heading, projected on the ground plane, must be within about 25.8 degrees of
        // the player, because acos(0.9) ≈ 25.8°.
        Assert.True(forward.x * toPlayer.x + forward.z * toPlayer.z > 0.9f * new Vector3(toPlayer.x, 0, toPlayer.z).magnitude);
        Assert.Equal(0.1f, enemy.transform.position.y, 4);
        Assert.Equal(0, Mathf.LerpAngle(0, enemy.transform.eulerAngles.x, 1), 3);
        Assert.Equal(0, Mathf.LerpAngle(0, enemy.transform.eulerAngles.z, 1), 3);
        // With the player one unit in front of the enemy, one frame must be enough to drop the
        // enemy to its minimum speed.
        Player.transform.position = enemy.transform.position + Vector3.forward;
        Scene.Run(1f / 60);
        Assert.Equal(enemy.minMovementSpeed, enemy.movementSpeed);
    }

    [Fact]
    public void OffScreenCleanup()
    {
        Player.isMenu = false;
        GameObject enemy = Object.Instantiate(Enemies.enemyPrefab, new Vector3(0, 0.1f, 4), Quaternion.identity);
        Scene.Run(0.1f);
        // Stopping the enemy keeps it from moving, so only the test's own moves decide whether it
        // is on screen.
        enemy.GetComponent<EnemyAI>().StopMovement();
        enemy.transform.position = new Vector3(0, 0.1f, -20);
        Scene.Run(0.5f);
        enemy.transform.position = new Vector3(0, 0.1f, 4);
        // The earlier 0.5 s off screen plus 0.9 s more would be 1.4 s, yet the enemy survives. So
        // the off-screen time that counts must be continuous and start again when the enemy
        // returns; removal falls between 0.9 and 1.1 s.
        Scene.Run(1);
        Assert.True(enemy);
        enemy.transform.position = new Vector3(0, 0.1f, -20);
        Scene.Run(0.9f);
        Assert.True(enemy);
        Scene.Run(0.2f);
        Assert.False(enemy);
        // Spawning must still go on after an enemy has been cleaned up.
        Assert.NotNull(NextSpawn());
    }

    [Fact]
    public void Progression()
    {
        Player.isMenu = false;
        // Each row gives the delay range set from that goal count; between rows the last range
        // carries over. Goals 1 and 2 expect (4, 6), and goal 7, for example, still expects (3, 4)
        // from row 6.
        var steps = new (int goals, float min, float max)[] { (3, 3, 5), (6, 3, 4), (9, 2, 3), (12, 1, 3), (15, 1, 2), (18, 1, 1), (21, 0, 1), (24, 0, 0), (27, 0, 0) };
        (float, float) expected = (4, 6);
        for (int goals = 1; goals <= 27; goals++)
        {
            Player.goals = goals;
            Enemies.SetDelayLimitAccordingToGoals();
            foreach (var step in steps.Where(s => s.goals == goals))
            {
                expected = (step.min, step.max);
            }
            Assert.Equal(expected, (Enemies.minDelayRange, Enemies.maxDelayRange));
        }
        // With the zero delay range of 27 goals, 4 s must give exactly two enemies.
        Scene.Run(4);
        Assert.Equal(2, Tagged("Enemy").Length);
    }

    [Fact]
    public void BoostPickups()
    {
        // Two goals give no pickups; at three goals one speed-up and one scale-up appear at their
        // set positions.
        Player.goals = 2;
        Enemies.CheckForSpeedScaleUp();
        Assert.Empty(Tagged("SpeedUp"));
        Player.goals = 3;
        Enemies.CheckForSpeedScaleUp();
        Assert.Equal(Enemies.speedUpPosition.position, Tagged("SpeedUp").Single().transform.position);
        Assert.Equal(Enemies.scaleUpPosition.position, Tagged("ScaleUp").Single().transform.position);
        // InRange includes both ends, so the random values may be 6, 8 or anything between.
        Assert.InRange(Enemies.speedUpRandom, 6, 8);
        Assert.InRange(Enemies.scaleUpRandom, 6, 8);
        // Pickups must last past 4.9 s and be gone by 5.1 s.
        Scene.Run(4.9f);
        Assert.Single(Tagged("SpeedUp"));
        Scene.Run(0.2f);
        Assert.Empty(Tagged("SpeedUp"));
        Assert.Empty(Tagged("ScaleUp"));
    }

    [Fact]
    public void BoostScale()
    {
        Transform sprite = r.playerSprite.transform;
        // The sprite must grow to scale 2 within 6 s of the scale-up and shrink back to 1 within 6
        // s after it ends; the check allows one decimal.
        Player.isScaledUp = true;
        Scene.Run(6);
        Assert.Equal(2, sprite.localScale.x, 1);
        Player.isScaledUp = false;
        Scene.Run(6);
        Assert.Equal(1, sprite.localScale.x, 1);
    }

    [Fact]
    public void PauseAndResume()
    {
        Player.RestartGame();
        HUD hud = SingletonForScripts<HUD>.Instance;
        // Pausing must log its design event, hide the HUD and block its input, and put the popup
        // under the menu manager.
        Assert.Contains("Design event: GamePlay:Pause", Log(hud.PauseGame));
        Assert.Equal((0f, false, false), (hud.hudCanvasGroup.alpha, hud.hudCanvasGroup.interactable, hud.hudCanvasGroup.blocksRaycasts));
        Assert.Equal(SingletonForScripts<MenuManager>.Instance.transform, Tagged("Popup").Single().transform.parent);
        Vector3 position = Player.transform.position;
        // During 7 s of pause the player must not move and no enemy may appear.
        Scene.Run(7);
        Assert.Equal(position, Player.transform.position);
        Assert.Empty(Tagged("Enemy"));
        hud.ResumeGame();
        // Resuming must show the HUD again and set the time scale back to 1, and the next 0.1 s
        // must move the player.
        Assert.Equal((1f, true, true, 1f), (hud.hudCanvasGroup.alpha, hud.hudCanvasGroup.interactable, hud.hudCanvasGroup.blocksRaycasts, Time.timeScale));
        Scene.Run(0.1f);
        Assert.NotEqual(position, Player.transform.position);
    }

    /// <summary>
    /// A run left in a mess: the scene that SetGameStartValues and RestartGame put back.
    /// </summary>
    void Mess()
    {
        Player.isMenu = false;
        // An enemy in front of the player, one of the things that must be gone after the reset.
        Object.Instantiate(Enemies.enemyPrefab, new Vector3(0, 0.1f, 4), Quaternion.identity);
        Scene.Press(right);
        Scene.Run(3);
        Player.isDead = true;
        r.hitParticles.SetActive(true);
        r.BallGoalParticles.SetActive(true);
    }

    void AssertStartValues()
    {
        Assert.False(Player.isDead);
        Assert.Empty(Tagged("Enemy"));
        Assert.False(r.hitParticles.activeSelf && r.BallGoalParticles.activeSelf);
        // Player, ground tiles and camera must all stand at their starting transforms.
        Assert.Equal(r.playerStartingTransform.position, Player.transform.position);
        Assert.Equal(r.ground1StartingTransform.position, r.ground1.transform.position);
        Assert.Equal(r.ground2StartingTransform.position, r.ground2.transform.position);
        Assert.Equal(r.ground3StartingTransform.position, r.ground3.transform.position);
        Assert.Equal(r.cameraStartingTransform.position, r.camera.transform.position);
        Assert.Equal(0, Tilt, 3);
    }

    [Fact]
    public void GameStartValues()
    {
        Mess();
        Player.SetGameStartValues();
        AssertStartValues();
        // SetGameStartValues leaves the HUD hidden, unlike RestartGame, which ends with it shown.
        Assert.Equal(0, SingletonForScripts<HUD>.Instance.hudCanvasGroup.alpha);
    }

    [Fact]
    public void Restart()
    {
        Mess();
        // Sets every value that RestartGame must put back: goals, delays, speeds, boosts, scales,
        // pickup counters, pause and menu.
        Player.goals = 5;
        Enemies.minDelayRange = Enemies.maxDelayRange = 1;
        Player.movementSpeed = r.cameraBehavior.movementSpeed = 8;
        Player.playerSpeedUpEffect.SetActive(true);
        Player.isSpeedUp = Player.isScaledUp = true;
        r.playerSprite.transform.localScale = r.playerTrigger.transform.localScale = new Vector3(2, 2, 2);
        Enemies.speedUpRandom = Enemies.scaleUpRandom = 9;
        SingletonForScripts<HUD>.Instance.PauseGame();
        Player.isMenu = true;

        Player.RestartGame();
        r.hitParticles.SetActive(false);
        AssertStartValues();
        Assert.Equal((4f, 6f), (Enemies.minDelayRange, Enemies.maxDelayRange));
        Assert.Equal((0, "0", false), (Player.goals, r.goalsText.text, Player.isMenu));
        Assert.Equal((4f, 4f, false), (Player.movementSpeed, r.cameraBehavior.movementSpeed, Player.playerSpeedUpEffect.activeSelf));
        Assert.False(Player.isSpeedUp || Player.isScaledUp);
        Assert.Equal((Vector3.one, Vector3.one), (r.playerSprite.transform.localScale, r.playerTrigger.transform.localScale));
        Assert.Equal((3, 3), (Enemies.speedUpRandom, Enemies.scaleUpRandom));
        Assert.Equal((1f, 1f), (SingletonForScripts<HUD>.Instance.hudCanvasGroup.alpha, Time.timeScale));
        // With the restored delay range of 4 to 6 s, 6.1 s must give exactly two enemies.
        Scene.Run(6.1f);
        Assert.Equal(2, Tagged("Enemy").Length);
    }

    [Fact]
    public void Leaderboard()
    {
        Assert.Contains("Successfully Signed-in to LeaderBoard", Log(() =>
        {
            // Loading the scene again must sign in to the leaderboard, and that sign-in is logged.
            Scene.Load();
            Scene.Run(0.1f);
        }));
        Assert.Equal(Social.Active, GooglePlayGames.PlayGamesPlatform.Instance);
        LeaderBoardUIHandler buttons = Object.FindObjectOfType<LeaderBoardUIHandler>();
        string log = Log(() =>
        {
            buttons.SignIn();
            buttons.SubmitScore();
            buttons.showLeaderBoard();
            buttons.SignOut();
            buttons.SubmitScore();
        });
        // Sign-in, a submitted score of 3000 and the shown board must each log one line; after
        // sign-out the second submit must log that the score was not updated.
        Assert.Equal("Successfully Signed-in to LeaderBoard\nScore3000 Updated!!!\nLeaderboard leaderboard_best_run: local player 3000\nScore was not Updated!!!\n", log);
    }

    [Fact]
    public void Blinking()
    {
        Blinking blinking = r.playerSprite.AddComponent<Blinking>();
        blinking.sRenderer = r.playerSprite.GetComponent<SpriteRenderer>();
        // The renderer is turned off first, so the next check shows that StartBlinking turns it on
        // at once.
        blinking.sRenderer.enabled = false;
        blinking.StartBlinking();
        Assert.True(blinking.sRenderer.enabled);
        // The renderer must be off at 0.35 s, on again at 0.65 s and off after 2.65 s.
        Scene.Run(0.35f);
        Assert.False(blinking.sRenderer.enabled);
        Scene.Run(0.3f);
        Assert.True(blinking.sRenderer.enabled);
        Scene.Run(2);
        Assert.False(blinking.sRenderer.enabled);
    }

    [Fact]
    public void DestroyAfter()
    {
        GameObject effect = new GameObject();
        effect.AddComponent<DestroyAfter>();
        // The object must still exist at 1.95 s and be gone by 2.05 s.
        Scene.Run(1.95f);
        Assert.True(effect);
        Scene.Run(0.1f);
        Assert.False(effect);
    }

    [Fact]
    public void SteeringClampAndTiltDeadZone()
    {
        // A wider screen needs a new load, because the clamp value is read from the scene's start;
        // after 0.9 s it must be 3.
        Screen.width = 1440;
        r = Scene.Load();
        Scene.Run(0.9f);
        Assert.Equal(3, Player.horizontalclampValue);
        // A press at the exact centre, 720 of 1440, must leave the tilt at zero.
        Scene.Press(new Vector3(720, 700, 0));
        Scene.Run(0.25f);
        Assert.Equal(0, Tilt, 3);
        Scene.Press(new Vector3(200, 700, 0));
        Scene.Run(0.25f);
        Assert.True(Tilt < -25);
        // Holding the right edge for 3 s must settle the player at x 4.
        Scene.Press(new Vector3(1440, 700, 0));
        Scene.Run(3);
        Assert.Equal(4, Player.transform.position.x, 2);
    }

    [Fact]
    public void PressThatMissesTheTouchArea()
    {
        // This point on the 1080×1920 screen must not register as a press, so the player neither
        // takes the pointer nor moves.
        Scene.Press(new Vector3(540, 794, 0));
        Scene.Run(0.25f);
        Assert.False(Player.isPointerDown);
        Assert.Equal(0, Player.transform.position.x);
    }

    [Fact]
    public void SpinDirectionReArmAndTapCancel()
    {
        Player.isMenu = false;
        Scene.Press(right);
        Scene.Run(0.6f);
        string log = Log(() =>
        {
            // Two left swipes followed by a right swipe must end tilted to the right at 10.
            Swipe(-20);
            Swipe(-20);
            Scene.Run(1f / 60);
            Swipe(20);
            Assert.Equal(10, Tilt, 3);
            // A short press and release, then a fresh press held for 0.4 s before a right swipe.
            // The whole sequence must play the spin sound exactly twice.
            Scene.Release();
            Scene.Press(right);
            Scene.Run(0.2f);
            Scene.Release();
            Scene.Press(right);
            Scene.Run(0.4f);
            Swipe(20);
        });
        Assert.Equal(2, log.Split("Sound: SpinSound").Length - 1);
    }

    [Fact]
    public void EnemyHaltsAndMenu()
    {
        // An enemy made while the menu is up must be removed within 0.1 s.
        GameObject early = Object.Instantiate(Enemies.enemyPrefab, new Vector3(0, 0.1f, 4), Quaternion.identity);
        Scene.Run(0.1f);
        Assert.False(early);
        Player.isMenu = false;
        EnemyAI enemy = Object.Instantiate(Enemies.enemyPrefab, new Vector3(0, 0.1f, 4), Quaternion.identity).GetComponent<EnemyAI>();
        Scene.Run(0.1f);
        // Death, the menu and StopMovement are tried one at a time. Each must freeze the enemy's
        // position and heading for 0.2 s. Clearing the flags and calling ResumeMovement must get
        // it moving and turning again within 0.1 s.
        foreach (Action halt in new Action[] { () => Player.isDead = true, () => Player.isMenu = true, enemy.StopMovement })
        {
            halt();
            Vector3 position = enemy.transform.position;
            float heading = enemy.transform.eulerAngles.y;
            Scene.Run(0.2f);
            Assert.Equal(position, enemy.transform.position);
            Assert.Equal(heading, enemy.transform.eulerAngles.y, 3);
            Player.isDead = Player.isMenu = false;
            enemy.ResumeMovement();
            Scene.Run(0.1f);
            Assert.NotEqual(position, enemy.transform.position);
            Assert.NotEqual(heading, enemy.transform.eulerAngles.y, 3);
        }
    }

    [Fact]
    public void SpawnDroppedInMenu()
    {
        // With the menu up, no enemy may appear within 600 frames. After the menu is closed, none
        // may appear in the next 600 frames either, so the spawn skipped during the menu is not
        // made up for.
        Player.RestartGame();
        Player.isMenu = true;
        Assert.Null(NextSpawn());
        Player.isMenu = false;
        Assert.Null(NextSpawn());
    }
}
