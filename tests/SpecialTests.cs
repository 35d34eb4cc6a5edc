/*
 * Drives Death From Below through a live run. Holding the special places a ground indicator, and
 * releasing leaps Pyke to it and strikes nearby enemies, executing those left low. An execute
 * brings a reset, a cloak and the executeCD buff. Other tests cover two Pykes leaping at once,
 * aiming with no ground, indicator cleanup on interrupt, execute markers over enemies, and the
 * cloak's overlay and regen.
 */
using System.Linq;
using RoR2;
using UnityEngine;
using Xunit;

namespace Pyke.Tests
{
    public class SpecialTests
    {
        /// <summary>
        /// The press lasts half a second, and the extra second gives the leap time to land before
        /// the caller asserts.
        /// </summary>
        private static CharacterBody Leap(Run run, Vector3 aim)
        {
            CharacterBody pyke = Host.Pyke(run);
            run.Aim(aim);
            Host.Hold(run, Host.Special, 0.5f);
            Engine.Run(1f);
            return pyke;
        }

        [Fact]
        public void DeathFromBelowLeapsStrikesAndExecutesTheLow()
        {
            Run run = Host.NewRun();
            CharacterBody low = run.SpawnMonster("Low", new Vector3(1f, 0f, 20f), 1000f, 150f);
            CharacterBody high = run.SpawnMonster("High", new Vector3(-1f, 0f, 21f), 1000f, 200f);
            CharacterBody pyke = Host.Pyke(run);
            // The aim starts 5 units out and moves to 20 mid-hold, so the indicator must follow
            // the latest aim rather than stay where the press began.
            run.Aim(new Vector3(0f, 0f, 5f));

            run.SetButton(Host.Special, true);
            Engine.Run(0.3f);
            run.Aim(new Vector3(0f, 0f, 20f));
            Engine.Run(0.2f);
            Assert.Equal(new Vector3(0f, 0f, 20f), Assert.Single(Host.Named("PykeSpecialIndicator(Clone)")).position);
            run.SetButton(Host.Special, false);
            Engine.Run(1f);

            Assert.Equal(new Vector3(0f, 0f, 20f), pyke.transform.position);
            Assert.Empty(Host.Named("PykeSpecialIndicator(Clone)"));
            // Each target takes one hit of 48: High drops from 200 to 152, while Low, at 150
            // before the hit and still above zero after it, dies anyway, so the execute kills it
            // and not the strike.
            Assert.Equal(new[] { 48f }, Host.Damage("Low"));
            Assert.False(low.healthComponent.alive);
            Assert.Equal(152f, high.healthComponent.health, 3);
            // The execute makes the special ready at once and cloaks Pyke while executeCD is on.
            // Five seconds later the buff is gone and the special is back on cooldown.
            Assert.True(pyke.skillLocator.special.IsReady());
            Assert.True(pyke.hasCloakBuff);
            Assert.True(pyke.HasBuff(Prefabs.executeCD));

            Engine.Run(5f);
            Assert.False(pyke.HasBuff(Prefabs.executeCD));
            Assert.False(pyke.skillLocator.special.IsReady());
        }

        [Fact]
        public void ExecutingABossOrEliteResets()
        {
            Run run = Host.NewRun();
            run.SpawnMonster("Boss", new Vector3(1f, 0f, 20f), 1000f, 100f, boss: true);
            run.SpawnMonster("Elite", new Vector3(-1f, 0f, 20f), 1000f, 100f, elite: true);

            Leap(run, new Vector3(0f, 0f, 20f));

            // One reset sound per executed target, so the boss and the elite each count on their
            // own.
            Assert.Equal(2, Host.Lines("sound " + AkSoundEngine.GetIDFromString("Play_Pyke_BASE_RESET") + " ").Length);
        }

        [Fact]
        public void ReleasingWithNoGroundRefundsTenSeconds()
        {
            Run run = Host.NewRun();
            // Aiming upward gives no ground point, so Pyke stays at the origin and no aim state
            // shows in the log.
            CharacterBody pyke = Leap(run, new Vector3(0f, 10f, 10f));

            Assert.Equal(Vector3.zero, pyke.transform.position);
            Assert.Empty(Host.Lines("Pyke.SpecialAim"));
            // The special becomes ready between 5.3 and 5.7 seconds after the press began: 0.5 s
            // held, 1 s in Leap, then 3.8 s and 0.4 s here.
            Engine.Run(3.8f);
            Assert.False(pyke.skillLocator.special.IsReady());
            Engine.Run(0.4f);
            Assert.True(pyke.skillLocator.special.IsReady());

            run.Aim(new Vector3(0f, 0f, 10f));
            run.SetButton(Host.Special, true);
            Engine.Run(0.1f);
            Assert.Single(Host.Named("PykeSpecialIndicator(Clone)"));
            // Forcing the Execute machine to Idle at Stun priority must remove the indicator
            // within a single step, so cleanup also happens when the state is interrupted, not
            // only on release.
            EntityStateMachine.FindByCustomName(pyke.gameObject, "Execute").SetInterruptState(new EntityStates.Idle(), EntityStates.InterruptPriority.Stun);
            Engine.Step();
            Assert.Empty(Host.Named("PykeSpecialIndicator(Clone)"));
        }

        [Fact]
        public void TwoPykesLeapingAtOnceEachLandWhereTheyAim()
        {
            Run run = Host.NewRun();
            CharacterBody pyke = Host.Pyke(run);
            CharacterBody other = run.SpawnMonster("PykeMaster", new Vector3(20f, 0f, 0f));
            run.Aim(new Vector3(0f, 0f, 20f));
            // The monster Pyke has no player input, so its aim and special button are set directly
            // on its input bank, pointing from its own aim origin at (20, 0, 30).
            other.inputBank.aimDirection = (new Vector3(20f, 0f, 30f) - other.inputBank.aimOrigin).normalized;

            other.inputBank.skill4.PushState(true);
            Host.Hold(run, Host.Special, 0.5f);
            other.inputBank.skill4.PushState(false);
            Engine.Run(1f);

            Assert.Equal(new Vector3(0f, 0f, 20f), pyke.transform.position);
            // Each Pyke lands on its own point, so the target is kept per body and not shared.
            Assert.Equal(new Vector3(20f, 0f, 30f), other.transform.position);
        }

        [Fact]
        public void EnemiesInReachCarryTheIndicatorOnlyWhileExecutable()
        {
            Run run = Host.NewRun();
            CharacterBody low = run.SpawnMonster("Low", new Vector3(0f, 0f, 30f), 1000f, 100f);
            CharacterBody high = run.SpawnMonster("High", new Vector3(5f, 0f, 30f), 1000f, 900f);
            // Low is in reach and executable, High is in reach but too healthy, and Away has Low's
            // health but is too far.
            CharacterBody away = run.SpawnMonster("Away", new Vector3(0f, 0f, 130f), 1000f, 100f);
            Host.Pyke(run);

            Assert.True(Indicated(low));
            Assert.False(Indicated(high));
            Assert.False(Indicated(away));

            // The marker is rechecked every step: raising health hides it, lowering it again shows
            // it, and death removes it.
            low.healthComponent.health = 900f;
            Engine.Step();
            Assert.False(Indicated(low));

            low.healthComponent.health = 100f;
            Engine.Step();
            Assert.True(Indicated(low));
            low.healthComponent.Suicide();
            Engine.Step();
            Assert.False(Indicated(low));
        }

        private static bool Indicated(CharacterBody body)
        {
            // Find returns null for a missing child and the Unity object converts to false, so
            // this reports whether the marker sits under the hurt box.
            return body.mainHurtBox.transform.Find("ExecuteIndicator(Clone)");
        }

        [Fact]
        public void CloakShowsItsOverlayAndTriplesRegen()
        {
            Run run = Host.NewRun();
            CharacterBody pyke = Host.Pyke(run);
            Transform model = pyke.modelLocator.modelTransform;

            pyke.AddTimedBuff(RoR2Content.Buffs.Cloak, 3f);
            Engine.Step();
            Assert.Equal("cloakMat", model.GetComponent<TemporaryOverlay>().originalMaterial.name);
            Assert.True(model.GetComponent<Animator>().GetBool("Cloaked"));
            // Regen is 4 while the three-second cloak lasts and falls back to 1 after it expires,
            // with the overlay removed and the animator flag cleared.
            Assert.Equal(4f, pyke.regen, 3);

            Engine.Run(3.1f);
            Assert.False(model.GetComponent<TemporaryOverlay>());
            Assert.False(model.GetComponent<Animator>().GetBool("Cloaked"));
            Assert.Equal(1f, pyke.regen, 3);
        }
    }
}
