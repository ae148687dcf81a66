// Stand-ins for the game's Player and Minimap, and for the LiveMarks contract of the UI add-on talmeVik.valheim.ui.
public class Player
{
    public static Player LocalPlayer { get; private set; }

    public void SetLocalPlayer()
    {
        LocalPlayer = this;
    }
}

public class Minimap
{
    public static Minimap instance;
    public readonly List<PinData> Pins = new();

    public void RemovePin(PinData pin)
    {
        Pins.Remove(pin);
    }

    public class PinData
    {
        public string Name;
    }
}

namespace LanlaNia.Map
{
    public static class LiveMarks
    {
        public static readonly Dictionary<long, Track> Tracks = new();

        public class Track
        {
            public Minimap.PinData Pin;
        }
    }
}
