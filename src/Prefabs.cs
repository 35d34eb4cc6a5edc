/*
 * Builds the character's buffs, damage type, visual effects and hook projectile once, when
 * CreatePrefabs is called, and stores each result in a static field for other code to use. Most
 * prefabs start as clones of base game assets loaded through Addressables. They are then reshaped
 * by finding named children, swapping materials and adding or removing components, or they come
 * straight from the mod's asset bundle. Finished buffs, projectiles and effects are handed to
 * R2API's ContentAddition or to Utils. Some steps depend on earlier ones: the damage type is
 * reserved before the projectile is tagged with it, and the hook's impact effect is attached only
 * after that effect has been built.
 */
using R2API;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace Pyke
{
    /// <summary>
    /// Static holder with no instance state; every field stays null, or default for the damage
    /// type, until CreatePrefabs has run, so callers must not read these before that.
    /// </summary>
    internal class Prefabs
    {
        // particle effects, projectiles, and networked objects
        internal static BuffDef passive;
        /// <summary>
        /// Like passive, this buff is registered as non-stacking and not a debuff, so applying it
        /// again does not add a second stack.
        /// </summary>
        internal static BuffDef executeCD;
        //particleEffects
        internal static GameObject specialIndicator;
        /// <summary>
        /// Loaded directly from the asset bundle rather than cloned, so any change made to it at
        /// runtime applies to the bundle's own prefab.
        /// </summary>
        internal static GameObject specialExecuteIndicator;
        internal static GameObject dashMesh;
        internal static GameObject utilLineEffect;
        internal static GameObject M1SwingEffect;
        //projectiles
        internal static GameObject pykeHookProjectile;
        /// <summary>
        /// Ghost prefab for the hook, linked to pykeHookProjectile through its
        /// ProjectileController.
        /// </summary>
        internal static GameObject pykeHookProjectileGhost;
        internal static GameObject pykeEyeTrail;
        internal static GameObject pykeImpactEffectM1;
        internal static GameObject pykeImpactEffect1;
        internal static GameObject pykeImpactEffectUtil;
        internal static GameObject pykeSpecialImpactEffect;
        internal static GameObject pykeShortHookEffect;
        internal static GameObject pykeSpecialExplosionEffect;
        internal static GameObject pykeSpecialIndicatorEffect;

        //Materials
        internal static Material specialOverlayMat;
        /// <summary>
        /// Eight materials in a fixed order: three of matEWaterLine, then three of matEWaterLine2,
        /// then two of matEWaterLine3.
        /// </summary>
        internal static Material[] ELineRendererMats;

        //damagetypes
        internal static DamageAPI.ModdedDamageType pykeHook;




        /// <summary>
        /// Call this once during setup. Each call reserves another damage type, creates and
        /// registers new buff defs and adds the projectile and effects again. No guard here
        /// prevents a repeat call.
        /// </summary>
        internal static void CreatePrefabs()
        {
            {

                pykeHook = DamageAPI.ReserveDamageType();
                //replace this shader, trust me
                Shader standardShader = Addressables.LoadAssetAsync<Shader>("RoR2/Base/Shaders/HGStandard.shader").WaitForCompletion();
                // Points the bundle's "base" material at the game's HGStandard shader. Any bundle
                // asset that uses that material renders with it from here on.
                Assets.MainAssetBundle.LoadAsset<Material>("base").shader = standardShader;

                //passive buffs/icons/etc
                passive = ScriptableObject.CreateInstance<BuffDef>();
                passive.name = "Gift of the Drowned Ones";
                passive.iconSprite = Assets.MainAssetBundle.LoadAsset<Sprite>("pykew");
                passive.buffColor = Color.white;
                passive.canStack = false;
                passive.isDebuff = false;
                passive.eliteDef = null;
                // Registration uses the fields as filled in above, so name, icon and flags must be
                // set before this call.
                ContentAddition.AddBuffDef(passive);

                executeCD = ScriptableObject.CreateInstance<BuffDef>();
                executeCD.name = "Death From Below";
                executeCD.iconSprite = Assets.MainAssetBundle.LoadAsset<Sprite>("pyker");
                executeCD.buffColor = Color.white;
                executeCD.canStack = false;
                executeCD.isDebuff = false;
                executeCD.eliteDef = null;
                ContentAddition.AddBuffDef(executeCD);






                //SPECIAL INDICATOR/MESH STUFF
                specialIndicator = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Huntress/HuntressArrowRainIndicator.prefab").WaitForCompletion(), "PykeSpecialIndicator");
                // The clone receives a NetworkIdentity here, and the same step follows several
                // other clones below.
                specialIndicator.AddComponent<NetworkIdentity>();
                // Adds a copy of the bundle's executeIcon as a child of the cloned indicator, so
                // the icon moves with it.
                UnityEngine.Object.Instantiate(Assets.MainAssetBundle.LoadAsset<GameObject>("executeIcon"), specialIndicator.transform);
                // Transform.Find returns null when a child is missing, so if the base prefab lacks
                // Expander or Sphere this chain throws before the indicator is finished.
                Transform indicatorSphere = specialIndicator.transform.Find("Expander").Find("Sphere");
                // Scales the sphere by 12 on every axis before its mesh is replaced with
                // ultIndicatorMesh.
                indicatorSphere.localScale = Vector3.one * 12f;
                indicatorSphere.GetComponent<MeshFilter>().mesh = Assets.MainAssetBundle.LoadAsset<Mesh>("ultIndicatorMesh");
                specialExecuteIndicator = Assets.MainAssetBundle.LoadAsset<GameObject>("ExecuteIndicator");
                dashMesh = Assets.MainAssetBundle.LoadAsset<GameObject>("EIdleMesh");
                // The game's material is kept as loaded, not copied, so editing it would also
                // change how the base game's overlay looks.
                specialOverlayMat = Addressables.LoadAssetAsync<Material>("RoR2/Base/EliteHaunted/matEliteHauntedOverlay.mat").WaitForCompletion();


                //utility line effect
                utilLineEffect = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/DLC1/MajorAndMinorConstruct/LaserMajorConstruct.prefab").WaitForCompletion(), "PykeUtilityEffect");
                utilLineEffect.AddComponent<NetworkIdentity>();
                // Filled in from the bundle here; nothing in this method reads it afterwards.
                ELineRendererMats = new Material[]{
                Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine"),
                Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine"),
                Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine"),
                Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine2"),
                Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine2"),
                Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine2"),
                Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine3"),
                Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine3"),
                };
                LineRenderer startLines = utilLineEffect.transform.Find("LaserStart").GetComponent<LineRenderer>();
                // GetComponentsInChildren also returns the root's own Transform, which is why the
                // loop below skips the transform named LaserStart. Without the includeInactive
                // flag, inactive children are not returned and so are not removed.
                Transform[] startTransforms = utilLineEffect.transform.Find("LaserStart").GetComponentsInChildren<Transform>();

                Transform[] endTransforms = utilLineEffect.transform.Find("LaserEnd").GetComponentsInChildren<Transform>();

                foreach (Transform transform in startTransforms)
                {
                    if (transform.name != "LaserStart")
                    {
                        // Object.Destroy is deferred, so removing children while looping over the
                        // array fetched earlier does not disturb the loop.
                        UnityEngine.Object.Destroy(transform.gameObject);
                    }
                }
                // The same stripping for LaserEnd: only the root transform is kept.
                foreach (Transform transform in endTransforms)
                {
                    if (transform.name != "LaserEnd")
                    {
                        UnityEngine.Object.Destroy(transform.gameObject);
                    }
                }
                // Also removes the ShakeEmitter from LaserEnd, so the cloned laser end carries no
                // shake component.
                UnityEngine.Object.Destroy(utilLineEffect.transform.Find("LaserEnd").GetComponent<ShakeEmitter>());

                //swing effect!

                M1SwingEffect = Assets.MainAssetBundle.LoadAsset<GameObject>("SwingFX");
                // The bundle's SwingFX is passed to Utils.RegisterEffect with 1f and is not cloned
                // first.
                Utils.RegisterEffect(M1SwingEffect, 1f);

                //hook projectiles begin


                //this is literally just gravekeeper hook but modified so be sure to look in that script i guess.
                Material materialPykeChain = UnityEngine.Object.Instantiate(Addressables.LoadAssetAsync<Material>("RoR2/Base/Gravekeeper/matGravekeeperHookChain.mat").WaitForCompletion());
                // The texture and tint are set on the instantiated copy of the chain material, not
                // on the asset loaded from the game.
                materialPykeChain.mainTexture = Addressables.LoadAssetAsync<Texture>("RoR2/Base/Common/VFX/texLightning3Mask.tif").WaitForCompletion();
                materialPykeChain.SetColor("_TintColor", new Color(0.30588f, 0.20784f, 0.14118f));
                pykeHookProjectileGhost = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Gravekeeper/GravekeeperHookGhost.prefab").WaitForCompletion(), "PykeHookProjectileGhost");
                pykeHookProjectileGhost.AddComponent<NetworkIdentity>();
                // The recoloured chain material goes onto the ghost's WinchHead trail, so the line
                // drawn behind the hook uses it.
                pykeHookProjectileGhost.transform.Find("WinchHead").Find("Trail").GetComponent<TrailRenderer>().material = materialPykeChain;
                // The original winch mesh is removed, and the bundle's blademodel is added as a
                // child of the ghost in its place.
                UnityEngine.Object.Destroy(pykeHookProjectileGhost.transform.Find("WinchHead").Find("WinchMesh").gameObject);
                UnityEngine.Object.Instantiate(Assets.MainAssetBundle.LoadAsset<GameObject>("blademodel"), pykeHookProjectileGhost.transform);
                pykeHookProjectile = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Gravekeeper/GravekeeperHookProjectileSimple.prefab").WaitForCompletion(), "PykeHookProjectile");
                // Removes the AkEvent component from the cloned projectile.
                UnityEngine.Object.Destroy(pykeHookProjectile.GetComponent<AkEvent>());
                ProjectileController hookController = pykeHookProjectile.GetComponent<ProjectileController>();
                // Links the projectile to the ghost built above. The ghost must already exist
                // here, or the field would be null.
                hookController.ghostPrefab = pykeHookProjectileGhost;
                ProjectileSimple hookSimple = pykeHookProjectile.GetComponent<ProjectileSimple>();
                // Lifetime and speed together set the reach: 0.6 s at 30 units per second is 0.6 ×
                // 30 = 18 units before the projectile's lifetime runs out.
                hookSimple.lifetime = 0.6f;
                hookSimple.desiredForwardSpeed = 30f;

                // The holder tags this projectile's damage with pykeHook, so code that checks
                // DamageAPI damage types can tell hook hits apart.
                DamageAPI.ModdedDamageTypeHolderComponent dTypes = pykeHookProjectile.AddComponent<DamageAPI.ModdedDamageTypeHolderComponent>();
                dTypes.Add(pykeHook);
                ContentAddition.AddProjectile(pykeHookProjectile);

                //hook projectile end

                //pyke eye trail
                GameObject baseTrail = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC1/Railgunner/RailgunnerPistolProjectileGhost.prefab").WaitForCompletion().transform.Find("Trail").gameObject;
                // A copy of the base game's material is recoloured, so its other users keep their
                // colour.
                Material baseMat = UnityEngine.Object.Instantiate(Addressables.LoadAssetAsync<Material>("RoR2/Base/Brother/matBrotherEyeTrail.mat").WaitForCompletion());
                baseMat.SetColor("_TintColor", new Color(0f, 0.3867925f, 0.2250429f));
                pykeEyeTrail = PrefabAPI.InstantiateClone(baseTrail, "PykeEyeTrail");
                pykeEyeTrail.AddComponent<NetworkIdentity>();

                // The trail lasts 0.4 s. With widthMultiplier 0.1 applied to the 0.1 start and end
                // widths, the drawn width is 0.1 × 0.1 = 0.01 units.
                TrailRenderer trail = pykeEyeTrail.GetComponent<TrailRenderer>();
                trail.material = baseMat;
                trail.startColor = new Color(0f, 0.3867925f, 0.2250429f);
                trail.time = 0.4f;
                trail.startWidth = 0.1f;
                trail.endWidth = 0.1f;
                trail.widthMultiplier = 0.1f;
                trail.minVertexDistance = 0.1f;
                trail.shadowBias = 0.5f;
                // The same RGB values as the trail tint above. Each of the four impact effects
                // below is passed to Utils.RecolorEffect with this colour.
                Color colorP = new Color(0f, 0.3867925f, 0.2250429f);

                //impact effects
                pykeImpactEffectM1 = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Junk/Bandit/OmniImpactExecuteBandit.prefab").WaitForCompletion(), "PykeSwingImpactEffect");
                // The M1 impact clone is scaled to 0.6 of its original size on every axis.
                pykeImpactEffectM1.transform.localScale = Vector3.one * 0.6f;
                pykeImpactEffectM1.AddComponent<NetworkIdentity>();
                Utils.RecolorEffect(pykeImpactEffectM1, colorP);
                // The effect's soundName is set to a mod sound event. This effect is then
                // registered with ContentAddition.AddEffect.
                pykeImpactEffectM1.GetComponent<EffectComponent>().soundName = "Play_Pyke_BASE_M1HIT";
                ContentAddition.AddEffect(pykeImpactEffectM1);


                pykeImpactEffect1 = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/ExecuteLowHealthElite/OmniImpactExecute.prefab").WaitForCompletion(), "PykeImpactEffect");
                pykeImpactEffect1.AddComponent<NetworkIdentity>();
                // This is the only lookup in the method that guards a missing child with ?., so a
                // missing spark child sends null to Destroy rather than throwing here.
                UnityEngine.Object.Destroy(pykeImpactEffect1.transform.Find("Scaled Hitspark 2 (Random Color)")?.gameObject);
                Utils.RecolorEffect(pykeImpactEffect1, colorP);
                pykeImpactEffect1.GetComponent<EffectComponent>().soundName = "Play_Pyke_BASE_QHIT";
                ContentAddition.AddEffect(pykeImpactEffect1);
                // The hook's impact effect is set once the effect exists.
                pykeHookProjectile.GetComponent<ProjectileSingleTargetImpact>().impactEffect = pykeImpactEffect1;

                // Unlike the other impact effects, this one gets no soundName assignment, so it
                // keeps whatever its base prefab has.
                pykeImpactEffectUtil = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Loader/OmniImpactVFXLoader.prefab").WaitForCompletion(), "PykeDashImpactEffect");
                pykeImpactEffectUtil.AddComponent<NetworkIdentity>();

                Utils.RecolorEffect(pykeImpactEffectUtil, colorP);
                ContentAddition.AddEffect(pykeImpactEffectUtil);

                pykeSpecialImpactEffect = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Merc/OmniImpactVFXSlashMerc.prefab").WaitForCompletion(), "PykeSpecialImpactEffect");
                pykeSpecialImpactEffect.AddComponent<NetworkIdentity>();
                Utils.RecolorEffect(pykeSpecialImpactEffect, colorP);
                ContentAddition.AddEffect(pykeSpecialImpactEffect);

                //short hook effect
                pykeShortHookEffect = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Loader/LoaderFistLoop.prefab").WaitForCompletion(), "PykeShortHookEffect");
                pykeShortHookEffect.AddComponent<NetworkIdentity>();
                // DestroyOnTimer removes each spawned instance of the short hook effect after 0.3
                // seconds.
                pykeShortHookEffect.AddComponent<DestroyOnTimer>().duration = 0.3f;
                // Each material swap below relies on a child with exactly this name. A missing or
                // renamed child makes Find return null and the GetComponent call throw.
                pykeShortHookEffect.transform.Find("Spinner").Find("Trail").GetComponent<TrailRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/LifestealOnHit/matLifeStealOnHitAuraTrails.mat").WaitForCompletion();
                pykeShortHookEffect.transform.Find("LoaderLightning").GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/Imp/matImpPortalEffectEdge.mat").WaitForCompletion();
                pykeShortHookEffect.transform.Find("OmniBillboard").GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/bazaar/matBazaarSeerDampcavesimple.mat").WaitForCompletion();
                pykeShortHookEffect.transform.Find("Sparks, Fast").GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/DLC1/Railgunner/matRailgunImpactSpikes.mat").WaitForCompletion();
                pykeShortHookEffect.transform.Find("Ring Billboards").GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/bazaar/matBazaarSeerDampcavesimple.mat").WaitForCompletion();
                // The Dust child is removed entirely instead of getting a new material.
                UnityEngine.Object.Destroy(pykeShortHookEffect.transform.Find("Dust").gameObject);





                //THIS PART IS SO UNBELIEVABLY DISGUSTING. I KNOW.
                //special indicator effect, found in the asset bundle
                pykeSpecialIndicatorEffect = Assets.MainAssetBundle.LoadAsset<GameObject>("ExecuteFX");
                // The four anchors come from the bundle's ExecuteFX prefab, and one explosion copy
                // is attached under each.
                Transform pos1 = pykeSpecialIndicatorEffect.transform.Find("pos1");
                Transform pos2 = pykeSpecialIndicatorEffect.transform.Find("pos2");
                Transform pos3 = pykeSpecialIndicatorEffect.transform.Find("pos3");
                Transform pos4 = pykeSpecialIndicatorEffect.transform.Find("pos4");
                // The StickEffect child of the base hook projectile is cloned with false for the
                // network registration flag, so this copy is not registered as a networked prefab.
                // The same four material changes are then repeated for each copy.
                GameObject explosion = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Gravekeeper/GravekeeperHookProjectileSimple.prefab").WaitForCompletion().transform.Find("StickEffect").gameObject, "PykeSpecialExplosionEffect", false);
                explosion.transform.Find("Dust, Directional").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                // The texture is changed through the renderer's material right after that material
                // was assigned, which overrides the texture the loaded ray material supplied.
                explosion.transform.Find("Dust, Directional").gameObject.GetComponent<ParticleSystemRenderer>().material.mainTexture = Addressables.LoadAssetAsync<Texture2D>("RoR2/Base/Common/VFX/texOmniShockwave3Mask.png").WaitForCompletion();
                explosion.transform.Find("Dust").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/Loader/matOmniRing2Loader.mat").WaitForCompletion();
                explosion.transform.Find("Dust").gameObject.GetComponent<ParticleSystemRenderer>().material.mainTexture = Addressables.LoadAssetAsync<Texture2D>("RoR2/Base/Common/VFX/texOmniHitspark1Mask.png").WaitForCompletion();
                explosion.transform.Find("Debris").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                explosion.transform.Find("Flash").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                // Parenting under pos1 makes the copy part of the ExecuteFX hierarchy. The three
                // copies that follow go under pos2, pos3 and pos4 in turn.
                explosion.transform.parent = pos1;
                // Built from the same source and given the same materials as the first copy; only
                // its name and parent anchor differ.
                GameObject explosion2 = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Gravekeeper/GravekeeperHookProjectileSimple.prefab").WaitForCompletion().transform.Find("StickEffect").gameObject, "pykeSpecialExplosionEffect2", false);
                explosion2.transform.Find("Dust, Directional").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                explosion2.transform.Find("Dust, Directional").gameObject.GetComponent<ParticleSystemRenderer>().material.mainTexture = Addressables.LoadAssetAsync<Texture2D>("RoR2/Base/Common/VFX/texOmniShockwave3Mask.png").WaitForCompletion();
                explosion2.transform.Find("Dust").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/Loader/matOmniRing2Loader.mat").WaitForCompletion();
                explosion2.transform.Find("Dust").gameObject.GetComponent<ParticleSystemRenderer>().material.mainTexture = Addressables.LoadAssetAsync<Texture2D>("RoR2/Base/Common/VFX/texOmniHitspark1Mask.png").WaitForCompletion();
                explosion2.transform.Find("Debris").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                explosion2.transform.Find("Flash").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                explosion2.transform.parent = pos2;
                GameObject explosion3 = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Gravekeeper/GravekeeperHookProjectileSimple.prefab").WaitForCompletion().transform.Find("StickEffect").gameObject, "pykeSpecialExplosionEffect3", false);
                explosion3.transform.Find("Dust, Directional").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                explosion3.transform.Find("Dust, Directional").gameObject.GetComponent<ParticleSystemRenderer>().material.mainTexture = Addressables.LoadAssetAsync<Texture2D>("RoR2/Base/Common/VFX/texOmniShockwave3Mask.png").WaitForCompletion();
                explosion3.transform.Find("Dust").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/Loader/matOmniRing2Loader.mat").WaitForCompletion();
                explosion3.transform.Find("Dust").gameObject.GetComponent<ParticleSystemRenderer>().material.mainTexture = Addressables.LoadAssetAsync<Texture2D>("RoR2/Base/Common/VFX/texOmniHitspark1Mask.png").WaitForCompletion();
                explosion3.transform.Find("Debris").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                explosion3.transform.Find("Flash").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                explosion3.transform.parent = pos3;
                GameObject explosion4 = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Gravekeeper/GravekeeperHookProjectileSimple.prefab").WaitForCompletion().transform.Find("StickEffect").gameObject, "pykeSpecialExplosionEffect4", false);
                explosion4.transform.Find("Dust, Directional").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                explosion4.transform.Find("Dust, Directional").gameObject.GetComponent<ParticleSystemRenderer>().material.mainTexture = Addressables.LoadAssetAsync<Texture2D>("RoR2/Base/Common/VFX/texOmniShockwave3Mask.png").WaitForCompletion();
                explosion4.transform.Find("Dust").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/Loader/matOmniRing2Loader.mat").WaitForCompletion();
                explosion4.transform.Find("Dust").gameObject.GetComponent<ParticleSystemRenderer>().material.mainTexture = Addressables.LoadAssetAsync<Texture2D>("RoR2/Base/Common/VFX/texOmniHitspark1Mask.png").WaitForCompletion();
                explosion4.transform.Find("Debris").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                explosion4.transform.Find("Flash").gameObject.GetComponent<ParticleSystemRenderer>().material = Addressables.LoadAssetAsync<Material>("RoR2/Base/GreaterWisp/matGreaterWispRays.mat").WaitForCompletion();
                explosion4.transform.parent = pos4;
                // Called only after all four copies are parented, so the prefab passed to
                // Utils.RegisterEffect with 0.7f already holds them.
                Utils.RegisterEffect(pykeSpecialIndicatorEffect, 0.7f);




            }
        }
    }
}
