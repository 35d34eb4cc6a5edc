// Replacement for MMHOOK's generated On.RoR2 events: a handler added to On.RoR2.X.Y runs around
// the stand-in game's X.Y; the last added runs first and its orig calls the one before it.
using System;
using UnityEngine;
using Game = RoR2;

namespace On.RoR2
{
    internal static class HookChain
    {
        internal static TOrig Wrap<TOrig, THook>(THook handlers, TOrig body, Func<THook, TOrig, TOrig> bind) where THook : Delegate
        {
            TOrig call = body;
            if (handlers != null)
            {
                foreach (THook handler in handlers.GetInvocationList())
                {
                    call = bind(handler, call);
                }
            }
            return call;
        }
    }

    public static class HealthComponent
    {
        public delegate void orig_TakeDamage(Game.HealthComponent self, Game.DamageInfo damageInfo);
        public delegate void hook_TakeDamage(orig_TakeDamage orig, Game.HealthComponent self, Game.DamageInfo damageInfo);
        public delegate void orig_Suicide(Game.HealthComponent self, GameObject killerOverride, GameObject inflictorOverride, Game.DamageType damageType);
        public delegate void hook_Suicide(orig_Suicide orig, Game.HealthComponent self, GameObject killerOverride, GameObject inflictorOverride, Game.DamageType damageType);

        public static event hook_TakeDamage TakeDamage;
        public static event hook_Suicide Suicide;

        internal static orig_TakeDamage TakeDamageChain(orig_TakeDamage body) => HookChain.Wrap(TakeDamage, body, (h, next) => (s, d) => h(next, s, d));
        internal static orig_Suicide SuicideChain(orig_Suicide body) => HookChain.Wrap(Suicide, body, (h, next) => (s, k, i, t) => h(next, s, k, i, t));
    }

    public static class CharacterBody
    {
        public delegate void orig_OnBuffFirstStackGained(Game.CharacterBody self, Game.BuffDef buffDef);
        public delegate void hook_OnBuffFirstStackGained(orig_OnBuffFirstStackGained orig, Game.CharacterBody self, Game.BuffDef buffDef);
        public delegate void orig_OnBuffFinalStackLost(Game.CharacterBody self, Game.BuffDef buffDef);
        public delegate void hook_OnBuffFinalStackLost(orig_OnBuffFinalStackLost orig, Game.CharacterBody self, Game.BuffDef buffDef);

        public static event hook_OnBuffFirstStackGained OnBuffFirstStackGained;
        public static event hook_OnBuffFinalStackLost OnBuffFinalStackLost;

        internal static orig_OnBuffFirstStackGained GainedChain(orig_OnBuffFirstStackGained body) => HookChain.Wrap(OnBuffFirstStackGained, body, (h, next) => (s, b) => h(next, s, b));
        internal static orig_OnBuffFinalStackLost LostChain(orig_OnBuffFinalStackLost body) => HookChain.Wrap(OnBuffFinalStackLost, body, (h, next) => (s, b) => h(next, s, b));
    }

    public static class DotController
    {
        public delegate void orig_AddDot(Game.DotController self, GameObject attackerObject, float duration, Game.DotController.DotIndex dotIndex, float damageMultiplier, uint? maxStacksFromAttacker, float? totalDamage);
        public delegate void hook_AddDot(orig_AddDot orig, Game.DotController self, GameObject attackerObject, float duration, Game.DotController.DotIndex dotIndex, float damageMultiplier, uint? maxStacksFromAttacker, float? totalDamage);

        public static event hook_AddDot AddDot;

        internal static orig_AddDot AddDotChain(orig_AddDot body) => HookChain.Wrap(AddDot, body, (h, next) => (s, a, d, i, m, x, t) => h(next, s, a, d, i, m, x, t));
    }
}
