using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BepInEx.Bootstrap;
using RoR2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pyke.Tests
{
    /// <summary>
    /// The host as the game runs it: BepInEx loads the plugin once for the process and the game
    /// loads its content; each test begins a new run for a new local user.
    /// </summary>
    internal static class Host
    {
        internal const int Primary = 0, Secondary = 1, Utility = 2, Special = 3;
        internal static readonly List<string> Log = new List<string>();

        static Host()
        {
            Application.logMessageReceived += (text, stack, type) => Log.Add(text);
            RoR2Application.Boot(() => Chainloader.LoadPlugins(typeof(MainPlugin).Assembly));
        }

        internal static Run NewRun()
        {
            LocalUser.Load();
            Run run = Run.Begin();
            Log.Clear();
            return run;
        }

        /// <summary>
        /// Pyke as the local player, alive and in his main state.
        /// </summary>
        internal static CharacterBody Pyke(Run run, int skin = 0)
        {
            CharacterBody body = run.SpawnPlayer("PykeBody", skin);
            Engine.Run(0.1f);
            return body;
        }

        internal static void Hold(Run run, int skill, float seconds)
        {
            run.SetButton(skill, true);
            Engine.Run(seconds);
            run.SetButton(skill, false);
        }

        /// <summary>
        /// Runs frames until the condition holds, for at most ten seconds.
        /// </summary>
        internal static void StepUntil(System.Func<bool> condition)
        {
            for (int frame = 0; frame < 500 && !condition(); frame++)
            {
                Engine.Step();
            }
        }

        internal static Transform[] Named(string name)
        {
            return Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray();
        }

        internal static string[] Lines(string text)
        {
            return Log.Where(l => l.Contains(text)).ToArray();
        }

        /// <summary>
        /// The amounts of damage the log shows for a victim, in order.
        /// </summary>
        internal static float[] Damage(string victim)
        {
            return Lines("] damage " + victim + " ").Select(l => float.Parse(l.Split(' ')[3], CultureInfo.InvariantCulture)).ToArray();
        }

        internal static bool Posted(string soundEvent)
        {
            return Lines("sound " + AkSoundEngine.GetIDFromString(soundEvent) + " ").Length > 0;
        }
    }
}
