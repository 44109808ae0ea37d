/*
 * Speed-limit sign: each car reaching it gets its Speed set to 30, and ModifySegments leaves the
 * exit list untouched, so routing is unaffected.
 */
using System.Collections.Generic;
using CarPooling;
using Path;
using Signs.Behaviour;

namespace Signs.Impl
{
    public class Limit30Sign : SignPlaced, ICarBehaviour, IRoutingRule
    {
        public void OnCarReach(Car car, Segment targetSegment, List<Segment> incomingSegments,
            CarPoolManager poolManager)
        {
            car.Speed = 30;
        }

        public void ModifySegments(Segment targetSegment, ref List<Segment> outgoing)
        {
        }
    }
}
