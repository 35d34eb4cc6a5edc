/*
 * Tests of Pyke's primary and secondary attacks. Each test drives a run through Host inputs and
 * engine time, then checks damage amounts, log lines, posted sounds, buffs and motor velocities.
 * Hooked is the shared setup for the thrown hook: it holds Secondary long enough to throw and
 * steps the engine until the first damage lands. Log lines are matched by text prefix, so these
 * tests depend on the exact wording of the game log.
 */
using System.Linq;
using RoR2;
using UnityEngine;
using Xunit;

namespace Pyke.Tests
{
    public class AttackTests
    {
        [Fact]
        public void HoldingPrimaryChainsThreeSlashesTheLastWithBleed()
        {
            Run run = Host.NewRun();
            Host.Pyke(run);
            run.SpawnMonster("Target", new Vector3(0f, 0f, 3f), 1000f);

            Host.Hold(run, Host.Primary, 1f);

            // Take(3) compares only the first three hits, so later damage such as bleed ticks does
            // not affect the check.
            Assert.Equal(new[] { 20.4f, 20.4f, 30f }, Host.Damage("Target").Take(3));
            Assert.Single(Host.Lines("dot Bleed on Target"));
            Assert.Equal(3, Host.Lines("Play_Pyke_BASE_M1SWING").Length);
            Assert.Equal(3, Host.Lines("effect PykeSwingImpactEffect").Length);
            Assert.True(Host.Posted("Play_Pyke_BASE_M1HIT"));
        }

        [Fact]
        public void ASlashInTheAirHopsOnce()
        {
            Run run = Host.NewRun();
            CharacterBody pyke = Host.Pyke(run);
            // Pyke and the target are both raised to y = 20, so the slash happens in the air.
            pyke.transform.position = new Vector3(0f, 20f, 0f);
            run.SpawnMonster("Target", new Vector3(0f, 20f, 3f), 1000f);

            run.SetButton(Host.Primary, true);
            // Stepping stops at the first hit, so the vertical velocity is read right after that
            // one slash.
            Host.StepUntil(() => Host.Damage("Target").Length > 0);

            Assert.Equal(5f, pyke.characterMotor.velocity.y, 3);
        }

        [Fact]
        public void ATappedSkewerStabsWhatIsInFrontAndSlows()
        {
            Run run = Host.NewRun();
            CharacterBody pyke = Host.Pyke(run);
            CharacterBody near = run.SpawnMonster("Near", new Vector3(0f, 0f, 3f), 200f);
            run.SpawnMonster("Far", new Vector3(0f, 0f, 12f), 200f);

            // A 0.1-second hold is below the 0.28 to 0.34 threshold tested further down, so this
            // counts as a tap.
            Host.Hold(run, Host.Secondary, 0.1f);
            Engine.Run(0.1f);

            Assert.Equal(new[] { 24f }, Host.Damage("Near"));
            Assert.Single(Host.Lines("damage Near 24 SlowOnHit, SuperBleedOnCrit"));
            Assert.True(near.HasBuff(RoR2Content.Buffs.Slow50));
            Assert.Empty(Host.Damage("Far"));
            Assert.True(Host.Posted("Play_Pyke_BASE_QSHORT"));
            // The effect is searched under the model's HandR child, and its name ends in "(Clone)"
            // because Instantiate appends that suffix to copies.
            Assert.NotNull(pyke.modelLocator.modelTransform.GetComponent<ChildLocator>().FindChild("HandR").Find("PykeShortHookEffect(Clone)"));
        }

        /// <summary>
        /// The target stands 15 units ahead, and the one-second hold is past the throw threshold;
        /// stepping ends as soon as the target takes damage, before it reaches Pyke.
        /// </summary>
        private static CharacterBody Hooked(Run run, float mass)
        {
            Host.Pyke(run);
            CharacterBody target = run.SpawnMonster("Target", new Vector3(0f, 0f, 15f), 200f, mass: mass);
            run.Aim(new Vector3(0f, 1f, 15f));
            Host.Hold(run, Host.Secondary, 1f);
            Host.StepUntil(() => Host.Damage("Target").Length > 0);
            return target;
        }

        [Fact]
        public void AHeldSkewerThrowsTheHookThatPullsALightTarget()
        {
            CharacterBody target = Hooked(Host.NewRun(), 100f);

            Assert.True(Host.Posted("Play_Pyke_BASE_QTHROW"));
            Assert.Single(Host.Lines("projectile PykeHookProjectile by PykeBody speed 64 "));
            Assert.Equal(36f, Host.Damage("Target")[0], 1);
            Assert.Single(Host.Lines("NonLethal by PykeBody"));
            Assert.Equal(2, Host.Lines("effect PykeImpactEffect").Length);
            // At mass 100 the expected pull is -0.3 * 8000 / 100 = -24, checked to zero decimal
            // places, while the next test expects the full -8000 / 400 = -20 at mass 400.
            Assert.Equal(-0.3f * 8000f / 100f, target.characterMotor.velocity.z, 0);
        }

        [Fact]
        public void TheHookPullsATargetOf300MassOrMoreInFull()
        {
            CharacterBody target = Hooked(Host.NewRun(), 400f);

            Assert.Equal(-8000f / 400f, target.characterMotor.velocity.z, 0);
        }

        [Fact]
        public void TheHookCannotKill()
        {
            Run run = Host.NewRun();
            Host.Pyke(run);
            CharacterBody target = run.SpawnMonster("Target", new Vector3(0f, 0f, 15f), 200f, 10f);
            run.Aim(new Vector3(0f, 1f, 15f));

            Host.Hold(run, Host.Secondary, 1f);
            Engine.Run(0.5f);

            // The target has only 10 health against a 36-damage hit, yet it must be left at 1 and
            // still alive.
            Assert.Equal(1f, target.healthComponent.health, 3);
            Assert.True(target.healthComponent.alive);
        }

        /// <summary>
        /// The two holds fall on either side of the stab or throw threshold, so exactly one of the
        /// short-hook sound and the hook projectile is expected.
        /// </summary>
        [Theory]
        [InlineData(0.28f, false)]
        [InlineData(0.34f, true)]
        public void ReleasingWithinThreeTenthsOfASecondStabsElseThrows(float held, bool throws)
        {
            Run run = Host.NewRun();
            Host.Pyke(run);

            Host.Hold(run, Host.Secondary, held);
            Engine.Run(0.1f);

            Assert.Equal(!throws, Host.Posted("Play_Pyke_BASE_QSHORT"));
            Assert.Equal(throws, Host.Lines("projectile PykeHookProjectile").Length == 1);
        }

        [Fact]
        public void AHookHeldTwoSecondsIsThrownByItself()
        {
            Run run = Host.NewRun();
            Host.Pyke(run);

            run.SetButton(Host.Secondary, true);
            // The button is never released; after 2.2 seconds exactly one hook must have gone out,
            // with speed 96 and damage 48 instead of the speed 64 seen with a one-second hold.
            Engine.Run(2.2f);

            string line = Assert.Single(Host.Lines("projectile PykeHookProjectile"));
            Assert.Contains("speed 96", line);
            Assert.Contains("damage 48", line);
        }
    }
}
