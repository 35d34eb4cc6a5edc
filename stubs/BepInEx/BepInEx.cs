// Replacement for BepInEx, the plugin loader: its plugin attributes, BaseUnityPlugin, and the
// chainloader that finds plugin classes in an assembly and adds each to a game object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public string DependencyGUID { get; }

        public BepInDependency(string DependencyGUID)
        {
            this.DependencyGUID = DependencyGUID;
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        private static GameObject manager;

        // Each BaseUnityPlugin with BepInPlugin in the assembly is added to the manager object,
        // which brings it alive: Unity calls its Awake.
        public static List<BaseUnityPlugin> LoadPlugins(Assembly assembly)
        {
            if (!manager)
            {
                manager = new GameObject("BepInEx_Manager");
                UnityEngine.Object.DontDestroyOnLoad(manager);
            }
            var plugins = new List<BaseUnityPlugin>();
            foreach (Type type in assembly.GetTypes().Where(t => typeof(BaseUnityPlugin).IsAssignableFrom(t) && !t.IsAbstract))
            {
                var info = type.GetCustomAttribute<BepInPlugin>();
                if (info != null)
                {
                    Debug.Log("[Info   :   BepInEx] Loading [" + info.Name + " " + info.Version + "]");
                    plugins.Add((BaseUnityPlugin)manager.AddComponent(type));
                }
            }
            Engine.EndFrame();
            return plugins;
        }
    }
}
