/*
 * Runs one game round as a scene singleton. It moves a water plane between configured levels,
 * removes boids and players that sink below it, spawns eggs at fixed stations and destroys eggs on
 * flooded ones, and decides win or loss. Awake sets the water to the start level and begins a
 * random wait. Update then alternates between waiting and moving, and on every frame applies the
 * water height to boids, players, the respawn queue and the end checks. Other objects report
 * statistics through increaseCounter and decreaseCounter, and the end screen reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.AI;

public class GameHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke last; hasInstance reports whether any has been set.
    /// </summary>
    protected static GameHandler _instance = null;
    public static GameHandler instance
    {
        get
        {
            return _instance;
        }
    }

    public static bool hasInstance
    {
        get
        {
            return _instance != null;
        }
    }
    /// <summary>
    /// The thin y size makes each preview box a flat slab at its level height.
    /// </summary>
    private static readonly Vector3 previewSize = new Vector3(200.0f, 0.5f, 100.0f);

    /// <summary>
    /// Static, so it keeps its value across scene loads. MenuButtons sets it to 1 or 2 before
    /// loading the game scene, and Awake deactivates every player whose playerNum is higher.
    /// </summary>
    public static int numPlayers = 1;

    [System.Serializable]
    public class WaterLevel
    {
        /// <summary>
        /// World y that the water plane takes at this level.
        /// </summary>
        public float height = 0.0f;
        /// <summary>
        /// Range in seconds, from x to y, for the random wait after the water arrives at this
        /// level.
        /// </summary>
        public Vector2 waitTime = Vector2.one;
    }

    private enum WaterLevelState
    {
        Waiting,
        Moving
    }

    public bool previewLevels = false;
    public WaterLevel[] levels = new WaterLevel[0];

    /// <summary>
    /// Must be a valid index into levels, because Awake reads levels[startLevelIndex] directly.
    /// </summary>
    public int startLevelIndex = 0;
    public Vector2 startWaitTime = new Vector2(5.0f, 10.0f);

    /// <summary>
    /// World units per second. Each leg lasts the height difference divided by this, so heights 1
    /// and 5 at speed 2 give a 2 s leg.
    /// </summary>
    public float waterSpeed = 1.0f;
    /// <summary>
    /// Maps leg progress 0..1 to the blend between the two heights. The leg always takes
    /// transitionTime, whatever the curve's shape.
    /// </summary>
    public AnimationCurve waterRaiseCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

    public Transform waterObject = null;

    public GameObject eggPrefab = null;
    public int maxEggCount = 3;
    public float eggSpawnChance = 0.5f;
    public Transform[] eggSpawnPositions = new Transform[0];

    /// <summary>
    /// Holds one station for each entry of eggSpawnPositions, in the same order.
    /// </summary>
    private EggStation[] eggStations = null;

    /// <summary>
    /// Number of stations holding an egg. createEggs raises it and removeEggs lowers it.
    /// </summary>
    private int eggCount = 0;

    /// <summary>
    /// A boid is destroyed once its y plus this offset is below the water, that is, once it is more
    /// than this far under the surface.
    /// </summary>
    public float boidRemoveOffsetY = 2.0f;

    public float playerRemoveOffsetY = 2.0f;
    public float playerRespawnTime = 5.0f;
    public Transform[] playerRespawnPoints = new Transform[0];

    private float currentWaterHeight = 0.0f;

    /// <summary>
    /// currentLevel is the level last reached, targetLevel is where the current trip ends, and
    /// transitionLevel is where the current leg heads.
    /// </summary>
    private int currentLevel = 0;
    private int targetLevel = 0;
    private int transitionLevel = 0;
    private float transitionTime = 0.0f;
    private float moveStart = 0.0f;
    private WaterLevelState state = WaterLevelState.Waiting;

    private float currentWaterWaitTime = 0.0f;
    private float startWaterWaitTime = 0.0f;

    public float gameTime = 300.0f;
    public float menuReturnDelayWin = 10.0f;
    public float menuReturnDelayLose = 5.0f;
    /// <summary>
    /// Negative while the round has not been lost. Once it is set, the win path is skipped.
    /// </summary>
    private float loseStart = -1.0f;

    public Text gameTimeText = null;
    public Text dinoCountText = null;
    public GameObject gameEndEnable = null;
    public GameObject gameLoseEnable = null;
    public Text gameEndDinoSurviveCountText = null;
    public Text gameEndEggGatherCountText = null;
    public Text gameEndEggLostCountText = null;
    public Text gameEndEggHatchCountText = null;
    public Text gameEndDinoLostCountText = null;
    public Text menuReturnCounterTextWin = null;
    public Text menuReturnCounterTextLose = null;

    private float gameTimerStart = 0.0f;
    private int dinoStartCount = 0;

    /// <summary>
    /// Indexed by GameCounters and sized by ENUM_END in Awake.
    /// </summary>
    private int[] gameCounters = null;

    public enum GameCounters
    {
        DinosHatched,
        DinosLost,
        EggsGathered,
        EggsLost,

        /// <summary>
        /// Not a counter. Its value equals the number of counters before it, so it sizes
        /// gameCounters.
        /// </summary>
        ENUM_END
    }

    /// <summary>
    /// Found once in Awake. Their count() values are added to the living boids in the loss check.
    /// </summary>
    private EggHatchery[] hatcheries = null;

    void OnDrawGizmos()
    {
        if (previewLevels)
        {
            Vector3 pos = transform.position;
            pos.y = 0.0f;
            
            for (int i = 0; i < levels.Length; i++)
            {
                // Colour runs from red at index 0 toward yellow; with 4 levels, index 2 gets t =
                // 0.5. Alpha 0.5 keeps overlapping boxes visible.
                Color col = Color.Lerp(Color.red, Color.yellow, (float)i / levels.Length);
                col.a = 0.5f;
                Gizmos.color = col;
                Gizmos.DrawCube(pos + Vector3.up * levels[i].height, previewSize);
            }
        }
    }

    /// <summary>
    /// Pairs a spawn point with at most one spawned egg object. create refuses while an egg exists,
    /// and destroy reports whether anything was removed, so eggCount stays in step.
    /// </summary>
    private class EggStation
    {
        private Transform transform = null;
        private GameObject station = null;

        public EggStation(Transform transform)
        {
            this.transform = transform;
        }

        public bool create(GameObject eggPrefab)
        {
            if (station != null)
                return false;

            station = Instantiate(eggPrefab, transform.position, transform.rotation);
            return true;
        }

        public bool destroy()
        {
            if (station != null)
            {
                Destroy(station);
                station = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only if an egg existed and was destroyed, so an empty flooded station does
        /// not lower eggCount.
        /// </summary>
        public bool destroyIfLower(float height)
        {
            if (transform.position.y < height)
                return destroy();
            return false;
        }

        public bool isLower(float height)
        {
            return transform.position.y < height;
        }

        public bool hasStation()
        {
            return station != null;
        }
    }

    /// <summary>
    /// A drowned player waiting to return, together with the time it was queued.
    /// </summary>
    private class PlayerRespawn
    {
        public float respawnStart = -1.0f;
        public Player player = null;

        public PlayerRespawn(Player player)
        {
            this.player = player;
            this.respawnStart = Time.time;
        }
    }

    private List<PlayerRespawn> respawnList = new List<PlayerRespawn>();

    void Awake()
    {
        _instance = this;

        currentWaterHeight = levels[startLevelIndex].height;

        currentLevel = startLevelIndex;
        targetLevel = startLevelIndex;
        transitionLevel = startLevelIndex;
        // Both indexes are equal here, so this is 0. It is recomputed when the first move starts.
        transitionTime = Mathf.Abs(levels[currentLevel].height - levels[transitionLevel].height) / waterSpeed;

        // Begins in Waiting, with a random delay drawn from startWaitTime.
        wait(startWaitTime);

        hatcheries = GameObject.FindObjectsOfType<EggHatchery>();

        eggStations = new EggStation[eggSpawnPositions.Length];
        for (int i = 0; i < eggStations.Length; ++i)
            eggStations[i] = new EggStation(eggSpawnPositions[i]);

        gameCounters = new int[(int)GameCounters.ENUM_END];
        for (int i = 0; i < gameCounters.Length; ++i)
            gameCounters[i] = 0;

        if (gameEndEnable != null)
            gameEndEnable.SetActive(false);
        if (gameLoseEnable != null)
            gameLoseEnable.SetActive(false);

        Player[] players = GameObject.FindObjectsOfType<Player>();
        for (int i = 0; i < players.Length; ++i)
        {
            // Player numbers start at 1. With numPlayers set to 1, only the player numbered 1
            // stays active.
            if (players[i].playerNum > GameHandler.numPlayers)
                players[i].gameObject.SetActive(false);
        }
    }
    
    void Start()
    {
        gameTimerStart = Time.time;
        updateTimerText();
        updateDinoCountText();

        // Read in Start, after the scene's Awake calls. Used to leave the starting boids out of
        // the hatched count on the end screen.
        dinoStartCount = Boid.getAll().Count;
    }

    void Update ()
    {
        if (state == WaterLevelState.Waiting)
        {
            if (Time.time - startWaterWaitTime >= currentWaterWaitTime)
            {
                // A new trip is chosen only when the last one has ended; otherwise the next leg of
                // the current trip begins.
                if (currentLevel == targetLevel)
                {
                    // Needs at least two levels, because the current one is excluded and
                    // freeLevels is then indexed directly.
                    List<int> freeLevels = new List<int>();
                    for (int i = 0; i < levels.Length; i++)
                    {
                        if (i == currentLevel)
                            continue;
                        freeLevels.Add(i);
                    }
                    
                    targetLevel = freeLevels[Random.Range(0, freeLevels.Count)];
                    
                    // A trip to a lower index goes in one leg. A trip to a higher index steps one
                    // index per leg, with a wait at each. For example, 1 to 3 runs 1→2, wait, 2→3.
                    if (targetLevel < currentLevel)
                        transitionLevel = targetLevel;
                    else transitionLevel = currentLevel + 1;
                }

                // Keeps the index advanced on arrival from stepping past either end of levels.
                transitionLevel = Mathf.Clamp(transitionLevel, 0, levels.Length - 1);
                transitionTime = Mathf.Abs(levels[currentLevel].height - levels[transitionLevel].height) / waterSpeed;
                moveStart = Time.time;
                state = WaterLevelState.Moving;

                // Eggs spawn as a trip toward a lower index begins, judged against the height the
                // water is leaving.
                if (targetLevel < currentLevel)
                    createEggs();
            }
        }
        else if (state == WaterLevelState.Moving)
        {
            float elapsed = Time.time - moveStart;
            // On arrival the height is set exactly and a new wait begins. removeEggs then destroys
            // the eggs on stations now below the water.
            if (elapsed > transitionTime)
            {
                currentWaterHeight = levels[transitionLevel].height;
                int reachedLevel = transitionLevel;
                // Advances the next leg's index one more step in the direction just travelled. The
                // clamp above limits it.
                transitionLevel += currentLevel >= transitionLevel ? -1 : 1;
                currentLevel = reachedLevel;
                wait(levels[currentLevel].waitTime);
                removeEggs();
            }
            else
            {
                // Fraction of the leg elapsed, from 0 to 1, before the curve reshapes it.
                float transitionProcess = elapsed / transitionTime;
                currentWaterHeight = Mathf.Lerp(levels[currentLevel].height,
                    levels[transitionLevel].height, waterRaiseCurve.Evaluate(transitionProcess));
            }
        }

        Vector3 waterPos = waterObject.position;
        waterPos.y = currentWaterHeight;
        waterObject.position = waterPos;

        List<Boid> boids = Boid.getAll();
        for (int i = 0; i < boids.Count; i++)
        {
            // Goes through Tools.DestroyWithCreates, so the boid's CreateOnDestroy components
            // spawn their objects first.
            if (boids[i].transform.position.y + boidRemoveOffsetY < currentWaterHeight)
                Tools.DestroyWithCreates(boids[i].gameObject);
        }

        List<Player> players = Player.getAll();
        for (int i = 0; i < players.Count; i++)
        {
            Player player = players[i];
            // Inactive players are already queued, so each drowning is queued only once.
            if (player.gameObject.activeSelf)
            {
                if (player.transform.position.y + playerRemoveOffsetY < currentWaterHeight)
                {
                    player.gameObject.SetActive(false);
                    respawnList.Add(new PlayerRespawn(player));
                    CreateOnPosition createComp = player.GetComponent<CreateOnPosition>();
                    if (createComp != null)
                        createComp.create();
                }
            }
        }

        // Each queued player returns after playerRespawnTime. RemoveAt(i--) keeps the next entry
        // from being skipped.
        for (int i = 0; i < respawnList.Count; ++i)
        {
            PlayerRespawn rs = respawnList[i];
            if (Time.time - rs.respawnStart >= playerRespawnTime)
            {
                Transform t = rs.player.transform;
                // Respawn points are indexed by playerNum - 1. The position is then snapped to the
                // nearest NavMesh point within 10 units on any area.
                Transform targetTransform = playerRespawnPoints[rs.player.playerNum - 1];

                t.position = targetTransform.position;
                t.rotation = targetTransform.rotation;

                NavMeshHit hit;
                if (NavMesh.SamplePosition(t.position, out hit, 10.0f, -1))
                    t.position = hit.position;

                t.gameObject.SetActive(true);

                respawnList.RemoveAt(i--);
            }
        }

        // Loss is checked only until it happens: with no living boids and nothing counted by any
        // hatchery, loseStart is set and the lose panel shown. After that, each frame updates the
        // countdown and loads the Menu scene once menuReturnDelayLose has passed.
        if (loseStart < 0.0f)
        {
            int activeCount = boids.Count;
            for (int i = 0; i < hatcheries.Length; ++i)
                activeCount += hatcheries[i].count();

            if (activeCount == 0)
            {
                loseStart = Time.time;
                if (gameLoseEnable != null)
                    gameLoseEnable.SetActive(true);
                updateMenuReturnText();
            }
        }
        else
        {
            updateMenuReturnText();
            if (Time.time - loseStart >= menuReturnDelayLose)
                SceneManager.LoadScene("Menu");
        }

        // The round is won when gameTime runs out without a loss. The Menu then loads
        // menuReturnDelayWin seconds later; gameTime 300 and a delay of 10 load it 310 s into the
        // round.
        if (Time.time - gameTimerStart >= gameTime && loseStart < 0.0f)
        {
            showGameEndScreen();
            updateMenuReturnText();
            if (Time.time - gameTimerStart >= gameTime + menuReturnDelayWin)
                SceneManager.LoadScene("Menu");
        }

        updateTimerText();
        updateDinoCountText();
    }

    void updateTimerText()
    {
        if (gameTimeText != null)
        {
            // 125 s left shows "2:05". The value never drops below 0.
            int time = Mathf.Max(0, Mathf.RoundToInt(gameTime - Time.time + gameTimerStart));
            int minutes = time / 60;
            int seconds = time % 60;
            gameTimeText.text = minutes.ToString() + ":" + (seconds < 10 ? "0" : "") + seconds.ToString();
        }
    }

    void updateDinoCountText()
    {
        if (dinoCountText != null)
        {
            int count = Boid.getAll().Count;

            dinoCountText.text = count.ToString();
        }
    }

    /// <summary>
    /// Counts down whichever delay applies: win to gameTimerStart + gameTime + menuReturnDelayWin,
    /// lose to loseStart + menuReturnDelayLose. For example, 303 s into a 300 s round with a 10 s
    /// delay shows 7.
    /// </summary>
    void updateMenuReturnText()
    {
        if (loseStart < 0.0f)
        {
            if (menuReturnCounterTextWin != null)
            {
                int time = Mathf.Max(0, Mathf.RoundToInt(menuReturnDelayWin - Time.time + (gameTimerStart + gameTime)));
                menuReturnCounterTextWin.text = time.ToString();
            }
        }
        else
        {
            if (menuReturnCounterTextLose != null)
            {
                int time = Mathf.Max(0, Mathf.RoundToInt(menuReturnDelayLose - Time.time + loseStart));
                menuReturnCounterTextLose.text = time.ToString();
            }
        }
    }

    void showGameEndScreen()
    {
        // Update calls this on every frame once time is up, but the activeSelf check fills the
        // stats only on the first call. Without gameEndEnable, no stats are written.
        if (gameEndEnable != null && !gameEndEnable.activeSelf)
        {
            gameEndEnable.SetActive(true);

            if (gameEndDinoSurviveCountText != null)
                gameEndDinoSurviveCountText.text = Boid.getAll().Count.ToString();
            if (gameEndEggGatherCountText != null)
                gameEndEggGatherCountText.text = gameCounters[(int)GameCounters.EggsGathered].ToString();
            if (gameEndEggLostCountText != null)
                gameEndEggLostCountText.text = gameCounters[(int)GameCounters.EggsLost].ToString();
            if (gameEndEggHatchCountText != null)
                gameEndEggHatchCountText.text = (gameCounters[(int)GameCounters.DinosHatched] - dinoStartCount).ToString();
            if (gameEndDinoLostCountText != null)
                gameEndDinoLostCountText.text = gameCounters[(int)GameCounters.DinosLost].ToString();
        }
    }
    void wait(Vector2 timeRange)
    {
        // With float arguments, Random.Range picks a value between x and y inclusive.
        currentWaterWaitTime = Random.Range(timeRange.x, timeRange.y);
        startWaterWaitTime = Time.time;
        state = WaterLevelState.Waiting;
    }

    /// <summary>
    /// Candidates are stations below the height the water is leaving. The first roll uses
    /// eggSpawnChance raised to eggCount, so it always succeeds when no eggs are out. Each later
    /// roll uses eggSpawnChance, and the first failed roll ends the batch. For example, with chance
    /// 0.5, max 3 and no eggs out, the first egg is certain, a second comes with chance 0.5 and a
    /// third with 0.25 overall.
    /// </summary>
    void createEggs()
    {
        if (eggCount < maxEggCount)
        {
            List<EggStation> selection = new List<EggStation>();
            for (int i = 0; i < eggStations.Length; ++i)
            {
                if (eggStations[i].isLower(currentWaterHeight))
                    selection.Add(eggStations[i]);
            }

            float chanceToTry = Mathf.Pow(eggSpawnChance, eggCount);

            for (int i = eggCount; i < maxEggCount && eggCount < maxEggCount && selection.Count > 0; ++i)
            {
                if (Random.value < chanceToTry)
                {
                    int index = Random.Range(0, selection.Count);
                    if (selection[index].create(eggPrefab))
                        eggCount++;
                    // The station is removed even if create failed because it already held an egg,
                    // so an occupied station uses up a successful roll without adding an egg.
                    selection.RemoveAt(index);
                    chanceToTry = eggSpawnChance;
                }
                else
                {
                    break;
                }
            }
        }
    }

    void removeEggs()
    {
        // Each egg destroyed on a flooded station lowers eggCount and adds one to EggsLost.
        for (int i = 0; i < eggStations.Length; ++i)
        {
            if (eggStations[i].destroyIfLower(currentWaterHeight))
                { eggCount--; increaseCounter(GameCounters.EggsLost); }
        }
    }

    /// <summary>
    /// gameCounters exists only after Awake has run.
    /// </summary>
    public void increaseCounter(GameCounters counter, int count = 1)
    {
        gameCounters[(int)counter] += count;
    }

    public void decreaseCounter(GameCounters counter, int count = 1)
    {
        gameCounters[(int)counter] -= count;
    }
}
