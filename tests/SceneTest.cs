using System;
using System.IO;
using System.Linq;
using CarPooling.Data;
using Example;
using Path;
using Path.Component;
using Signs;
using UnityEngine;
using Xunit;

// The scripts keep static singletons and Events: one test at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class SceneTest : IDisposable
    {
        private readonly DirectoryInfo _prefs = Directory.CreateTempSubdirectory();

        protected SceneTest()
        {
            EngineHost.PlayerPrefsFile = System.IO.Path.Combine(_prefs.FullName, "PlayerPrefs");
            EngineHost.ScenesRequested.Clear();
        }

        public void Dispose()
        {
            EngineHost.UnloadScene();
            _prefs.Delete(true);
        }

        /// <summary>
        /// Two two-way roads crossing at C (0,0), arms to N (0,3), S (0,-3), E (3,0) and W (-3,0),
        /// sharing their end nodes, so the lanes back are U-turns; the lanes into C spawn.
        /// </summary>
        protected static void Plus()
        {
            GameObject centre = Level.Node(0, 0);
            foreach (Vector2 edge in new[] { new Vector2(0, 3), new Vector2(0, -3), new Vector2(3, 0), new Vector2(-3, 0) })
            {
                GameObject node = Level.Node(edge.x, edge.y);
                Level.Lane(node, centre, true);
                Level.Lane(centre, node);
            }

            // Left out of the graph: its end is unassigned.
            new GameObject("Loose").AddComponent<SegmentComponent>().from = centre.GetComponent<NodeComponent>();
        }

        protected static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++)
            {
                EngineHost.Frame(1f / 60f);
            }
        }

        protected static void RunUntil(Func<bool> condition)
        {
            for (int i = 0; i < 1200 && !condition(); i++)
            {
                EngineHost.Frame(1f / 60f);
            }

            Assert.True(condition());
        }

        protected static Segment LaneAt(float x, float y)
        {
            Graph.Instance.GetNearestSegmentForPosition(new Vector2(x, y), out Segment lane, out _);
            return lane;
        }

        protected static SignPlaced Drop(SignUI entry, float x, float y) => Program.Drop(entry, new Vector2(x, y));

        /// <summary>A car from the pool, put on the given lane at full speed at once.</summary>
        protected static Car Drive(Level level, Segment lane, bool invincible = false)
        {
            var before = level.CarPool.Cars.ToList();
            while (level.CarPool.Cars.Count() == before.Count)
            {
                level.CarPool.Spawn(ScriptableObject.CreateInstance<CarData>(), false);
            }

            Car car = level.CarPool.Cars.Except(before).Single().GetComponent<Car>();
            car.Init("Test", 1000f, null, invincible, level.CarPool, lane);
            return car;
        }

        protected static string Console(Action action)
        {
            TextWriter original = System.Console.Out;
            var output = new StringWriter();
            System.Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(original);
            }

            return output.ToString();
        }
    }
}
