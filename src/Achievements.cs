/*
 * Registers six skin unlockables with their language tokens and defines the achievement classes
 * that grant them while the local player is on the body found as "PykeBody". RegisterUnlockables
 * builds each def through NewUnlockable. Each class is linked to its def only by the
 * RegisterAchievement attribute, whose second argument must equal the cachedName that
 * NewUnlockable builds. Most classes subscribe to game events in OnBodyRequirementMet and
 * unsubscribe in OnBodyRequirementBroken, so their handlers are attached only while that body is
 * in use. Conditions come from game-over run reports, the SpecialExecute and UtilityFire events,
 * and a hook on HealthComponent.Suicide.
 */
using R2API;
using RoR2;
using RoR2.Achievements;
using RoR2.Stats;
using System;
using System.Text;
using UnityEngine;

namespace Pyke
{
    public static class Achievements
    {
        /// <summary>
        /// The returned defs are kept in these fields; the achievement classes below find their
        /// unlockables by cached name, not through these fields.
        /// </summary>
        internal static UnlockableDef Skin01Unlock;
        internal static UnlockableDef Skin02Unlock;
        internal static UnlockableDef Skin03Unlock;
        internal static UnlockableDef Skin04Unlock;
        internal static UnlockableDef Skin05Unlock;
        internal static UnlockableDef Skin06Unlock;

        /// <summary>
        /// Each icon is read from Assets.MainAssetBundle, so Assets.PopulateAssets must have loaded
        /// the bundle first; while the field is still null, the LoadAsset calls throw.
        /// </summary>
        public static void RegisterUnlockables()
        {
            // The identifier becomes part of every token, for example SKIN01UNLOCKABLE gives the
            // cached name ACHIEVEMENT_PYKE_SKIN01UNLOCKABLE_UNLOCKABLE_ID, the exact string in
            // Skin01Unlockable's attribute.
            Skin01Unlock = NewUnlockable<Skin03Unlockable>(
                "SKIN01UNLOCKABLE",
                Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin01"),
                "Pyke: Beginner",
                "As Pyke, the game or obliterate on any difficulty.");

            Skin02Unlock = NewUnlockable<Skin03Unlockable>(
                "SKIN02UNLOCKABLE",
                Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin02"),
                "Pyke: Calculated Executioner",
                "As Pyke, execute 20 enemies in a row using Death From Below.");

            Skin03Unlock = NewUnlockable<Skin03Unlockable>(
                "SKIN03UNLOCKABLE",
                Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin03"),
                "Pyke: Mastery",
                "As Pyke, beat the game or obliterate on Monsoon.");

            Skin04Unlock = NewUnlockable<Skin03Unlockable>(
                "SKIN04UNLOCKABLE",
                Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin04"),
                "Pyke: Stunning Performance",
                "As Pyke, stun 10 enemies with one use of Phantom Undertow.");

            Skin05Unlock = NewUnlockable<Skin03Unlockable>(
                "SKIN05UNLOCKABLE",
                Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin05"),
                "Pyke: Adept",
                "As Pyke, beat the game or obliterate on Rainstorm.");

            Skin06Unlock = NewUnlockable<Skin03Unlockable>(
                "SKIN06UNLOCKABLE",
                Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin06"),
                "Pyke: GGEZ",
                "As Pyke, kill the final boss with Death From Below.");
        }

        /// <summary>
        /// Builds, names and registers one UnlockableDef. The type argument is constrained to
        /// BaseAchievement but is not read. The def is added to content through
        /// R2API, so this must run during content setup, before the catalogs are built.
        /// </summary>
        private static UnlockableDef NewUnlockable<T>(string AchievementIdentifier, Sprite Icon, string Title, string Description) where T : BaseAchievement
        {
            string identifierPrefix = "ACHIEVEMENT_PYKE_";
            UnlockableDef unlockableDef = ScriptableObject.CreateInstance<UnlockableDef>();
            // Builds the tokens ACHIEVEMENT_PYKE_<id>_NAME and ACHIEVEMENT_PYKE_<id>_DESCRIPTION
            // and registers the given English text under them.
            var langName = identifierPrefix + AchievementIdentifier + "_NAME";
            var langDesc = identifierPrefix + AchievementIdentifier + "_DESCRIPTION";
            LanguageAPI.Add(langName, Title);
            LanguageAPI.Add(langDesc, Description);

            // The lambda looks the tokens up each time it is called, so the text follows the
            // current language; one delegate serves as both the how-to-unlock and the unlocked
            // string.
            Func<string> getUnlockedString = () => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[] { Language.GetString(langName), Language.GetString(langDesc) });

            // This name is the link to the achievement: it must match the second
            // RegisterAchievement argument character for character, or the achievement has no
            // unlockable to grant.
            unlockableDef.cachedName = identifierPrefix + AchievementIdentifier + "_UNLOCKABLE_ID";
            unlockableDef.getHowToUnlockString = getUnlockedString;
            unlockableDef.getUnlockedString = getUnlockedString;
            unlockableDef.achievementIcon = Icon;
            // All six defs share this sort score and are all shown.
            unlockableDef.sortScore = 200;
            unlockableDef.hidden = false;
            ContentAddition.AddUnlockableDef(unlockableDef);
            return unlockableDef;
        }

        /// <summary>
        /// Grants on any winning run end as Pyke, at any difficulty.
        /// </summary>
        [RegisterAchievement("PYKE_SKIN01UNLOCKABLE", "ACHIEVEMENT_PYKE_SKIN01UNLOCKABLE_UNLOCKABLE_ID", null, null)]
        public class Skin01Unlockable : BaseAchievement
        {
            public override BodyIndex LookUpRequiredBodyIndex()
            {
                return BodyCatalog.FindBodyIndex("PykeBody");
            }

            public override void OnBodyRequirementMet()
            {
                base.OnBodyRequirementMet();
                // The game-over handler is attached only while the body requirement holds; the
                // matching removal below keeps it from staying subscribed after a switch to
                // another character.
                Run.onClientGameOverGlobal += OnClientGameOverGlobal;
            }

            public override void OnBodyRequirementBroken()
            {
                Run.onClientGameOverGlobal -= OnClientGameOverGlobal;
                base.OnBodyRequirementBroken();
            }

            private void OnClientGameOverGlobal(Run run, RunReport runReport)
            {
                // Returns early when the report carries no game ending.
                if (!runReport.gameEnding)
                {
                    return;
                }

                // meetsBodyRequirement is checked again at game over, and a losing ending falls
                // through to the return.
                if (runReport.gameEnding.isWin && base.meetsBodyRequirement)
                {
                    base.Grant();
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Counts Death From Below executes in a streak: each execute adds one and restarts a
        /// 6-second timer, and if 6 seconds pass without another execute the count drops to 0.
        /// Example: executes 4 seconds apart keep the streak going, while a 7-second gap resets it,
        /// so the next execute makes the count 1.
        /// </summary>
        [RegisterAchievement("PYKE_SKIN02UNLOCKABLE", "ACHIEVEMENT_PYKE_SKIN02UNLOCKABLE_UNLOCKABLE_ID", null, null)]
        public class Skin02Unlockable : BaseAchievement
        {
            public override BodyIndex LookUpRequiredBodyIndex()
            {
                return BodyCatalog.FindBodyIndex("PykeBody");
            }

            private int progress;
            private bool waitingForKill;
            private float stopwatch;

            public override void OnBodyRequirementMet()
            {
                base.OnBodyRequirementMet();
                // FixedUpdate is driven by the application's fixed-update event, so the timer
                // advances every physics tick while Pyke is played.
                RoR2Application.onFixedUpdate += FixedUpdate;
                SpecialExecute.onExecute += SpecialExecute_onExecute;
            }

            public override void OnBodyRequirementBroken()
            {
                base.OnBodyRequirementBroken();
                RoR2Application.onFixedUpdate -= FixedUpdate;
                SpecialExecute.onExecute -= SpecialExecute_onExecute;
            }

            /// <summary>
            /// Each execute reopens the 6-second window and bumps the streak.
            /// </summary>
            private void SpecialExecute_onExecute(SpecialExecute obj)
            {
                this.waitingForKill = true;
                this.progress++;
                this.stopwatch = 0f;
            }

            private void FixedUpdate()
            {
                if (waitingForKill)
                {
                    // Time accumulates only after at least one execute; before that the stopwatch
                    // stays at 0.
                    stopwatch += Time.fixedDeltaTime;
                }
                else
                {
                    stopwatch = 0f;
                }

                // Reaching 6 seconds since the last execute ends the streak and clears all three
                // fields.
                if (stopwatch >= 6f)
                {
                    stopwatch = 0f;
                    progress = 0;
                    waitingForKill = false;
                }

                // Checked every tick, so the grant happens on the tick after the twentieth
                // execute.
                if (progress >= 20)
                {
                    Grant();
                }
            }
        }

        /// <summary>
        /// The Monsoon clear check comes from the base class; this class only supplies the body to
        /// check.
        /// </summary>
        [RegisterAchievement("PYKE_SKIN03UNLOCKABLE", "ACHIEVEMENT_PYKE_SKIN03UNLOCKABLE_UNLOCKABLE_ID", null, null)]
        public class Skin03Unlockable : BasePerSurvivorClearGameMonsoonAchievement
        {
            public override BodyIndex LookUpRequiredBodyIndex()
            {
                return BodyCatalog.FindBodyIndex("PykeBody");
            }
        }

        /// <summary>
        /// Grants when one Phantom Undertow reports 10 or more stunned targets through the count
        /// argument of UtilityFire.onHit.
        /// </summary>
        [RegisterAchievement("PYKE_SKIN04UNLOCKABLE", "ACHIEVEMENT_PYKE_SKIN04UNLOCKABLE_UNLOCKABLE_ID", null, null)]
        public class Skin04Unlockable : BaseAchievement
        {
            public override BodyIndex LookUpRequiredBodyIndex()
            {
                return BodyCatalog.FindBodyIndex("PykeBody");
            }

            public override void OnBodyRequirementMet()
            {
                base.OnBodyRequirementMet();
                UtilityFire.onHit += UtilityFire_onHit;
            }

            private void UtilityFire_onHit(UtilityFire arg1, int count)
            {
                if (count >= 10)
                {
                    Grant();
                }
            }

            public override void OnBodyRequirementBroken()
            {
                UtilityFire.onHit -= UtilityFire_onHit;
                base.OnBodyRequirementBroken();
            }
        }

        /// <summary>
        /// Only a win whose rule book reports DifficultyIndex.Normal (Rainstorm) grants; a win on
        /// any other difficulty, higher or lower, does nothing.
        /// </summary>
        [RegisterAchievement("PYKE_SKIN05UNLOCKABLE", "ACHIEVEMENT_PYKE_SKIN05UNLOCKABLE_UNLOCKABLE_ID", null, null)]
        public class Skin05Unlockable : BaseAchievement
        {
            public override BodyIndex LookUpRequiredBodyIndex()
            {
                return BodyCatalog.FindBodyIndex("PykeBody");
            }

            public override void OnBodyRequirementMet()
            {
                base.OnBodyRequirementMet();
                Run.onClientGameOverGlobal += OnClientGameOverGlobal;
            }

            public override void OnBodyRequirementBroken()
            {
                Run.onClientGameOverGlobal -= OnClientGameOverGlobal;
                base.OnBodyRequirementBroken();
            }

            private void OnClientGameOverGlobal(Run run, RunReport runReport)
            {
                if (!runReport.gameEnding)
                {
                    return;
                }


                if (runReport.gameEnding.isWin && base.meetsBodyRequirement)
                {
                    // The difficulty is read from the run report's rule book, not from the current
                    // run.
                    DifficultyIndex difficultyIndex = runReport.ruleBook.FindDifficulty();


                    if (difficultyIndex == DifficultyIndex.Normal)
                    {
                        base.Grant();
                    }
                }
                else
                {
                    return;
                }
            }
        }

        [RegisterAchievement("PYKE_SKIN06UNLOCKABLE", "ACHIEVEMENT_PYKE_SKIN06UNLOCKABLE_UNLOCKABLE_ID", null, null)]
        public class Skin06Unlockable : BaseAchievement
        {
            public override BodyIndex LookUpRequiredBodyIndex()
            {
                return BodyCatalog.FindBodyIndex("PykeBody");
            }

            public override void OnBodyRequirementMet()
            {
                base.OnBodyRequirementMet();
                // This is a global method hook, so every Suicide call in the game passes through
                // the handler while the requirement holds.
                On.RoR2.HealthComponent.Suicide += HealthComponent_Suicide;
            }

            /// <summary>
            /// orig runs first so the kill completes before the checks. The grant is keyed on a
            /// body whose name contains "BrotherHurt" and on the BypassBlock damage type that
            /// Death From Below's execute passes to Suicide.
            /// </summary>
            private void HealthComponent_Suicide(On.RoR2.HealthComponent.orig_Suicide orig, HealthComponent self, GameObject killerOverride, GameObject inflictorOverride, DamageType damageType)
            {
                orig.Invoke(self, killerOverride, inflictorOverride, damageType);

                if (self.body && self.body.name.Contains("BrotherHurt") &&  damageType == DamageType.BypassBlock && base.meetsBodyRequirement)
                {
                    Grant();
                }
            }

            public override void OnBodyRequirementBroken()
            {
                On.RoR2.HealthComponent.Suicide -= HealthComponent_Suicide;
                base.OnBodyRequirementBroken();
                
            }
        }
    }
}
