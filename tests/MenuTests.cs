/*
 * Checks the sign menu on the Plus scene. Dropping a menu entry beside a lane places a sign on
 * that lane and lowers the entry's count shown in its label. A drop far from any lane, or from an
 * entry with no count left, places nothing. Hovering an entry shows a tooltip, and clicking a
 * placed sign removes it and returns its count. Each test steps one frame before reading the
 * entries.
 */
using System.Linq;
using Example;
using Signs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : SceneTest
    {
        [Fact]
        public void DroppingAnEntryBesideALanePlacesTheSign()
        {
            Level level = Level.Load(Plus);
            EngineHost.Frame(1f / 60f);
            // Entry 2 starts with two Limit30 signs.
            SignUI limit30 = level.Entries[2];
            Assert.Equal(8, level.Entries.Count);
            Assert.Equal("Limit30Sign", limit30.GetComponent<Image>().sprite.name);
            Assert.Equal("2", limit30.GetComponentInChildren<TextMeshProUGUI>().text);

            // The west arm runs from x = -3 to the centre, so x = -1.5 is halfway along it, giving
            // progress 0.5. The sign is placed at y = -0.3, not at the dropped y of -0.25.
            SignPlaced sign = Drop(limit30, -1.5f, -0.25f);
            Assert.Same(LaneAt(-1.5f, -0.1f), sign.Segment);
            Assert.Equal(0.5f, sign.Progress, 3);
            Assert.True(Vector2.Distance(new Vector2(-1.5f, -0.3f), sign.transform.position) < 1e-4f);
            Assert.Same(sign, level.SignPlacedManager.GetSignPlacedForSegment(sign.Segment).Single());
            Assert.Equal("1", limit30.GetComponentInChildren<TextMeshProUGUI>().text);

            // At y = -0.6 no lane is in reach, so nothing is placed and the count stays at 1.
            Assert.Null(Drop(limit30, -1.5f, -0.6f));
            limit30.Amount = 0;
            // This point is as close to the outgoing west lane as the first drop was to the
            // incoming one. With the count at 0, nothing is placed and the count does not go below
            // zero.
            Assert.Null(Drop(limit30, -1.5f, 0.25f));
            Assert.Equal(0, limit30.Amount);
        }

        [Fact]
        public void HoveringShowsTheTooltipAndClickingAPlacedSignRemovesIt()
        {
            Level level = Level.Load(Plus);
            EngineHost.Frame(1f / 60f);
            SignUI giveWay = level.Entries[0];
            Assert.False(level.TooltipPanel.gameObject.activeSelf);

            giveWay.OnPointerEnter(Program.PointerAt(new Vector2(-4f, 2f)));
            Assert.True(level.TooltipPanel.gameObject.activeSelf);
            Assert.Equal("GiveWay", level.TooltipTitle.text);
            Assert.StartsWith("Let the cars", level.TooltipDescription.text);
            // At the pointer plus the offset, in the canvas's space.
            Assert.Equal((Vector2)Input.mousePosition + new Vector2(16, -16) - new Vector2(960, 540), (Vector2)level.TooltipPanel.localPosition);
            giveWay.OnPointerExit(Program.PointerAt(new Vector2(-4f, 3f)));
            Assert.False(level.TooltipPanel.gameObject.activeSelf);

            SignPlaced sign = Drop(giveWay, -1.5f, -0.25f);
            GameObject removeIndicator = sign.transform.GetChild(0).gameObject;
            Assert.False(removeIndicator.activeSelf);
            // With the flag false, hovering only shows the sign's first child, which marks the
            // sign for removal.
            EngineHost.SetMouse(sign.transform.position, false);
            sign.OnMouseOver();
            Assert.True(removeIndicator.activeSelf);
            sign.OnMouseExit();
            Assert.False(removeIndicator.activeSelf);

            EngineHost.SetMouse(sign.transform.position, true);
            sign.OnMouseOver();
            // The sign is gone only after a frame. Unity's overloaded == makes a destroyed sign
            // compare equal to null.
            EngineHost.Frame(1f / 60f);
            Assert.True(sign == null);
            // The removed sign's count goes back to the entry.
            Assert.Equal(2, giveWay.Amount);
            Assert.Empty(level.SignPlacedManager.GetSignPlacedForSegment(LaneAt(-1.5f, -0.1f)));
        }
    }
}
