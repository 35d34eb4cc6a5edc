/*
 * Installs global method hooks and a stat callback; Hooks must run once at startup, because each
 * call adds the handlers again. The TakeDamage hook adds an impact effect and slows lighter
 * targets hit by damage tagged pykeHook. The AddDot hook makes damage-over-time nonlethal when a
 * "Pyke" attacker applies it. Losing the executeCD buff removes one special stock, and the stat
 * callback turns health bonuses on Pyke bodies into damage. LateSetup and the first-stack hook
 * only pass through.
 */
using BepInEx;
using BepInEx.Configuration;
using System.Security;
using System.Security.Permissions;
using System;
using UnityEngine;
using R2API.Utils;
using RoR2;
using R2API;
using R2API.Networking;
using UnityEngine.Networking;
using RoR2.ContentManagement;
using System.Linq;

namespace Pyke
{
    class Hook
    {
        internal static void Hooks()
        {
            ContentManager.onContentPacksAssigned += LateSetup;
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
            On.RoR2.HealthComponent.TakeDamage += HealthComponent_TakeDamage;
            On.RoR2.CharacterBody.OnBuffFirstStackGained += CharacterBody_OnBuffFirstStackGained;
            On.RoR2.DotController.AddDot += DotController_AddDot;
            On.RoR2.CharacterBody.OnBuffFinalStackLost += CharacterBody_OnBuffFinalStackLost;
        }

        private static void CharacterBody_OnBuffFinalStackLost(On.RoR2.CharacterBody.orig_OnBuffFinalStackLost orig, CharacterBody self, BuffDef buffDef)
        {
            orig.Invoke(self, buffDef);
            // Runs after the original removal, and only on the server, where skill stocks are
            // changed.
            if (buffDef == Prefabs.executeCD && NetworkServer.active)
            {
                if (self && self.skillLocator && self.skillLocator.special)
                {
                    self.skillLocator.special.DeductStock(1);
                }
            }
        }

        private static void DotController_AddDot(On.RoR2.DotController.orig_AddDot orig, DotController self, GameObject attackerObject, float duration, DotController.DotIndex dotIndex, float damageMultiplier, uint? maxStacksFromAttacker, float? totalDamage)
        {
            orig.Invoke(self, attackerObject, duration, dotIndex, damageMultiplier, maxStacksFromAttacker, totalDamage);
            // The name match covers any attacker object whose name contains "Pyke"; every stack in
            // the list is then set to NonLethal, including stacks from other attackers.
            if (attackerObject && attackerObject.name.Contains("Pyke"))
            {
                for (int i = 0; i < self.dotStackList.Count; i++)
                {
                    if (self.dotStackList[i] != null)
                    {
                        self.dotStackList[i].damageType = DamageType.NonLethal;
                    }
                }
            }
        }

        private static void CharacterBody_OnBuffFirstStackGained(On.RoR2.CharacterBody.orig_OnBuffFirstStackGained orig, CharacterBody self, BuffDef buffDef)
        {
            orig.Invoke(self, buffDef);
        }

        private static void HealthComponent_TakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo damageInfo)
        {
            orig.Invoke(self, damageInfo);
            // The check runs after orig, so the damage has already been applied when the effect
            // plays.
            if (DamageAPI.HasModdedDamageType(damageInfo, Prefabs.pykeHook))
            {
                if (NetworkServer.active)
                {
                    EffectManager.SimpleEffect(Prefabs.pykeImpactEffect1, damageInfo.position, Quaternion.identity, true);

                    if (self.body && self.body.characterMotor)
                    {
                        // Targets with a mass of 300 or more are left alone; lighter ones keep 30%
                        // of their velocity, for example 10 becomes 3.
                        if (self.body.characterMotor.mass >= 300f)
                        {

                        }
                        else
                        {
                            damageInfo.force = Vector3.zero;
                            self.body.characterMotor.velocity *= 0.3f;
                        }
                    }
                }
            }
        }

        internal static void LateSetup(HG.ReadOnlyArray<ReadOnlyContentPack> obj)
        {
           
        }

        internal static void RecalculateStatsAPI_GetStatCoefficients(CharacterBody body, RecalculateStatsAPI.StatHookEventArgs args)
        {
            // Health from items is converted into damage. Examples: 2 FlatHealth stacks cost 50
            // base health and add 25 × 0.4 = 10 base damage; 1 Knurl costs 40 health and adds 8
            // damage; 3 Pearls cost 0.3 health multiplier and add 0.3 damage multiplier.
            if (body.name.Contains("Pyke"))
            {
                if (body.inventory)
                {
                    float flatHealthBonus = 0.2f;
                    float tonicBonus = 0.5f;
                    float pearlBonus = 1f;
                    int flatHealthStacks = body.inventory.GetItemCount(RoR2Content.Items.FlatHealth);
                    int pearlStacks = body.inventory.GetItemCount(RoR2Content.Items.Pearl);
                    int knurlStacks = body.inventory.GetItemCount(RoR2Content.Items.Knurl);
                    bool hasTonicBuff = body.HasBuff(RoR2Content.Buffs.TonicBuff);

                    // Infusion health is moved into damage at half rate; for example, an infusion
                    // bonus of 100 gives 100 less base health and 50 more base damage.
                    args.baseHealthAdd -= body.inventory.infusionBonus;
                    args.baseDamageAdd += body.inventory.infusionBonus * tonicBonus;

                    if (body.hasCloakBuff)
                    {
                        // The cloak buff adds 3 to the regen multiplier.
                        args.regenMultAdd += 3f;
                    }                    

                    if (flatHealthStacks > 0)
                    {
                        args.baseHealthAdd -= 25 * flatHealthStacks;
                        args.baseDamageAdd += 25 * (flatHealthStacks * flatHealthBonus);
                    }

                    if (pearlStacks > 0)
                    {
                        args.healthMultAdd -= 0.1f * pearlStacks;
                        args.damageMultAdd += 0.1f * (pearlStacks * pearlBonus);
                    }

                    if (knurlStacks > 0)
                    {
                        args.baseHealthAdd -= 40 * knurlStacks;
                        args.baseDamageAdd += 40 * (knurlStacks * flatHealthBonus);
                    }

                    if (hasTonicBuff)
                    {
                        // The tonic buff costs 0.5 health multiplier and adds 0.5 × 0.5 = 0.25
                        // damage multiplier.
                        args.healthMultAdd -= 0.5f;
                        args.damageMultAdd += 0.5f * tonicBonus;
                    }
                }
            }
        }
    }
}
