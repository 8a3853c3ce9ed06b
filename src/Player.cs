using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

/// <summary>
/// The player class. Handling movement, idle animations & input.
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// Static, so the list outlives scenes. Entries leave only in OnDestroy, so deactivated players
    /// stay listed.
    /// </summary>
    private static List<Player> players = new List<Player>();

    public float moveSpeed;
    public int playerNum;
    public bool shout;
    private int shoutCounter;
    // Set in Update, where a press is seen, and taken by the next fixed step's Shout.
    private bool actionPressed;

    private float dashCounter;

    // This shoult contain a foot animation & body animations (separate XZ & Y movement)
    public Animator[] animators = new Animator[0];
    public Animator shoutAnimator = null;
    public AudioSource[] shoutSounds = new AudioSource[0];
    public float animationSpeed = 1.0f;

    public Transform rotTransform = null;
    public float rotationDampning = 0.9f;
    private Quaternion lastRotation = Quaternion.identity;

    /// <returns>All players.</returns>
    public static List<Player> getAll()
    {
        return players;
    }

    void Awake()
    {
        players.Add(this);
    }

    void OnEnable()
    {
        lastRotation = rotTransform.rotation;
        actionPressed = false;
    }

    void OnDestroy()
    {
        players.Remove(this);
    }

    /// <summary>
    /// Read the presses once a frame; a frame may have no fixed step or several.
    /// </summary>
    void Update()
    {
        if (Input.GetButtonDown(playerNum == 1 ? "p1_action" : "p2_action"))
            actionPressed = true;

        if (Input.GetKeyDown(KeyCode.Escape))
            SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Do the movement calc and the shout input.
    /// </summary>
    void FixedUpdate()
    {
        // True only during the fixed step that takes an action button press.
        shout = false;

        Vector3 pos = transform.position;
        Vector2 direction = Vector2.zero;
        if (playerNum == 1)
        {
            if (actionPressed)
                Shout();

            // moveSpeed is applied per fixed step, not per second: at 50 steps per second, 0.1
            // moves 5 units per second.
            direction.x = moveSpeed * Input.GetAxis("p1_horizontal");
            direction.y = moveSpeed * Input.GetAxis("p1_vertical");
        }
        else if (playerNum == 2)
        {
            if (actionPressed)
                Shout();

            direction.x = moveSpeed * Input.GetAxis("p2_horizontal");
            direction.y = moveSpeed * Input.GetAxis("p2_vertical");
        }
        else
        {
            Debug.LogWarning("Player number not set!");
        }

        pos.x += direction.x;
        pos.z += direction.y;

        // get closest pos on navmesh
        NavMeshHit hit;
        // Movement is applied only if a navmesh point lies within 2 units, which keeps the player
        // on the navmesh.
        if (NavMesh.SamplePosition(pos, out hit, 2.0f, -1))
        {
            transform.position = hit.position;
        }

        for (int i = 0; i < animators.Length; i++)
            animators[i].SetFloat("Velocity", Mathf.Clamp01(direction.magnitude / moveSpeed) * animationSpeed);

        // Facing is only updated while moving, so an idle player keeps its last direction.
        if (direction != Vector2.zero)
        {
            direction.Normalize();

            Quaternion targetRot = Quaternion.LookRotation(new Vector3(direction.x, 0.0f, direction.y), Vector3.up);
            rotTransform.rotation = Tools.damp(rotTransform.rotation, targetRot, rotationDampning, Time.fixedDeltaTime);
        }
    }

    private void Shout()
    {
        shout = true;
        actionPressed = false;
        shoutCounter = 1;

        if (shoutAnimator != null)
            shoutAnimator.SetTrigger("Wave");

        // No new shout sound starts while any shout sound is still playing; the wave animation
        // still triggers.
        for (int i = 0; i < shoutSounds.Length; i++)
        {
            if (shoutSounds[i].isPlaying)
                return;
        }
        shoutSounds[Random.Range(0, shoutSounds.Length)].Play();
    }
}
