/*
 * Directed edge between two Nodes that also yields the lane cars drive on. Both ends are shifted
 * to the right of travel by Graph's RoadOffset and pulled 0.4 units inward. For example, nodes
 * (0,0) to (2,0) with offset 0.1 give ends (0.4,-0.1) and (1.6,-0.1), a length of 1.2.
 */
using UnityEngine;

namespace Path
{
    public class Segment
    {
        private Node _from;
        private Node _to;
        private bool _isSpawnPoint;

        public Segment(Node from, Node to, bool isSpawnPoint)
        {
            _from = from;
            _to = to;
            _isSpawnPoint = isSpawnPoint;
        }

        public bool IsSpawnPoint => _isSpawnPoint;
        public Vector2 Direction => (_to.Position - _from.Position).normalized;
        public Vector2 Perp => new Vector2(Direction.y, -Direction.x);
        private Vector2 LaneOffset => Perp * Graph.Instance.RoadOffset;
        public Vector2 AdjustedFrom => _from.Position + LaneOffset + Direction * 0.4f;
        public Vector2 AdjustedTo => _to.Position + LaneOffset - Direction * 0.4f;
        public float Distance => Vector2.Distance(AdjustedFrom, AdjustedTo);

        public Node From => _from;
        public Node To => _to;

        // returns distance and outputs progress on seg
        public float GetDistancePositionToSegment(Vector2 position, out float progress)
        {
            Vector2 segVector = AdjustedTo - AdjustedFrom;
            Vector2 fromPosition = position - AdjustedFrom;
            float segLenSquared = Vector2.Dot(segVector, segVector);
            // Progress along the lane runs from 0 at AdjustedFrom to 1 at AdjustedTo. For example,
            // point (1,0.2) on the example lane gives 0.72/1.44 = 0.5, a projection of (1,-0.1)
            // and a distance of 0.3.
            float projectionScalar = Vector2.Dot(fromPosition, segVector) / segLenSquared;
            projectionScalar = Mathf.Clamp01(projectionScalar);
            Vector2 projection = AdjustedFrom + segVector * projectionScalar;
            progress = projectionScalar;
            return Vector2.Distance(projection, position);
        }
    }
}
