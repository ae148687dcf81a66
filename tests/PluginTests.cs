/*
 * Tests run Plugin's fix against another Harmony owner's Priority.First prefix on
 * Player.SetLocalPlayer, which records how many LiveMarks tracks remain when it runs. The static
 * constructor patches and starts the plugin once for all tests, which share the static
 * LiveMarks.Tracks and Minimap.instance, so each test sets both before calling SetLocalPlayer.
 */
using HarmonyLib;
using LanlaNia.Map;
using Xunit;

namespace LanlaNia.LiveMarksSafety.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// Stays -1 until the add-on prefix runs.
        /// </summary>
        private static int TracksSeenByAddOn = -1;

        static PluginTests()
        {
            // The add-on, a dependency, patches first; then the loader and engine start the fix.
            new Harmony("talmeVik.valheim.ui").Patch(AccessTools.Method(typeof(Player), "SetLocalPlayer"),
                prefix: new HarmonyMethod(typeof(PluginTests), nameof(AddOnPrefix)) { priority = Priority.First });
            // Awake runs after the add-on is patched, so the fix has to get ahead of a prefix that
            // is already registered.
            AccessTools.Method(typeof(Plugin), "Awake").Invoke(new Plugin(), null);
        }

        private static void AddOnPrefix() => TracksSeenByAddOn = LiveMarks.Tracks.Count;

        [Fact]
        public void FixClearsTracksAheadOfAddOnsFirstPrefixEvenWithoutMinimap()
        {
            Minimap.instance = null;
            LiveMarks.Tracks[1] = new LiveMarks.Track { Pin = new Minimap.PinData() };
            new Player().SetLocalPlayer();
            // Zero proves the tracks were gone before the add-on's prefix, even with no minimap.
            Assert.Equal(0, TracksSeenByAddOn);
            Assert.Empty(LiveMarks.Tracks);
        }

        [Fact]
        public void NewLocalPlayerRemovesOnlyTrackPinsAndPassesOverTracksWithoutPin()
        {
            var map = Minimap.instance = new Minimap();
            var tracked = new Minimap.PinData();
            var other = new Minimap.PinData();
            map.Pins.AddRange(new[] { tracked, other });
            LiveMarks.Tracks[1] = new LiveMarks.Track { Pin = tracked };
            // A track without a pin is still dropped, but no pin is removed for it.
            LiveMarks.Tracks[2] = new LiveMarks.Track();
            new Player().SetLocalPlayer();
            Assert.Empty(LiveMarks.Tracks);
            Assert.Equal(new[] { other }, map.Pins);
        }

        [Fact]
        public void FailingCleanupIsLoggedAndSetLocalPlayerStillRuns()
        {
            var log = new StringWriter();
            // The stub log source writes to Console, so the error message lands in this writer.
            Console.SetOut(log);
            // The null entry is expected to make the cleanup fail.
            LiveMarks.Tracks[1] = null;
            var player = new Player();
            player.SetLocalPlayer();
            // The failed cleanup leaves the null entry, which would break later tests.
            LiveMarks.Tracks.Clear();
            Assert.Same(player, Player.LocalPlayer);
            Assert.Contains("cleanup failed", log.ToString());
        }
    }
}
