using System.Collections.Generic;
using CarPooling;
using Path;
using Signs.Behaviour;
using UnityEngine;

namespace Signs.Impl
{
    public class TurnRightSign : SignPlaced, ICarBehaviour, IRoutingRule
    {
        private float _threshold = 0.15f;

        public void OnCarReach(Car car, Segment targetSegment, List<Segment> incomingSegments,
            CarPoolManager poolManager)
        {
        }

        public void ModifySegments(Segment targetSegment, ref List<Segment> outgoing)
        {
            // Keeps only exits with a cross product above the threshold, meaning a right turn.
            // Straight exits, where the cross product is near 0, are removed as well.
            outgoing.RemoveAll(s => Cross(s.Direction, targetSegment.Direction) <= _threshold);
        }

        public static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }
    }
}
