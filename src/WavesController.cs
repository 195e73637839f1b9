/*
 * Runs the enemy waves. StartGame shows the opening text and then starts SpawningWave.
 * SpawningWave takes each wave's enemies from the pool, keeps no more of them alive than the
 * wave's cap, and places each one at a spawn point that lists that wave. Deaths reported through
 * GenericEnemy.onEnemyDeath lower numberOfEnemyInScene. The wave ends when that count reaches zero
 * after waveDone has been set. It then moves to the next wave, fires the win event after the last
 * one, or unlocks navigation and waits for onSpawningNextWave. The spawner and EnemyDeath share
 * numberOfEnemyInScene, waveDone, numberOfWave and the static listOfEnemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate void InfoTextWave(string text, bool destroy);
public delegate void SpawningNextWave();

public partial class WavesController : MonoBehaviour
{


    #region Variables

    /// <summary>
    /// Indexed by LevelController.currentWarZone. Each child is a spawn point carrying a
    /// SpawnPointController, and its own children are the possible spawnTarget transforms.
    /// </summary>
    [SerializeField] internal Transform[] spawningPointHolder;
    /// <summary>
    /// These two points override the position of the first two enemies placed in wave 0 during this
    /// component's lifetime.
    /// </summary>
    [SerializeField] internal Transform firstSpawnPoint;
    [SerializeField] internal Transform secondSpawnPoint;

    /// <summary>
    /// Indexed by numberOfWave, starting at 0.
    /// </summary>
    [SerializeField] internal Wave[] waves;
    [SerializeField] internal GameObject cinemachine;

    /// <summary>
    /// Static and recreated in Awake. It holds each enemy added by SpawningWave until its death
    /// removes it.
    /// </summary>
    public static List<GenericEnemy> listOfEnemy;
    #endregion
    #region Events

    public static event InfoTextWave onInfoTextWave;
    /// <summary>
    /// The null check avoids invoking an event that has no subscribers.
    /// </summary>
    public static void TriggerInfoTextWaveEvent(string text, bool destroy)
    {
        if (onInfoTextWave != null)
        {
            onInfoTextWave(text, destroy);
        }
    }

    public static event SpawningNextWave onSpawningNextWave;
    /// <summary>
    /// ContinueToGenerateWaves subscribes to this event in Awake, so raising it restarts spawning
    /// for the current numberOfWave.
    /// </summary>
    public static void TriggerSpawningNextWaveEvent()
    {
        if (onSpawningNextWave != null)
        {
            onSpawningNextWave();
        }
    }

    #endregion
    #region Public_Variables
    /// <summary>
    /// This is the 0-based index of the current wave. Reaching waves.Length ends the mission.
    /// </summary>
    public int numberOfWave;
    /// <summary>
    /// Counts only enemies actually placed, so a null from the pool leaves it unchanged.
    /// </summary>
    public int numberOfEnemyInScene;
    /// <summary>
    /// Set only after SpawningWave has passed every entry. Deaths before that cannot end the wave.
    /// </summary>
    private bool waveDone;
    public InGameController inGameController;
    /// <summary>
    /// Indexed by war zone. When the new wave number equals this entry, EnemyDeath enables
    /// navigation instead of starting the next wave.
    /// </summary>
    [SerializeField]
    private int[] numberOfWavesToChangeLevel;
    #endregion

    #region Private_Variables

    /// <summary>
    /// These two flags are never reset, so the fixed first and second spawn points apply once.
    /// </summary>
    private bool firstSpawned;
    private bool secondSpawned;

    private int enemyspawned;
    #endregion

    #region Monobehaviour_Functions

    /// <summary>
    /// The events are static, so these subscriptions must be removed in OnDestroy. Otherwise a
    /// destroyed instance would still receive calls.
    /// </summary>
    private void Awake()
    {
        listOfEnemy = new List<GenericEnemy>();

        enemyspawned = 0;

		numberOfWave = 0;
		numberOfEnemyInScene = 0;
		waveDone = false;
        GenericEnemy.onEnemyDeath += EnemyDeath;
        onSpawningNextWave += ContinueToGenerateWaves;
        // When the tutorial has been seen, spawning starts at once. Otherwise InGameController starts
        // it once the scene is loaded.
        if(GameController.current.GetGameStatus().gameSaves.tutorialSeen)
           StartSpawningEnemies();



    }

    public void StartSpawningEnemies()
    {
        StartCoroutine(StartGame());
    }
    /// <summary>
    /// StartCoroutine runs SpawningWave up to its first yield at once. This means the first enemy
    /// can be placed before the kill counter is reset and totalEnemyOnWave is set on the next
    /// lines.
    /// </summary>
    IEnumerator StartGame()
	{
		TriggerInfoTextWaveEvent("PREPARE", false);
		yield return new WaitForSeconds(1.0f);
        TriggerInfoTextWaveEvent("KILL 14 ENEMIES ", true);
		yield return new WaitForSeconds(1);
		StartCoroutine(SpawningWave(numberOfWave));
        InGameController.enemyKills = 0;
        InGameController.totalEnemyOnWave = waves[numberOfWave].enemyOnWaves.Length;
        InGameController.TriggerWaveChangedEvent();
        LevelController.gameStarted = true;
    }

	#endregion

	#region Wave_Functions

	/// <summary>
	/// For each entry, it waits for room under the cap, places the enemy, and then paces the next
	/// spawn. It marks waveDone once every entry has been handled.
	/// </summary>
	IEnumerator SpawningWave(int waveNumber)
	{
		for (int i = 0; i < waves[waveNumber].enemyOnWaves.Length; i++)
		{

            // For example, with a cap of 3 and 3 alive, this yields every frame until a death
            // lowers the count to 2.
            while (numberOfEnemyInScene >= waves[waveNumber].numberOfActiveEnemyPerWave)
            {
                yield return null;
            }

                GameObject enemyObject = PoolingController.current.GetEnemy(waves[waveNumber].enemyOnWaves[i].enemyType);
            if (enemyObject != null)
            {
                GenericEnemy genericEnemy = enemyObject.GetComponent<GenericEnemy>();

                listOfEnemy.Add(genericEnemy);

                Debug.Log("spawn point" + spawningPointHolder[LevelController.currentWarZone]);
                Debug.Log("current war zone" + LevelController.currentWarZone);

                // The integer Random.Range excludes its maximum, so this picks a child index from
                // 0 to childCount-1.
                int randomSpawnPoint = Random.Range(0, spawningPointHolder[LevelController.currentWarZone].childCount);
                Debug.Log("current spawnpoint" + randomSpawnPoint);

                //Spawnpoint availability mechanical
                CheckSpawnPointAvailability(randomSpawnPoint, enemyObject, waveNumber, genericEnemy);

                // In wave 0, this replaces the position set just above for the first two enemies.
                // The spawnTarget chosen there is kept.
                if (numberOfWave == 0 && !firstSpawned)
                {
                    enemyObject.transform.position = firstSpawnPoint.position;
                    firstSpawned = true;
                }
                else if (numberOfWave == 0 && !secondSpawned)
                {
                    enemyObject.transform.position = secondSpawnPoint.position;
                    secondSpawned = true;
                }


                enemyObject.transform.localEulerAngles = new Vector3(0, -180, 0);
                enemyObject.SetActive(true);
                genericEnemy.SetTheEnemy(waves[waveNumber].enemyOnWaves[i].levelOfEnemy);

                // Only a placed enemy is counted; its death brings the count down again.
                numberOfEnemyInScene++;
            }

            enemyspawned++;

            // With tutorial step 2 in wave 0 and the tutorial unseen, spawning is gated on kills.
            // With 0 kills after the first spawn it waits for 1, and with 1 kill after the second
            // spawn it waits for 2. From 2 kills on, neither branch applies and the next enemy
            // follows with no delay.
            if (numberOfWave == 0 && inGameController.tutorialStep == 2)
            {
                if (GameController.current.GetGameStatus().gameSaves.tutorialSeen)
                     continue;

                if (InGameController.enemyKills == 1)
                {
                    yield return new WaitUntil(() => InGameController.enemyKills == 2);
                    continue;
                }
                if (InGameController.enemyKills == 0)
                {
                    yield return new WaitUntil(() => InGameController.enemyKills == 1);
                    continue;
                }
               


            }
            else
            {
                // The random delay between enemies applies only once the tutorial is seen.
                // Otherwise the next spawn is limited only by the cap.
                if (GameController.current.GetGameStatus().gameSaves.tutorialSeen)
                    yield return new WaitForSeconds(Random.Range(waves[waveNumber].secondsBetweenEnemiesMin, waves[waveNumber].secondsBetweenEnemiesMax));
            }
		}
		waveDone = true;
	}




    /// <summary>
    /// Looks for waveNumber+1 in the chosen point's wavesActive, so wave index 0 matches an entry
    /// of 1. On a match it moves the enemy there and picks a random child as spawnTarget. Several
    /// matching entries repeat this with a new random target. With no match, it rolls another
    /// random point and calls itself again.
    /// </summary>
    private void CheckSpawnPointAvailability(int currentSpawnPoint, GameObject enemyObject, int waveNumber, GenericEnemy genericEnemy)
    {
        bool available = false;

        for (int i = 0; i < spawningPointHolder[LevelController.currentWarZone].GetChild(currentSpawnPoint).GetComponent<SpawnPointController>().wavesActive.Length; i++)
        {

            if (spawningPointHolder[LevelController.currentWarZone].GetChild(currentSpawnPoint).GetComponent<SpawnPointController>().wavesActive[i] == waveNumber + 1)
            {
                enemyObject.transform.position = spawningPointHolder[LevelController.currentWarZone].GetChild(currentSpawnPoint).position;
                genericEnemy.spawnTarget = spawningPointHolder[LevelController.currentWarZone].GetChild(currentSpawnPoint).GetChild(UnityEngine.Random.Range(0, spawningPointHolder[LevelController.currentWarZone].GetChild(currentSpawnPoint).childCount));
                available = true;
            }
        }
        if (available == false)
        {
            int randomSpawnPoint = Random.Range(0, spawningPointHolder[LevelController.currentWarZone].childCount);
            CheckSpawnPointAvailability(randomSpawnPoint, enemyObject, waveNumber, genericEnemy);
        }
    }
    /// <summary>
    /// This also stops StartGame and any paused SpawningWave. Counters and waveDone keep their
    /// values.
    /// </summary>
    public void StopGeneratingWaves()
    {
        StopAllCoroutines();
    }


	public void ContinueToGenerateWaves()
	{
        Debug.Log("continue to generate");
        Debug.Log("number of wave: " + numberOfWave);
        StartCoroutine(SpawningWave(numberOfWave));
    }

    #endregion
    /// <summary>
    /// The wave ends only when the count reaches zero and waveDone is set. For example, with 3
    /// waves and numberOfWave at 2, the increment gives 3 and fires the player win event.
    /// </summary>
    private void EnemyDeath(GenericEnemy enemy)
    {
        numberOfEnemyInScene--;

		listOfEnemy.Remove(enemy);

        if (enemy.enemyProperties.enemyType == EnemyType.Enemy4)
        {
            cinemachine.SetActive(true);
        }

        if (enemy.enemyProperties.enemyType == EnemyType.Enemy7)
        {
            TriggerInfoTextWaveEvent("KILL 22 ENEMIES ", true);
        }


        if (numberOfEnemyInScene == 0 && waveDone == true)
		{
            waveDone = false;
			numberOfWave++;

            print("NEXT WAVE AAAAAAAAAAAAAAAAAAAAAAAAa");
            if (numberOfWave >= waves.Length)
            {
				TriggerInfoTextWaveEvent("MISSION ACOMPLISHED", true);
				Debug.Log("AM OMORAT TOT");

                PlayerControllerNew.TriggerPlayerWinEvent();
			}
			else
			{
                // The bonus popup shows between waves, titled with the number of waves survived.
                InGameController.TriggerShowPopupBetweenWavesEvent(numberOfWave);

                // Spawning is not restarted on this path. It resumes when onSpawningNextWave is
                // raised and runs ContinueToGenerateWaves.
                if (numberOfWavesToChangeLevel[LevelController.currentWarZone] == numberOfWave)
                {
                    PlayerControllerNew.canNavigateOnMesh = true;
                }
                else
                {
    				StartCoroutine(SpawningWave(numberOfWave));


                }

                // numberOfWave has already been incremented, so a value of 4 means four waves are
                // finished.
                if (numberOfWave == 4)
                {
                    GameController.current.GetAchievementManager().SumbitAchievement(AchievementName.achievement_finish_wave_4);
                }
                InGameController.TriggerWaveChangedEvent();
            }
		}
    }

    private void OnDestroy()
    {
        GenericEnemy.onEnemyDeath -= EnemyDeath;
        onSpawningNextWave -= ContinueToGenerateWaves;
    }
}

[System.Serializable]
public class Wave
{
    /// <summary>
    /// The maximum number of counted enemies alive at once. SpawningWave waits while the count is
    /// at or above it.
    /// </summary>
    [SerializeField] internal int numberOfActiveEnemyPerWave;

    /// <summary>
    /// These are passed to the float Random.Range between spawns, which only happens once the
    /// tutorial is seen.
    /// </summary>
    [SerializeField] internal float secondsBetweenEnemiesMin;
    [SerializeField] internal float secondsBetweenEnemiesMax;

    [SerializeField] internal EnemyOnWave[] enemyOnWaves;
}

[System.Serializable]
public class EnemyOnWave
{
    [SerializeField] internal EnemyType enemyType;
    /// <summary>
    /// Passed to GenericEnemy.SetTheEnemy when the enemy is placed.
    /// </summary>
    [SerializeField] internal int levelOfEnemy;
}
