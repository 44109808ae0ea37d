/*
 * Base component of a sign placed on a road segment. Init stores the segment, progress and owning
 * UI entry, places the sign and fetches its car behaviour and routing rule from the same object.
 * Outside a simulation, hovering shows a remove marker and a left click hands the sign to
 * SignPlacedManager for removal.
 */
using System.Collections.Generic;
using Signs.Behaviour;
using UnityEngine;

namespace Signs
{
    public class SignPlaced : MonoBehaviour
    {
        private SignUI _signUI;
        private Path.Segment _segment;
        private float _progress;
        private ICarBehaviour _carBehaviour;
        private IRoutingRule _routingRule;
        private GameObject _removeIndicator;

        private bool _disabled;

        public Path.Segment Segment => _segment;
        public float Progress => _progress;
        public ICarBehaviour CarBehaviour => _carBehaviour;
        public IRoutingRule RoutingRule => _routingRule;

        private void Awake()
        {
            // Expects the first child to be the remove marker, which stays hidden until the sign
            // is hovered.
            _removeIndicator = transform.GetChild(0).gameObject;
            _removeIndicator.SetActive(false);
        }

        private void OnEnable()
        {
            Events.StartSimulation += StartSimulation;
            Events.StopSimulation += StopSimulation;
        }

        private void OnDisable()
        {
            Events.StartSimulation -= StartSimulation;
            Events.StopSimulation -= StopSimulation;
        }

        /// <summary>
        /// Mouse editing is ignored while the simulation runs.
        /// </summary>
        private void StartSimulation() => _disabled = true;
        private void StopSimulation() => _disabled = false;

        public void Init(Path.Segment segment, float progress, SignUI signUI)
        {
            _segment = segment;
            _progress = progress;
            _signUI = signUI;
            transform.position = PlacePosition;
            _carBehaviour = GetComponent<ICarBehaviour>();
            _routingRule = GetComponent<IRoutingRule>();
        }

        /// <summary>
        /// Lerps between the segment's adjusted ends, both shifted 0.2 along Perp so the sign sits
        /// beside the road; a Progress of 0.5 gives the shifted midpoint.
        /// </summary>
        private Vector2 PlacePosition =>
            Vector2.Lerp(Segment.AdjustedFrom + Segment.Perp * 0.2f, Segment.AdjustedTo + Segment.Perp * 0.2f,
                Progress);

        public void OnMouseOver()
        {
            if (_disabled)
                return;

            _removeIndicator.SetActive(true);
            if (Input.GetMouseButtonDown(0))
            {
                SignPlacedManager.Instance.Remove(this);
            }
        }

        public void OnMouseExit()
        {
            if (_disabled)
                return;

            _removeIndicator.SetActive(false);
        }

        public void OnDestroy()
        {
            // Returns the sign to its UI entry's stock; relies on Init having set _signUI.
            _signUI.Amount++;
        }
    }
}
