/*
 * Exercises Pyke's passive: bonus health from items and buffs becomes damage while his maximum
 * health stays at its base. Other bodies keep their item health, and bleed that Pyke applies stops
 * short of killing while bleed from another attacker still kills.
 */
using RoR2;
using UnityEngine;
using Xunit;

namespace Pyke.Tests
{
    public class PassiveTests
    {
        [Fact]
        public void BonusHealthBecomesDamage()
        {
            Run run = Host.NewRun();
            CharacterBody pyke = Host.Pyke(run);
            // Base values before any item are 130 health and 12 damage; each later step checks the
            // running damage total and that health has not moved.
            Assert.Equal(130f, pyke.maxHealth, 3);
            Assert.Equal(12f, pyke.damage, 3);

            // Two FlatHealth raise damage from 12 to 22, while the Commando test shows the same
            // two stacks adding 50 health to a body without the passive.
            pyke.inventory.GiveItem(RoR2Content.Items.FlatHealth, 2);
            Assert.Equal(22f, pyke.damage, 3);
            pyke.inventory.GiveItem(RoR2Content.Items.Knurl, 1);
            Assert.Equal(30f, pyke.damage, 3);
            pyke.inventory.GiveItem(RoR2Content.Items.Pearl, 3);
            Assert.Equal(39f, pyke.damage, 3);
            pyke.inventory.AddInfusionBonus(100);
            Assert.Equal(104f, pyke.damage, 3);
            pyke.AddTimedBuff(RoR2Content.Buffs.TonicBuff, 10f);
            Assert.Equal(124f, pyke.damage, 3);
            Assert.Equal(130f, pyke.maxHealth, 3);

            // Setting the level directly needs an explicit RecalculateStats. Level growth still
            // reaches health, from 130 to 220 over two levels, so only item and buff health is
            // converted.
            pyke.level = 3;
            pyke.RecalculateStats();
            Assert.Equal(220f, pyke.maxHealth, 3);
        }

        [Fact]
        public void ABodyOtherThanPykeKeepsItsItemsHealth()
        {
            Run run = Host.NewRun();
            CharacterBody commando = run.SpawnPlayer("CommandoBody");
            float before = commando.maxHealth;

            commando.inventory.GiveItem(RoR2Content.Items.FlatHealth, 2);

            Assert.Equal(before + 50f, commando.maxHealth, 3);
            // Commando's damage stays at 12, so the conversion is limited to Pyke's body.
            Assert.Equal(12f, commando.damage, 3);
        }

        [Fact]
        public void PykesBleedCannotKill()
        {
            Run run = Host.NewRun();
            Host.Pyke(run);
            CharacterBody target = run.SpawnMonster("Target", new Vector3(0f, 0f, 3f), 1000f);
            run.SetButton(Host.Primary, true);
            // The primary is held only until a Bleed dot appears in the log, so the target carries
            // Pyke's bleed before its health is lowered.
            Host.StepUntil(() => Host.Lines("dot Bleed").Length > 0);
            run.SetButton(Host.Primary, false);

            // Three seconds of bleed on 3 health would kill an ordinary target, but Pyke's bleed
            // leaves it at exactly 1.
            target.healthComponent.health = 3f;
            Engine.Run(3f);

            Assert.True(target.healthComponent.alive);
            Assert.Equal(1f, target.healthComponent.health, 3);
        }

        [Fact]
        public void ABleedFromAnotherAttackerStillKills()
        {
            Run run = Host.NewRun();
            Host.Pyke(run);
            CharacterBody attacker = run.SpawnMonster("Lemurian", new Vector3(10f, 0f, 0f));
            CharacterBody target = run.SpawnMonster("Target", new Vector3(0f, 0f, 3f), 1000f, 3f);

            // Same setup, but with a Lemurian as the dot's attacker: the target dies, so the floor
            // applies only to bleed that Pyke inflicts.
            DotController.InflictDot(target.gameObject, attacker.gameObject, DotController.DotIndex.Bleed, 3f);
            Engine.Run(3f);

            Assert.False(target.healthComponent.alive);
        }
    }
}
