/*
 * Runs a scripted session against the scene that Scene.Load builds and logs what the game's
 * objects show at each stage: the menu, starting play, a held touch and a swipe, ten seconds of
 * running, pause and resume, and the leaderboard calls. Time moves only through Scene.Run, which
 * steps whole frames of 1/60 s. The touch goes through Scene.Press and Scene.Release. Each stage
 * reads the state that the stages before it left.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part: loads the scene, steps frames at 60 a second and passes on touches and
/// button presses, writing what happens.
/// </summary>
public static class Program
{
    /// <summary>
    /// Labels an enemy by the side of the camera's x it stood on the first time it was looked up,
    /// and keeps that label. An enemy first seen at x -6 with the camera at x 0 stays "left" even
    /// after it crosses over.
    /// </summary>
    static string Side(Dictionary<GameObject, string> sides, GameObject enemy)
    {
        if (!sides.ContainsKey(enemy))
        {
            sides[enemy] = enemy.transform.position.x < SingletonForScripts<References>.Instance.camera.transform.position.x ? "left" : "right";
        }
        return sides[enemy];
    }

    public static void Main()
    {
        // Load clears any earlier scene first, and no Awake or Start runs until the first frame
        // that Run steps.
        References references = Scene.Load();
        PlayerBehaviour player = references.playerBehavior;

        Debug.Log("1. Menu");
        Scene.Run(1);
        Debug.Log($"   one second in: player z {player.transform.position.z:F2}, isMenu {player.isMenu}, steering clamp {player.horizontalclampValue:F2}");

        Debug.Log("2. Play");
        player.RestartGame();
        Debug.Log($"   goals text \"{references.goalsText.text}\", isMenu {player.isMenu}, HUD alpha {SingletonForScripts<HUD>.Instance.hudCanvasGroup.alpha}");

        Debug.Log("3. Touch");
        Scene.Press(new Vector3(800, 700, 0));
        Scene.Run(0.25f);
        Debug.Log($"   held right of the player: player x {player.transform.position.x:F2}, sprite tilt {player.spriteTransform.eulerAngles.y:F1} after 0.25 s");
        Scene.Run(0.75f);
        Debug.Log($"   a second in: player x {player.transform.position.x:F2} (at the touch point), sprite tilt {player.spriteTransform.eulerAngles.y:F1}");
        Input.mousePosition += new Vector3(30, 0, 0);
        // Ten frames: 10/60 s times 60 rounds to 10.
        Scene.Run(10f / 60);
        Debug.Log($"   swipe: sprite spun to {player.spriteTransform.eulerAngles.y:F1} after 10 frames");
        Scene.Run(0.5f);
        Debug.Log($"   after the spin: sprite {player.spriteTransform.eulerAngles.y:F1}");
        Scene.Release();
        Scene.Run(1f / 60);
        Debug.Log($"   released: steering {player.isPointerDown}, sprite {player.spriteTransform.eulerAngles.y:F1}");

        Debug.Log("4. Running");
        var sides = new Dictionary<GameObject, string>();
        for (int second = 1; second <= 10; second++)
        {
            Scene.Run(1);
            // The enemy template is a prefab kept out of the scene, so only spawned enemies are
            // found and labelled.
            string enemies = string.Join(", ", GameObject.FindGameObjectsWithTag("Enemy").Select(e => $"{Side(sides, e)} at {e.transform.position}"));
            Debug.Log($"   {second,2}s: player z {player.transform.position.z:F2}, camera z {references.camera.transform.position.z:F2}, ground z {references.ground1.transform.position.z:F2} {references.ground2.transform.position.z:F2} {references.ground3.transform.position.z:F2}, enemies [{enemies}]");
        }

        Debug.Log("5. Pause");
        SingletonForScripts<HUD>.Instance.PauseGame();
        // The resume line also measures from this z, so its figure includes any movement during
        // the two paused seconds.
        float pausedZ = player.transform.position.z;
        Scene.Run(2);
        Debug.Log($"   HUD alpha {SingletonForScripts<HUD>.Instance.hudCanvasGroup.alpha}, popups open {string.Join(", ", GameObject.FindGameObjectsWithTag("Popup").Select(p => p.name))}, time scale {Time.timeScale}, player moved {player.transform.position.z - pausedZ:F2} in 2 s");
        SingletonForScripts<HUD>.Instance.ResumeGame();
        Scene.Run(1);
        Debug.Log($"   resumed: HUD alpha {SingletonForScripts<HUD>.Instance.hudCanvasGroup.alpha}, time scale {Time.timeScale}, player moved {player.transform.position.z - pausedZ:F2} in 1 s");

        Debug.Log("6. Leaderboard");
        LeaderBoardUIHandler leaderboard = Object.FindObjectOfType<LeaderBoardUIHandler>();
        leaderboard.SignIn();
        leaderboard.SubmitScore();
        leaderboard.showLeaderBoard();
        leaderboard.SignOut();
        leaderboard.SubmitScore();
    }
}
