using System.Linq;
using CarPooling.Data;
using Example;
using Path;
using Signs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CarTests : SceneTest
    {
        // W (-3,0) -> C (0,0) and S (0,-3) -> C, both spawning, then C -> N (0,3), where no lane leaves.
        private static void Merge()
        {
            GameObject centre = Level.Node(0, 0);
            Level.Lane(Level.Node(-3, 0), centre, true);
            Level.Lane(Level.Node(0, -3), centre, true);
            Level.Lane(centre, Level.Node(0, 3));
        }

        private static Level Start(System.Action roads)
        {
            Level level = Level.Load(roads, carAmount: 0);
            EngineHost.Frame(1f / 60f);
            level.GameManager.StartSimulation();
            return level;
        }

        [Fact]
        public void PoolSpawnsOneCarALaneThatDrivesOnAndIsDespawnedAtTheEnd()
        {
            Level level = Start(Merge);
            var data = EngineHost.Set(ScriptableObject.CreateInstance<CarData>(), "acceleration", 100f);
            for (int i = 0; i < 20; i++)
            {
                level.CarPool.Spawn(data, false);
            }

            var cars = level.CarPool.Cars.Select(g => g.GetComponent<Car>()).ToList();
            Assert.Equal(2, cars.Count);
            Assert.NotSame(cars[0].ActiveSegment, cars[1].ActiveSegment);
            Assert.All(cars, c => Assert.True(c.ActiveSegment.IsSpawnPoint && c.Progress == 0f));
            level.CarPool.Despawn(cars[1].gameObject);

            Car car = cars[0];
            RunUntil(() => car.ActiveSegment == LaneAt(0.1f, 1.5f));
            Assert.Equal((Vector2)Graph.Instance.GetCarPosition(car.ActiveSegment, car.Progress), (Vector2)car.transform.position);
            RunUntil(() => !car.gameObject.activeSelf);
            Assert.Empty(level.CarPool.Cars);
        }

        [Fact]
        public void SpeedSignsSetTheSpeedOfPassingCars()
        {
            Level level = Start(Merge);
            // Limit100Sign, Limit30Sign and Limit50Sign along the lane from W.
            Drop(level.Entries[4], -2.16f, -0.3f);
            Drop(level.Entries[2], -1.5f, -0.3f);
            Drop(level.Entries[3], -0.84f, -0.3f);
            Car car = Drive(level, LaneAt(-1.5f, -0.1f));

            RunUntil(() => car.Progress > 0.3f);
            Assert.Equal(100f, car.Speed);
            RunUntil(() => car.Progress > 0.6f);
            Assert.Equal(30f, car.Speed);
            RunUntil(() => car.Progress > 0.9f);
            Assert.Equal(50f, car.Speed);
        }

        [Fact]
        public void CarsThatMeetCrashAndOnlyInvincibleOnesDriveOn()
        {
            foreach (bool invincible in new[] { false, true })
            {
                Level level = Start(Merge);
                Car fromWest = Drive(level, LaneAt(-1.5f, -0.1f), invincible);
                Car fromSouth = Drive(level, LaneAt(0.1f, -1.5f));
                RunUntil(() => !fromSouth.gameObject.activeSelf);
                Assert.Equal(invincible, fromWest.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ACarBehindAnotherWaitsAndDoesNotCrash()
        {
            Level level = Start(Merge);
            Car ahead = Drive(level, LaneAt(-1.5f, -0.1f));
            Run(1f);
            ahead.Stopped = true;
            Car behind = Drive(level, LaneAt(-1.5f, -0.1f));
            Run(3f);

            Assert.True(behind.CarBlocking);
            Assert.Equal(2, level.CarPool.Cars.Count());
            ahead.Stopped = false;
            Run(1f);
            Assert.False(behind.CarBlocking);
        }

        [Fact]
        public void StopSignHoldsACarOneSecondAndRemovingItFreesHeldCars()
        {
            Level level = Start(Plus);
            SignPlaced stop = Drop(level.Entries[1], -2.5f, -0.3f);
            Car first = Drive(level, LaneAt(-1.5f, -0.1f));
            RunUntil(() => first.Stopped);
            Run(0.9f);
            Assert.True(first.Stopped);
            Run(0.9f);
            Assert.False(first.Stopped);

            Car second = Drive(level, LaneAt(-1.5f, -0.1f));
            RunUntil(() => second.Stopped);
            level.SignPlacedManager.Remove(stop);
            EngineHost.Frame(1f / 60f);
            Assert.False(second.Stopped);
        }

        [Fact]
        public void GiveWayHoldsACarWhileAnotherComesIntoTheCrossing()
        {
            Level level = Start(Plus);
            Drop(level.Entries[0], -2.5f, -0.3f);
            Car crossing = Drive(level, LaneAt(0.1f, -1.5f));
            Segment crossingLane = crossing.ActiveSegment;
            Run(2.2f);
            Car waiting = Drive(level, LaneAt(-1.5f, -0.1f));
            Run(0.5f);
            Assert.True(waiting.Stopped);

            RunUntil(() => crossing.ActiveSegment != crossingLane);
            Run(0.4f);
            Assert.True(waiting.Stopped);
            Run(0.2f);
            Assert.False(waiting.Stopped);
        }
    }
}
