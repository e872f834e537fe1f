/*
 * Scene.Load fills every field. The scripts read them through
 * SingletonForScripts<References>.Instance, which finds this component in the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds the scene's objects that the scripts reach through it.
/// </summary>
public class References : MonoBehaviour
{
    public GameObject player;
    public GameObject playerSprite;
    public GameObject playerTrigger;
    public GameObject touchButton;
    public GameObject hitParticles;
    public GameObject BallGoalParticles;
    /// <summary>
    /// These two hold prefabs kept out of the scene, not live objects.
    /// </summary>
    public GameObject speedUpEffect;
    public GameObject scaleUpEffect;
    public GameObject ground1;
    public GameObject ground2;
    public GameObject ground3;
    public GameObject camera;

    /// <summary>
    /// Separate marker objects that hold the positions captured at build time, and the rotation too
    /// for the camera. They stay put while the player, tiles and camera move.
    /// </summary>
    public Transform playerStartingTransform;
    public Transform ground1StartingTransform;
    public Transform ground2StartingTransform;
    public Transform ground3StartingTransform;
    public Transform cameraStartingTransform;

    public PlayerBehaviour playerBehavior;
    public CameraBehavior cameraBehavior;
    public EventSystem currentEventSystem;
    public Text goalsText;
}
