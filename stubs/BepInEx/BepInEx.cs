// Stand-in for BepInEx, the plug-in loader: the plug-in attribute, the plug-in base class and the
// chain loader that starts plug-ins. Not BepInEx's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID, Name, Version;
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour { }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static readonly List<BaseUnityPlugin> Plugins = new List<BaseUnityPlugin>();

        /// <summary>Loads each plug-in DLL and adds every [BepInPlugin] type that derives from
        /// BaseUnityPlugin as a component of a new GameObject kept across scenes.</summary>
        public static void LoadPlugins(params string[] paths)
        {
            foreach (var path in paths)
                foreach (var type in Assembly.LoadFrom(path).GetTypes())
                    if (type.IsSubclassOf(typeof(BaseUnityPlugin)) && type.GetCustomAttribute<BepInPlugin>() is BepInPlugin plugin)
                    {
                        var host = new GameObject(plugin.GUID);
                        UnityEngine.Object.DontDestroyOnLoad(host);
                        Plugins.Add((BaseUnityPlugin)host.AddComponent(type));
                    }
        }
    }
}
