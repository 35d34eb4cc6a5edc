/*
 * Tests that set up a run through Host with a Pyke body, drive it with aiming, held buttons and
 * engine time, and then compare LocalUser.instance.unlockables with the expected unlockable ids.
 * Each test starts from Host.NewRun followed by Host.Pyke, and the run must exist before any
 * monster is spawned or any input is given. Unlockable builds the expected ids, and Crowd and Leap
 * set up the execute scenarios that several tests share.
 */
using RoR2;
using UnityEngine;
using Xunit;

namespace Pyke.Tests
{
    public class AchievementTests
    {
        /// <summary>
        /// Unlockable(3) gives "ACHIEVEMENT_PYKE_SKIN03UNLOCKABLE_UNLOCKABLE_ID"; the fixed "0"
        /// fits only single-digit skins, so 12 would give "SKIN012".
        /// </summary>
        private static string Unlockable(int skin)
        {
            return "ACHIEVEMENT_PYKE_SKIN0" + skin + "UNLOCKABLE_UNLOCKABLE_ID";
        }

        /// <summary>
        /// Skin 1 always comes first, followed by the skin for the difficulty, because Assert.Equal
        /// compares the two sequences element by element in order.
        /// </summary>
        [Theory]
        [InlineData(DifficultyIndex.Hard, 3)]
        [InlineData(DifficultyIndex.Normal, 5)]
        public void AWinAsPykeUnlocksItsSkins(DifficultyIndex difficulty, int skin)
        {
            Run run = Host.NewRun();
            Host.Pyke(run);

            run.GameOver(true, difficulty);

            Assert.Equal(new[] { Unlockable(1), Unlockable(skin) }, LocalUser.instance.unlockables);
        }

        [Fact]
        public void ALossGrantsNothing()
        {
            Run run = Host.NewRun();
            Host.Pyke(run);

            run.GameOver(false, DifficultyIndex.Hard);

            Assert.Empty(LocalUser.instance.unlockables);
        }

        [Fact]
        public void NothingIsGrantedWhilePlayingAnotherBody()
        {
            Run run = Host.NewRun();
            Host.Pyke(run);
            // A second player body is spawned after Pyke, and this is the only difference from the
            // winning case that unlocks skins.
            run.SpawnPlayer("CommandoBody");

            run.GameOver(true, DifficultyIndex.Hard);

            Assert.Empty(LocalUser.instance.unlockables);
        }

        /// <summary>
        /// Monsters are laid out in rows of five, 2 units apart: for i = 7, x = -4 + 2 * 2 = 0 and
        /// z = 17 + 1 * 2 = 19, so twenty monsters fill x -4..4 and z 17..23.
        /// </summary>
        private static void Crowd(Run run, string name, int count, float health)
        {
            for (int i = 0; i < count; i++)
            {
                run.SpawnMonster(name + i, new Vector3(-4f + i % 5 * 2f, 0f, 17f + i / 5 * 2f), 1000f, health);
            }
        }

        /// <summary>
        /// Aims at the middle of the crowd, holds Special for half a second, and then lets one
        /// second of engine time pass so the leap can resolve.
        /// </summary>
        private static void Leap(Run run)
        {
            run.Aim(new Vector3(0f, 0f, 20f));
            Host.Hold(run, Host.Special, 0.5f);
            Engine.Run(1f);
        }

        [Fact]
        public void TwentyExecutesInARowUnlockSkin02()
        {
            Run run = Host.NewRun();
            Host.Pyke(run);
            Crowd(run, "M", 20, 100f);

            Leap(run);

            Assert.Equal(new[] { Unlockable(2) }, LocalUser.instance.unlockables);
        }

        [Fact]
        public void ExecutesCountOverAgainAfterSixSecondsWithoutOne()
        {
            Run run = Host.NewRun();
            CharacterBody pyke = Host.Pyke(run);
            Crowd(run, "A", 10, 100f);
            Leap(run);
            // Twenty seconds pass between two waves of ten. The test expects all 20 deaths but no
            // unlock, so kills split by this gap must not add up to the twenty that the unbroken
            // wave in TwentyExecutesInARowUnlockSkin02 needs.
            Engine.Run(20f);
            Crowd(run, "B", 10, 100f);

            Leap(run);

            Assert.Equal(20, Host.Lines("death ").Length);
            Assert.Empty(LocalUser.instance.unlockables);
        }

        [Fact]
        public void TenHitsByOnePhantomUndertowUnlockSkin04()
        {
            Run run = Host.NewRun();
            Host.Pyke(run);
            for (int i = 0; i < 10; i++)
            {
                run.SpawnMonster("U" + i, new Vector3(0f, 0f, 2f + i), 100f);
            }
            run.Aim(new Vector3(0f, 1.06f, 100f));

            Host.Hold(run, Host.Utility, 0.1f);
            Engine.Run(1.5f);

            Assert.Equal(new[] { Unlockable(4) }, LocalUser.instance.unlockables);
        }

        [Fact]
        public void ExecutingTheFinalBossUnlocksSkin06()
        {
            Run run = Host.NewRun();
            Host.Pyke(run);
            // Only the name and boss: true set this monster apart from the ones in the other
            // execute tests.
            run.SpawnMonster("BrotherHurt", new Vector3(0f, 0f, 20f), 1000f, 100f, boss: true);

            Leap(run);

            Assert.Equal(new[] { Unlockable(6) }, LocalUser.instance.unlockables);
        }
    }
}
