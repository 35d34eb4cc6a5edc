// Stand-in for the game's content (RoR2, RoR2.ContentManagement): definitions, catalogs, content
// loading, language text, and the game's own blank assets that the plugin loads by key or path.
// Written from the plugin's calls, not the game's code; none of the game's art or data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EntityStates;
using HG;
using KinematicCharacterController;
using RoR2.ContentManagement;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace RoR2
{
    public enum BuffIndex
    {
        None = -1
    }

    public enum ItemIndex
    {
        None = -1
    }

    public class EliteDef : ScriptableObject
    {
    }

    public class BuffDef : ScriptableObject
    {
        public Sprite iconSprite;
        public Color buffColor;
        public bool canStack;
        public bool isDebuff;
        public EliteDef eliteDef;
        public BuffIndex buffIndex = BuffIndex.None;
    }

    public class ItemDef : ScriptableObject
    {
        public ItemIndex itemIndex = ItemIndex.None;
    }

    public class UnlockableDef : ScriptableObject
    {
        public string cachedName;
        public Func<string> getHowToUnlockString;
        public Func<string> getUnlockedString;
        public Sprite achievementIcon;
        public int sortScore;
        public bool hidden;
    }

    public class SurvivorDef : ScriptableObject
    {
        public string cachedName;
        public UnlockableDef unlockableDef;
        public string descriptionToken;
        public Color primaryColor;
        public GameObject bodyPrefab;
        public GameObject displayPrefab;
        public string outroFlavorToken;
        public float desiredSortPosition;
        public string mainEndingEscapeFailureFlavorToken;
    }

    public static class Language
    {
        /// <summary>
        /// Only this one token has text in this stub, so GetString hands back any other token
        /// unchanged, whereas the game fills the table from its loaded language files.
        /// </summary>
        internal static readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            { "UNLOCKED_FORMAT", "{0}: {1}" }
        };

        public static string GetString(string token)
        {
            return token != null && strings.TryGetValue(token, out string text) ? text : token;
        }

        public static string GetStringFormatted(string token, params object[] args)
        {
            return string.Format(GetString(token), args);
        }
    }

    // The game's own content of items and buffs.
    public static class RoR2Content
    {
        public static class Items
        {
            public static ItemDef FlatHealth = Def<ItemDef>("FlatHealth");
            public static ItemDef Knurl = Def<ItemDef>("Knurl");
            public static ItemDef Pearl = Def<ItemDef>("Pearl");
        }

        public static class Buffs
        {
            public static BuffDef Cloak = Def<BuffDef>("Cloak");
            public static BuffDef TonicBuff = Def<BuffDef>("TonicBuff");
            public static BuffDef Slow50 = Def<BuffDef>("Slow50");
        }

        private static T Def<T>(string name) where T : ScriptableObject
        {
            T def = ScriptableObject.CreateInstance<T>();
            def.name = name;
            return def;
        }
    }

    public static class BodyCatalog
    {
        internal static GameObject[] bodyPrefabs = new GameObject[0];

        public static BodyIndex FindBodyIndex(string bodyName)
        {
            int index = Array.FindIndex(bodyPrefabs, b => b.name == bodyName);
            return index < 0 ? BodyIndex.None : (BodyIndex)index;
        }

        public static GameObject GetBodyPrefab(BodyIndex bodyIndex)
        {
            return bodyIndex >= 0 && (int)bodyIndex < bodyPrefabs.Length ? bodyPrefabs[(int)bodyIndex] : null;
        }
    }

    public static class MasterCatalog
    {
        internal static GameObject[] masterPrefabs = new GameObject[0];

        public static GameObject FindMasterPrefab(string masterName)
        {
            return masterPrefabs.FirstOrDefault(m => m.name == masterName);
        }
    }

    public static class BuffCatalog
    {
        public static BuffDef[] buffDefs { get; internal set; } = new BuffDef[0];

        public static BuffDef GetBuffDef(BuffIndex buffIndex)
        {
            return buffIndex >= 0 && (int)buffIndex < buffDefs.Length ? buffDefs[(int)buffIndex] : null;
        }

        public static BuffDef FindBuffDef(string buffName)
        {
            return buffDefs.FirstOrDefault(b => b.name == buffName);
        }
    }

    public static class ItemCatalog
    {
        internal static ItemDef[] itemDefs = new ItemDef[0];

        public static ItemDef FindItemDef(string itemName)
        {
            return itemDefs.FirstOrDefault(i => i.name == itemName);
        }
    }

    public static class UnlockableCatalog
    {
        internal static UnlockableDef[] unlockableDefs = new UnlockableDef[0];

        public static UnlockableDef GetUnlockableDef(string name)
        {
            return unlockableDefs.FirstOrDefault(u => u.cachedName == name);
        }
    }

    public static class LegacyResourcesAPI
    {
        private static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            if (!loaded.TryGetValue(path, out GameObject asset))
            {
                asset = GameAssets.Build(path);
                loaded[path] = asset;
            }
            return asset as T;
        }
    }

    // The game's own prefabs, blank: just the children and components the plugin walks.
    internal static class GameAssets
    {
        private static readonly string[] particleChildren = { "Dust, Directional", "Dust", "Debris", "Flash" };

        internal static void Register()
        {
            foreach (string key in new[]
            {
                "RoR2/Base/ExecuteLowHealthElite/OmniImpactExecute.prefab", "RoR2/Junk/Bandit/OmniImpactExecuteBandit.prefab",
                "RoR2/Base/Loader/OmniImpactVFXLoader.prefab", "RoR2/Base/Merc/OmniImpactVFXSlashMerc.prefab"
            })
            {
                Addressables.catalog[key] = () => Effect("OmniImpact");
            }
            Addressables.catalog["RoR2/Base/Gravekeeper/GravekeeperHookGhost.prefab"] = () => Tree("GravekeeperHookGhost", "WinchHead/Trail:TrailRenderer", "WinchHead/WinchMesh");
            Addressables.catalog["RoR2/Base/Gravekeeper/GravekeeperHookProjectileSimple.prefab"] = HookProjectile;
            Addressables.catalog["RoR2/Base/Huntress/HuntressArrowRainIndicator.prefab"] = () => Tree("HuntressArrowRainIndicator", "Expander/Sphere:MeshFilter");
            Addressables.catalog["RoR2/Base/Loader/LoaderFistLoop.prefab"] = () => Tree("LoaderFistLoop", "Spinner/Trail:TrailRenderer", "LoaderLightning:ParticleSystemRenderer", "OmniBillboard:ParticleSystemRenderer", "Sparks, Fast:ParticleSystemRenderer", "Ring Billboards:ParticleSystemRenderer", "Dust:ParticleSystemRenderer");
            Addressables.catalog["RoR2/DLC1/MajorAndMinorConstruct/LaserMajorConstruct.prefab"] = () => Tree("LaserMajorConstruct", "LaserStart:LineRenderer", "LaserStart/Glow", "LaserEnd:ShakeEmitter", "LaserEnd/Flare");
            Addressables.catalog["RoR2/DLC1/Railgunner/RailgunnerPistolProjectileGhost.prefab"] = () => Tree("RailgunnerPistolProjectileGhost", "Trail:TrailRenderer");
            Addressables.blank = BlankByExtension;
        }

        private static UnityEngine.Object BlankByExtension(string key)
        {
            switch (Path.GetExtension(key))
            {
                case ".mat":
                    return new Material((Shader)null);
                case ".shader":
                    return new Shader();
                case ".png":
                case ".tif":
                    return new Texture2D();
            }
            return null;
        }

        // Paths of children, each "a/b:Component".
        private static GameObject Tree(string name, params string[] children)
        {
            GameObject root = GameObject.Asset(name);
            foreach (string entry in children)
            {
                string[] parts = entry.Split(':');
                Transform parent = root.transform;
                foreach (string childName in parts[0].Split('/'))
                {
                    Transform child = parent.Find(childName);
                    if (child == null)
                    {
                        child = GameObject.Asset(childName).transform;
                        child.SetParent(parent, false);
                    }
                    parent = child;
                }
                if (parts.Length > 1)
                {
                    parent.gameObject.AddComponent(typeof(Renderer).Assembly.GetTypes().First(t => t.Name == parts[1]));
                }
            }
            return root;
        }

        private static GameObject Effect(string name)
        {
            GameObject effect = GameObject.Asset(name, typeof(EffectComponent), typeof(DestroyOnTimer));
            effect.GetComponent<DestroyOnTimer>().duration = 1f;
            return effect;
        }

        private static UnityEngine.Object HookProjectile()
        {
            GameObject projectile = Tree("GravekeeperHookProjectileSimple", particleChildren.Select(c => "StickEffect/" + c + ":ParticleSystemRenderer").ToArray());
            foreach (Type type in new[] { typeof(NetworkIdentity), typeof(ProjectileController), typeof(ProjectileDamage), typeof(ProjectileSimple), typeof(ProjectileSingleTargetImpact), typeof(AkEvent) })
            {
                projectile.AddComponent(type);
            }
            return projectile;
        }

        internal static GameObject Build(string path)
        {
            switch (path)
            {
                case "Prefabs/CharacterBodies/CommandoBody":
                    return CommandoBody();
                case "Prefabs/CharacterMasters/CommandoMonsterMaster":
                    GameObject master = GameObject.Asset("CommandoMonsterMaster", typeof(CharacterMaster), typeof(Inventory));
                    master.GetComponent<CharacterMaster>().bodyPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody");
                    return master;
                case "Prefabs/GenericFootstepDust":
                    return GameObject.Asset("GenericFootstepDust");
            }
            throw new FileNotFoundException("No resource at " + path);
        }

        private static GameObject CommandoBody()
        {
            GameObject body = GameObject.Asset("CommandoBody", typeof(NetworkIdentity), typeof(CharacterDirection), typeof(CharacterBody), typeof(CharacterMotor), typeof(InputBankTest),
                typeof(CameraTargetParams), typeof(ModelLocator), typeof(TeamComponent), typeof(HealthComponent), typeof(Interactor), typeof(InteractionDriver), typeof(SfxLocator),
                typeof(Rigidbody), typeof(CapsuleCollider), typeof(KinematicCharacterMotor));
            GameObject modelBase = Tree("ModelBase", "mdlCommando");
            modelBase.transform.SetParent(body.transform, false);
            Tree("CameraPivot").transform.SetParent(body.transform, false);
            GameObject aimOrigin = Tree("AimOrigin");
            aimOrigin.transform.SetParent(body.transform, false);
            aimOrigin.transform.localPosition = new Vector3(0f, 1f, 0f);
            body.GetComponent<CharacterBody>().aimOriginTransform = aimOrigin.transform;
            body.GetComponent<CharacterBody>().baseNameToken = "COMMANDO_BODY_NAME";
            body.GetComponent<CameraTargetParams>().cameraParams = ScriptableObject.CreateInstance<CharacterCameraParams>();
            body.GetComponent<ModelLocator>().modelBaseTransform = modelBase.transform;
            body.GetComponent<ModelLocator>().modelTransform = modelBase.transform.Find("mdlCommando");
            body.GetComponent<CharacterDirection>().targetTransform = modelBase.transform;
            var machines = new List<EntityStateMachine>();
            foreach (string machineName in new[] { "Body", "Weapon", "Slide" })
            {
                EntityStateMachine machine = body.AddComponent<EntityStateMachine>();
                machine.customName = machineName;
                bool isBody = machineName == "Body";
                machine.initialStateType = new SerializableEntityStateType(isBody ? typeof(SpawnTeleporterState) : typeof(Idle));
                machine.mainStateType = new SerializableEntityStateType(isBody ? typeof(GenericCharacterMain) : typeof(Idle));
                machines.Add(machine);
            }
            body.AddComponent<CharacterDeathBehavior>().deathStateMachine = machines[0];
            body.GetComponent<CharacterDeathBehavior>().deathState = new SerializableEntityStateType(typeof(GenericCharacterDeath));
            body.AddComponent<NetworkStateMachine>().stateMachines = machines.ToArray();
            SkillLocator skills = body.AddComponent<SkillLocator>();
            skills.primary = body.AddComponent<GenericSkill>();
            skills.secondary = body.AddComponent<GenericSkill>();
            skills.utility = body.AddComponent<GenericSkill>();
            skills.special = body.AddComponent<GenericSkill>();
            return body;
        }
    }
}

namespace RoR2.ContentManagement
{
    /// <summary>
    /// The game's ContentPack holds its assets in NamedAssetCollection fields, while this stub uses
    /// plain lists that the plugin fills with Add.
    /// </summary>
    public class ContentPack
    {
        public string identifier = "";
        public readonly List<GameObject> bodyPrefabs = new List<GameObject>();
        public readonly List<GameObject> masterPrefabs = new List<GameObject>();
        public readonly List<GameObject> projectilePrefabs = new List<GameObject>();
        public readonly List<GameObject> effectPrefabs = new List<GameObject>();
        public readonly List<SurvivorDef> survivorDefs = new List<SurvivorDef>();
        public readonly List<SkillDef> skillDefs = new List<SkillDef>();
        public readonly List<SkillFamily> skillFamilies = new List<SkillFamily>();
        public readonly List<BuffDef> buffDefs = new List<BuffDef>();
        public readonly List<ItemDef> itemDefs = new List<ItemDef>();
        public readonly List<UnlockableDef> unlockableDefs = new List<UnlockableDef>();
        public readonly List<Type> entityStateTypes = new List<Type>();
    }

    /// <summary>
    /// Unlike the game's ReadOnlyContentPack, this view exposes no itemDefs, though LoadContent
    /// still reads items from the packs.
    /// </summary>
    public struct ReadOnlyContentPack
    {
        private readonly ContentPack pack;

        public ReadOnlyContentPack(ContentPack pack)
        {
            this.pack = pack;
        }

        public string identifier => pack.identifier;
        public IReadOnlyList<GameObject> bodyPrefabs => pack.bodyPrefabs;
        public IReadOnlyList<GameObject> masterPrefabs => pack.masterPrefabs;
        public IReadOnlyList<GameObject> projectilePrefabs => pack.projectilePrefabs;
        public IReadOnlyList<GameObject> effectPrefabs => pack.effectPrefabs;
        public IReadOnlyList<SurvivorDef> survivorDefs => pack.survivorDefs;
        public IReadOnlyList<SkillDef> skillDefs => pack.skillDefs;
        public IReadOnlyList<SkillFamily> skillFamilies => pack.skillFamilies;
        public IReadOnlyList<BuffDef> buffDefs => pack.buffDefs;
        public IReadOnlyList<UnlockableDef> unlockableDefs => pack.unlockableDefs;
        public IReadOnlyList<Type> entityStateTypes => pack.entityStateTypes;
    }

    public static class ContentManager
    {
        /// <summary>
        /// In the game, subscribers receive a delegate that takes an IContentPackProvider, and the
        /// game asks that provider for its pack. Here they hand over a finished ContentPack
        /// directly.
        /// </summary>
        public static event Action<Action<ContentPack>> collectContentPackProviders;
        public static event Action<ReadOnlyArray<ReadOnlyContentPack>> onContentPacksAssigned;

        public static ReadOnlyContentPack[] allLoadedContentPacks { get; private set; } = new ReadOnlyContentPack[0];

        // The game's content and every provider's, merged into the catalogs with their indices.
        public static void LoadContent()
        {
            // The game builds packs through each provider's asynchronous LoadStaticContentAsync,
            // GenerateContentPackAsync and FinalizeAsync steps. In this stub, everything happens
            // inside this one synchronous call.
            var game = new ContentPack { identifier = "RoR2.BaseContent" };
            game.bodyPrefabs.Add(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody"));
            game.masterPrefabs.Add(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterMasters/CommandoMonsterMaster"));
            game.itemDefs.AddRange(new[] { RoR2Content.Items.FlatHealth, RoR2Content.Items.Knurl, RoR2Content.Items.Pearl });
            game.buffDefs.AddRange(new[] { RoR2Content.Buffs.Cloak, RoR2Content.Buffs.TonicBuff, RoR2Content.Buffs.Slow50 });
            var packs = new List<ContentPack> { game };
            collectContentPackProviders?.Invoke(pack => packs.Add(pack));
            for (int i = 1; i < packs.Count; i++)
            {
                if (packs[i].identifier == "")
                {
                    packs[i].identifier = "Mod" + i;
                }
            }
            BodyCatalog.bodyPrefabs = packs.SelectMany(p => p.bodyPrefabs).ToArray();
            for (int i = 0; i < BodyCatalog.bodyPrefabs.Length; i++)
            {
                BodyCatalog.bodyPrefabs[i].GetComponent<CharacterBody>().bodyIndex = (BodyIndex)i;
            }
            MasterCatalog.masterPrefabs = packs.SelectMany(p => p.masterPrefabs).ToArray();
            BuffCatalog.buffDefs = packs.SelectMany(p => p.buffDefs).ToArray();
            for (int i = 0; i < BuffCatalog.buffDefs.Length; i++)
            {
                BuffCatalog.buffDefs[i].buffIndex = (BuffIndex)i;
            }
            ItemCatalog.itemDefs = packs.SelectMany(p => p.itemDefs).ToArray();
            for (int i = 0; i < ItemCatalog.itemDefs.Length; i++)
            {
                ItemCatalog.itemDefs[i].itemIndex = (ItemIndex)i;
            }
            UnlockableCatalog.unlockableDefs = packs.SelectMany(p => p.unlockableDefs).ToArray();
            allLoadedContentPacks = packs.Select(p => new ReadOnlyContentPack(p)).ToArray();
            onContentPacksAssigned?.Invoke(new ReadOnlyArray<ReadOnlyContentPack>(allLoadedContentPacks));
        }
    }
}
