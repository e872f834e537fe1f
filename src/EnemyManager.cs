/*
 * Spawns enemies after random delays, alternating between the left and right spawn point arrays.
 * It narrows the delay window at fixed multiples of progressionFactor goals. It also spawns
 * speed-up and scale-up effect objects when the goal count reaches a randomly chosen threshold,
 * then picks the next threshold. Start copies the starting delays and thresholds. Each spawn comes
 * from InstantiateEnemyAfterWait, which is called here, by EnemySpriteBehavior when an enemy
 * leaves view, and by PlayerBehaviour on restart. Spawns are skipped while in the menu.
 */
using UnityEngine;

public class EnemyManager : SingletonForScripts<EnemyManager>
{
    public GameObject enemyPrefab;

    public Transform[] enemySpawnPointsLeft;
    public Transform[] enemySpawnPointsRight;

    [HideInInspector]
    public float minDelayRange;
    [HideInInspector]
    public float maxDelayRange;

    public float startingMinDelayRange = 4;
    public float startingMaxDelayRange = 6;

    public Transform speedUpPosition;
    public Transform scaleUpPosition;

    public int speedUpRandom;
    public int scaleUpRandom;

    public int progressionFactor = 3;

    private bool isLeft = true;

    void Start()
    {
        minDelayRange = startingMinDelayRange;
        maxDelayRange = startingMaxDelayRange;
        speedUpRandom = SingletonForScripts<References>.Instance.playerBehavior.speedUpAfterGoals;
        scaleUpRandom = SingletonForScripts<References>.Instance.playerBehavior.scaleUpAfterGoals;
    }

    void InstantiateEnemiesOnStart()
    {
        // Two calls queue two independent delayed spawns.
        InstantiateEnemyAfterWait();
        InstantiateEnemyAfterWait();
    }

    public void InstantiateEnemyAfterWait()
    {
        float randomWaitTime = Random.Range(minDelayRange, maxDelayRange);
        // Calls do not cancel each other, so each call adds one pending spawn.
        Invoke("InstantiateEnemyOnRandomPosition", randomWaitTime);
    }

    void InstantiateEnemyOnRandomPosition()
    {
        // In the menu the spawn is dropped and nothing is requeued, so this chain of spawns ends.
        if (SingletonForScripts<References>.Instance.playerBehavior.isMenu)
            return;

        // isLeft flips on every spawn, so the sides alternate.
        if (isLeft)
        {
            isLeft = false;
            // The integer Random.Range excludes the max, giving an index from 0 to Length-1.
            int startingPoint = Random.Range(0, enemySpawnPointsLeft.Length);
            Instantiate(enemyPrefab, enemySpawnPointsLeft[startingPoint].position, Quaternion.identity);
        }
        else
        {
            isLeft = true;
            int startingPoint = Random.Range(0, enemySpawnPointsRight.Length);
            Instantiate(enemyPrefab, enemySpawnPointsRight[startingPoint].position, Quaternion.identity);
        }
    }

    public void SetDelayLimitAccordingToGoals()
    {
        int goals = SingletonForScripts<References>.Instance.player.GetComponent<PlayerBehaviour>().goals;

        // Exact equality means each step fires only at the goal count that matches. With factor 3
        // and starting 4..6 the window goes: 3 goals 3..5, 6 goals 3..4, 9 goals 2..3, 12 goals
        // 1..3, 15 goals 1..2, 18 goals 1..1, 21 goals 0..1, 24 goals 0..0.
        if (goals == progressionFactor)
        {
            minDelayRange -= 1;
            maxDelayRange -= 1;
        }

        else if (goals == progressionFactor * 2)
        {
            maxDelayRange -= 1;
            // An extra spawn chain starts here and another at 3× the factor, which raises the
            // number of enemies cycling at once.
            InstantiateEnemyAfterWait();
        }

        else if (goals == progressionFactor * 3)
        {
            minDelayRange -= 1;
            maxDelayRange -= 1;
            InstantiateEnemyAfterWait();
        }

        else if (goals == progressionFactor * 4)
        {
            minDelayRange -= 1;
        }

        else if (goals == progressionFactor * 5)
        {
            maxDelayRange -= 1;
        }

        else if (goals == progressionFactor * 6)
        {
            maxDelayRange -= 1;
        }

        else if (goals == progressionFactor * 7)
        {
            minDelayRange -= 1;
        }

        else if (goals == progressionFactor * 8)
        {
            maxDelayRange -= 1;
        }

        else if (goals == progressionFactor * 9)
        {
            maxDelayRange -= 1;
        }

        // Clamping keeps each bound between 0 and its starting value, so the 9× step cannot push
        // max below 0.
        minDelayRange = Mathf.Clamp(minDelayRange, 0, startingMinDelayRange);
        maxDelayRange = Mathf.Clamp(maxDelayRange, 0, startingMaxDelayRange);
    }

    public void CheckForSpeedScaleUp()
    {
        int goals = SingletonForScripts<References>.Instance.player.GetComponent<PlayerBehaviour>().goals;

        // The first threshold is speedUpAfterGoals (for example 3). After it fires, the next is
        // Random.Range(3+goals, 6+goals) with the max excluded: at 3 goals that gives 6..8. The
        // modulo test also fires at later multiples of the threshold.
        if (goals % speedUpRandom == 0)
        {
            InstantiateSpeedUpEffect();
            speedUpRandom = Random.Range(SingletonForScripts<References>.Instance.playerBehavior.speedUpAfterGoals + goals, SingletonForScripts<References>.Instance.playerBehavior.speedUpAfterGoals + goals + 3);
        }
        if (goals % scaleUpRandom == 0)
        {
            InstantiateScaleUpEffect();
            scaleUpRandom = Random.Range(SingletonForScripts<References>.Instance.playerBehavior.scaleUpAfterGoals + goals, SingletonForScripts<References>.Instance.playerBehavior.scaleUpAfterGoals + goals + 3);
        }
    }

    void InstantiateSpeedUpEffect()
    {
        GameObject speedEffect = Instantiate(SingletonForScripts<References>.Instance.speedUpEffect, speedUpPosition.position, Quaternion.identity);
        // The effect removes itself after 5 seconds.
        Destroy(speedEffect, 5);
    }

    void InstantiateScaleUpEffect()
    {
        GameObject scaleUpEffect = Instantiate(SingletonForScripts<References>.Instance.scaleUpEffect, scaleUpPosition.position, Quaternion.identity);
        Destroy(scaleUpEffect, 5);
    }
}
