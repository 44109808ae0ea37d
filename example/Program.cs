/*
 * Plays one scripted session on the Crossing level and prints what each step yields. Input is
 * faked by setting the mouse through EngineHost and calling the UI handlers directly, and time
 * moves only through EngineHost.Frame. The session hovers a menu entry and drops three signs. It
 * then runs 20 simulated seconds, listing every car once a second, and stops the simulation.
 * Finally it removes a placed sign by clicking it, opens the level select and clicks its first
 * button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Path;
using Signs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The start: does the engine's part (load the level, run the frames, pass the mouse) and
    /// plays the level as a player would, printing what each step gives back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// At this step, 60 frames make one simulated second, which the main loop relies on.
        /// </summary>
        private const float FrameTime = 1f / 60f;

        /// <summary>
        /// Moves the mouse to the world point with the button up. The returned event carries
        /// Input.mousePosition, a screen point, which SignUI.OnEndDrag maps back to the world
        /// through Camera.main.
        /// </summary>
        public static PointerEventData PointerAt(Vector2 worldPoint)
        {
            EngineHost.SetMouse(worldPoint, false);
            return new PointerEventData { position = Input.mousePosition };
        }

        /// <summary>Drags a menu entry onto a world point; returns the sign it placed, if any.</summary>
        public static SignPlaced Drop(SignUI entry, Vector2 worldPoint)
        {
            // The new sign is the one missing from this snapshot. SingleOrDefault gives null when
            // the drop placed nothing, because no lane was close enough or none were left, and it
            // throws if more than one sign appeared.
            var before = UnityEngine.Object.FindObjectsByType<SignPlaced>(FindObjectsSortMode.None);
            entry.OnEndDrag(PointerAt(worldPoint));
            return UnityEngine.Object.FindObjectsByType<SignPlaced>(FindObjectsSortMode.None).Except(before).SingleOrDefault();
        }

        private static string Lane(Segment segment) => $"{segment.From.Position}->{segment.To.Position}";

        public static void Main()
        {
            Level level = Level.Load(Level.Crossing);
            EngineHost.Frame(FrameTime);
            // Entries builds a new list on each read. This one follows the menu order, so index 0
            // is GiveWay, 1 is StopSign and 2 is Limit30Sign.
            List<SignUI> entries = level.Entries;

            Console.WriteLine("== Hover the first sign entry");
            entries[0].OnPointerEnter(PointerAt(new Vector2(-4.5f, 2f)));
            Console.WriteLine($"tooltip shown: {level.TooltipPanel.gameObject.activeSelf}, '{level.TooltipTitle.text}': {level.TooltipDescription.text}");
            entries[0].OnPointerExit(PointerAt(new Vector2(-4.5f, 3f)));
            Console.WriteLine($"tooltip shown after leaving: {level.TooltipPanel.gameObject.activeSelf}");

            Console.WriteLine("== Drag signs onto the lanes into the crossing");
            var placed = new List<SignPlaced>();
            // Each drop uses one of its entry's two signs, so a successful drop reports 1 left.
            foreach ((int entry, Vector2 drop) in new[] { (0, new Vector2(-1f, -0.25f)), (1, new Vector2(0.25f, -1f)), (2, new Vector2(-0.25f, 1.6f)) })
            {
                SignPlaced sign = Drop(entries[entry], drop);
                placed.Add(sign);
                // The null-conditional operators print "nothing" and blanks, instead of throwing,
                // when a drop placed no sign.
                Console.WriteLine($"{sign?.GetType().Name ?? "nothing"} placed at {sign?.transform.position} on {(sign == null ? "-" : Lane(sign.Segment))}, progress {sign?.Progress:F2}; amount left {entries[entry].Amount}");
            }

            Console.WriteLine("== Start the simulation");
            level.GameManager.StartSimulation();
            Console.WriteLine($"menu visible: {level.MenuAnimator.GetBool("Visible")}");
            var seen = new HashSet<GameObject>();
            for (int second = 1; second <= 20; second++)
            {
                for (int frame = 0; frame < 60; frame++)
                {
                    EngineHost.Frame(FrameTime);
                }

                // seen holds the previous second's cars, so seen minus this second's list names
                // the cars that left the pool since then, or "none" when that is empty.
                List<GameObject> cars = level.CarPool.Cars.ToList();
                Console.WriteLine($"-- {second,2} s: {cars.Count} cars; despawned: {string.Join(", ", seen.Except(cars).Select(c => c.name).DefaultIfEmpty("none"))}");
                seen = new HashSet<GameObject>(cars);
                foreach (Car car in cars.Select(c => c.GetComponent<Car>()))
                {
                    // Speed is the target the car accelerates toward, not its current speed. The
                    // "stopped" and "blocked" marks show Car's Stopped and CarBlocking flags.
                    Console.WriteLine($"   {car.name,-10} {Lane(car.ActiveSegment)} progress {car.Progress:F2} speed {car.Speed}{(car.Stopped ? " stopped" : "")}{(car.CarBlocking ? " blocked" : "")}");
                }
            }

            level.GameManager.StopSimulation();
            Console.WriteLine($"== Stop the simulation; menu visible: {level.MenuAnimator.GetBool("Visible")}");

            Console.WriteLine("== Click the GiveWay sign to remove it");
            SignPlaced giveWay = placed[0];
            // The mouse sits on the sign with the button down before OnMouseOver runs. One frame
            // then passes before the check, and giveWay == null reports whether the object is
            // gone.
            EngineHost.SetMouse(giveWay.transform.position, true);
            giveWay.OnMouseOver();
            EngineHost.Frame(FrameTime);
            Console.WriteLine($"GiveWay removed: {giveWay == null}; amount back to {entries[0].Amount}");

            Console.WriteLine("== Open the level select and click the first level");
            level.LevelSelect.Show();
            foreach (Transform button in level.LevelButtons)
            {
                // Prints each button's Label text, the sprite name of its first child (Preview),
                // and whether it is interactable.
                Console.WriteLine($"   {button.GetComponentInChildren<TMPro.TextMeshProUGUI>().text,-10} icon {button.GetChild(0).GetComponent<Image>().sprite.name,-10} interactable {button.GetComponent<Button>().interactable}");
            }

            level.LevelButtons.GetChild(0).GetComponent<Button>().OnPointerClick(PointerAt(new Vector2(0, 0)));

            Console.WriteLine("== Continue");
            level.LevelSelect.LoadLastLevel();
        }
    }
}
