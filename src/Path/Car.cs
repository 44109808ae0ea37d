using System.Linq;
using CarPooling;
using Signs;
using UnityEngine;

namespace Path
{
    /// <summary>
    /// A pooled car that drives the lanes while the simulation runs: it meets the signs on its
    /// lane, takes a random exit at the lane end, waits behind the car ahead and crashes into cars
    /// that come too close.
    /// </summary>
    public class Car : MonoBehaviour
    {
        private const float StartSpeed = 50f;
        /// <summary>
        /// World units per second for one unit of speed: a 1.2-unit lane takes two seconds at 50.
        /// </summary>
        private const float DistanceScale = 0.012f;
        /// <summary>
        /// Gap kept to the car ahead on the same lane.
        /// </summary>
        private const float BlockingGap = 0.3f;
        /// <summary>
        /// Under the 0.2 units between a road's two lanes, so oncoming cars pass, and under the
        /// blocking gap, so cars queueing on one lane never crash.
        /// </summary>
        private const float CrashDistance = 0.15f;

        private SpriteRenderer _spriteRenderer;
        private CarPoolManager _poolManager;
        private float _acceleration;
        private bool _invincible;
        private float _currentSpeed;

        public Segment ActiveSegment { get; private set; }
        public float Progress { get; private set; }
        /// <summary>
        /// The speed the car accelerates toward; the speed limit signs set it.
        /// </summary>
        public float Speed { get; set; } = StartSpeed;
        public bool Stopped { get; set; }
        public bool CarBlocking { get; private set; }

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void OnEnable()
        {
            Events.RunSimulation += RunSimulation;
        }

        private void OnDisable()
        {
            Events.RunSimulation -= RunSimulation;
        }

        /// <summary>
        /// Called on a pooled object, so everything is reset.
        /// </summary>
        public void Init(string displayName, float acceleration, Sprite sprite, bool invincible,
            CarPoolManager poolManager, Segment segment)
        {
            gameObject.name = displayName;
            _acceleration = acceleration;
            _invincible = invincible;
            _poolManager = poolManager;
            ActiveSegment = segment;
            Progress = 0f;
            Stopped = false;
            CarBlocking = false;
            Speed = StartSpeed;
            _currentSpeed = 0f;
            if (sprite != null && _spriteRenderer != null)
            {
                _spriteRenderer.sprite = sprite;
            }

            transform.position = Graph.Instance.GetCarPosition(segment, 0f);
        }

        private void RunSimulation()
        {
            // A car despawned earlier in this frame still gets this frame's event.
            if (Stopped || !gameObject.activeSelf)
            {
                return;
            }

            CarBlocking = _poolManager.Cars.Select(g => g.GetComponent<Car>()).Any(c =>
                c != this && c.ActiveSegment == ActiveSegment && c.Progress > Progress &&
                (c.Progress - Progress) * ActiveSegment.Distance < BlockingGap);
            if (CarBlocking)
            {
                _currentSpeed = 0f;
                return;
            }

            _currentSpeed = Mathf.MoveTowards(_currentSpeed, Speed, _acceleration * Time.deltaTime);
            float distance = _currentSpeed * DistanceScale * GameManager.Instance.Speed * Time.deltaTime;
            float before = Progress;
            Progress += distance / ActiveSegment.Distance;

            foreach (SignPlaced signPlaced in SignPlacedManager.Instance.GetSignPlacedForSegment(ActiveSegment))
            {
                if (signPlaced.Progress >= before && signPlaced.Progress < Progress)
                {
                    signPlaced.CarBehaviour.OnCarReach(this, ActiveSegment,
                        Graph.Instance.GetIncomingSegments(ActiveSegment), _poolManager);
                }
            }

            if (Progress >= 1f)
            {
                Segment next = Graph.Instance.GetRandomOutgoingSegment(ActiveSegment);
                if (next == null)
                {
                    // No way on.
                    _poolManager.Despawn(gameObject);
                    return;
                }

                ActiveSegment = next;
                Progress = 0f;
            }

            transform.position = Graph.Instance.GetCarPosition(ActiveSegment, Progress);
            CheckCrash();
        }

        private void CheckCrash()
        {
            // A copy, as the pool's live view throws when a despawn changes it.
            GameObject other = _poolManager.Cars.ToList().FirstOrDefault(g =>
                g != gameObject && Vector2.Distance(g.transform.position, transform.position) < CrashDistance);
            if (other == null)
            {
                return;
            }

            foreach (Car car in new[] { this, other.GetComponent<Car>() }.Where(c => !c._invincible))
            {
                _poolManager.Despawn(car.gameObject);
            }
        }
    }
}
