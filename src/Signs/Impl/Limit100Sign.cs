/*
 * Speed-limit sign: each car reaching it gets its Speed set to 100, and ModifySegments leaves the
 * exit list untouched, so routing is unaffected.
 */
using System.Collections.Generic;
using CarPooling;
using Path;
using Signs.Behaviour;

namespace Signs.Impl
{
    public class Limit100Sign : SignPlaced, ICarBehaviour, IRoutingRule
    {
        public void OnCarReach(Car car, Segment targetSegment, List<Segment> incomingSegments,
            CarPoolManager poolManager)
        {
            car.Speed = 100;
        }

        public void ModifySegments(Segment targetSegment, ref List<Segment> outgoing)
        {
        }
    }
}
