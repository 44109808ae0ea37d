/*
 * Contract for behaviour run on a car that reaches a segment; it receives that segment, its
 * incoming segments and the pool manager.
 */
using System.Collections.Generic;
using CarPooling;
using Path;
using UnityEngine;

namespace Signs.Behaviour
{
    public interface ICarBehaviour
    {
        void OnCarReach(Car car, Segment targetSegment, List<Segment> incomingSegments, CarPoolManager poolManager);
    }
}
