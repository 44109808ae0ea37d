/*
 * Runs a Crossing scene limited to two cars, with one spawn per second. Starting the simulation
 * clears the pool, hides the menu and stops clicks from removing signs. Cars then spawn on
 * schedule, never more than two at once and never two on the same spawn lane. Stopping the
 * simulation shows the menu again and freezes the car list.
 */
using System.Linq;
using CarPooling.Data;
using Example;
using Path;
using Signs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SimulationTests : SceneTest
    {
        [Fact]
        public void StartRunAndStopTheSimulation()
        {
            Level level = Level.Load(Level.Crossing, carAmount: 2, spawnInterval: 1f);
            EngineHost.Frame(1f / 60f);
            SignPlaced sign = Drop(level.Entries[0], -1.5f, -0.25f);
            // This car exists before the start and is cleared by it.
            level.CarPool.Spawn(ScriptableObject.CreateInstance<CarData>(), false);

            level.GameManager.StartSimulation();
            Assert.Empty(level.CarPool.Cars);
            Assert.False(level.MenuAnimator.GetBool("Visible"));
            EngineHost.SetMouse(sign.transform.position, true);
            sign.OnMouseOver();
            // The first car appears between 0.9 s and 1.1 s, matching the one-second interval.
            Run(0.9f);
            Assert.True(sign != null);
            Assert.Empty(level.CarPool.Cars);
            Run(0.2f);
            Assert.Single(level.CarPool.Cars);

            for (int frame = 0; frame < 600; frame++)
            {
                EngineHost.Frame(1f / 60f);
                var onSpawnLanes = level.CarPool.Cars.Select(g => g.GetComponent<Car>().ActiveSegment).Where(s => s.IsSpawnPoint).ToList();
                Assert.True(level.CarPool.Cars.Count() <= 2);
                Assert.Equal(onSpawnLanes.Count, onSpawnLanes.Distinct().Count());
            }

            level.GameManager.StopSimulation();
            Assert.True(level.MenuAnimator.GetBool("Visible"));
            var cars = level.CarPool.Cars.ToList();
            Run(3f);
            // Over three seconds after the stop, the same cars remain in the same order.
            Assert.Equal(cars, level.CarPool.Cars);
        }
    }
}
