/*
 * Spawns and despawns cars through an ObjectPool, and records which CarData each live instance
 * came from. Awake builds the pool from the database prefab, so Spawn and Despawn need Awake to
 * have run first. Spawn picks a random spawn-point segment from the Graph singleton and gives up
 * if any tracked car is already on it. Otherwise it takes a pooled instance, records it and
 * initializes its Car. Despawn returns only instances found in the dictionary.
 */
using System.Collections.Generic;
using CarPooling.Data;
using Path;
using UnityEngine;

namespace CarPooling
{
    public class CarPoolManager : MonoBehaviour
    {
        [SerializeField] private CarDatabase carDatabase;
        [SerializeField] private Transform poolContainer;
        [SerializeField] private int defaultPoolSize = 10;

        /// <summary>
        /// The keys are exactly the cars currently out of the pool, because Despawn removes an
        /// entry and returns its instance to the pool together.
        /// </summary>
        private readonly Dictionary<GameObject, CarData> _carByInstance = new Dictionary<GameObject, CarData>();

        public IEnumerable<GameObject> Cars => _carByInstance.Keys;

        private ObjectPool _objectPool;

        private void Awake()
        {
            if (poolContainer == null)
            {
                poolContainer = new GameObject("CarPool").transform;
            }

            _objectPool = new ObjectPool(carDatabase.CarPrefab, defaultPoolSize, poolContainer);
        }

        public void Spawn(CarData carData, bool invincible)
        {
            if (carData == null)
            {
                Debug.LogWarning("CarData is null.");
                return;
            }

            Segment segment = Graph.Instance.GetRandomSpawnPointSegment();

            foreach (GameObject carInstance in _carByInstance.Keys)
            {
                if (carInstance.GetComponent<Car>().ActiveSegment == segment)
                {
                    // The spawn is dropped without a retry or a warning, so the caller sees no car
                    // added.
                    return; // is already occupied
                }
            }

            GameObject go = _objectPool.Get();
            _carByInstance[go] = carData;

            if (go.TryGetComponent(out Car car))
            {
                car.Init(
                    carData.DisplayName,
                    carData.Acceleration,
                    carData.CarSprite,
                    invincible,
                    this,
                    segment);
            }
        }

        public void Despawn(GameObject carInstance)
        {
            if (carInstance == null)
            {
                return;
            }

            if (_carByInstance.ContainsKey(carInstance))
            {
                _carByInstance.Remove(carInstance);
                _objectPool.Return(carInstance);
            }
        }

        public void DespawnAll()
        {
            // The keys are copied first because Despawn removes entries, and removing from a
            // dictionary while enumerating it throws.
            foreach (GameObject carInstance in new List<GameObject>(_carByInstance.Keys))
            {
                Despawn(carInstance);
            }
        }
    }
}
