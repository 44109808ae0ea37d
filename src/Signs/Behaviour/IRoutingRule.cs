/*
 * Contract for rules that edit, by ref, the outgoing choices Graph offers after a segment.
 */
using System.Collections.Generic;
using Path;

namespace Signs.Behaviour
{
    public interface IRoutingRule
    {
        void ModifySegments(Segment targetSegment, ref List<Segment> outgoing);
    }
}
