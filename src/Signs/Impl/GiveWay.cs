/*
 * Sign behaviour that halts each car reaching it until no moving car on the other incoming
 * segments is close to the junction. OnCarReach records the car and starts a coroutine for it. The
 * coroutine polls every frame, then waits half a second before releasing the car. OnDestroy
 * releases every recorded car.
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
    public class GiveWay : SignPlaced, ICarBehaviour, IRoutingRule
    {
        // List for keeping track of all the cars affected by this sign.
        private readonly List<Car> _waitingCars = new();
        private Coroutine _waitCoroutine;

        public void OnCarReach(Car car, Segment targetSegment, List<Segment> incomingSegments,
            CarPoolManager poolManager)
        {
            _waitingCars.Add(car);
            _waitCoroutine = StartCoroutine(WaitForCars(car, targetSegment, incomingSegments, poolManager));
        }

        private IEnumerator WaitForCars(Car car, Segment targetSegment, List<Segment> incomingSegments,
            CarPoolManager poolManager)
        {
            car.Stopped = true;

            // Removes the car's own segment from the list the caller passed in, but only when
            // other segments remain, so the car's own lane is not counted as crossing traffic.
            if (incomingSegments.Count > 1)
            {
                incomingSegments.Remove(targetSegment);
            }

            // A car blocks when its remaining length (1 - Progress) * Distance is within this; for
            // example, Progress 0.8 on a segment 10 long leaves 2, which blocks when Speed is 3.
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

                        // Stopped or CarBlocking cars are skipped, so cars that are themselves
                        // waiting don't hold this one up.
                        if (c.Stopped || c.CarBlocking)
                            return false;

                        if ((1 - c.Progress) * c.ActiveSegment.Distance > blockingDistance)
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

            foreach (var car in _waitingCars)
            {
                car.Stopped = false;
            }

            if (_waitCoroutine != null)
            {
                StopCoroutine(_waitCoroutine);
            }
        }

        public void ModifySegments(Segment targetSegment, ref List<Segment> outgoing)
        {
        }
    }
}
