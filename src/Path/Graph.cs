/*
 * Builds a directed road graph from the scene's node and segment components once, in Awake, and
 * serves it through the static Instance. Cars query it to place themselves on a segment, to find
 * the nearest segment to a point, and to pick the next segment at a junction. At a junction,
 * routing rules from placed signs may reshape the choices. Segments hold references to shared Node
 * objects, and Node does not override Equals, so connectivity checks compare node identity rather
 * than position.
 */
using System.Collections.Generic;
using Path.Component;
using Signs;
using Signs.Behaviour;
using UnityEngine;

namespace Path
{
    public class Graph : MonoBehaviour
    {
        public static Graph Instance;

        [SerializeField] private float roadOffset = 0.1f;

        public float RoadOffset => roadOffset;
        private readonly List<Segment> _segments = new List<Segment>();

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
                // Returning here keeps a duplicate Graph from rebuilding segments before it is
                // destroyed.
                return;
            }

            BuildGraphFromScene();
        }

        private void Update()
        {
            foreach (Segment seg in _segments)
            {
                // Draws the raw node positions, not the lane-offset ends that cars actually use.
                Debug.DrawLine(seg.From.Position, seg.To.Position, Color.red);
            }
        }

        private void BuildGraphFromScene()
        {
            _segments.Clear();


            NodeComponent[] nodeComps = FindObjectsByType<NodeComponent>(FindObjectsSortMode.None);
            SegmentComponent[] segComps = FindObjectsByType<SegmentComponent>(FindObjectsSortMode.None);

            // One Node is created per NodeComponent, so segments that touch the same component
            // share one Node instance and connect by reference.
            Dictionary<NodeComponent, Node> nodeMap = new Dictionary<NodeComponent, Node>();
            foreach (NodeComponent nc in nodeComps)
            {
                nodeMap[nc] = new Node(nc.Position);
            }

            foreach (SegmentComponent sc in segComps)
            {
                // Segments with a missing end are skipped rather than failing the build.
                if (sc.from == null || sc.to == null)
                {
                    continue;
                }

                Node from = nodeMap[sc.from];
                Node to = nodeMap[sc.to];
                _segments.Add(new Segment(from, to, sc.IsSpawnPoint));
            }

            if (_segments.Count == 0)
            {
                Debug.LogWarning("No segments found to build graph. Please place NodeComponent / SegmentComponent into scene.");
            }
        }

        public bool GetNearestSegmentForPosition(Vector2 position, out Segment nearestSegment, out float nearestProgress)
        {
            nearestSegment = null;
            nearestProgress = 0f;
            // Only segments closer than 0.3 units qualify. For example, a point exactly 0.3 away
            // is rejected, because the test is strict.
            float maxDistance = 0.3f;
            float minDist = float.MaxValue;

            foreach (Segment seg in _segments)
            {
                float d = seg.GetDistancePositionToSegment(position, out float prog);
                if (d < maxDistance && d < minDist)
                {
                    minDist = d;
                    nearestSegment = seg;
                    nearestProgress = prog;
                }
            }

            return nearestSegment != null;
        }

        public Vector2 GetCarPosition(Segment targetSegment, float t)
        {
            // A t of 0 gives the lane-offset start and 1 gives the lane-offset end; Vector2.Lerp
            // clamps values outside 0..1.
            return Vector2.Lerp(targetSegment.AdjustedFrom, targetSegment.AdjustedTo, t);
        }

        public List<Segment> GetOutgoingSegments(Segment targetSegment)
        {
            List<Segment> outgoing = new List<Segment>();
            foreach (Segment seg in _segments)
            {
                // A segment continues the target if it starts at the node where the target ends.
                if (seg.From.Equals(targetSegment.To))
                {
                    outgoing.Add(seg);
                }
            }

            return outgoing;
        }

        public List<Segment> GetIncomingSegments(Segment targetSegment)
        {
            List<Segment> incoming = new List<Segment>();
            foreach (Segment seg in _segments)
            {
                if (seg.To.Equals(targetSegment.To))
                {
                    incoming.Add(seg);
                }
            }

            return incoming;
        }

        public Segment GetRandomOutgoingSegment(Segment targetSegment)
        {
            List<Segment> outgoingSegments = GetOutgoingSegments(targetSegment);

            if (SignPlacedManager.Instance != null)
            {
                List<SignPlaced> signPlacedList = SignPlacedManager.Instance.GetSignPlacedForSegment(targetSegment);
                foreach (SignPlaced signPlaced in signPlacedList)
                {
                    // Each sign placed on the target segment receives the list by ref and may
                    // change or replace it before the U-turn filter runs.
                    signPlaced.RoutingRule.ModifySegments(targetSegment, ref outgoingSegments);
                }
            }

            Node nodeToAvoid = targetSegment.From;
            // Segments that lead straight back to the target's start node are removed only when
            // there is more than one choice, so a dead end still allows a U-turn.
            if (nodeToAvoid != null && outgoingSegments.Count > 1)
            {
                outgoingSegments.RemoveAll(s => s.To.Equals(nodeToAvoid));
            }

            if (outgoingSegments.Count == 0)
            {
                return null;
            }

            int segmentIndex = Random.Range(0, outgoingSegments.Count);
            return outgoingSegments[segmentIndex];
        }

        public Segment GetRandomSegment()
        {
            int segmentIndex = Random.Range(0, _segments.Count);
            return _segments[segmentIndex];
        }

        public Segment GetRandomSpawnPointSegment()
        {
            // Random.Range with ints excludes its upper bound, so every spawn-point segment is
            // equally likely.
            List<Segment> spawnableSegments = _segments.FindAll(s => s.IsSpawnPoint);
            int segmentIndex = Random.Range(0, spawnableSegments.Count);
            return spawnableSegments[segmentIndex];
        }
    }
}
