/*
 * Routing rule that keeps only exits pointing roughly the same way as the car's current segment.
 */
using System.Collections.Generic;
using CarPooling;
using Path;
using Signs.Behaviour;
using UnityEngine;

namespace Signs.Impl
{
    public class ProceedStraightSign : SignPlaced, ICarBehaviour, IRoutingRule
    {
        private float _sameDirectionThreshold = 0.8f; // 1 = same direction

        public void OnCarReach(Car car, Segment targetSegment, List<Segment> incomingSegments,
            CarPoolManager poolManager)
        {
        }

        public void ModifySegments(Segment targetSegment, ref List<Segment> outgoing)
        {
            // Exits whose dot product with the current direction is at most 0.8 are dropped; a
            // perpendicular exit scores 0 and is removed.
            outgoing.RemoveAll(s => Vector2.Dot(s.Direction, targetSegment.Direction) <= _sameDirectionThreshold);
        }
    }
}
