using UnityEngine;

/// <summary>
/// Starts and stops the simulation, what the scene's start and stop buttons call, and runs it once
/// a frame while it is on.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    /// <summary>
    /// Simulation speed factor: scales car movement, and GiveWay and StopSign use it as their
    /// blocking distance.
    /// </summary>
    [SerializeField] private float speed = 1f;

    private bool _running;

    public float Speed => speed;

    private void Awake()
    {
        // The first instance wins, as in Graph.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        if (_running)
        {
            Events.RunSimulation?.Invoke();
        }
    }

    public void StartSimulation()
    {
        _running = true;
        Events.StartSimulation?.Invoke();
    }

    public void StopSimulation()
    {
        _running = false;
        Events.StopSimulation?.Invoke();
    }
}
