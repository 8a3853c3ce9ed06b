using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A dinosaur. Runs away from a shouting player, follows a running neighbour, and stays on the navmesh.
/// </summary>
public class Boid : MonoBehaviour
{
    /// <summary>
    /// Static as Player's list: entries leave only in OnDestroy.
    /// </summary>
    private static List<Boid> boids = new List<Boid>();

    public BoidState state = BoidState.Idle;
    public float shoutRadius = 6.0f;
    public float followRadius = 3.0f;
    /// <summary>
    /// Speeds are per fixed step, as Player.moveSpeed.
    /// </summary>
    public float runSpeed = 0.15f;
    public float runTime = 2.0f;
    public float moveSpeed = 0.08f;
    public float moveTime = 2.0f;
    public float slowdownTime = 1.0f;

    private Vector3 direction = Vector3.zero;
    private float topSpeed = 0.0f;
    private float stateStart = 0.0f;

    /// <returns>All boids.</returns>
    public static List<Boid> getAll()
    {
        return boids;
    }

    void Awake()
    {
        boids.Add(this);
    }

    void Start()
    {
        // GameHandler subtracts the boids present at its own Start, so the end screen shows the
        // hatched ones.
        if (GameHandler.hasInstance)
            GameHandler.instance.increaseCounter(GameHandler.GameCounters.DinosHatched);
    }

    void OnDestroy()
    {
        boids.Remove(this);
        if (GameHandler.hasInstance)
            GameHandler.instance.increaseCounter(GameHandler.GameCounters.DinosLost);
    }

    /// <summary>
    /// Steps the state, moves, then reacts to shouts and running neighbours for the next step.
    /// </summary>
    void FixedUpdate()
    {
        float elapsed = Time.time - stateStart;
        float speed = topSpeed;
        if (state == BoidState.StartRunning)
            setState(BoidState.Running);
        else if (state == BoidState.StartMoving)
            setState(BoidState.Moving);
        else if (state == BoidState.Running && elapsed >= runTime)
            setState(BoidState.RunningSlowdown);
        else if (state == BoidState.Moving && elapsed >= moveTime)
            setState(BoidState.MovingSlowdown);
        else if (state == BoidState.RunningSlowdown || state == BoidState.MovingSlowdown)
        {
            // The speed eases from the top speed to nothing.
            speed = Mathf.Lerp(topSpeed, 0.0f, elapsed / slowdownTime);
            if (elapsed >= slowdownTime)
                setState(BoidState.Idle);
        }

        NavMeshHit hit;
        // As with Player, a move is taken only if a navmesh point lies within 2 units.
        if (state != BoidState.Idle && NavMesh.SamplePosition(transform.position + direction * speed, out hit, 2.0f, -1))
            transform.position = hit.position;

        List<Player> players = Player.getAll();
        for (int i = 0; i < players.Count; i++)
        {
            Transform player = players[i].transform;
            if (players[i].gameObject.activeSelf && players[i].shout && Vector3.Distance(player.position, transform.position) < shoutRadius)
                start(BoidState.StartRunning, transform.position - player.position, runSpeed);
        }

        for (int i = 0; i < boids.Count && state == BoidState.Idle; i++)
        {
            if (boids[i].state == BoidState.Running && Vector3.Distance(boids[i].transform.position, transform.position) < followRadius)
                start(BoidState.StartMoving, boids[i].direction, moveSpeed);
        }
    }

    private void start(BoidState startState, Vector3 towards, float speed)
    {
        towards.y = 0.0f;
        direction = towards.normalized;
        topSpeed = speed;
        setState(startState);
    }

    private void setState(BoidState newState)
    {
        state = newState;
        stateStart = Time.time;
    }
}
