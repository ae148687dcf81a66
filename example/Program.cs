// The start: plays the game, the UI add-on, the loader and the engine around the real Plugin.
// Arguments: how many live-mark tracks, and how many other pins.
using HarmonyLib;
using LanlaNia.LiveMarksSafety;
using LanlaNia.Map;

var map = Minimap.instance = new Minimap();
var tracks = int.Parse(args[0]);
for (var i = 0; i < tracks + int.Parse(args[1]); i++)
{
    var pin = new Minimap.PinData { Name = (i < tracks ? "track " : "other ") + i };
    map.Pins.Add(pin);
    if (i < tracks) LiveMarks.Tracks[i] = new LiveMarks.Track { Pin = pin };
}
AccessTools.Method(typeof(Plugin), "Awake").Invoke(new Plugin(), null);
Show("before");
new Player().SetLocalPlayer();
Show("after");

void Show(string when) => Console.WriteLine($"{when}: {LiveMarks.Tracks.Count} tracks; pins: {string.Join(", ", map.Pins.Select(p => p.Name))}");
