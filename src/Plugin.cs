/*
 * Before the local player is set, the map pins held by an externally loaded live-marks type are
 * collected, its track collection is cleared, and those pins are removed from the minimap. All
 * reflected members resolve once in static initializers, and Awake applies the patch only if every
 * one is found.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace LanlaNia.LiveMarksSafety
{
    [BepInPlugin(Guid, "TalmeVik LiveMarks Bug Fix", "1.0.0")]
    [BepInDependency("talmeVik.valheim.ui")]
    public sealed class Plugin : BaseUnityPlugin
    {
        private const string Guid = "synedor.lanlania.livemarksbugfix";
        private static ManualLogSource Log;
        /// <summary>
        /// Resolved by name when this class loads; it is null if the type isn't present, which
        /// disables the patch.
        /// </summary>
        private static readonly Type LiveMarks = AccessTools.TypeByName("LanlaNia.Map.LiveMarks");
        private static readonly Type Track = AccessTools.TypeByName("LanlaNia.Map.LiveMarks+Track");
        private static readonly FieldInfo Tracks = LiveMarks == null ? null : AccessTools.Field(LiveMarks, "Tracks");
        private static readonly FieldInfo Pin = Track == null ? null : AccessTools.Field(Track, "Pin");
        private static readonly MethodInfo Clear = Tracks == null ? null : AccessTools.Method(Tracks.FieldType, "Clear");
        private static readonly MethodInfo RemovePin = AccessTools.Method(typeof(Minimap), "RemovePin", new[] { typeof(Minimap.PinData) });

        private void Awake()
        {
            Log = Logger;
            var target = AccessTools.Method(typeof(Player), "SetLocalPlayer");
            if (Tracks == null || Pin == null || Clear == null || RemovePin == null || target == null)
            {
                Log.LogError("TalmeVik LiveMarks contract not found; bug fix disabled.");
                return;
            }
            // Priority.First and the before list make this prefix run ahead of other prefixes on
            // the method, including any from the declared dependency's Harmony id.
            new Harmony(Guid).Patch(target, prefix: new HarmonyMethod(typeof(Plugin), nameof(ClearStaleTracks)) { priority = Priority.First, before = new[] { "talmeVik.valheim.ui" } });
            Log.LogInfo("TalmeVik LiveMarks bug fix enabled.");
        }

        private static void ClearStaleTracks()
        {
            try
            {
                var pins = new List<Minimap.PinData>();
                // Each entry's pin is read through its Value property, and entries whose pin is
                // null or of another type are skipped.
                foreach (var track in (IEnumerable)Tracks.GetValue(null))
                {
                    var value = track.GetType().GetProperty("Value").GetValue(track, null);
                    if (Pin.GetValue(value) is Minimap.PinData pin) pins.Add(pin);
                }
                // The pins are copied out first because Clear empties the collection they come
                // from.
                Clear.Invoke(Tracks.GetValue(null), null);
                var map = Minimap.instance;
                // If there is no minimap instance, the tracks are still cleared but no pins are
                // removed.
                if (map != null) foreach (var pin in pins) map.RemovePin(pin);
            }
            catch (Exception ex) { Log.LogError("LiveMarks bug-fix cleanup failed: " + ex); }
        }
    }
}
