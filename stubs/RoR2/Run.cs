// Stand-in for the game's application, run and local user (RoR2, RoR2.Achievements): the game's
// start, a run on a flat stage with the local player and plain monsters, its end, the local user's
// achievements, and the log of what happens. Written from the plugin's calls, not the game's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RoR2.Achievements;
using RoR2.ContentManagement;
using UnityEngine;

namespace RoR2
{
    public enum DifficultyIndex
    {
        Invalid = -1,
        Easy,
        Normal,
        Hard
    }

    public class GameEndingDef : ScriptableObject
    {
        public bool isWin;
    }

    public class RuleBook
    {
        private readonly DifficultyIndex difficulty;

        public RuleBook(DifficultyIndex difficulty)
        {
            this.difficulty = difficulty;
        }

        public DifficultyIndex FindDifficulty()
        {
            return difficulty;
        }
    }

    public class RunReport
    {
        public GameEndingDef gameEnding;
        public RuleBook ruleBook;
    }

    // What happens, through the engine's log, with the time of the frame.
    internal static class GameLog
    {
        internal static void Write(string text)
        {
            Debug.Log("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] " + text);
        }

        internal static string Name(GameObject gameObject)
        {
            return gameObject ? gameObject.name.Replace("(Clone)", "") : "none";
        }

        internal static string Num(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }

    public class RoR2Application : MonoBehaviour
    {
        public static event Action onFixedUpdate;

        // The game's start: its own assets, the mod loader's plugins, its content, the local user.
        public static void Boot(Action loadPlugins)
        {
            GameAssets.Register();
            loadPlugins();
            ContentManager.LoadContent();
            var application = new GameObject("RoR2Application");
            DontDestroyOnLoad(application);
            application.AddComponent<RoR2Application>();
            LocalUser.Load();
        }

        private void FixedUpdate()
        {
            onFixedUpdate?.Invoke();
        }
    }

    // A run on a flat stage: the local player's body and input, monsters, and the run's end.
    public class Run : MonoBehaviour
    {
        public static Run instance;
        public static event Action<Run, RunReport> onClientGameOverGlobal;

        public CharacterMaster playerMaster;
        public readonly List<CharacterBody> monsters = new List<CharacterBody>();
        private readonly bool[] buttons = new bool[4];
        private Vector3? aimPoint;

        public CharacterBody player => playerMaster ? playerMaster.GetBody() : null;

        public static Run Begin(int seed = 1)
        {
            Engine.ClearScene();
            Util.random = new System.Random(seed);
            instance = new GameObject("Run").AddComponent<Run>();
            GameLog.Write("run begins");
            return instance;
        }

        private void OnEnable()
        {
            Engine.frameStarted += PushInput;
            HealthComponent.onDeath += OnDeath;
        }

        private void OnDisable()
        {
            Engine.frameStarted -= PushInput;
            HealthComponent.onDeath -= OnDeath;
            LocalUser.instance?.SetBody(null);
        }

        // The player's controller: the aim and the four skill buttons, once a frame.
        private void PushInput()
        {
            CharacterBody body = player;
            InputBankTest input = body ? body.inputBank : null;
            if (!input || !body.healthComponent.alive)
            {
                return;
            }
            if (aimPoint.HasValue && aimPoint.Value != input.aimOrigin)
            {
                input.aimDirection = (aimPoint.Value - input.aimOrigin).normalized;
            }
            input.skill1.PushState(buttons[0]);
            input.skill2.PushState(buttons[1]);
            input.skill3.PushState(buttons[2]);
            input.skill4.PushState(buttons[3]);
        }

        private void OnDeath(HealthComponent victim, GameObject killer)
        {
            if (player && victim.gameObject == player.gameObject)
            {
                LocalUser.instance?.SetBody(null);
            }
        }

        public CharacterBody SpawnPlayer(string bodyName, int skin = 0)
        {
            GameObject prefab = BodyCatalog.GetBodyPrefab(BodyCatalog.FindBodyIndex(bodyName));
            if (!prefab)
            {
                throw new ArgumentException("no body named " + bodyName);
            }
            Transform model = prefab.GetComponent<ModelLocator>().modelTransform;
            ModelSkinController skins = model ? model.GetComponent<ModelSkinController>() : null;
            if (skin < 0 || skin >= (skins ? skins.skins.Length : 1))
            {
                throw new ArgumentException("no skin " + skin + " for " + bodyName);
            }
            if (player)
            {
                LocalUser.instance?.SetBody(null);
                Destroy(player.gameObject);
            }
            if (!playerMaster)
            {
                playerMaster = new GameObject("PlayerMaster", typeof(Inventory)).AddComponent<CharacterMaster>();
                playerMaster.isLocalPlayer = true;
                playerMaster.teamIndex = TeamIndex.Player;
            }
            playerMaster.bodyPrefab = prefab;
            CharacterBody body = playerMaster.SpawnBody(Vector3.zero, Quaternion.identity, (uint)skin);
            LocalUser.instance?.SetBody(body);
            return body;
        }

        // A monster: the registered master of that name spawns its body; any other name is a plain
        // body with a hurtbox, health, mass and the monster team.
        public CharacterBody SpawnMonster(string name, Vector3 position, float fullHealth = 100f, float? health = null, float mass = 100f, bool boss = false, bool elite = false)
        {
            CharacterBody body;
            GameObject masterPrefab = MasterCatalog.FindMasterPrefab(name);
            if (masterPrefab)
            {
                CharacterMaster master = Instantiate(masterPrefab).GetComponent<CharacterMaster>();
                master.teamIndex = TeamIndex.Monster;
                body = master.SpawnBody(position, Quaternion.identity);
            }
            else
            {
                body = Instantiate(PlainBody(name, fullHealth, mass), position, Quaternion.identity).GetComponent<CharacterBody>();
                body.name = name;
                GameLog.Write("spawned " + name + " on team " + TeamIndex.Monster + " at " + position);
            }
            body.isBoss = boss;
            body.isElite = elite;
            if (health.HasValue)
            {
                body.healthComponent.health = health.Value;
            }
            monsters.Add(body);
            return body;
        }

        private static GameObject PlainBody(string name, float fullHealth, float mass)
        {
            GameObject body = GameObject.Asset(name, typeof(CharacterBody), typeof(HealthComponent), typeof(CharacterMotor), typeof(TeamComponent), typeof(ModelLocator));
            body.GetComponent<CharacterBody>().baseMaxHealth = fullHealth;
            body.GetComponent<CharacterBody>().baseRegen = 0f;
            body.GetComponent<CharacterMotor>().mass = mass;
            body.GetComponent<TeamComponent>().teamIndex = TeamIndex.Monster;
            GameObject model = GameObject.Asset("mdl" + name, typeof(HurtBoxGroup));
            model.transform.SetParent(body.transform, false);
            GameObject hurtBoxObject = GameObject.Asset("HurtBox", typeof(CapsuleCollider));
            hurtBoxObject.transform.SetParent(model.transform, false);
            hurtBoxObject.transform.localPosition = new Vector3(0f, 1f, 0f);
            HurtBox hurtBox = hurtBoxObject.AddComponent<HurtBox>();
            hurtBox.healthComponent = body.GetComponent<HealthComponent>();
            hurtBox.isBullseye = true;
            hurtBox.hurtBoxGroup = model.GetComponent<HurtBoxGroup>();
            hurtBox.hurtBoxGroup.hurtBoxes = new[] { hurtBox };
            hurtBox.hurtBoxGroup.mainHurtBox = hurtBox;
            body.GetComponent<ModelLocator>().modelTransform = model.transform;
            return body;
        }

        public void Aim(Vector3 point)
        {
            aimPoint = point;
        }

        // The skill buttons: 0 primary, 1 secondary, 2 utility, 3 special.
        public void SetButton(int skill, bool down)
        {
            buttons[skill] = down;
        }

        public void GameOver(bool win, DifficultyIndex difficulty)
        {
            GameEndingDef ending = ScriptableObject.CreateInstance<GameEndingDef>();
            ending.name = win ? "MainEnding" : "StandardLoss";
            ending.isWin = win;
            GameLog.Write("game over: " + ending.name + " on " + difficulty);
            onClientGameOverGlobal?.Invoke(this, new RunReport { gameEnding = ending, ruleBook = new RuleBook(difficulty) });
        }
    }

    // The local user's profile: the achievements installed from every loaded assembly, and what
    // they granted and unlocked.
    public class LocalUser
    {
        public static LocalUser instance;

        public readonly List<BaseAchievement> achievements = new List<BaseAchievement>();
        public readonly List<string> granted = new List<string>();
        public readonly List<string> unlockables = new List<string>();

        public static LocalUser Load()
        {
            instance?.SetBody(null);
            instance = new LocalUser();
            // The attribute's prerequisite and server tracker type are never read here, so every
            // registered achievement is installed at load. In the game, an achievement is held
            // back until its prerequisite is unlocked, and a server tracker is created where one
            // is named.
            foreach (Type type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()))
            {
                var info = (RegisterAchievementAttribute)Attribute.GetCustomAttribute(type, typeof(RegisterAchievementAttribute));
                if (info != null && typeof(BaseAchievement).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    var achievement = (BaseAchievement)Activator.CreateInstance(type);
                    achievement.localUser = instance;
                    achievement.identifier = info.identifier;
                    achievement.unlockableRewardIdentifier = info.unlockableRewardIdentifier;
                    achievement.requiredBodyIndex = achievement.LookUpRequiredBodyIndex();
                    achievement.OnInstall();
                    instance.achievements.Add(achievement);
                }
            }
            return instance;
        }

        // Each achievement learns whether the player's body is the one it asks for.
        internal void SetBody(CharacterBody body)
        {
            foreach (BaseAchievement achievement in achievements)
            {
                bool meets = body && (achievement.requiredBodyIndex == BodyIndex.None || body.bodyIndex == achievement.requiredBodyIndex);
                achievement.SetMeetsBodyRequirement(meets);
            }
        }

        internal void Grant(BaseAchievement achievement)
        {
            if (achievement.granted)
            {
                return;
            }
            achievement.granted = true;
            granted.Add(achievement.identifier);
            UnlockableDef unlockable = UnlockableCatalog.GetUnlockableDef(achievement.unlockableRewardIdentifier);
            if (unlockable)
            {
                unlockables.Add(unlockable.cachedName);
            }
            GameLog.Write("achievement " + achievement.identifier + " granted: unlocks " + (unlockable ? unlockable.cachedName : "nothing"));
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAchievementAttribute : Attribute
    {
        public readonly string identifier;
        public readonly string unlockableRewardIdentifier;
        public readonly string prerequisiteAchievementIdentifier;
        public readonly Type serverTrackerType;

        public RegisterAchievementAttribute(string identifier, string unlockableRewardIdentifier, string prerequisiteAchievementIdentifier, Type serverTrackerType = null)
        {
            this.identifier = identifier;
            this.unlockableRewardIdentifier = unlockableRewardIdentifier;
            this.prerequisiteAchievementIdentifier = prerequisiteAchievementIdentifier;
            this.serverTrackerType = serverTrackerType;
        }
    }
}

namespace RoR2.Achievements
{
    public abstract class BaseAchievement
    {
        public LocalUser localUser;
        public string identifier;
        public string unlockableRewardIdentifier;
        internal BodyIndex requiredBodyIndex = BodyIndex.None;
        internal bool granted;
        private bool meets;

        protected bool meetsBodyRequirement => meets;

        public virtual BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyIndex.None;
        }

        public virtual void OnInstall()
        {
        }

        public virtual void OnBodyRequirementMet()
        {
        }

        public virtual void OnBodyRequirementBroken()
        {
        }

        public void Grant()
        {
            localUser.Grant(this);
        }

        internal void SetMeetsBodyRequirement(bool value)
        {
            if (meets == value)
            {
                return;
            }
            meets = value;
            if (value)
            {
                OnBodyRequirementMet();
            }
            else
            {
                OnBodyRequirementBroken();
            }
        }
    }

    // Granted on a win at Monsoon or harder while playing the required body.
    public abstract class BasePerSurvivorClearGameMonsoonAchievement : BaseAchievement
    {
        public override void OnBodyRequirementMet()
        {
            base.OnBodyRequirementMet();
            Run.onClientGameOverGlobal += OnClientGameOverGlobal;
        }

        public override void OnBodyRequirementBroken()
        {
            Run.onClientGameOverGlobal -= OnClientGameOverGlobal;
            base.OnBodyRequirementBroken();
        }

        private void OnClientGameOverGlobal(Run run, RunReport runReport)
        {
            if (runReport.gameEnding && runReport.gameEnding.isWin && runReport.ruleBook.FindDifficulty() >= DifficultyIndex.Hard && meetsBodyRequirement)
            {
                Grant();
            }
        }
    }
}

namespace RoR2.Stats
{
    public class StatSheet
    {
    }
}

namespace RoR2.UI
{
    public class HUD : UnityEngine.MonoBehaviour
    {
    }
}

namespace RoR2.HudOverlay
{
    public class OverlayController
    {
    }
}
