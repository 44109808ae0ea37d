using System.Collections.Generic;
using System.Linq;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LevelSelectTests : SceneTest
    {
        private static Button LevelButton(Level level, int index) => level.LevelButtons.GetChild(index).GetComponent<Button>();

        [Fact]
        public void PanelListsTheLevelsAndLoadsTheUnlockedOnes()
        {
            Level level = Level.Load(Plus);
            Assert.False(level.LevelSelect.gameObject.activeSelf);
            Assert.Equal(new[] { "Crossing", "Roundabout", "Motorway" },
                level.LevelButtons.Cast<Transform>().Select(b => b.GetComponentInChildren<TextMeshProUGUI>(true).text));
            Assert.Equal("Roundabout", level.LevelButtons.GetChild(1).GetChild(0).GetComponent<Image>().sprite.name);
            Assert.Equal(new[] { true, true, false }, level.LevelButtons.Cast<Transform>().Select(b => b.GetComponent<Button>().interactable));

            level.LevelSelect.Show();
            level.BackButton.OnPointerClick(Program.PointerAt(new Vector2(0, 0)));
            Assert.False(level.LevelSelect.gameObject.activeSelf);

            level.LevelSelect.Show();
            string warnings = Console(() =>
            {
                LevelButton(level, 1).OnPointerClick(Program.PointerAt(new Vector2(0, 0)));
                LevelButton(level, 2).onClick.Invoke();
            });
            Assert.Contains("Warning: Level 'Roundabout' does not have a Scenename.", warnings);
            Assert.Empty(EngineHost.ScenesRequested);
            LevelButton(level, 0).OnPointerClick(Program.PointerAt(new Vector2(0, 0)));
            Assert.Equal(new[] { "Crossing" }, EngineHost.ScenesRequested);
        }

        [Fact]
        public void ContinueLoadsTheLastLevelElseTheFirstUnlockedOne()
        {
            var tutorialFirst = new List<LevelConfig>
            {
                new LevelConfig { levelName = "Tutorial", sceneName = "Tutorial" },
                new LevelConfig { levelName = "Crossing", sceneName = "Crossing" },
            };
            Level level = Level.Load(Plus);
            level.LevelSelect.Show();
            LevelButton(level, 0).OnPointerClick(Program.PointerAt(new Vector2(0, 0)));

            // Loading the level's scene replaced the panel.
            level = Level.Load(Plus);
            EngineHost.Set(level.LevelSelect, "levels", tutorialFirst);
            level.LevelSelect.LoadLastLevel();
            Assert.Equal(new[] { "Crossing", "Crossing" }, EngineHost.ScenesRequested);

            EngineHost.PlayerPrefsFile += ".new";
            level = Level.Load(Plus);
            EngineHost.Set(level.LevelSelect, "levels", tutorialFirst);
            level.LevelSelect.LoadLastLevel();
            Assert.Equal("Tutorial", EngineHost.ScenesRequested.Last());
            Assert.Equal("Tutorial", PlayerPrefs.GetString("LastLoadedLevel"));

            tutorialFirst.ForEach(l => l.isLocked = true);
            EngineHost.PlayerPrefsFile += ".none";
            level = Level.Load(Plus);
            EngineHost.Set(level.LevelSelect, "levels", tutorialFirst);
            Assert.Contains("No levelfound", Console(() => level.LevelSelect.LoadLastLevel()));
            Assert.Equal(3, EngineHost.ScenesRequested.Count);
        }
    }
}
