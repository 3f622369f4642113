/*
 * Drives a Lua-scripted LuaEntry through a dozen engine frames and a destroy, then checks the
 * order in which its script hooks first ran.
 */
using BelriLix;
using UnityEngine;
using Xunit;

namespace CellWar.Tests
{
    public class LuaEntryTests
    {
        /// <summary>
        /// A LuaEntry runs its script's Awake, Start, Update, UpdatePerSecond and OnDestroy; the
        /// script writes what ran into its parent's name.
        /// </summary>
        [Fact]
        public void RunsTheScriptThroughTheLifecycle()
        {
            PlayerLoop.Reset();
            GameObject log = new GameObject("Log");
            GameObject cell = new GameObject("Cell");
            // The script writes to its parent, and the parent outlives the destroyed cell, so the
            // log can still be read at the end.
            cell.transform.SetParent(log.transform);
            LuaEntry entry = cell.AddComponent<LuaEntry>();
            entry.LoadLuaCode(@"
                local seen = {}
                local function mark(tag)
                    if not seen[tag] then
                        seen[tag] = true
                        local log = transform.parent.gameObject
                        log.name = log.name .. ' ' .. tag
                    end
                end
                function Awake() mark('Awake:' .. gameObject.name) end
                function Start() mark('Start') end
                function Update() mark('Update') end
                function UpdatePerSecond() mark('UpdatePerSecond') end
                function OnDestroy() mark('OnDestroy') end", "cell.lua");

            // Twelve frames of 0.1 s give 1.2 s of game time, more than the one second the
            // expected UpdatePerSecond entry needs.
            for (int i = 0; i < 12; i++)
            {
                PlayerLoop.Frame(0.1f);
            }
            Object.Destroy(cell);
            // Unity runs a destroy at the end of the frame, so OnDestroy only fires once this
            // frame has run.
            PlayerLoop.Frame(0.1f);

            // The script's seen table writes each tag only once, so the name lists each hook once,
            // in the order the hooks first ran.
            Assert.Equal("Log Awake:Cell Start Update UpdatePerSecond OnDestroy", log.name);
        }
    }
}
