/*
 * Tests the car database lookups, the road graph built by the Plus and Crossing scenes, routing
 * signs, and the object pool. The graph tests identify lanes by points beside them, through
 * LaneAt.
 */
using System.Collections.Generic;
using System.Linq;
using CarPooling;
using CarPooling.Data;
using Example;
using Path;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RoadTests : SceneTest
    {
        [Fact]
        public void CarDatabaseLookups()
        {
            // "Van" and "van" differ only in case.
            var cars = new[] { "Van", "Hatchback", "Minivan", "van" }
                .Select(n => EngineHost.Set(ScriptableObject.CreateInstance<CarData>(), "displayName", n)).ToList();
            var database = EngineHost.Set(ScriptableObject.CreateInstance<CarDatabase>(), "cars", cars);
            string Names(List<CarData> found) => string.Join(",", found.Select(c => c.DisplayName));

            // Lookup by name is exact and case-sensitive. "VAN" and a blank name both find
            // nothing.
            Assert.Same(cars[0], database.GetByName("Van"));
            Assert.Null(database.GetByName("VAN"));
            Assert.Null(database.GetByName(" "));
            // The result follows the database order, not the requested order. The empty name is
            // dropped, and the repeated "Van" appears once.
            Assert.Equal("Van,Minivan", Names(database.GetByNames(new[] { "Minivan", "", "Van", "Van" })));
            // Substring search is case-sensitive. "Van" does not match "van", but "Minivan" and
            // "van" do.
            Assert.Equal("Minivan,van", Names(database.SearchBySubstring("van")));
            Assert.Equal("Minivan", Names(database.SearchByPrefix("Mini")));
            // A null or empty query gives an empty list, not null.
            Assert.Empty(database.GetByNames(null));
            Assert.Empty(database.SearchBySubstring(null));
            Assert.Empty(database.SearchByPrefix(""));
        }

        [Fact]
        public void GraphFindsLanesAndExits()
        {
            Level.Load(Plus);
            Segment westIn = LaneAt(-1.5f, -0.1f);

            // The point 0.2 below the lane's probe point projects onto the west incoming lane at
            // its midpoint.
            Assert.True(Graph.Instance.GetNearestSegmentForPosition(new Vector2(-1.5f, -0.3f), out Segment near, out float progress));
            Assert.Same(westIn, near);
            Assert.Equal(0.5f, progress, 3);
            // A point 0.15 further out is beyond reach, so the call returns false.
            Assert.False(Graph.Instance.GetNearestSegmentForPosition(new Vector2(-1.5f, -0.45f), out _, out _));

            // Four lanes leave C and four come in; the loose segment is not among them.
            Assert.True(new HashSet<Segment> { LaneAt(-0.1f, 1.5f), LaneAt(0.1f, -1.5f), LaneAt(1.5f, 0.1f), LaneAt(-1.5f, -0.1f) }
                .SetEquals(Graph.Instance.GetIncomingSegments(westIn)));
            // The outgoing set holds the four lanes from the centre, including the lane back to W.
            Assert.True(new HashSet<Segment> { LaneAt(0.1f, 1.5f), LaneAt(-0.1f, -1.5f), LaneAt(1.5f, -0.1f), LaneAt(-1.5f, 0.1f) }
                .SetEquals(Graph.Instance.GetOutgoingSegments(westIn)));

            // A hundred draws reach all eight lanes and never the loose segment.
            var anyLane = Enumerable.Range(0, 100).Select(_ => Graph.Instance.GetRandomSegment()).Distinct().ToList();
            Assert.Equal(8, anyLane.Count);
            // Random spawn lanes come only from lanes marked as spawn points, and sixty draws
            // cover them all.
            Assert.Equal(anyLane.Where(s => s.IsSpawnPoint).ToHashSet(),
                Enumerable.Range(0, 60).Select(_ => Graph.Instance.GetRandomSpawnPointSegment()).ToHashSet());

            // From the west incoming lane, the exits are north, south and east. The lane back west
            // is never chosen.
            Segment uTurn = LaneAt(-1.5f, 0.1f);
            var taken = Enumerable.Range(0, 60).Select(_ => Graph.Instance.GetRandomOutgoingSegment(westIn)).ToList();
            Assert.DoesNotContain(uTurn, taken);
            Assert.Equal(3, taken.Distinct().Count());

            // At a dead end the car turns back.
            Assert.Same(LaneAt(-0.1f, 1.5f), Graph.Instance.GetRandomOutgoingSegment(LaneAt(0.1f, 1.5f)));
        }

        [Fact]
        public void NoWayOnWhereNoLaneLeaves()
        {
            Level.Load(Level.Crossing);

            // In the Crossing scene no lane leaves the end of this lane, so the lookup returns
            // null.
            Assert.Null(Graph.Instance.GetRandomOutgoingSegment(LaneAt(0.1f, 1.5f)));
        }

        [Fact]
        public void RoutingSignsLeaveOneExit()
        {
            Level level = Level.Load(Plus);
            EngineHost.Frame(1f / 60f);
            Segment southIn = LaneAt(0.1f, -1.5f);

            // ProceedStraightSign, TurnLeftSign, TurnRightSign: north, west, east.
            foreach ((int entry, Segment exit) in new[] { (5, LaneAt(0.1f, 1.5f)), (6, LaneAt(-1.5f, 0.1f)), (7, LaneAt(1.5f, -0.1f)) })
            {
                // The sign is dropped beside the south incoming lane. Each entry is expected to
                // force exactly one exit.
                var sign = Drop(level.Entries[entry], 0.3f, -1.5f);
                // Twenty draws all take that exit.
                Assert.All(Enumerable.Range(0, 20), _ => Assert.Same(exit, Graph.Instance.GetRandomOutgoingSegment(southIn)));
                // The sign is removed and a frame is stepped before the next entry is dropped on
                // the same lane.
                level.SignPlacedManager.Remove(sign);
                EngineHost.Frame(1f / 60f);
            }
        }

        [Fact]
        public void PoolReusesFirstInFirstOutAndGrows()
        {
            // The pool starts with one object, so the second Get creates a new one.
            var pool = new ObjectPool(EngineHost.Prefab(() => new GameObject("Car")), 1);
            GameObject first = pool.Get();
            GameObject grown = pool.Get();
            Assert.NotSame(first, grown);
            Assert.True(first.activeSelf && grown.activeSelf);

            // Returned objects are deactivated and handed out again in the order they were
            // returned.
            pool.Return(first);
            pool.Return(grown);
            Assert.False(first.activeSelf);
            Assert.Same(first, pool.Get());
            Assert.Same(grown, pool.Get());
        }
    }
}
