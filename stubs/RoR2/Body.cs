// Stand-in for the game's character bodies (RoR2): stats, health, movement on a flat stage, input,
// teams, models and skins. Plain behaviour, written from the plugin's calls, not the game's code.
using System;
using System.Collections.Generic;
using System.Linq;
using KinematicCharacterController;
using R2API;
using UnityEngine;

namespace RoR2
{
    public enum BodyIndex
    {
        None = -1
    }

    public enum HullClassification
    {
        Human,
        Golem,
        BeetleQueen
    }

    public enum TeamIndex : sbyte
    {
        None = -1,
        Neutral,
        Player,
        Monster,
        Count
    }

    public struct TeamMask
    {
        public int mask;

        public bool HasTeam(TeamIndex team) => team >= 0 && (mask & (1 << (int)team)) != 0;

        // Every team but the given one.
        public static TeamMask GetUnprotectedTeams(TeamIndex teamIndex)
        {
            var teams = new TeamMask();
            for (var team = TeamIndex.Neutral; team < TeamIndex.Count; team++)
            {
                if (team != teamIndex)
                {
                    teams.mask |= 1 << (int)team;
                }
            }
            return teams;
        }
    }

    public class CharacterBody : MonoBehaviour
    {
        [Flags]
        public enum BodyFlags
        {
            None = 0,
            ImmuneToExecutes = 1
        }

        public string baseNameToken;
        public string subtitleNameToken;
        public BodyFlags bodyFlags;
        public bool rootMotionInMainState;
        public float mainRootSpeed;
        public float baseMaxHealth = 100f;
        public float levelMaxHealth;
        public float baseRegen;
        public float levelRegen;
        public float baseMaxShield;
        public float levelMaxShield;
        public float baseMoveSpeed = 7f;
        public float levelMoveSpeed;
        public float baseAcceleration = 80f;
        public float baseJumpPower = 15f;
        public float levelJumpPower;
        public float baseDamage = 12f;
        public float levelDamage;
        public float baseAttackSpeed = 1f;
        public float levelAttackSpeed;
        public float baseCrit = 1f;
        public float levelCrit;
        public float baseArmor;
        public float levelArmor;
        public int baseJumpCount = 1;
        public float sprintingSpeedMultiplier = 1.45f;
        public bool wasLucky;
        public bool hideCrosshair;
        public Transform aimOriginTransform;
        public HullClassification hullClassification;
        public Texture portraitIcon;
        public bool isChampion;
        public Component currentVehicle;
        public uint skinIndex;
        public GameObject preferredPodPrefab;
        public Color bodyColor;
        public BodyIndex bodyIndex = BodyIndex.None;

        public float level = 1f;
        public float maxHealth;
        public float regen;
        public float moveSpeed;
        public float acceleration;
        public float jumpPower;
        public float damage;
        public float attackSpeed;
        public float crit;
        public float armor;
        public bool isSprinting;
        public bool isBoss;
        public bool isElite;
        public CharacterMaster master;
        public Inventory inventory;
        private int[] buffs = new int[0];
        private List<TimedBuff> timedBuffs = new List<TimedBuff>();

        private class TimedBuff
        {
            public BuffIndex buffIndex;
            public float timer;
        }

        public HealthComponent healthComponent => GetComponent<HealthComponent>();
        public CharacterMotor characterMotor => GetComponent<CharacterMotor>();
        public CharacterDirection characterDirection => GetComponent<CharacterDirection>();
        public InputBankTest inputBank => GetComponent<InputBankTest>();
        public SkillLocator skillLocator => GetComponent<SkillLocator>();
        public TeamComponent teamComponent => GetComponent<TeamComponent>();
        public ModelLocator modelLocator => GetComponent<ModelLocator>();
        public bool isPlayerControlled => master && master.isLocalPlayer;
        public Vector3 corePosition => transform.position;
        public Vector3 aimOrigin => aimOriginTransform ? aimOriginTransform.position : transform.position;
        public bool hasCloakBuff => HasBuff(RoR2Content.Buffs.Cloak);

        public HurtBox mainHurtBox
        {
            get
            {
                Transform model = modelLocator ? modelLocator.modelTransform : null;
                HurtBoxGroup group = model ? model.GetComponent<HurtBoxGroup>() : null;
                return group ? group.mainHurtBox : null;
            }
        }

        private void Awake()
        {
            if (healthComponent)
            {
                healthComponent.body = this;
            }
            RecalculateStats();
            if (healthComponent)
            {
                healthComponent.health = maxHealth;
            }
        }

        private void FixedUpdate()
        {
            foreach (TimedBuff timed in timedBuffs.ToList())
            {
                timed.timer -= Time.fixedDeltaTime;
                if (timed.timer <= 0f)
                {
                    timedBuffs.Remove(timed);
                    RemoveBuff(timed.buffIndex);
                }
            }
        }

        public void RecalculateStats()
        {
            float levelBonus = level - 1f;
            RecalculateStatsAPI.StatHookEventArgs args = RecalculateStatsAPI.Collect(this);
            float itemHealth = 0f;
            float itemHealthMult = 0f;
            if (inventory)
            {
                itemHealth += 25f * inventory.GetItemCount(RoR2Content.Items.FlatHealth);
                itemHealth += 40f * inventory.GetItemCount(RoR2Content.Items.Knurl);
                itemHealth += inventory.infusionBonus;
                itemHealthMult += 0.1f * inventory.GetItemCount(RoR2Content.Items.Pearl);
            }
            if (HasBuff(RoR2Content.Buffs.TonicBuff))
            {
                itemHealthMult += 0.5f;
            }
            float oldMax = maxHealth;
            maxHealth = (baseMaxHealth + levelMaxHealth * levelBonus + itemHealth + args.baseHealthAdd) * (1f + itemHealthMult + args.healthMultAdd);
            regen = (baseRegen + levelRegen * levelBonus + args.baseRegenAdd) * (1f + args.regenMultAdd);
            moveSpeed = (baseMoveSpeed + levelMoveSpeed * levelBonus + args.baseMoveSpeedAdd) * (1f + args.moveSpeedMultAdd);
            acceleration = baseAcceleration;
            jumpPower = baseJumpPower + levelJumpPower * levelBonus;
            damage = (baseDamage + levelDamage * levelBonus + args.baseDamageAdd) * (1f + args.damageMultAdd);
            attackSpeed = (baseAttackSpeed + levelAttackSpeed * levelBonus + args.baseAttackSpeedAdd) * (1f + args.attackSpeedMultAdd);
            crit = baseCrit + levelCrit * levelBonus + args.critAdd;
            armor = baseArmor + levelArmor * levelBonus + args.armorAdd;
            HealthComponent health = healthComponent;
            if (health && oldMax > 0f)
            {
                health.health = Mathf.Min(health.health + Mathf.Max(0f, maxHealth - oldMax), maxHealth);
            }
        }

        public void SetAimTimer(float duration)
        {
        }

        public int GetBuffCount(BuffIndex buffIndex)
        {
            return buffIndex >= 0 && (int)buffIndex < buffs.Length ? buffs[(int)buffIndex] : 0;
        }

        public bool HasBuff(BuffIndex buffIndex) => GetBuffCount(buffIndex) > 0;
        public bool HasBuff(BuffDef buffDef) => buffDef && HasBuff(buffDef.buffIndex);

        public void AddBuff(BuffIndex buffIndex)
        {
            if (buffIndex < 0)
            {
                return;
            }
            if (buffs.Length <= (int)buffIndex)
            {
                Array.Resize(ref buffs, (int)buffIndex + 1);
            }
            BuffDef def = BuffCatalog.GetBuffDef(buffIndex);
            if (buffs[(int)buffIndex] > 0 && !def.canStack)
            {
                return;
            }
            buffs[(int)buffIndex]++;
            if (buffs[(int)buffIndex] == 1)
            {
                On.RoR2.CharacterBody.GainedChain(OnBuffFirstStackGainedBody)(this, def);
            }
            RecalculateStats();
        }

        public void RemoveBuff(BuffIndex buffIndex)
        {
            if (GetBuffCount(buffIndex) == 0)
            {
                return;
            }
            buffs[(int)buffIndex]--;
            if (buffs[(int)buffIndex] == 0)
            {
                On.RoR2.CharacterBody.LostChain(OnBuffFinalStackLostBody)(this, BuffCatalog.GetBuffDef(buffIndex));
            }
            RecalculateStats();
        }

        private void OnBuffFirstStackGainedBody(CharacterBody self, BuffDef buffDef)
        {
            GameLog.Write("buff gained " + buffDef.name + " on " + GameLog.Name(gameObject));
        }

        private void OnBuffFinalStackLostBody(CharacterBody self, BuffDef buffDef)
        {
            GameLog.Write("buff lost " + buffDef.name + " on " + GameLog.Name(gameObject));
        }

        // A buff that does not stack keeps one timer, which a new one of the same buff refreshes.
        public void AddTimedBuff(BuffIndex buffIndex, float duration)
        {
            TimedBuff existing = timedBuffs.FirstOrDefault(t => t.buffIndex == buffIndex);
            if (existing != null && !BuffCatalog.GetBuffDef(buffIndex).canStack)
            {
                existing.timer = Mathf.Max(existing.timer, duration);
                return;
            }
            timedBuffs.Add(new TimedBuff { buffIndex = buffIndex, timer = duration });
            AddBuff(buffIndex);
        }

        public void AddTimedBuff(BuffDef buffDef, float duration) => AddTimedBuff(buffDef.buffIndex, duration);
        public void AddTimedBuffAuthority(BuffIndex buffIndex, float duration) => AddTimedBuff(buffIndex, duration);

        public void ClearTimedBuffs(BuffDef buffDef)
        {
            foreach (TimedBuff timed in timedBuffs.Where(t => t.buffIndex == buffDef.buffIndex).ToList())
            {
                timedBuffs.Remove(timed);
                RemoveBuff(timed.buffIndex);
            }
        }
    }

    public class HealthComponent : MonoBehaviour
    {
        public float health;
        public float shield;
        public float barrier;
        public float magnetiCharge;
        public CharacterBody body;
        public bool dontShowHealthbar;
        public float globalDeathEventChanceCoefficient = 1f;
        private bool dead;

        public float fullHealth => body ? body.maxHealth : 0f;
        public bool alive => !dead;

        // The game's own tally of deaths, read by the run.
        internal static event Action<HealthComponent, GameObject> onDeath;

        private void FixedUpdate()
        {
            if (alive && body && health < fullHealth)
            {
                health = Mathf.Min(fullHealth, health + body.regen * Time.fixedDeltaTime);
            }
        }

        public void TakeDamage(DamageInfo damageInfo)
        {
            On.RoR2.HealthComponent.TakeDamageChain(TakeDamageBody)(this, damageInfo);
        }

        // A crit doubles the damage; NonLethal leaves at least 1 health; the force pushes the body.
        private void TakeDamageBody(HealthComponent self, DamageInfo damageInfo)
        {
            if (!alive)
            {
                return;
            }
            float amount = damageInfo.crit ? damageInfo.damage * 2f : damageInfo.damage;
            if ((damageInfo.damageType & DamageType.NonLethal) != 0)
            {
                amount = Mathf.Min(amount, Mathf.Max(0f, health - 1f));
            }
            health -= amount;
            GameLog.Write("damage " + GameLog.Name(gameObject) + " " + GameLog.Num(amount) + (damageInfo.crit ? " crit" : "") + " " + damageInfo.damageType + " by " + GameLog.Name(damageInfo.attacker) + ", health " + GameLog.Num(health) + "/" + GameLog.Num(fullHealth));
            TakeDamageForce(damageInfo.force, false, false);
            if ((damageInfo.damageType & DamageType.BleedOnHit) != 0)
            {
                DotController.InflictDot(gameObject, damageInfo.attacker, DotController.DotIndex.Bleed, 3f * damageInfo.procCoefficient, 1f);
            }
            if ((damageInfo.damageType & DamageType.SuperBleedOnCrit) != 0 && damageInfo.crit)
            {
                DotController.InflictDot(gameObject, damageInfo.attacker, DotController.DotIndex.SuperBleed, 15f * damageInfo.procCoefficient, 1f);
            }
            if ((damageInfo.damageType & DamageType.SlowOnHit) != 0 && body)
            {
                body.AddTimedBuff(RoR2Content.Buffs.Slow50, 2f);
            }
            if (health <= 0f)
            {
                Die(damageInfo.attacker);
            }
        }

        public void TakeDamageForce(Vector3 force, bool alwaysApply = false, bool disableAirControlUntilCollision = false)
        {
            CharacterMotor motor = body ? body.characterMotor : null;
            if (motor && force != Vector3.zero)
            {
                motor.velocity += force / motor.mass;
                if (disableAirControlUntilCollision)
                {
                    motor.disableAirControlUntilCollision = true;
                }
            }
        }

        public void Suicide(GameObject killerOverride = null, GameObject inflictorOverride = null, DamageType damageType = DamageType.Generic)
        {
            On.RoR2.HealthComponent.SuicideChain(SuicideBody)(this, killerOverride, inflictorOverride, damageType);
        }

        private void SuicideBody(HealthComponent self, GameObject killerOverride, GameObject inflictorOverride, DamageType damageType)
        {
            if (alive)
            {
                health = 0f;
                Die(killerOverride);
            }
        }

        private void Die(GameObject killer)
        {
            health = 0f;
            dead = true;
            GameLog.Write("death " + GameLog.Name(gameObject) + " killed by " + GameLog.Name(killer));
            CharacterDeathBehavior death = GetComponent<CharacterDeathBehavior>();
            if (death && death.deathStateMachine && death.deathState.stateType != null)
            {
                death.deathStateMachine.SetNextState(EntityStates.EntityStateCatalog.Instantiate(death.deathState));
            }
            onDeath?.Invoke(this, killer);
        }
    }

    public class CharacterMotor : MonoBehaviour, ICharacterController
    {
        public float walkSpeedPenaltyCoefficient = 1f;
        public CharacterDirection characterDirection;
        public bool muteWalkMotion;
        public float mass = 100f;
        public float airControl = 0.25f;
        public bool disableAirControlUntilCollision;
        public bool generateParametersOnAwake;
        public Vector3 velocity;
        public Vector3 rootMotion;
        private bool grounded = true;

        public bool isGrounded => grounded;

        // Moves the body by its velocity and root motion, with gravity; the ground is y = 0, where
        // friction brings the body to rest at its acceleration.
        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (!grounded)
            {
                velocity += Physics.gravity * dt;
            }
            Vector3 position = transform.position + velocity * dt + rootMotion;
            rootMotion = Vector3.zero;
            if (position.y <= 0f && velocity.y <= 0f)
            {
                position.y = 0f;
                velocity.y = 0f;
                grounded = true;
                disableAirControlUntilCollision = false;
                CharacterBody body = GetComponent<CharacterBody>();
                var flat = new Vector3(velocity.x, 0f, velocity.z);
                velocity = Vector3.MoveTowards(flat, Vector3.zero, (body ? body.acceleration : 80f) * dt);
            }
            else
            {
                grounded = position.y <= 0f;
            }
            transform.position = position;
        }
    }

    // Turns the model to face the move vector at once.
    public class CharacterDirection : MonoBehaviour
    {
        public Vector3 moveVector;
        public Transform targetTransform;
        public Transform overrideAnimatorForwardTransform;
        public Component rootMotionAccumulator;
        public Animator modelAnimator;
        public bool driveFromRootRotation;
        public float turnSpeed = 720f;
        private float yaw;

        // Facing is a yaw about the vertical; a vertical direction leaves it as it is.
        public Vector3 forward
        {
            get { return Quaternion.Euler(0f, yaw, 0f) * Vector3.forward; }
            set
            {
                if (new Vector3(value.x, 0f, value.z).sqrMagnitude > 1e-6f)
                {
                    yaw = Mathf.Atan2(value.x, value.z) * Mathf.Rad2Deg;
                }
                Apply();
            }
        }

        private void FixedUpdate()
        {
            forward = moveVector;
        }

        private void Apply()
        {
            if (targetTransform)
            {
                targetTransform.rotation = Quaternion.Euler(0f, yaw, 0f);
            }
        }
    }

    public class InputBankTest : MonoBehaviour
    {
        public struct ButtonState
        {
            public bool down;
            public bool wasDown;

            public bool justPressed => down && !wasDown;
            public bool justReleased => !down && wasDown;

            public void PushState(bool newState)
            {
                wasDown = down;
                down = newState;
            }
        }

        public Vector3 moveVector;
        public Vector3 aimDirection = Vector3.forward;
        public ButtonState skill1;
        public ButtonState skill2;
        public ButtonState skill3;
        public ButtonState skill4;
        public ButtonState jump;
        public ButtonState sprint;

        public Vector3 aimOrigin
        {
            get
            {
                CharacterBody body = GetComponent<CharacterBody>();
                return body ? body.aimOrigin : transform.position;
            }
        }

        public Ray GetAimRay()
        {
            return new Ray(aimOrigin, aimDirection);
        }
    }

    public class TeamComponent : MonoBehaviour
    {
        public bool hideAllyCardDisplay;
        public TeamIndex teamIndex = TeamIndex.None;
    }

    public class CharacterMaster : MonoBehaviour
    {
        public GameObject bodyPrefab;
        public TeamIndex teamIndex = TeamIndex.Monster;
        internal bool isLocalPlayer;
        private CharacterBody body;

        public Inventory inventory => GetComponent<Inventory>();

        public CharacterBody GetBody()
        {
            return body;
        }

        // The master's body: a copy of its body prefab on the master's team, with its inventory.
        public CharacterBody SpawnBody(Vector3 position, Quaternion rotation, uint skinIndex = 0)
        {
            GameObject bodyObject = UnityEngine.Object.Instantiate(bodyPrefab, position, rotation);
            body = bodyObject.GetComponent<CharacterBody>();
            body.master = this;
            body.inventory = inventory;
            body.skinIndex = skinIndex;
            bodyObject.GetComponent<TeamComponent>().teamIndex = teamIndex;
            if (inventory)
            {
                inventory.onInventoryChanged += body.RecalculateStats;
            }
            body.RecalculateStats();
            body.healthComponent.health = body.maxHealth;
            GameLog.Write("spawned " + GameLog.Name(bodyObject) + " on team " + teamIndex + " at " + position);
            return body;
        }
    }

    public class Inventory : MonoBehaviour
    {
        private readonly Dictionary<ItemIndex, int> items = new Dictionary<ItemIndex, int>();
        public uint infusionBonus;

        public event Action onInventoryChanged;

        public int GetItemCount(ItemDef itemDef)
        {
            return itemDef && items.TryGetValue(itemDef.itemIndex, out int count) ? count : 0;
        }

        public void GiveItem(ItemDef itemDef, int count = 1)
        {
            items[itemDef.itemIndex] = GetItemCount(itemDef) + count;
            onInventoryChanged?.Invoke();
        }

        public void AddInfusionBonus(uint value)
        {
            infusionBonus += value;
            onInventoryChanged?.Invoke();
        }
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
        public Transform modelBaseTransform;
        public bool dontReleaseModelOnDeath;
        public bool autoUpdateModelTransform;
        public bool dontDetatchFromParent;
        public bool noCorpse;
        public bool normalizeToFloor;
        public bool preserveModel;
    }

    // Finds a named object anywhere under the model.
    public class ChildLocator : MonoBehaviour
    {
        public Transform FindChild(string childName)
        {
            return GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == childName);
        }
    }

    public class HurtBox : MonoBehaviour
    {
        public enum DamageModifier
        {
            Normal,
            SniperTarget,
            Weak,
            Barrier
        }

        internal static readonly List<HurtBox> live = new List<HurtBox>();

        public HealthComponent healthComponent;
        public bool isBullseye;
        public DamageModifier damageModifier;
        public HurtBoxGroup hurtBoxGroup;
        public short indexInGroup;

        public TeamIndex teamIndex
        {
            get
            {
                TeamComponent team = healthComponent ? healthComponent.GetComponent<TeamComponent>() : null;
                return team ? team.teamIndex : TeamIndex.None;
            }
        }

        private void OnEnable()
        {
            live.Add(this);
        }

        private void OnDisable()
        {
            live.Remove(this);
        }

        // Living hurtboxes of the scene, except those of the given team's side.
        internal static IEnumerable<HurtBox> Enemies(TeamIndex attackerTeam, GameObject attacker)
        {
            return live.ToList().Where(h => h && h.healthComponent && h.healthComponent.alive && h.teamIndex != attackerTeam && h.healthComponent.gameObject != attacker);
        }
    }

    public class HurtBoxGroup : MonoBehaviour
    {
        public HurtBox[] hurtBoxes;
        public HurtBox mainHurtBox;
        public int bullseyeCount;
    }

    public class HitBox : MonoBehaviour
    {
        // Inside the box: the unit cube of this transform, scaled to the hitbox's size.
        internal bool Contains(Vector3 point)
        {
            Vector3 local = transform.InverseTransformPoint(point);
            return Mathf.Abs(local.x) <= 0.5f && Mathf.Abs(local.y) <= 0.5f && Mathf.Abs(local.z) <= 0.5f;
        }
    }

    public class HitBoxGroup : MonoBehaviour
    {
        public string groupName;
        public HitBox[] hitBoxes = new HitBox[0];
    }

    public class CharacterCameraParams : ScriptableObject
    {
    }

    public class CameraTargetParams : MonoBehaviour
    {
        public enum AimType
        {
            Standard,
            FirstPerson,
            Aura,
            Sprinting,
            OverTheShoulder
        }

        public class AimRequest : IDisposable
        {
            public AimType aimType;

            public void Dispose()
            {
            }
        }

        public CharacterCameraParams cameraParams;
        public Transform cameraPivotTransform;
        public Vector2 recoil;
        public bool dontRaycastToPivot;

        public AimRequest RequestAimType(AimType aimType)
        {
            return new AimRequest { aimType = aimType };
        }
    }

    // No camera in this stand-in: the aim ray is used as it is.
    public static class CameraRigController
    {
        public static Ray ModifyAimRayIfApplicable(Ray originalAimRay, GameObject target, out float extraRaycastDistance)
        {
            extraRaycastDistance = 0f;
            return originalAimRay;
        }
    }

    public class Interactor : MonoBehaviour
    {
        public float maxInteractionDistance;
    }

    public class InteractionDriver : MonoBehaviour
    {
        public bool highlightInteractor;
    }

    public class SfxLocator : MonoBehaviour
    {
        public string deathSound;
        public string barkSound;
        public string openSound;
        public string landingSound;
        public string fallDamageSound;
        public string aliveLoopStart;
        public string aliveLoopStop;
    }

    public class AimAnimator : MonoBehaviour
    {
        public InputBankTest inputBank;
        public CharacterDirection directionComponent;
        public float pitchRangeMax;
        public float pitchRangeMin;
        public float yawRangeMin;
        public float yawRangeMax;
        public float pitchGiveupRange;
        public float yawGiveupRange;
        public float giveupDuration;
    }

    public class FootstepHandler : MonoBehaviour
    {
        public string baseFootstepString;
        public string sprintFootstepOverrideString;
        public bool enableFootstepDust;
        public GameObject footstepDustPrefab;
    }

    public class CharacterDeathBehavior : MonoBehaviour
    {
        public EntityStateMachine deathStateMachine;
        public EntityStates.SerializableEntityStateType deathState;
    }

    public class NetworkStateMachine : MonoBehaviour
    {
        public EntityStateMachine[] stateMachines = new EntityStateMachine[0];
    }

    public class ShakeEmitter : MonoBehaviour
    {
    }

    public class DestroyOnTimer : MonoBehaviour
    {
        public float duration;
        private float age;

        private void FixedUpdate()
        {
            age += Time.fixedDeltaTime;
            if (age >= duration)
            {
                Destroy(gameObject);
            }
        }
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
            public UnityEngine.Rendering.ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
        }

        public CharacterBody body;
        public RendererInfo[] baseRendererInfos = new RendererInfo[0];
        public bool autoPopulateLightInfos;
        public int invisibilityCount;
        public List<TemporaryOverlay> temporaryOverlays = new List<TemporaryOverlay>();
        private SkinnedMeshRenderer mainSkinnedMeshRenderer;
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins = new SkinDef[0];

        private void Start()
        {
            CharacterModel model = GetComponent<CharacterModel>();
            if (model && model.body)
            {
                ApplySkin((int)model.body.skinIndex);
            }
        }

        public void ApplySkin(int skinIndex)
        {
            if (skinIndex < skins.Length)
            {
                skins[skinIndex].Apply(gameObject);
            }
        }
    }

    public class SkinDef : ScriptableObject
    {
        public struct GameObjectActivation
        {
            public GameObject gameObject;
            public bool shouldActivate;
        }

        public struct MeshReplacement
        {
            public Renderer renderer;
            public Mesh mesh;
        }

        public struct ProjectileGhostReplacement
        {
        }

        public struct MinionSkinReplacement
        {
        }

        public SkinDef[] baseSkins;
        public Sprite icon;
        public string nameToken;
        public UnlockableDef unlockableDef;
        public GameObject rootObject;
        public CharacterModel.RendererInfo[] rendererInfos = new CharacterModel.RendererInfo[0];
        public MeshReplacement[] meshReplacements;
        public GameObjectActivation[] gameObjectActivations = new GameObjectActivation[0];
        public ProjectileGhostReplacement[] projectileGhostReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;

        // The activations name objects under rootObject; the same paths are found under the model.
        public void Apply(GameObject modelObject)
        {
            foreach (GameObjectActivation activation in gameObjectActivations)
            {
                Transform target = modelObject.transform.Find(PathFromRoot(activation.gameObject.transform));
                if (target)
                {
                    target.gameObject.SetActive(activation.shouldActivate);
                }
            }
            IEnumerable<string> active = gameObjectActivations.Where(a => a.shouldActivate).Select(a => a.gameObject.name);
            GameLog.Write("skin " + Language.GetString(nameToken) + " applied to " + GameLog.Name(modelObject.transform.root.gameObject) + ": active " + string.Join(", ", active) + ", " + gameObjectActivations.Count(a => !a.shouldActivate) + " hidden");
        }

        private string PathFromRoot(Transform t)
        {
            var names = new List<string>();
            for (; t != null && t.gameObject != rootObject; t = t.parent)
            {
                names.Insert(0, t.name);
            }
            return string.Join("/", names);
        }
    }

    // An overlay material on the character model for a while.
    public class TemporaryOverlay : MonoBehaviour
    {
        public float duration;
        public bool animateShaderAlpha;
        public AnimationCurve alphaCurve;
        public bool destroyComponentOnEnd;
        public Material originalMaterial;
        private CharacterModel model;
        private float stopwatch;

        public void AddToCharacerModel(CharacterModel characterModel)
        {
            model = characterModel;
            if (model)
            {
                model.temporaryOverlays.Add(this);
            }
            GameLog.Write("overlay " + (originalMaterial ? originalMaterial.name : "none") + " on " + GameLog.Name(gameObject) + " for " + GameLog.Num(duration) + " s");
        }

        private void FixedUpdate()
        {
            stopwatch += Time.fixedDeltaTime;
            if (stopwatch >= duration && destroyComponentOnEnd)
            {
                Destroy(this);
            }
        }

        private void OnDestroy()
        {
            if (model)
            {
                model.temporaryOverlays.Remove(this);
            }
            GameLog.Write("overlay " + (originalMaterial ? originalMaterial.name : "none") + " ended on " + GameLog.Name(gameObject));
        }
    }
}
