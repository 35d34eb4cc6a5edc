/*
 * Checks that a skin index changes Pyke's model and sounds. Only that skin's body and blade
 * objects stay active, the default skin replaces one renderer material and keeps the other, and
 * each skill posts sound events from the skin's set.
 */
using System.Linq;
using RoR2;
using UnityEngine;
using Xunit;

namespace Pyke.Tests
{
    public class SkinTests
    {
        /// <summary>
        /// Fourteen child objects, a body and a blade for the base and six numbered skins; any skin
        /// leaves two active and twelve hidden.
        /// </summary>
        private static readonly string[] objects = { "Base", "BaseBlade", "Skin01", "Skin01Blade", "Skin02", "Skin02Blade", "Skin03", "Skin03Blade", "Skin04", "Skin04Blade", "Skin05", "Skin05Blade", "Skin06", "Skin06Blade" };

        [Fact]
        public void ASkinShowsItsBodyAndBladeAndHidesTheOtherTwelve()
        {
            CharacterBody pyke = Host.Pyke(Host.NewRun(), 3);

            Transform model = pyke.modelLocator.modelTransform;
            // Where keeps the array's order, so the active pair must come out body first, then
            // blade.
            Assert.Equal(new[] { "Skin03", "Skin03Blade" }, objects.Where(o => model.Find(o).gameObject.activeSelf));

            CharacterModel.RendererInfo[] baseInfos = model.GetComponent<CharacterModel>().baseRendererInfos;
            CharacterModel.RendererInfo[] defaultInfos = model.GetComponent<ModelSkinController>().skins[0].rendererInfos;
            // The default skin swaps the first renderer's material but keeps the very same
            // material instance on the second.
            Assert.NotSame(baseInfos[0].defaultMaterial, defaultInfos[0].defaultMaterial);
            Assert.Same(baseInfos[1].defaultMaterial, defaultInfos[1].defaultMaterial);
        }

        /// <summary>
        /// Skin indices 0, 3 and 6 map to the BASE, PROJECT and ASHEN sets. Holding the secondary
        /// and then the utility must post all three events named with that set.
        /// </summary>
        [Theory]
        [InlineData(0, "BASE")]
        [InlineData(3, "PROJECT")]
        [InlineData(6, "ASHEN")]
        public void SkinsPickTheirSoundSetForEverySkill(int skin, string set)
        {
            Run run = Host.NewRun();
            Host.Pyke(run, skin);

            Host.Hold(run, Host.Secondary, 0.1f);
            Engine.Run(0.1f);
            Host.Hold(run, Host.Utility, 0.1f);

            Assert.True(Host.Posted("Play_Pyke_" + set + "_QCAS"));
            Assert.True(Host.Posted("Play_Pyke_" + set + "_QSHORT"));
            Assert.True(Host.Posted("Play_Pyke_" + set + "_EHIT"));
        }
    }
}
