/*
 * Tests Phantom Undertow. The utility dashes Pyke forward and leaves a phantom at the start, with
 * a laser from it to his pelvis. The phantom then fires back along the path, hitting only enemies
 * on that line. A second test checks that each dash owns its phantom, both when two Pykes dash
 * together and when the dash state is interrupted.
 */
using System.Linq;
using RoR2;
using UnityEngine;
using Xunit;

namespace Pyke.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void PhantomUndertowDashesThenShootsFromThePhantomBackToPyke()
        {
            Run run = Host.NewRun();
            CharacterBody pyke = Host.Pyke(run);
            run.SpawnMonster("OnPath", new Vector3(0f, 0f, 6f), 100f);
            run.SpawnMonster("Aside", new Vector3(20f, 0f, 6f), 100f);
            // The aim point is far ahead and slightly raised, keeping the dash along z through
            // OnPath at z 6 and clear of Aside at x 20.
            run.Aim(new Vector3(0f, 1.06f, 100f));

            Host.Hold(run, Host.Utility, 0.1f);
            Engine.Run(0.4f);

            // After half a second Pyke is 11 to 13 units along, the phantom is still at z 0 and
            // nothing has been hit, so the shot comes after the dash.
            Assert.InRange(pyke.transform.position.z, 11f, 13f);
            Transform phantom = Assert.Single(Host.Named("EIdleMesh(Clone)"));
            Assert.Equal(0f, phantom.position.z, 3);
            LineRenderer laser = Object.FindObjectsOfType<LineRenderer>().Single();
            Assert.Equal(phantom.position, laser.GetPosition(0));
            Assert.Equal(pyke.modelLocator.modelTransform.GetComponent<ChildLocator>().FindChild("Pelvis").position, laser.GetPosition(1));
            Assert.Empty(Host.Damage("OnPath"));

            Engine.Run(1f);
            // The shot lands once on OnPath for 30 with the listed damage types, Aside is
            // untouched, and the phantom object is destroyed.
            Assert.Single(Host.Lines("damage OnPath 30 ClayGoo, BonusToLowHealth by PykeBody"));
            Assert.Empty(Host.Damage("Aside"));
            Assert.False(phantom);
        }

        [Fact]
        public void EveryPhantomGoesWithItsOwnDash()
        {
            Run run = Host.NewRun();
            CharacterBody pyke = Host.Pyke(run);
            CharacterBody other = run.SpawnMonster("PykeMaster", new Vector3(20f, 0f, 0f));
            run.SpawnMonster("OnPath", new Vector3(0f, 0f, 6f), 100f);
            run.Aim(new Vector3(0f, 1.06f, 100f));
            other.inputBank.skill3.PushState(true);
            Host.Hold(run, Host.Utility, 0.1f);
            other.inputBank.skill3.PushState(false);
            Engine.Run(1.5f);

            // Two UtilityFire entries, one per Pyke, yet only one hit on OnPath and no phantom
            // left afterward.
            Assert.Equal(2, Host.Lines(": Pyke.UtilityFire").Length);
            Assert.Single(Host.Damage("OnPath"));
            Assert.Empty(Host.Named("EIdleMesh(Clone)"));

            Engine.Run(4f);
            Host.Hold(run, Host.Utility, 0.1f);
            // The utility is pressed again after four more seconds; interrupting the Dash machine
            // at Frozen priority must still remove the new phantom within one step.
            EntityStateMachine.FindByCustomName(pyke.gameObject, "Dash").SetInterruptState(new EntityStates.Idle(), EntityStates.InterruptPriority.Frozen);
            Engine.Step();
            Assert.Empty(Host.Named("EIdleMesh(Clone)"));
        }
    }
}
