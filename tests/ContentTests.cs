/*
 * Checks, through the shared Host that boots the game with the plugin loaded, that the plugin's
 * content pack holds Pyke's survivor, skills, skins, buffs, projectile and master. It also checks
 * that his master spawns a working monster body and that three water-line materials scroll over
 * time. Each test first starts a fresh run with Host.NewRun.
 */
using System.Linq;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using Xunit;

namespace Pyke.Tests
{
    public class ContentTests
    {
        [Fact]
        public void LoadingThePluginRegistersPykeAndAllHisContent()
        {
            Host.NewRun();
            // Single throws unless exactly one loaded pack is not the game's base content, so an
            // extra pack fails here rather than in a later assertion.
            ReadOnlyContentPack pack = ContentManager.allLoadedContentPacks.Single(p => p.identifier != "RoR2.BaseContent");

            SurvivorDef survivor = Assert.Single(pack.survivorDefs);
            CharacterBody body = survivor.bodyPrefab.GetComponent<CharacterBody>();
            Assert.Equal("PykeBody", survivor.bodyPrefab.name);
            Assert.Equal("PykeDisplay", survivor.displayPrefab.name);
            Assert.Equal("Pyke", Language.GetString(body.baseNameToken));
            Assert.Equal("The Bloodharbor Ripper", Language.GetString(body.subtitleNameToken));
            Assert.StartsWith("Pyke is a high risk", Language.GetString(survivor.descriptionToken));
            Assert.StartsWith("A renowned harpooner", Language.GetString("PYKE_LORE"));
            Assert.StartsWith("..and so he left", Language.GetString(survivor.outroFlavorToken));

            SkillLocator skills = survivor.bodyPrefab.GetComponent<SkillLocator>();
            Assert.Equal("Gift of the Drowned Ones", Language.GetString(skills.passiveSkill.skillNameToken));
            // Sequence equality is element by element, so the slots must match from primary to
            // special in this order; the next assertion pairs each slot with the state machine it
            // runs on.
            Assert.Equal(new[] { "Bloodripper Slash", "Bone Skewer", "Phantom Undertow", "Death From Below" },
                new[] { skills.primary, skills.secondary, skills.utility, skills.special }.Select(s => Language.GetString(s.skillDef.skillNameToken)));
            Assert.Equal(new[] { "Weapon", "Slide", "Dash", "Execute" },
                new[] { skills.primary, skills.secondary, skills.utility, skills.special }.Select(s => s.skillDef.activationStateMachineName));

            SkinDef[] skins = body.modelLocator.modelTransform.GetComponent<ModelSkinController>().skins;
            Assert.Equal(new[] { "Default", "Sand Wraith", "Blood Moon", "PROJECT", "PsyOps", "Sentinel", "Ashen Knight" }, skins.Select(s => Language.GetString(s.nameToken)));
            // These counts are exact, so adding or removing an entity state or unlockable breaks
            // them even when the rest of the content is right.
            Assert.Equal(8, pack.entityStateTypes.Count);
            Assert.Equal(new[] { "Gift of the Drowned Ones", "Death From Below" }, pack.buffDefs.Select(b => b.name));
            Assert.Equal("PykeHookProjectile", Assert.Single(pack.projectilePrefabs).name);
            Assert.Equal(6, pack.unlockableDefs.Count);
            // The lone master prefab must point back at the survivor's own body prefab, which is
            // what lets PykeMaster spawn a PykeBody in the next test.
            Assert.Equal(survivor.bodyPrefab, Assert.Single(pack.masterPrefabs).GetComponent<CharacterMaster>().bodyPrefab);
        }

        [Fact]
        public void PykeMasterSpawnsAPykeBodyOnTheMonsterTeam()
        {
            Run run = Host.NewRun();
            CharacterBody body = run.SpawnMonster("PykeMaster", new Vector3(0f, 0f, 10f));
            // A tenth of a second lets the body start its state machines before the Body machine
            // is inspected.
            Engine.Run(0.1f);

            Assert.Equal(BodyCatalog.FindBodyIndex("PykeBody"), body.bodyIndex);
            Assert.Equal(TeamIndex.Monster, body.teamComponent.teamIndex);
            Assert.IsType<CharacterMain>(EntityStateMachine.FindByCustomName(body.gameObject, "Body").state);
        }

        [Fact]
        public void WaterLinesScrollEachAtItsOwnRate()
        {
            Host.NewRun();
            Engine.Run(2f);

            // Each offset should be its rate times elapsed game time, to three decimals; at a time
            // of 2 the three materials would sit at -5, -3 and -4.
            float time = Time.time;
            Assert.Equal(-2.5f * time, Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine").mainTextureOffset.x, 3);
            Assert.Equal(-1.5f * time, Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine2").mainTextureOffset.x, 3);
            Assert.Equal(-2f * time, Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine3").mainTextureOffset.x, 3);
        }
    }
}
