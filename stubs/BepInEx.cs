// Stand-ins for the BepInEx mod loader and Unity's MonoBehaviour.
using System.Reflection;
using BepInEx.Logging;

namespace BepInEx
{
    public sealed class BepInPlugin(string guid, string name, string version) : Attribute
    {
        public string Name => name;
    }

    public sealed class BepInDependency(string guid) : Attribute
    {
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            Logger = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);
        }
    }
}

namespace BepInEx.Logging
{
    public sealed class ManualLogSource(string name)
    {
        /// <summary>
        /// Messages go straight to Console here, unlike BepInEx, which hands them to registered log
        /// listeners.
        /// </summary>
        public void LogInfo(object data) => Console.WriteLine($"[Info: {name}] {data}");

        public void LogError(object data) => Console.WriteLine($"[Error: {name}] {data}");
    }
}

namespace UnityEngine
{
    public class MonoBehaviour
    {
    }
}
