/*
 * Builds and registers a playable survivor when the plugin loads. The body is cloned from the
 * Commando body and rebuilt with a model from the asset bundle, seven skins, a character-select
 * display, a passive, four skill slots and an AI master. Awake fixes the order of the steps.
 * Assets and unlockables load first because CreatePrefab reads both. CreatePrefab fills the static
 * characterPrefab, which RegisterCharacter, SkillSetup and CreateDoppelganger all read afterwards.
 * Skill definitions pick their state machine by name, and CreatePrefab adds the "Dash" and
 * "Execute" machines to the body and to its network list so those names resolve.
 */
using BepInEx;
using R2API;
using RoR2;
using RoR2.Skills;
using System;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Collections.Generic;
using EntityStates;
using UnityEngine;
using UnityEngine.Networking;
using R2API.Utils;

namespace Pyke
{
    /// <summary>
    /// The R2API submodules listed here are requested as dependencies before this plugin loads;
    /// this file itself calls into PrefabAPI, LanguageAPI and LoadoutAPI.
    /// </summary>
    [BepInDependency("com.bepis.r2api")]
    [BepInPlugin(MainPlugin.MODUID, MainPlugin.MODNAME, MainPlugin.VERSION)]
    [R2APISubmoduleDependency(nameof(PrefabAPI), nameof(SoundAPI), nameof(LanguageAPI), nameof(LoadoutAPI), nameof(DamageAPI), nameof(RecalculateStatsAPI))]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]
    public class MainPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// MODUID is passed to BepInPlugin as the plugin's unique identifier, and MODNAME and
        /// VERSION go to the same attribute.
        /// </summary>
        public const string MODUID = "com.Garterio.Pyke";
        public const string MODNAME = "Pyke";
        public const string VERSION = "1.0.1";

        public const string SURVIVORNAME = "Pyke";
        public const string SURVIVORNAMEKEY = "PYKE";

        /// <summary>
        /// Static because CreatePrefab is static and fills it. RegisterCharacter, SkillSetup, every
        /// skill setup method and CreateDoppelganger read it later, so it must be set before any of
        /// them run.
        /// </summary>
        public static GameObject characterPrefab;
        /// <summary>
        /// The character-select display clone that RegisterCharacter makes from the body's
        /// ModelBase and hands to the SurvivorDef.
        /// </summary>
        public GameObject characterDisplay;
        /// <summary>
        /// The AI master clone that CreateDoppelganger makes, with its bodyPrefab pointed at
        /// characterPrefab.
        /// </summary>
        public GameObject doppelganger;

        /// <summary>
        /// Shared by the body's bodyColor and the survivor definition's primaryColor, so both show
        /// the same colour.
        /// </summary>
        private static readonly Color characterColor = new Color(0.16471f, 0.28627f, 0.25490f);

        /// <summary>
        /// Unity calls this once when the plugin component wakes; everything the survivor needs is
        /// built and registered here, before the game uses the content.
        /// </summary>
        private void Awake()
        {
            // Must run first. CreatePrefab, the skin setup and every skill setup load sprites,
            // models and materials from Assets.MainAssetBundle.
            Assets.PopulateAssets();
            // Must precede CreatePrefab, which copies Achievements.Skin01Unlock through
            // Skin06Unlock into the skin definitions.
            Achievements.RegisterUnlockables();

            Prefabs.CreatePrefabs();
            // Fills characterPrefab; RegisterCharacter and CreateDoppelganger below both
            // dereference it.
            CreatePrefab();
            RegisterStates();
            // Also runs SkillSetup at its end, so the skill slots are built only after the body
            // exists.
            RegisterCharacter();
            CreateDoppelganger();

            Hook.Hooks();

            // Looked up by the method name as a string, so renaming MatOffset stops the scrolling
            // without a compile error. The first call comes 1 second after Awake, then one every
            // 0.01 seconds.
            InvokeRepeating("MatOffset", 1f, 0.01f);

        }

        /// <summary>
        /// Scrolls the three water line materials sideways over time, each at its own rate; at
        /// Time.time = 4 the U offsets are 4 * -2.5 = -10, 4 * -1.5 = -6 and 4 * -2 = -8.
        /// </summary>
        private void MatOffset()
        {
            float lineOffset = Time.time * -2.5f;
            float line2Offset = Time.time * -1.5f;
            float line3Offset = Time.time * -2f;

            // The offsets go onto the materials as loaded from the bundle, so they reach anything
            // that renders with those material assets. Only the U coordinate moves; V stays 0.
            Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine").SetTextureOffset("_MainTex", new Vector2(lineOffset, 0f));
            Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine2").SetTextureOffset("_MainTex", new Vector2(line2Offset, 0f));
            Assets.MainAssetBundle.LoadAsset<Material>("matEWaterLine3").SetTextureOffset("_MainTex", new Vector2(line3Offset, 0f));


        }

        /// <summary>
        /// Strips the three named children that the Commando clone carries, then returns the
        /// bundle's "model" object for CreatePrefab to re-parent. transform.Find looks only at
        /// direct children, and a missing name makes .gameObject throw, so the cloned body must
        /// still have all three.
        /// </summary>
        private static GameObject CreateModel(GameObject main)
        {
            // Object.Destroy is deferred to the end of the frame, so for a moment the old
            // ModelBase and the new one that CreatePrefab creates under the same name both exist.
            Destroy(main.transform.Find("ModelBase").gameObject);
            Destroy(main.transform.Find("CameraPivot").gameObject);
            Destroy(main.transform.Find("AimOrigin").gameObject);

            GameObject model = Assets.MainAssetBundle.LoadAsset<GameObject>("model");

            return model;
        }

        /// <summary>
        /// Turns the Commando clone into the new body. It rebuilds the model hierarchy, sets stats
        /// and components, builds renderer infos and seven skins, adds the hurtbox, hitboxes and
        /// two extra state machines, and finally registers the body. Nearly every later step reads
        /// objects made earlier in this method, so moving steps around can leave references unset.
        /// </summary>
        internal static void CreatePrefab()
		{
			// The third argument asks PrefabAPI to register the clone for networking, and
			// "PykeBody" becomes the clone's name.
			characterPrefab = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody"), "PykeBody", true);
			// Lets the owning client drive this object's networked state.
			characterPrefab.GetComponent<NetworkIdentity>().localPlayerAuthority = true;

			GameObject model = CreateModel(characterPrefab);

			// ModelBase is the pivot that CharacterDirection turns and ModelLocator tracks; the
			// model and AimOrigin both hang from it. It sits 0.94 units below the body root.
			GameObject modelBase = new GameObject("ModelBase");
			modelBase.transform.parent = characterPrefab.transform;
			modelBase.transform.localPosition = new Vector3(0f, -0.94f, 0f);
			modelBase.transform.localRotation = Quaternion.identity;
			modelBase.transform.localScale = new Vector3(1f, 1f, 1f);

			GameObject aimOrigin = new GameObject("AimOrigin");
			aimOrigin.transform.parent = modelBase.transform;
			// AimOrigin sits 2 units above ModelBase, so it ends up 2 - 0.94 = 1.06 units above
			// the body root. It turns with ModelBase because it is parented to it.
			aimOrigin.transform.localPosition = new Vector3(0f, 2f, 0f);
			aimOrigin.transform.localRotation = Quaternion.identity;
			aimOrigin.transform.localScale = Vector3.one;

			Transform modelTransform = model.transform;
			modelTransform.parent = modelBase.transform;
			modelTransform.localPosition = Vector3.zero;
			modelTransform.localScale = new Vector3(1f, 1f, 1f);
			modelTransform.localRotation = Quaternion.identity;


			var characterDirection = characterPrefab.GetComponent<CharacterDirection>();
			characterDirection.moveVector = Vector3.zero;
			// Turning targets ModelBase rather than the model, so the model and the aim origin
			// rotate together.
			characterDirection.targetTransform = modelBase.transform;
			characterDirection.overrideAnimatorForwardTransform = null;
			characterDirection.rootMotionAccumulator = null;
			// The first Animator found anywhere under the model. The model must contain one for
			// turning to drive animation.
			characterDirection.modelAnimator = model.GetComponentInChildren<Animator>();
			characterDirection.driveFromRootRotation = false;
			characterDirection.turnSpeed = 720f;

			var characterBody = characterPrefab.GetComponent<CharacterBody>();
			// Setting a component's name renames its GameObject, which keeps the body's object
			// name equal to the clone name.
			characterBody.name = "PykeBody";
			characterBody.baseNameToken = "PYKE_NAME";
			characterBody.subtitleNameToken = "PYKE_SUBTITLE";
			// Assigning the flag replaces every flag inherited from the Commando clone;
			// ImmuneToExecutes is the only one left.
			characterBody.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
			characterBody.rootMotionInMainState = false;
			characterBody.mainRootSpeed = 0;
			characterBody.baseMaxHealth = 130;
			characterBody.levelMaxHealth = 45;
			characterBody.baseRegen = 1f;
			characterBody.levelRegen = 0.33f;
			characterBody.baseMaxShield = 0;
			characterBody.levelMaxShield = 0;
			characterBody.baseMoveSpeed = 7f;
			characterBody.levelMoveSpeed = 0;
			characterBody.baseAcceleration = 110f;
			characterBody.baseJumpPower = 15f;
			characterBody.levelJumpPower = 0;
			characterBody.baseDamage = 12f;
			characterBody.levelDamage = 2.4f;
			characterBody.baseAttackSpeed = 1f;
			characterBody.levelAttackSpeed = 0f;
			characterBody.baseCrit = 1f;
			characterBody.levelCrit = 0f;
			characterBody.baseArmor = 30f;
			characterBody.levelArmor = 0f;
			characterBody.baseJumpCount = 2;
			characterBody.sprintingSpeedMultiplier = 1.45f;
			characterBody.wasLucky = false;
			characterBody.hideCrosshair = false;
			characterBody.aimOriginTransform = aimOrigin.transform;
			characterBody.hullClassification = HullClassification.Human;
			// Takes the sprite's whole texture as the portrait, not just the sprite's rectangle.
			characterBody.portraitIcon = Assets.MainAssetBundle.LoadAsset<Sprite>("portrait").texture;
			characterBody.isChampion = false;
			characterBody.currentVehicle = null;
			characterBody.skinIndex = 0u;
			characterBody.preferredPodPrefab = null;
			// Uses the same colour constant as the survivor definition in RegisterCharacter.
			characterBody.bodyColor = characterColor;

			var characterMotor = characterPrefab.GetComponent<CharacterMotor>();
			characterMotor.walkSpeedPenaltyCoefficient = 1f;
			// Points the motor at the CharacterDirection configured above, so movement and facing
			// use the same component.
			characterMotor.characterDirection = characterDirection;
			characterMotor.muteWalkMotion = false;
			characterMotor.mass = 80f;
			characterMotor.airControl = 0.25f;
			characterMotor.disableAirControlUntilCollision = false;
			characterMotor.generateParametersOnAwake = true;

			var inputBank = characterPrefab.GetComponent<InputBankTest>();
			inputBank.moveVector = Vector3.zero;

			var cameraTargetParams = characterPrefab.GetComponent<CameraTargetParams>();
			// Borrows the camera framing of the original Commando body, loaded again from
			// resources rather than taken from the clone.
			cameraTargetParams.cameraParams = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponent<CameraTargetParams>().cameraParams;
			cameraTargetParams.cameraPivotTransform = null;
			cameraTargetParams.recoil = Vector2.zero;
			cameraTargetParams.dontRaycastToPivot = false;

			var modelLocator = characterPrefab.GetComponent<ModelLocator>();
			modelLocator.modelTransform = modelTransform;
			modelLocator.modelBaseTransform = modelBase.transform;
			modelLocator.dontReleaseModelOnDeath = false;
			modelLocator.autoUpdateModelTransform = true;
			modelLocator.dontDetatchFromParent = false;
			modelLocator.noCorpse = false;
			modelLocator.normalizeToFloor = false;
			modelLocator.preserveModel = false;

			// Every FindChild name used from here on, from BaseBlade through Skin06Blade and Base,
			// SwingMuzzle and CenterMuzzle, must exist on this locator. A missing name returns
			// null, and the next member access throws, which stops prefab creation.
			ChildLocator childLocator = model.GetComponent<ChildLocator>();

			// The array below fixes the index layout the skin code relies on: 0 is the first
			// SkinnedMeshRenderer under the model, then 1 BaseBlade, 2 Skin01, 3 Skin01Blade, and
			// so on up to 12 Skin06 and 13 Skin06Blade. That makes 14 entries in all.
			var charModel = model.AddComponent<CharacterModel>();
			charModel.body = characterBody;
			charModel.baseRendererInfos = new CharacterModel.RendererInfo[]
			{
				new CharacterModel.RendererInfo
				{
					// Renderer.material returns a per-renderer instance, so each default material
					// here belongs to its own renderer rather than being the shared asset.
					defaultMaterial = model.GetComponentInChildren<SkinnedMeshRenderer>().material,
					renderer = model.GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("BaseBlade").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("BaseBlade").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin01").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin01").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin01Blade").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin01Blade").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin02").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin02").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin02Blade").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin02Blade").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin03").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin03").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin03Blade").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin03Blade").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin04").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin04").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin04Blade").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin04Blade").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin05").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin05").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin05Blade").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin05Blade").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin06").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin06").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},
				new CharacterModel.RendererInfo
				{
					renderer = childLocator.FindChild("Skin06Blade").GetComponentInChildren<SkinnedMeshRenderer>(),
					defaultMaterial = childLocator.FindChild("Skin06Blade").GetComponentInChildren<SkinnedMeshRenderer>().material,
					defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
					ignoreOverlays = false
				},

			};
			charModel.autoPopulateLightInfos = true;
			charModel.invisibilityCount = 0;
			charModel.temporaryOverlays = new List<TemporaryOverlay>();

			// mainSkinnedMeshRenderer is not public, so reflection sets it. The value is entry 0's
			// renderer, the same one that holds the default skin's body material.
			Reflection.SetFieldValue<SkinnedMeshRenderer>(charModel, "mainSkinnedMeshRenderer", charModel.baseRendererInfos[0].renderer.gameObject.GetComponent<SkinnedMeshRenderer>());
			#region Skin
			// This resolves to the same model that CreatePrefab built, so characterModel is the
			// CharacterModel added above.
			GameObject modelObject = characterPrefab.GetComponentInChildren<ModelLocator>().modelTransform.gameObject;
			CharacterModel characterModel = modelObject.GetComponent<CharacterModel>();
			// The controller sits on the model next to the CharacterModel, and its skins array is
			// filled at the end of this region.
			ModelSkinController skinController = modelObject.AddComponent<ModelSkinController>();
			// This is the same ChildLocator as childLocator above, read again from the model
			// object.
			ChildLocator modelChildLocator = modelObject.GetComponent<ChildLocator>();

			// The keys registered here match the Name and NameToken fields of the seven skin infos
			// below, so each skin's name resolves through LanguageAPI.
			LanguageAPI.Add("PYKEBODY_DEFAULT_SKIN_NAME", "Default");
			LanguageAPI.Add("PYKEBODY_SKIN01_SKIN_NAME", "Sand Wraith");
			LanguageAPI.Add("PYKEBODY_SKIN02_SKIN_NAME", "Blood Moon");
			LanguageAPI.Add("PYKEBODY_SKIN03_SKIN_NAME", "PROJECT");
			LanguageAPI.Add("PYKEBODY_SKIN04_SKIN_NAME", "PsyOps");
			LanguageAPI.Add("PYKEBODY_SKIN05_SKIN_NAME", "Sentinel");
			LanguageAPI.Add("PYKEBODY_SKIN06_SKIN_NAME", "Ashen Knight");

			// Read from Achievements, which is why RegisterUnlockables has to run before
			// CreatePrefab. The default skin below uses null instead.
			UnlockableDef skin01Unlock = Achievements.Skin01Unlock;
			UnlockableDef skin02Unlock = Achievements.Skin02Unlock;
			UnlockableDef skin03Unlock = Achievements.Skin03Unlock;
			UnlockableDef skin04Unlock = Achievements.Skin04Unlock;
			UnlockableDef skin05Unlock = Achievements.Skin05Unlock;
			UnlockableDef skin06Unlock = Achievements.Skin06Unlock;

			// Default skin. Its activation list names all 14 model parts and switches on only Base
			// and BaseBlade. Each skin info below repeats the same 14 entries and switches on only
			// its own pair, so applying any skin sets every part explicitly. A new part has to be
			// added to all seven lists.
			LoadoutAPI.SkinDefInfo skinDefInfo = new LoadoutAPI.SkinDefInfo
			{
				BaseSkins = Array.Empty<SkinDef>(),
				MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
				ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[]
				{
				},
				GameObjectActivations = new SkinDef.GameObjectActivation[]
				{
					new SkinDef.GameObjectActivation
					{
                        // Base is listed only in the activation lists. In the renderer infos, the
                        // body part is entry 0, the first SkinnedMeshRenderer found under the
                        // model.
                        gameObject = modelChildLocator.FindChild("Base").gameObject,
						shouldActivate = true
					},
					new SkinDef.GameObjectActivation
					{
                        gameObject = modelChildLocator.FindChild("BaseBlade").gameObject,
                        shouldActivate = true
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03Blade").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06Blade").gameObject,
						shouldActivate = false
					}
				},
				Icon = Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin"),
				MeshReplacements = new SkinDef.MeshReplacement[]
				{
				},
				Name = "PYKEBODY_DEFAULT_SKIN_NAME",
				NameToken = "PYKEBODY_DEFAULT_SKIN_NAME",
				RendererInfos = characterModel.baseRendererInfos,
				RootObject = modelObject,
				UnlockableDef = null
			};

			CharacterModel.RendererInfo[] sharedRendererInfos = skinDefInfo.RendererInfos;
			// RendererInfo is a struct, so CopyTo copies the values. Changing defaultRendererInfos
			// leaves baseRendererInfos and the other skins untouched.
			CharacterModel.RendererInfo[] defaultRendererInfos = new CharacterModel.RendererInfo[sharedRendererInfos.Length];
			sharedRendererInfos.CopyTo(defaultRendererInfos, 0);
			// Each of the seven materials is made from the _MainTex texture of the bundle material
			// with the matching name, base and skin01 to skin06, with the same remaining
			// arguments.
			Material mat = Utils.InstantiateMaterial(Color.white, Assets.MainAssetBundle.LoadAsset<Material>("base").GetTexture("_MainTex"), Color.black, 0, null, 1, null);
			Material mat1 = Utils.InstantiateMaterial(Color.white, Assets.MainAssetBundle.LoadAsset<Material>("skin01").GetTexture("_MainTex"), Color.black, 0, null, 1, null);
			Material mat2 = Utils.InstantiateMaterial(Color.white, Assets.MainAssetBundle.LoadAsset<Material>("skin02").GetTexture("_MainTex"), Color.black, 0, null, 1, null);
			Material mat3 = Utils.InstantiateMaterial(Color.white, Assets.MainAssetBundle.LoadAsset<Material>("skin03").GetTexture("_MainTex"), Color.black, 0, null, 1, null);
			Material mat4 = Utils.InstantiateMaterial(Color.white, Assets.MainAssetBundle.LoadAsset<Material>("skin04").GetTexture("_MainTex"), Color.black, 0, null, 1, null);
			Material mat5 = Utils.InstantiateMaterial(Color.white, Assets.MainAssetBundle.LoadAsset<Material>("skin05").GetTexture("_MainTex"), Color.black, 0, null, 1, null);
			Material mat6 = Utils.InstantiateMaterial(Color.white, Assets.MainAssetBundle.LoadAsset<Material>("skin06").GetTexture("_MainTex"), Color.black, 0, null, 1, null);

			// Each skin's body entry (0, 2, ... 12) receives its own material, mat to mat6. The
			// blade entries keep the materials from baseRendererInfos.
			defaultRendererInfos[0].defaultMaterial = mat;
			defaultRendererInfos[2].defaultMaterial = mat1;
			defaultRendererInfos[4].defaultMaterial = mat2;
			defaultRendererInfos[6].defaultMaterial = mat3;
			defaultRendererInfos[8].defaultMaterial = mat4;
			defaultRendererInfos[10].defaultMaterial = mat5;
			defaultRendererInfos[12].defaultMaterial = mat6;

			// Only the default skin carries mat to mat6. Skins 01 to 06 below pass
			// characterModel.baseRendererInfos, so they use the per-renderer materials captured
			// when the renderer infos were built.
			skinDefInfo.RendererInfos = defaultRendererInfos;

			// Sand Wraith variant: it turns off Base and BaseBlade, turns on Skin01 and
			// Skin01Blade, and needs skin01Unlock.
			LoadoutAPI.SkinDefInfo skin01Info = new LoadoutAPI.SkinDefInfo
			{
				BaseSkins = Array.Empty<SkinDef>(),
				MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
				ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[]
				{
				},
				GameObjectActivations = new SkinDef.GameObjectActivation[]
				{
					new SkinDef.GameObjectActivation
					{
						// Same 14-entry order as the default skin; only the two true flags move
						// between skins.
						gameObject = modelChildLocator.FindChild("Base").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("BaseBlade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01").gameObject,
						shouldActivate = true
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01Blade").gameObject,
						shouldActivate = true
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03Blade").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06Blade").gameObject,
						shouldActivate = false
					}
				},
				Icon = Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin01"),
				MeshReplacements = new SkinDef.MeshReplacement[]
				{
				},
				Name = "PYKEBODY_SKIN01_SKIN_NAME",
				NameToken = "PYKEBODY_SKIN01_SKIN_NAME",
				RendererInfos = characterModel.baseRendererInfos,
				RootObject = modelObject,
				UnlockableDef = skin01Unlock
			};

			// Same layout as skin01Info, with Skin02 and Skin02Blade switched on and skin02Unlock
			// required.
			LoadoutAPI.SkinDefInfo skin02Info = new LoadoutAPI.SkinDefInfo
			{
				BaseSkins = Array.Empty<SkinDef>(),
				MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
				ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[]
				{
				},
				GameObjectActivations = new SkinDef.GameObjectActivation[]
				{
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Base").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("BaseBlade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02").gameObject,
						shouldActivate = true
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02Blade").gameObject,
						shouldActivate = true
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03Blade").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06Blade").gameObject,
						shouldActivate = false
					}
				},
				Icon = Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin02"),
				MeshReplacements = new SkinDef.MeshReplacement[]
				{
				},
				Name = "PYKEBODY_SKIN02_SKIN_NAME",
				NameToken = "PYKEBODY_SKIN02_SKIN_NAME",
				RendererInfos = characterModel.baseRendererInfos,
				RootObject = modelObject,
				UnlockableDef = skin02Unlock
			};

			// Same layout again, with the Skin03 pair switched on and skin03Unlock required.
			LoadoutAPI.SkinDefInfo skin03Info = new LoadoutAPI.SkinDefInfo
			{
				BaseSkins = Array.Empty<SkinDef>(),
				MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
				ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[]
				{
				},
				GameObjectActivations = new SkinDef.GameObjectActivation[]
				{
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Base").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("BaseBlade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03").gameObject,
						shouldActivate = true

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03Blade").gameObject,
						shouldActivate = true

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06Blade").gameObject,
						shouldActivate = false
					}
				},
				Icon = Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin03"),
				MeshReplacements = new SkinDef.MeshReplacement[]
				{
				},
				Name = "PYKEBODY_SKIN03_SKIN_NAME",
				NameToken = "PYKEBODY_SKIN03_SKIN_NAME",
				RendererInfos = characterModel.baseRendererInfos,
				RootObject = modelObject,
				UnlockableDef = skin03Unlock
			};

			// Same layout, with the Skin04 pair switched on and skin04Unlock required.
			LoadoutAPI.SkinDefInfo skin04Info = new LoadoutAPI.SkinDefInfo
			{
				BaseSkins = Array.Empty<SkinDef>(),
				MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
				ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[]
				{
				},
				GameObjectActivations = new SkinDef.GameObjectActivation[]
				{
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Base").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("BaseBlade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03Blade").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04").gameObject,
						shouldActivate = true

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04Blade").gameObject,
						shouldActivate = true
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06Blade").gameObject,
						shouldActivate = false
					}
				},
				Icon = Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin04"),
				MeshReplacements = new SkinDef.MeshReplacement[]
				{
				},
				Name = "PYKEBODY_SKIN04_SKIN_NAME",
				NameToken = "PYKEBODY_SKIN04_SKIN_NAME",
				RendererInfos = characterModel.baseRendererInfos,
				RootObject = modelObject,
				UnlockableDef = skin04Unlock
			};

			// Same layout, with the Skin05 pair switched on and skin05Unlock required.
			LoadoutAPI.SkinDefInfo skin05Info = new LoadoutAPI.SkinDefInfo
			{
				BaseSkins = Array.Empty<SkinDef>(),
				MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
				ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[]
				{
				},
				GameObjectActivations = new SkinDef.GameObjectActivation[]
				{
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Base").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("BaseBlade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03Blade").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05").gameObject,
						shouldActivate = true
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05Blade").gameObject,
						shouldActivate = true
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06Blade").gameObject,
						shouldActivate = false
					}
				},
				Icon = Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin05"),
				MeshReplacements = new SkinDef.MeshReplacement[]
				{
				},
				Name = "PYKEBODY_SKIN05_SKIN_NAME",
				NameToken = "PYKEBODY_SKIN05_SKIN_NAME",
				RendererInfos = characterModel.baseRendererInfos,
				RootObject = modelObject,
				UnlockableDef = skin05Unlock
			};

			// Same layout, with the Skin06 pair switched on and skin06Unlock required.
			LoadoutAPI.SkinDefInfo skin06Info = new LoadoutAPI.SkinDefInfo
			{
				BaseSkins = Array.Empty<SkinDef>(),
				MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
				ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[]
				{
				},
				GameObjectActivations = new SkinDef.GameObjectActivation[]
				{
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Base").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("BaseBlade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin01Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin02Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin03Blade").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04").gameObject,
						shouldActivate = false

					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin04Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin05Blade").gameObject,
						shouldActivate = false
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06").gameObject,
						shouldActivate = true
					},
					new SkinDef.GameObjectActivation
					{
						gameObject = modelChildLocator.FindChild("Skin06Blade").gameObject,
						shouldActivate = true
					}

				},
				Icon = Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin06"),
				MeshReplacements = new SkinDef.MeshReplacement[]
				{
				},
				Name = "PYKEBODY_SKIN06_SKIN_NAME",
				NameToken = "PYKEBODY_SKIN06_SKIN_NAME",
				RendererInfos = characterModel.baseRendererInfos,
				RootObject = modelObject,
				UnlockableDef = skin06Unlock
			};

			// LoadoutAPI turns each info into a SkinDef. The default is built from skinDefInfo
			// after its RendererInfos were replaced with defaultRendererInfos.
			var defaultSkin = LoadoutAPI.CreateNewSkinDef(skinDefInfo);
			var skin01 = LoadoutAPI.CreateNewSkinDef(skin01Info);
			var skin02 = LoadoutAPI.CreateNewSkinDef(skin02Info);
			var skin03 = LoadoutAPI.CreateNewSkinDef(skin03Info);
			var skin04 = LoadoutAPI.CreateNewSkinDef(skin04Info);
			var skin05 = LoadoutAPI.CreateNewSkinDef(skin05Info);
			var skin06 = LoadoutAPI.CreateNewSkinDef(skin06Info);

			// A skin's index is its position here. The body's skinIndex of 0 set earlier therefore
			// selects defaultSkin, and reordering the array changes which skin every index
			// selects.
			skinController.skins = new SkinDef[]
			{
				defaultSkin,
				skin01,
				skin02,
				skin03,
				skin04,
				skin05,
				skin06
			};
			#endregion Skin

			TeamComponent teamComponent = null;
			if (characterPrefab.GetComponent<TeamComponent>() != null)
				teamComponent = characterPrefab.GetComponent<TeamComponent>();
			else
				teamComponent = characterPrefab.GetComponent<TeamComponent>();
			// Both branches of the check above read the same component, so the prefab must already
			// carry a TeamComponent or this line throws.
			teamComponent.hideAllyCardDisplay = false;
			teamComponent.teamIndex = TeamIndex.None;

			HealthComponent healthComponent = characterPrefab.GetComponent<HealthComponent>();
			// The starting health equals baseMaxHealth of 130 set on the CharacterBody.
			healthComponent.health = 130f;
			healthComponent.shield = 0f;
			healthComponent.barrier = 0f;
			healthComponent.magnetiCharge = 0f;
			healthComponent.body = null;
			healthComponent.dontShowHealthbar = false;
			healthComponent.globalDeathEventChanceCoefficient = 1f;

			Interactor interactor = characterPrefab.GetComponent<Interactor>();
			interactor.maxInteractionDistance = 3f;

			InteractionDriver interactionDriver = characterPrefab.GetComponent<InteractionDriver>();
			interactionDriver.highlightInteractor = true;

			SfxLocator sfxLocator = characterPrefab.GetComponent<SfxLocator>();
			sfxLocator.deathSound = "Play_ui_player_death";
			sfxLocator.barkSound = "";
			sfxLocator.openSound = "";
			sfxLocator.landingSound = "Play_char_land";
			sfxLocator.fallDamageSound = "Play_char_land_fall_damage";
			sfxLocator.aliveLoopStart = "";
			sfxLocator.aliveLoopStop = "";

			// The rigidbody is kinematic and ignores gravity. Movement comes from the
			// KinematicCharacterMotor below, which is wired to this same rigidbody and capsule.
			Rigidbody rigidbody = characterPrefab.GetComponent<Rigidbody>();
			rigidbody.mass = 100f;
			rigidbody.drag = 0f;
			rigidbody.angularDrag = 0f;
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
			rigidbody.interpolation = RigidbodyInterpolation.None;
			rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
			rigidbody.constraints = RigidbodyConstraints.None;

			CapsuleCollider capsuleCollider = characterPrefab.GetComponent<CapsuleCollider>();
			capsuleCollider.isTrigger = false;
			capsuleCollider.material = null;

			// Wired to the CharacterMotor, capsule and rigidbody configured above. Steps up to 0.2
			// units and slopes up to 55 degrees count as walkable under these settings.
			KinematicCharacterController.KinematicCharacterMotor kinematicCharacterMotor = characterPrefab.GetComponent<KinematicCharacterController.KinematicCharacterMotor>();
			kinematicCharacterMotor.CharacterController = characterMotor;
			kinematicCharacterMotor.Capsule = capsuleCollider;
			kinematicCharacterMotor.Rigidbody = rigidbody;
			kinematicCharacterMotor.DetectDiscreteCollisions = false;
			kinematicCharacterMotor.GroundDetectionExtraDistance = 0f;
			kinematicCharacterMotor.MaxStepHeight = 0.2f;
			kinematicCharacterMotor.MinRequiredStepDepth = 0.1f;
			kinematicCharacterMotor.MaxStableSlopeAngle = 55f;
			kinematicCharacterMotor.MaxStableDistanceFromLedge = 0.5f;
			kinematicCharacterMotor.PreventSnappingOnLedges = false;
			kinematicCharacterMotor.MaxStableDenivelationAngle = 55f;
			kinematicCharacterMotor.RigidbodyInteractionType = KinematicCharacterController.RigidbodyInteractionType.None;
			kinematicCharacterMotor.PreserveAttachedRigidbodyMomentum = true;
			kinematicCharacterMotor.HasPlanarConstraint = false;
			kinematicCharacterMotor.PlanarConstraintAxis = Vector3.up;
			kinematicCharacterMotor.StepHandling = KinematicCharacterController.StepHandlingMethod.None;
			kinematicCharacterMotor.LedgeHandling = true;
			kinematicCharacterMotor.InteractiveRigidbodyHandling = true;
			kinematicCharacterMotor.SafeMovement = false;

			// The hurtbox is added to the first CapsuleCollider found under the model, so the
			// model must contain one. Here the group holds exactly that one box.
			HurtBoxGroup hurtBoxGroup = model.AddComponent<HurtBoxGroup>();
			HurtBox hurtBox = model.GetComponentInChildren<CapsuleCollider>().gameObject.AddComponent<HurtBox>();
			hurtBox.gameObject.layer = LayerIndex.entityPrecise.intVal;
			hurtBox.healthComponent = healthComponent;
			hurtBox.isBullseye = true;
			hurtBox.damageModifier = HurtBox.DamageModifier.Normal;
			hurtBox.hurtBoxGroup = hurtBoxGroup;
			// indexInGroup 0 matches the hurtbox's position in the one-element hurtBoxes array
			// below.
			hurtBox.indexInGroup = 0;
			hurtBoxGroup.hurtBoxes = new HurtBox[]
			{
				hurtBox
			};
			hurtBoxGroup.mainHurtBox = hurtBox;
			// Set to 1 because the single hurtbox is flagged isBullseye; the count and the flags
			// should agree if boxes are added.
			hurtBoxGroup.bullseyeCount = 1;

			// Three named hitboxes are attached to model children. Swing is 6 by 5 by 6 at
			// SwingMuzzle. ShortHook shares that muzzle but is narrower at 3.5 and longer at 8.5.
			// Execute is a 10-unit cube at CenterMuzzle. Anything that looks these hitboxes up by
			// name must change together with these strings.
			Utils.CreateHitbox("Swing", modelChildLocator.FindChild("SwingMuzzle"), new Vector3(6f, 5f, 6f));
			Utils.CreateHitbox("Execute", modelChildLocator.FindChild("CenterMuzzle"), Vector3.one * 10f);
			Utils.CreateHitbox("ShortHook", modelChildLocator.FindChild("SwingMuzzle"), new Vector3(3.5f, 5f, 8.5f));

			// Aim poses follow the input bank and CharacterDirection set above. Pitch ranges from
			// -50 to 55 degrees and yaw from -44 to 44 degrees.
			AimAnimator aimAnimator = model.AddComponent<AimAnimator>();
			aimAnimator.inputBank = inputBank;
			aimAnimator.directionComponent = characterDirection;
			aimAnimator.pitchRangeMax = 55f;
			aimAnimator.pitchRangeMin = -50f;
			aimAnimator.yawRangeMin = -44f;
			aimAnimator.yawRangeMax = 44f;
			aimAnimator.pitchGiveupRange = 30f;
			aimAnimator.yawGiveupRange = 10f;
			aimAnimator.giveupDuration = 8f;

			FootstepHandler footstepHandler = model.AddComponent<FootstepHandler>();
			footstepHandler.baseFootstepString = "Play_player_footstep";
			footstepHandler.sprintFootstepOverrideString = "";
			footstepHandler.enableFootstepDust = true;
			footstepHandler.footstepDustPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/GenericFootstepDust");

			// GetComponent returns the first EntityStateMachine on the object, and the death
			// behaviour below reads the same first machine. CharacterMain becomes that machine's
			// main state, which is why RegisterStates registers it.
			EntityStateMachine entityStateMachine = characterBody.GetComponent<EntityStateMachine>();
			entityStateMachine.mainStateType = new SerializableEntityStateType(typeof(CharacterMain));
			CharacterDeathBehavior characterDeathBehavior = characterPrefab.GetComponent<CharacterDeathBehavior>();
			characterDeathBehavior.deathStateMachine = characterPrefab.GetComponent<EntityStateMachine>();
			characterDeathBehavior.deathState = new SerializableEntityStateType(typeof(EntityStates.GenericCharacterDeath));

			// UtilitySetup names "Dash" as its activation state machine, so this customName has to
			// match. The machine waits in Idle until the skill pushes a state.
			EntityStateMachine dashMachine = characterPrefab.AddComponent<EntityStateMachine>();
			dashMachine.customName = "Dash";
			dashMachine.initialStateType = new SerializableEntityStateType(typeof(Idle));
			dashMachine.mainStateType = new SerializableEntityStateType(typeof(Idle));

			// SpecialSetup names "Execute" as its activation state machine, so this customName has
			// to match.
			EntityStateMachine executeMachine = characterPrefab.AddComponent<EntityStateMachine>();
			executeMachine.customName = "Execute";
			executeMachine.initialStateType = new SerializableEntityStateType(typeof(Idle));
			executeMachine.mainStateType = new SerializableEntityStateType(typeof(Idle));

			// The two new machines are appended to the body's NetworkStateMachine list so their
			// states are synchronised along with the machines the clone already lists.
			NetworkStateMachine networkStateMachine = characterBody.GetComponent<NetworkStateMachine>();
			List<EntityStateMachine> list = networkStateMachine.stateMachines.ToList();
			list.Add(dashMachine);
			list.Add(executeMachine);

			networkStateMachine.stateMachines = list.ToArray();

			// Registers the finished body. Everything above has to be set before this call.
			ContentAddition.AddBody(characterPrefab);
		}

		/// <summary>
		/// Builds the display prefab, registers the texts and the SurvivorDef, then builds the
		/// skill slots. It runs after CreatePrefab because it clones parts of characterPrefab and
		/// hands characterPrefab to the survivor definition.
		/// </summary>
		private void RegisterCharacter()
		{
			// Clones the body's ModelBase, which includes the model, its skin controller and
			// AimOrigin, and registers the clone for networking as "PykeDisplay".
			characterDisplay = PrefabAPI.InstantiateClone(characterPrefab.GetComponent<ModelLocator>().modelBaseTransform.gameObject, "PykeDisplay", true);
			characterDisplay.AddComponent<NetworkIdentity>();

			// The cloned controller's skins array points to the same SkinDef objects as the
			// body's. The materials cleared below are therefore the ones the body's skins use too.
			foreach (SkinDef skinDef in characterDisplay.GetComponentInChildren<ModelSkinController>().skins)
			{
				foreach (CharacterModel.RendererInfo rendererInfo in skinDef.rendererInfos)
				{
					// RendererInfo is a struct, so rendererInfo is a copy, but defaultMaterial is
					// a reference and the keyword change reaches the Material itself. A renderer
					// info with no material would throw here.
					rendererInfo.defaultMaterial.shaderKeywords = null;
				}
			}

			// The percentages and thresholds in these description strings are plain text. No code
			// here reads them, so they must be edited by hand to match any change in the skills.
			string desc = ("Pyke is a high risk, high reward burst damage assassin who thrives on executing groups of low health targets.<style=cSub>\r\n\r\n");
			desc = (desc + "< ! > Pyke can single enemies out by pulling them using the hold variation of his Bone Skewer." + Environment.NewLine + "<style=cSub>\r\n\r\n");
			desc = (desc + "< ! > Be sure to utilize Pykes passive to remain healthy and reposition for damage potential." + Environment.NewLine + "<style=cSub>\r\n\r\n");
			desc = (desc + "< ! > Learning to manipulate Pykes skills can make him very lethal. However misusing an Ult can lead to death. Be sure to use your kit to its fullest potential." + Environment.NewLine + "<style=cSub>\r\n\r\n");
			desc = desc + "< ! > Death From Below will execute enemies under 10% max health. This effect stacks with Critical Hit Chance up to a maximum of 25% upon reaching 200% critical hit chance.";
			string outro = "..and so he left, returning to the depths to seek revenge.";
			string outroFailure = "..and so he vanished, never to be seen again.";

			string lore = "A renowned harpooner from the slaughter docks of Bilgewater, Pyke should have met his death in the belly of a gigantic jaull-fish… and yet, he returned. Now, stalking the dank alleys and backways of his former hometown, he uses his new supernatural gifts to bring a swift and gruesome end to those who make their fortune by exploiting others—and a city that prides itself on hunting monsters now finds a monster hunting them.";

			LanguageAPI.Add("PYKE_NAME", "Pyke");
			LanguageAPI.Add("PYKE_DESCRIPTION", desc);
			LanguageAPI.Add("PYKE_LORE", lore);
			LanguageAPI.Add("PYKE_SUBTITLE", "The Bloodharbor Ripper");
			LanguageAPI.Add("PYKE_OUTRO", outro);
			LanguageAPI.Add("PYKE_FAIL", outroFailure);

			// cachedName, descriptionToken and the two outro tokens refer to the LanguageAPI keys
			// added just above. A null unlockableDef leaves the survivor with no unlockable
			// attached.
			SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.cachedName = "PYKE_NAME";
            survivorDef.unlockableDef = null;
            survivorDef.descriptionToken = "PYKE_DESCRIPTION";
            survivorDef.primaryColor = characterColor;
            survivorDef.bodyPrefab = characterPrefab;
            survivorDef.displayPrefab = characterDisplay;
            survivorDef.outroFlavorToken = "PYKE_OUTRO";
            // Sets where the survivor appears in the game's character-select ordering.
            survivorDef.desiredSortPosition = 0.2f;
            survivorDef.mainEndingEscapeFailureFlavorToken = "PYKE_FAIL";
			ContentAddition.AddSurvivorDef(survivorDef);

			// Runs last so the skill slots are built on the finished characterPrefab.
			SkillSetup();
		}

		/// <summary>
		/// Registers each custom entity state with the game's content before any skill or state
		/// machine refers to it. CharacterMain is here because CreatePrefab uses it as the main
		/// body state. The out status from each call is overwritten by the next call.
		/// </summary>
		private void RegisterStates()
		{
			bool status;
			ContentAddition.AddEntityState<Primary>(out status);
			ContentAddition.AddEntityState<Secondary>(out status);
			ContentAddition.AddEntityState<Utility>(out status);
			ContentAddition.AddEntityState<UtilityFire>(out status);
			ContentAddition.AddEntityState<Special>(out status);
			ContentAddition.AddEntityState<SpecialAim>(out status);
			ContentAddition.AddEntityState<SpecialExecute>(out status);

			ContentAddition.AddEntityState<CharacterMain>(out status);
		}

		/// <summary>
		/// Removes every GenericSkill the Commando clone carried, then builds the passive and the
		/// four slots in order. DestroyImmediate removes the old components at once, so they are
		/// gone before the setup methods add their own GenericSkill components.
		/// </summary>
		private void SkillSetup()
		{
			foreach (GenericSkill obj in characterPrefab.GetComponentsInChildren<GenericSkill>())
			{
				DestroyImmediate(obj);
			}
			PassiveSetup();
			PrimarySetup();
			SecondarySetup();
			UtilitySetup();
			SpecialSetup();
		}

		/// <summary>
		/// Fills the SkillLocator's passive entry with texts and an icon. No GenericSkill is
		/// created for it; the description text is not tied to any logic here.
		/// </summary>
		private void PassiveSetup()
        {
            SkillLocator component = characterPrefab.GetComponent<SkillLocator>();

            LanguageAPI.Add("PYKE_PASSIVE_NAME", "Gift of the Drowned Ones");
            LanguageAPI.Add("PYKE_PASSIVE_DESCRIPTION", "Whenever Pyke is invisible he gains <style=cIsHealing>3x health regen</style>. Pyke also converts 100% of bonus health into bonus damage.");
            // The keyword token maps to an empty string, so the passive has no keyword text.
            LanguageAPI.Add("PYKE_PASSIVE_KEYWORD", "");

            component.passiveSkill.enabled = true;
            component.passiveSkill.skillNameToken = "PYKE_PASSIVE_NAME";
            component.passiveSkill.skillDescriptionToken = "PYKE_PASSIVE_DESCRIPTION";
            component.passiveSkill.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("pykepassive");
            component.passiveSkill.keywordToken = "PYKE_PASSIVE_KEYWORD";
        }

		/// <summary>
		/// Each slot setup follows the same pattern. It creates and registers a SkillDef, adds a
		/// GenericSkill and assigns it to the SkillLocator slot, and gives that GenericSkill a new
		/// one-variant SkillFamily through reflection. It then fills variant 0 and registers the
		/// family.
		/// </summary>
		private void PrimarySetup()
		{
			SkillLocator component = characterPrefab.GetComponent<SkillLocator>();

			LanguageAPI.Add("PYKE_M1", "Bloodripper Slash");
			LanguageAPI.Add("PYKE_M1_DESCRIPTION", "Pyke swings his knife dealing <style=cIsDamage>170% damage</style> and on the third successive hit Pyke triggers a bleed effect on his enemies and deals <style=cIsDamage>250% damage</style>.");

			SkillDef skillDef1 = ScriptableObject.CreateInstance<SkillDef>();
			skillDef1.activationState = new SerializableEntityStateType(typeof(Primary));
			// Runs on the machine named "Weapon", so the primary and skills on other machines use
			// separate state machines.
			skillDef1.activationStateMachineName = "Weapon";
			// With baseMaxStock, requiredStock and stockToConsume all 0, the stock check passes at
			// any count. The primary can therefore fire without recharging, and mustKeyPress false
			// lets a held button keep using it.
			skillDef1.baseMaxStock = 0;
			skillDef1.baseRechargeInterval = 0f;
			skillDef1.beginSkillCooldownOnSkillEnd = true;
			skillDef1.canceledFromSprinting = false;
			skillDef1.fullRestockOnAssign = true;
			skillDef1.interruptPriority = InterruptPriority.Any;
			skillDef1.isCombatSkill = true;
			skillDef1.mustKeyPress = false;
			skillDef1.cancelSprintingOnActivation = true;
			skillDef1.rechargeStock = 0;
			skillDef1.requiredStock = 0;
			skillDef1.stockToConsume = 0;
			skillDef1.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("pykea");
			skillDef1.skillDescriptionToken = "PYKE_M1_DESCRIPTION";
			skillDef1.skillName = "PYKE_M1";
			skillDef1.skillNameToken = "PYKE_M1";
			ContentAddition.AddSkillDef(skillDef1);

			component.primary = characterPrefab.AddComponent<GenericSkill>();
			SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
			newFamily.variants = new SkillFamily.Variant[1];
			// _skillFamily is written by reflection because the GenericSkill is created in code.
			// The array has one empty slot until the variant is assigned just below.
			Reflection.SetFieldValue(component.primary, "_skillFamily", newFamily);
			// Reads back the family just stored, so skillFamily1 and newFamily are the same
			// object.
			SkillFamily skillFamily1 = component.primary.skillFamily;
			skillFamily1.variants[0] = new SkillFamily.Variant
			{
				skillDef = skillDef1,
				viewableNode = new ViewablesCatalog.Node(skillDef1.skillNameToken, false, null)
			};
			ContentAddition.AddSkillFamily(skillFamily1);
		}

		private void SecondarySetup()
		{
			SkillLocator component = characterPrefab.GetComponent<SkillLocator>();

			LanguageAPI.Add("PYKE_M2", "Bone Skewer");
			LanguageAPI.Add("PYKE_M2_DESCRIPTION", "(Tap) Pyke Stabs enemies in front of him for <style=cIsDamage>200% damage</style> and deals bonus damage to low health targets." + Environment.NewLine + "(Hold) Pyke charges and throws his Bone skewer dealing <style=cIsDamage>100% damage</style> damage and pulling enemies hit toward him. This move can be charged for additional distance and damage.");

			SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
			skillDef.activationState = new SerializableEntityStateType(typeof(Secondary));
			// Uses the state machine named "Slide", so Secondary does not run on the Weapon
			// machine used by the primary.
			skillDef.activationStateMachineName = "Slide";
			// One stock that refills one at a time every 3 seconds. mustKeyPress requires a fresh
			// press for each use, and fullRestockOnAssign false does not refill the stock when the
			// skill is assigned.
			skillDef.baseMaxStock = 1;
			skillDef.baseRechargeInterval = 3f;
			skillDef.beginSkillCooldownOnSkillEnd = true;
			skillDef.canceledFromSprinting = false;
			skillDef.fullRestockOnAssign = false;
			skillDef.interruptPriority = InterruptPriority.Any;
			skillDef.isCombatSkill = true;
			skillDef.mustKeyPress = true;
			skillDef.cancelSprintingOnActivation = true;
			skillDef.rechargeStock = 1;
			skillDef.requiredStock = 1;
			skillDef.stockToConsume = 1;
			skillDef.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("pykeq");
			skillDef.skillDescriptionToken = "PYKE_M2_DESCRIPTION";
			skillDef.skillName = "PYKE_M2";
			skillDef.skillNameToken = "PYKE_M2";
			ContentAddition.AddSkillDef(skillDef);

			component.secondary = characterPrefab.AddComponent<GenericSkill>();
			SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
			newFamily.variants = new SkillFamily.Variant[1];
			// The family is stored by reflection here too, and the next line reads it back as the
			// same object.
			Reflection.SetFieldValue(component.secondary, "_skillFamily", newFamily);
			SkillFamily skillFamily = component.secondary.skillFamily;

			skillFamily.variants[0] = new SkillFamily.Variant
			{
				skillDef = skillDef,
				viewableNode = new ViewablesCatalog.Node(skillDef.skillNameToken, false, null)
			};
			ContentAddition.AddSkillFamily(skillFamily);
		}

		private void UtilitySetup()
		{
			SkillLocator component = characterPrefab.GetComponent<SkillLocator>();
			LanguageAPI.Add("PYKE_UTIL", "Phantom Undertow");
			LanguageAPI.Add("PYKE_UTIL_DESCRIPTION", "Pyke Dashes forward leaving behind a phantom that returns to him dealing <style=cIsDamage>250% damage</style>, stunning and weakening enemies in its path.");

			SkillDef skillDef2 = ScriptableObject.CreateInstance<SkillDef>();
			skillDef2.activationState = new SerializableEntityStateType(typeof(Utility));
			// Must match the customName "Dash" given to the machine added in CreatePrefab.
			skillDef2.activationStateMachineName = "Dash";
			skillDef2.baseMaxStock = 1;
			// One stock on a 5-second recharge. The skill is not marked as a combat skill and does
			// not cancel sprinting when activated.
			skillDef2.baseRechargeInterval = 5f;
			skillDef2.beginSkillCooldownOnSkillEnd = true;
			skillDef2.canceledFromSprinting = false;
			skillDef2.fullRestockOnAssign = false;
			skillDef2.interruptPriority = InterruptPriority.Any;
			skillDef2.isCombatSkill = false;
			skillDef2.mustKeyPress = true;
			skillDef2.cancelSprintingOnActivation = false;
			skillDef2.rechargeStock = 1;
			skillDef2.requiredStock = 1;
			skillDef2.stockToConsume = 1;
			skillDef2.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("pykee");
			skillDef2.skillDescriptionToken = "PYKE_UTIL_DESCRIPTION";
			skillDef2.skillName = "PYKE_UTIL";
			skillDef2.skillNameToken = "PYKE_UTIL";
			ContentAddition.AddSkillDef(skillDef2);

			component.utility = characterPrefab.AddComponent<GenericSkill>();
			SkillFamily newFamily2 = ScriptableObject.CreateInstance<SkillFamily>();
			newFamily2.variants = new SkillFamily.Variant[1];
			// The family is stored by reflection here too, and the next line reads it back as the
			// same object.
			Reflection.SetFieldValue(component.utility, "_skillFamily", newFamily2);
			SkillFamily skillFamily2 = component.utility.skillFamily;
			skillFamily2.variants[0] = new SkillFamily.Variant
			{
				skillDef = skillDef2,
				viewableNode = new ViewablesCatalog.Node(skillDef2.skillNameToken, false, null)
			};
			ContentAddition.AddSkillFamily(skillFamily2);
		}

		private void SpecialSetup()
		{
			SkillLocator component = characterPrefab.GetComponent<SkillLocator>();

			LanguageAPI.Add("PYKE_SPEC", "Death From Below");
			LanguageAPI.Add("PYKE_SPEC_DESCRIPTION", "Pyke blinks to target location and slashes enemies for <style=cIsDamage>400% damage</style>. Enemies below a 10% of their max health are executed. If an enemy is executed using Death from Below Pyke, becomes Invisible for 3 seconds and can recast Death from Below for 5 seconds.");
			SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
			skillDef.activationState = new SerializableEntityStateType(typeof(Special));
			// Must match the customName "Execute" given to the machine added in CreatePrefab.
			skillDef.activationStateMachineName = "Execute";
			skillDef.baseMaxStock = 1;
			// One stock on a 15-second recharge. The cooldown begins when the skill ends because
			// beginSkillCooldownOnSkillEnd is true.
			skillDef.baseRechargeInterval = 15f;
			skillDef.beginSkillCooldownOnSkillEnd = true;
			skillDef.canceledFromSprinting = false;
			skillDef.fullRestockOnAssign = false;
			skillDef.interruptPriority = InterruptPriority.Any;
			skillDef.isCombatSkill = true;
			skillDef.mustKeyPress = true;
			skillDef.cancelSprintingOnActivation = false;
			skillDef.rechargeStock = 1;
			skillDef.requiredStock = 1;
			skillDef.stockToConsume = 1;
			skillDef.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("pyker");
			skillDef.skillDescriptionToken = "PYKE_SPEC_DESCRIPTION";
			skillDef.skillName = "PYKE_SPEC";
			skillDef.skillNameToken = "PYKE_SPEC";
			ContentAddition.AddSkillDef(skillDef);

			component.special = characterPrefab.AddComponent<GenericSkill>();
			SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
			newFamily.variants = new SkillFamily.Variant[1];
			// The family is stored by reflection here too, and the next line reads it back as the
			// same object.
			Reflection.SetFieldValue(component.special, "_skillFamily", newFamily);
			SkillFamily skillFamily = component.special.skillFamily;
			skillFamily.variants[0] = new SkillFamily.Variant
			{
				skillDef = skillDef,
				viewableNode = new ViewablesCatalog.Node(skillDef.skillNameToken, false, null)
			};
			ContentAddition.AddSkillFamily(skillFamily);
		}

		/// <summary>
		/// Clones the Commando monster master as "PykeMaster", registers it, and makes it spawn
		/// this body. Apart from bodyPrefab, the clone keeps the master setup copied from Commando.
		/// </summary>
		private void CreateDoppelganger()
		{
			doppelganger = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterMasters/CommandoMonsterMaster"), "PykeMaster", true);

			// The master is registered before bodyPrefab is set. The assignment below still takes
			// effect because it changes the same object that was registered.
			ContentAddition.AddMaster(doppelganger);

			CharacterMaster component = doppelganger.GetComponent<CharacterMaster>();
			component.bodyPrefab = characterPrefab;
		}
	}
}
