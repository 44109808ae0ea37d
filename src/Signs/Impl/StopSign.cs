/*
 * Sign behaviour that stops each car reaching it for one second. The car then waits until no
 * moving car on the other incoming segments is near the junction, and pauses half a second more
 * before going. Every stopped car is recorded so that OnDestroy can release them all.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CarPooling;
using Path;
using Signs.Behaviour;
using UnityEngine;

namespace Signs.Impl
{
    public class StopSign : SignPlaced, ICarBehaviour, IRoutingRule
    {
        // List for keeping track of all the cars affected by this sign.
        private readonly List<Car> _stoppedCars = new();
        private Coroutine _stopCoroutine;

        public void OnCarReach(Car car, Segment targetSegment, List<Segment> incomingSegments,
            CarPoolManager poolManager)
        {
            _stoppedCars.Add(car);
            _stopCoroutine = StartCoroutine(WaitForCars(car, targetSegment, incomingSegments, poolManager));
        }

        private IEnumerator WaitForCars(Car car, Segment targetSegment, List<Segment> incomingSegments,
            CarPoolManager poolManager)
        {
            car.Stopped = true;
            yield return new WaitForSeconds(1f);

            // Removes the car's own segment from the caller's list, unless it is the only one, so
            // the car does not count its own queue as crossing traffic.
            if (incomingSegments.Count > 1)
            {
                incomingSegments.Remove(targetSegment);
            }

            var blockingDistance = GameManager.Instance.Speed;

            while (true)
            {
                if (!poolManager.Cars.Any(g =>
                    {
                        var c = g.GetComponent<Car>();

                        if (c == car)
                            return false;

                        if (!incomingSegments.Contains(c.ActiveSegment))
                            return false;

                        // A remaining length (1 - Progress) * Distance within GameManager's Speed
                        // blocks; for example, Progress 0.9 on a segment 20 long leaves 2.
                        if ((1 - c.Progress) * c.ActiveSegment.Distance > blockingDistance)
                            return false;

                        // Cars already halted, such as others waiting at this sign, never block;
                        // unlike GiveWay, CarBlocking is not checked here.
                        if (c.Stopped)
                            return false;

                        return true;
                    }))
                {
                    break;
                }

                yield return null;
            }

            yield return new WaitForSeconds(0.5f);

            car.Stopped = false;
        }

        private void OnDestroy()
        {
            base.OnDestroy();

            foreach (var car in _stoppedCars)
            {
                car.Stopped = false;
            }

            if (_stopCoroutine != null)
            {
                StopCoroutine(_stopCoroutine);
            }
        }

        public void ModifySegments(Segment targetSegment, ref List<Segment> outgoing)
        {
        }
    }
}
