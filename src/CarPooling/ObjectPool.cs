/*
 * Keeps inactive instances of one prefab in a FIFO queue so they can be reused instead of
 * destroyed. The constructor creates the initial instances at once. Get reactivates the oldest
 * instance, or instantiates a new one when the queue is empty, so the pool grows without a cap.
 * Return deactivates an instance and queues it again.
 */
using System.ComponentModel;
using System.Collections.Generic;
using UnityEngine;

namespace CarPooling
{
    [Description("A simple object pool.")]
    public class ObjectPool
    {
        private readonly GameObject _prefab;
        private readonly Transform _parent;
        private readonly int _initialSize;
        private readonly Queue<GameObject> _pool = new Queue<GameObject>();

        public ObjectPool(GameObject prefab, int initialSize, Transform parent = null)
        {
            _prefab = prefab;
            _initialSize = Mathf.Max(0, initialSize);
            _parent = parent;
            Prewarm();
        }

        private void Prewarm()
        {
            for (int i = 0; i < _initialSize; i++)
            {
                GameObject go = Object.Instantiate(_prefab, _parent);
                go.SetActive(false);
                _pool.Enqueue(go);
            }
        }

        public GameObject Get()
        {
            GameObject go = _pool.Count > 0 ? _pool.Dequeue() : Object.Instantiate(_prefab, _parent);
            go.SetActive(true);
            return go;
        }

        public void Return(GameObject go)
        {
            go.SetActive(false);
            _pool.Enqueue(go);
        }
    }
}
