/*
 * Builds one playable level entirely in code and keeps handles to the objects a driver needs. Load
 * unloads the previous scene and passes Build to EngineHost.LoadScene, and Build fills the public
 * fields. Build adds a camera and runs the roads callback, which creates the nodes and lanes. It
 * then adds the Graph, GameManager and SignPlacedManager, the car pool and car manager, the
 * tooltip, the sign menu and the level select. Private serialized fields are filled through
 * EngineHost.Set, and data assets come from Asset, so each field name given must match a field of
 * the target class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CarPooling;
using CarPooling.Data;
using Itemselect;
using Path;
using Path.Component;
using Signs;
using Signs.Data;
using Signs.Impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// One small level, built as its scene and asset files would hold it, through the stand-in's
    /// host part. Sprites are blank placeholders.
    /// </summary>
    public sealed class Level
    {
        /// <summary>
        /// Build sets these, so they stay null until the scene load has run it.
        /// </summary>
        public Graph Graph;
        public GameManager GameManager;
        public CarPoolManager CarPool;
        public SignPlacedManager SignPlacedManager;
        public Animator MenuAnimator;
        public Transform MenuEntries;
        public RectTransform TooltipPanel;
        public TextMeshProUGUI TooltipTitle;
        public TextMeshProUGUI TooltipDescription;
        public LevelSelectManager LevelSelect;
        public Transform LevelButtons;
        public Button BackButton;

        /// <summary>The sign menu's entries, in SignDatabase order (the order of SignTypes).</summary>
        public List<SignUI> Entries => MenuEntries.Cast<Transform>().Select(t => t.GetComponent<SignUI>()).ToList();

        /// <summary>
        /// Each entry becomes one SignData and one world prefab that carries the type as a
        /// component, so every type here must be a component. SignUI.OnEndDrag looks up a
        /// SignPlaced on the prefab's copy and calls Init on it, so each type must also be a
        /// SignPlaced. The type's Name serves as the display name, the prefab name and the sprite
        /// name.
        /// </summary>
        private static readonly (Type type, string description)[] SignTypes =
        {
            (typeof(GiveWay), "Let the cars on the other lanes into the crossing go first."),
            (typeof(StopSign), "Stop for one second, then give way."),
            (typeof(Limit30Sign), "Drive at 30 from here on."),
            (typeof(Limit50Sign), "Drive at 50 from here on."),
            (typeof(Limit100Sign), "Drive at 100 from here on."),
            (typeof(ProceedStraightSign), "Go straight on at the crossing."),
            (typeof(TurnLeftSign), "Turn left at the crossing."),
            (typeof(TurnRightSign), "Turn right at the crossing."),
        };

        /// <summary>
        /// The implicit Vector2-to-Vector3 conversion puts every node at z 0.
        /// </summary>
        public static GameObject Node(float x, float y)
        {
            var node = new GameObject("Node", typeof(NodeComponent));
            node.transform.position = new Vector2(x, y);
            return node;
        }

        /// <summary>
        /// A lane is one-way, from the first node to the second. Both objects need a NodeComponent,
        /// as Node gives them. The segment object is neither returned nor parented.
        /// </summary>
        public static void Lane(GameObject from, GameObject to, bool isSpawnPoint = false)
        {
            var lane = new GameObject("Segment").AddComponent<SegmentComponent>();
            lane.from = from.GetComponent<NodeComponent>();
            lane.to = to.GetComponent<NodeComponent>();
            lane.IsSpawnPoint = isSpawnPoint;
        }

        /// <summary>
        /// Two two-way roads crossing at the origin: a spawn lane comes in at each edge, and a lane
        /// leaves the map there into a node of its own, with no way on.
        /// </summary>
        public static void Crossing()
        {
            // All lanes share one centre node, and each of the four edges at distance 3 gets two
            // separate nodes at the same point, so the crossing has 9 nodes and 8 lanes. For the
            // edge (0, 3) this gives a spawn lane (0, 3)->(0, 0) and a lane (0, 0)->(0, 3).
            GameObject centre = Node(0, 0);
            foreach (Vector2 edge in new[] { new Vector2(0, 3), new Vector2(0, -3), new Vector2(3, 0), new Vector2(-3, 0) })
            {
                Lane(Node(edge.x, edge.y), centre, true);
                Lane(centre, Node(edge.x, edge.y));
            }
        }

        /// <summary>
        /// Creates the asset, then sets each named field in the order given, so a later pair for
        /// the same field overwrites an earlier one.
        /// </summary>
        private static T Asset<T>(params (string field, object value)[] fields) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            foreach ((string field, object value) in fields)
            {
                EngineHost.Set(asset, field, value);
            }

            return asset;
        }

        /// <summary>
        /// The child always gets a RectTransform alongside the requested component and is parented
        /// under parent.
        /// </summary>
        private static T Child<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(T));
            go.transform.parent = parent;
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Unloads the scene before, then loads the level with the roads that roads builds.
        /// </summary>
        public static Level Load(Action roads, int carAmount = 4, float spawnInterval = 1.5f, bool invincible = false)
        {
            // GameManager and SignPlacedManager keep their first instance and destroy any later
            // one, so the previous scene has to be gone before Build adds new managers.
            EngineHost.UnloadScene();
            var level = new Level();
            // Build runs as the scene's content, and the returned Level's fields are set only once
            // it has run.
            EngineHost.LoadScene(() => level.Build(roads, carAmount, spawnInterval, invincible));
            return level;
        }

        private void Build(Action roads, int carAmount, float spawnInterval, bool invincible)
        {
            // SignUI.OnEndDrag maps drop points through Camera.main. With the camera at the origin
            // and orthographic size 5, the screen centre (960, 540) maps to world (0, 0), and one
            // pixel spans 10/1080 world units.
            new GameObject("Main Camera", typeof(Camera));
            roads();
            Graph = new GameObject("Graph").AddComponent<Graph>();
            GameManager = new GameObject("GameManager").AddComponent<GameManager>();
            SignPlacedManager = new GameObject("SignPlacedManager").AddComponent<SignPlacedManager>();

            // Car.Awake looks for a SpriteRenderer on its own object, so both components sit on
            // the prefab root. Car.Init later puts each CarData's sprite on that renderer.
            GameObject carPrefab = EngineHost.Prefab(() => new GameObject("Car", typeof(SpriteRenderer), typeof(Car)));
            var cars = new List<CarData>();
            // Acceleration is in speed units per second toward Car's start speed of 50. From rest,
            // the Hatchback needs 50/40 = 1.25 s to reach it, the Van 2 s and the Roadster about
            // 0.83 s.
            foreach ((string name, float acceleration) in new[] { ("Hatchback", 40f), ("Van", 25f), ("Roadster", 60f) })
            {
                cars.Add(Asset<CarData>(("displayName", name), ("acceleration", acceleration), ("carSprite", new Sprite { name = name })));
            }

            var carDatabase = Asset<CarDatabase>(("cars", cars), ("carPrefab", carPrefab));
            // EngineHost.Set gives back the object it set, which is why its result can be stored
            // as the pool manager here.
            CarPool = EngineHost.Set(new GameObject("CarPoolManager").AddComponent<CarPoolManager>(), "carDatabase", carDatabase);
            var carManager = new GameObject("CarManager").AddComponent<CarManager>();
            // Load's arguments reach these fields unchanged, together with the same pool and car
            // database the pool was given.
            foreach ((string field, object value) in new (string, object)[]
                     { ("carPoolManager", CarPool), ("carDatabase", carDatabase), ("spawnInterval", spawnInterval), ("carAmount", carAmount), ("invincible", invincible) })
            {
                EngineHost.Set(carManager, field, value);
            }

            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            // (960, 540) is the middle of the 1920 x 1080 screen that the Camera assumes.
            canvas.transform.position = new Vector2(960, 540);
            TooltipPanel = Child<Image>(canvas.transform, "TooltipPanel").transform as RectTransform;
            TooltipTitle = Child<TextMeshProUGUI>(TooltipPanel, "Title");
            TooltipDescription = Child<TextMeshProUGUI>(TooltipPanel, "Description");
            var tooltip = canvas.AddComponent<TooltipManager>();
            EngineHost.Set(tooltip, "tooltipPanel", TooltipPanel);
            EngineHost.Set(tooltip, "titleText", TooltipTitle);
            EngineHost.Set(tooltip, "descriptionText", TooltipDescription);
            EngineHost.Set(tooltip, "offset", new Vector2(16, -16));

            // Program reads the "Visible" parameter from this Animator to tell whether the sign
            // menu is shown.
            MenuAnimator = Child<Animator>(canvas.transform, "SignMenu");
            MenuAnimator.gameObject.AddComponent<SignContainer>();
            MenuEntries = Child<RectTransform>(MenuAnimator.transform, "Entries");
            // amountText must be wired in the prefab, because SignUI.Init sets Amount, and the
            // Amount setter writes to amountText straight away.
            GameObject entryPrefab = EngineHost.Prefab(() =>
            {
                var entry = new GameObject("SignEntry", typeof(RectTransform), typeof(Image), typeof(SignUI));
                EngineHost.Set(entry.GetComponent<SignUI>(), "icon", entry.GetComponent<Image>());
                EngineHost.Set(entry.GetComponent<SignUI>(), "amountText", Child<TextMeshProUGUI>(entry.transform, "Amount"));
                return entry;
            });
            var signs = new List<SignData>();
            foreach ((Type type, string description) in SignTypes)
            {
                // The foreach variable is new on each pass, so each prefab callback builds its own
                // sign type even if Prefab runs it later. RemoveIndicator is built as a child of
                // the sign's root.
                GameObject worldPrefab = EngineHost.Prefab(() =>
                {
                    var sign = new GameObject(type.Name, typeof(SpriteRenderer), type);
                    new GameObject("RemoveIndicator", typeof(SpriteRenderer)).transform.parent = sign.transform;
                    return sign;
                });
                // Each sign type starts with two: OnEndDrag places nothing once Amount has reached
                // 0.
                signs.Add(Asset<SignData>(("displayName", type.Name), ("description", description),
                    ("sprite", new Sprite { name = type.Name }), ("worldPrefab", worldPrefab), ("amount", 2)));
            }

            // Level.Entries reads the children of MenuEntries, the container set here, so it finds
            // the menu's entries only if they are created under it.
            var signDatabase = Asset<SignDatabase>(("signs", signs), ("prefab", entryPrefab));
            var menu = MenuAnimator.gameObject.AddComponent<SignUIManager>();
            EngineHost.Set(menu, "signDatabase", signDatabase);
            EngineHost.Set(menu, "container", MenuEntries);

            // Each level button gets Preview as its first child and Label as its second. Program
            // reads the icon through GetChild(0), so this order matters.
            LevelSelect = Child<LevelSelectManager>(canvas.transform, "LevelSelect");
            LevelButtons = Child<RectTransform>(LevelSelect.transform, "Content");
            BackButton = Child<Button>(LevelSelect.transform, "Back");
            GameObject buttonPrefab = EngineHost.Prefab(() =>
            {
                var button = new GameObject("LevelButton", typeof(RectTransform), typeof(Image), typeof(Button));
                Child<Image>(button.transform, "Preview");
                Child<TextMeshProUGUI>(button.transform, "Label");
                return button;
            });
            // The three entries differ on purpose: only Roundabout has no sceneName, and only
            // Motorway is locked. Program prints whether each button is interactable.
            var levels = new List<LevelConfig>
            {
                new LevelConfig { levelName = "Crossing", sceneName = "Crossing", previewIcon = new Sprite { name = "Crossing" } },
                new LevelConfig { levelName = "Roundabout", previewIcon = new Sprite { name = "Roundabout" } },
                new LevelConfig { levelName = "Motorway", sceneName = "Motorway", previewIcon = new Sprite { name = "Motorway" }, isLocked = true },
            };
            EngineHost.Set(LevelSelect, "levels", levels);
            EngineHost.Set(LevelSelect, "contentRoot", LevelButtons);
            EngineHost.Set(LevelSelect, "levelButtonPrefab", buttonPrefab);
            EngineHost.Set(LevelSelect, "backButton", BackButton);
        }
    }
}
