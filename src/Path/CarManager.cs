/*
 * Drives car spawning from simulation events. Starting a run clears all cars. Each RunSimulation
 * call advances a timer, and the timer triggers at most one spawn attempt per interval while fewer
 * than carAmount cars are out. Handlers are added in OnEnable and removed in OnDisable, so a
 * disabled manager reacts to none of them.
 */
using System.Linq;
using CarPooling;
using CarPooling.Data;
using UnityEngine;

namespace Path
{
    public class CarManager : MonoBehaviour
    {
        [SerializeField] private CarPoolManager carPoolManager;
        [SerializeField] private CarDatabase carDatabase;
        [SerializeField] private float spawnInterval = 1.0f;
        [SerializeField] private int carAmount = 0;
        [SerializeField] private bool invincible;

        private float _timer;

        private void OnEnable()
        {
            Events.StartSimulation += StartSimulation;
            Events.StopSimulation += StopSimulation;
            Events.RunSimulation += RunSimulation;
        }

        private void OnDisable()
        {
            Events.StartSimulation -= StartSimulation;
            Events.StopSimulation -= StopSimulation;
            Events.RunSimulation -= RunSimulation;
        }

        private void StartSimulation()
        {
            carPoolManager.DespawnAll();
        }

        private void RunSimulation()
        {
            _timer += Time.deltaTime;

            if (_timer >= spawnInterval && carPoolManager.Cars.Count() < carAmount)
            {
                int i = Random.Range(0, carDatabase.Cars.Count);
                CarData data = carDatabase.Cars[i];

                carPoolManager.Spawn(data, invincible);

                // The timer resets even when Spawn skipped an occupied segment, so that failed
                // attempt still costs a full interval.
                _timer = 0f;
            }
        }

        private void StopSimulation()
        {
        }
    }
}
