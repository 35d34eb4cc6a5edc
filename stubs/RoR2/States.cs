// Stand-in for the game's entity states and skills (EntityStates, RoR2, RoR2.Skills): state
// machines that run one state at a time, and skills that start a state on their named machine.
// Plain behaviour from the plugin's calls, not the game's code.
using System;
using System.Linq;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace EntityStates
{
    public enum InterruptPriority
    {
        Any,
        Skill,
        PrioritySkill,
        Pain,
        Stun,
        Frozen,
        Vehicle,
        Death
    }

    public struct SerializableEntityStateType
    {
        public Type stateType { get; }

        public SerializableEntityStateType(Type stateType)
        {
            this.stateType = stateType;
        }
    }

    public static class EntityStateCatalog
    {
        public static EntityState Instantiate(SerializableEntityStateType type)
        {
            return (EntityState)Activator.CreateInstance(type.stateType);
        }
    }

    public struct HitStopCachedState
    {
        public Vector3 characterVelocity;
        public string playbackName;
        public float playbackRate;
    }

    public class EntityState
    {
        public EntityStateMachine outer;
        public float fixedAge;
        public float age;

        public GameObject gameObject => outer.gameObject;
        public Transform transform => outer.transform;
        public CharacterBody characterBody => outer.GetComponent<CharacterBody>();
        public CharacterMotor characterMotor => outer.GetComponent<CharacterMotor>();
        public CharacterDirection characterDirection => outer.GetComponent<CharacterDirection>();
        public InputBankTest inputBank => outer.GetComponent<InputBankTest>();
        public SkillLocator skillLocator => outer.GetComponent<SkillLocator>();
        public CameraTargetParams cameraTargetParams => outer.GetComponent<CameraTargetParams>();
        public TeamComponent teamComponent => outer.GetComponent<TeamComponent>();
        public HealthComponent healthComponent => outer.GetComponent<HealthComponent>();
        public ModelLocator modelLocator => outer.GetComponent<ModelLocator>();
        /// <summary>
        /// True whenever a server is active, for every state on every object, unlike the game,
        /// which asks the object's own network identity whether this side has authority over it.
        /// </summary>
        public bool isAuthority => NetworkServer.active;

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void FixedUpdate()
        {
            fixedAge += Time.fixedDeltaTime;
        }

        public virtual void Update()
        {
            age += Time.deltaTime;
        }

        public virtual InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Any;
        }

        public virtual void OnSerialize(NetworkWriter writer)
        {
        }

        public virtual void OnDeserialize(NetworkReader reader)
        {
        }

        protected static void Destroy(UnityEngine.Object obj)
        {
            UnityEngine.Object.Destroy(obj);
        }

        protected Transform GetModelTransform()
        {
            return modelLocator ? modelLocator.modelTransform : null;
        }

        protected Animator GetModelAnimator()
        {
            Transform model = GetModelTransform();
            return model ? model.GetComponent<Animator>() : null;
        }

        protected ChildLocator GetModelChildLocator()
        {
            Transform model = GetModelTransform();
            return model ? model.GetComponent<ChildLocator>() : null;
        }

        protected TeamIndex GetTeam()
        {
            return teamComponent ? teamComponent.teamIndex : TeamIndex.None;
        }

        protected Ray GetAimRay()
        {
            return inputBank ? inputBank.GetAimRay() : new Ray(transform.position, transform.forward);
        }

        // No animation is played in this stand-in.
        protected void PlayAnimation(string layerName, string animationStateName)
        {
        }

        protected void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration)
        {
        }

        // The body turns to the aim for a while.
        protected void StartAimMode(Ray aimRay, float duration = 2f, bool snap = false)
        {
            // The body's forward is set straight to the aim whatever snap says, unlike the game,
            // which only snaps on snap and otherwise turns the body toward the aim over time.
            if (characterDirection)
            {
                characterDirection.forward = aimRay.direction;
            }
            if (characterBody)
            {
                characterBody.SetAimTimer(duration);
            }
        }
    }

    public class BaseState : EntityState
    {
        protected float damageStat;
        protected float attackSpeedStat;
        protected float critStat;
        protected float moveSpeedStat;

        public override void OnEnter()
        {
            base.OnEnter();
            if (characterBody)
            {
                damageStat = characterBody.damage;
                attackSpeedStat = characterBody.attackSpeed;
                critStat = characterBody.crit;
                moveSpeedStat = characterBody.moveSpeed;
            }
        }

        protected bool RollCrit()
        {
            return characterBody && Util.CheckRoll(critStat, characterBody.master);
        }

        // A melee attack on the model's hitbox group of that name.
        protected OverlapAttack InitMeleeOverlap(float damageCoefficient, GameObject hitEffectPrefab, Transform modelTransform, string hitboxGroupName)
        {
            return new OverlapAttack
            {
                attacker = gameObject,
                inflictor = gameObject,
                teamIndex = GetTeam(),
                damage = damageCoefficient * damageStat,
                hitEffectPrefab = hitEffectPrefab,
                isCrit = RollCrit(),
                hitBoxGroup = modelTransform ? Array.Find(modelTransform.GetComponents<HitBoxGroup>(), g => g.groupName == hitboxGroupName) : null
            };
        }

        // Fires while the animator's parameter is above 0.1.
        protected bool FireMeleeOverlap(OverlapAttack attack, Animator animator, string mecanimHitboxActiveParameter, float forceMagnitude, bool calculateForceVector = true)
        {
            if (animator && animator.GetFloat(mecanimHitboxActiveParameter) > 0.1f)
            {
                if (calculateForceVector)
                {
                    attack.forceVector = GetAimRay().direction * forceMagnitude;
                }
                return attack.Fire();
            }
            return false;
        }

        protected void SmallHop(CharacterMotor characterMotor, float smallHopVelocity)
        {
            // The hop only raises the vertical speed. The game's version also forces the motor off
            // the ground first, which this stub does not do.
            if (characterMotor)
            {
                characterMotor.velocity = new Vector3(characterMotor.velocity.x, Mathf.Max(characterMotor.velocity.y, smallHopVelocity), characterMotor.velocity.z);
            }
        }

        protected HitStopCachedState CreateHitStopCachedState(CharacterMotor characterMotor, Animator animator, string playbackRateAnimationParameter)
        {
            var state = new HitStopCachedState
            {
                characterVelocity = characterMotor ? characterMotor.velocity : Vector3.zero,
                playbackName = playbackRateAnimationParameter,
                playbackRate = animator ? animator.GetFloat(playbackRateAnimationParameter) : 1f
            };
            return state;
        }

        protected void ConsumeHitStopCachedState(HitStopCachedState hitStopCachedState, CharacterMotor characterMotor, Animator animator)
        {
            if (characterMotor)
            {
                characterMotor.velocity = hitStopCachedState.characterVelocity;
            }
            if (animator)
            {
                animator.SetFloat(hitStopCachedState.playbackName, hitStopCachedState.playbackRate);
            }
        }
    }

    public class BaseSkillState : BaseState
    {
    }

    public class Idle : EntityState
    {
    }

    public class GenericCharacterDeath : BaseState
    {
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Death;
        }
    }

    // The body's first state: it hands over to the main state at once.
    public class SpawnTeleporterState : BaseState
    {
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            outer.SetNextStateToMain();
        }
    }

    // The body's main state: each skill button activates its skill.
    public class GenericCharacterMain : BaseState
    {
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            PerformInputs();
        }

        private void PerformInputs()
        {
            if (!inputBank || !skillLocator)
            {
                return;
            }
            Handle(skillLocator.primary, inputBank.skill1);
            Handle(skillLocator.secondary, inputBank.skill2);
            Handle(skillLocator.utility, inputBank.skill3);
            Handle(skillLocator.special, inputBank.skill4);
        }

        private static void Handle(GenericSkill skill, InputBankTest.ButtonState button)
        {
            if (skill && skill.skillDef && (skill.skillDef.mustKeyPress ? button.justPressed : button.down))
            {
                skill.ExecuteIfReady();
            }
        }
    }
}

namespace EntityStates.Merc
{
    // Only the durations the plugin reads; the values are this stand-in's own.
    public class GroundLight : BaseSkillState
    {
        public static float baseComboAttackDuration = 0.6f;
        public static float baseFinisherAttackDuration = 1f;
        public static float baseEarlyExitDuration = 0.3f;
    }
}

namespace RoR2
{
    using EntityStates;

    public class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType initialStateType;
        public SerializableEntityStateType mainStateType;
        public EntityState state;
        private EntityState nextState;

        private void Start()
        {
            if (state == null && initialStateType.stateType != null)
            {
                SetState(EntityStateCatalog.Instantiate(initialStateType));
            }
        }

        private void FixedUpdate()
        {
            if (nextState != null)
            {
                SetState(nextState);
            }
            state?.FixedUpdate();
        }

        private void Update()
        {
            state?.Update();
        }

        private void OnDestroy()
        {
            state?.OnExit();
        }

        public void SetNextState(EntityState newNextState)
        {
            nextState = newNextState;
        }

        public void SetNextStateToMain()
        {
            SetNextState(EntityStateCatalog.Instantiate(mainStateType));
        }

        public bool CanInterruptState(InterruptPriority interruptPriority)
        {
            EntityState current = nextState ?? state;
            return current == null || current.GetMinimumInterruptPriority() <= interruptPriority;
        }

        public bool SetInterruptState(EntityState newNextState, InterruptPriority interruptPriority)
        {
            if (!CanInterruptState(interruptPriority))
            {
                return false;
            }
            SetNextState(newNextState);
            return true;
        }

        public void SetState(EntityState newState)
        {
            nextState = null;
            newState.outer = this;
            state?.OnExit();
            state = newState;
            GameLog.Write("state " + GameLog.Name(gameObject) + " " + customName + ": " + newState.GetType().FullName);
            state.OnEnter();
        }

        public static EntityStateMachine FindByCustomName(GameObject gameObject, string customName)
        {
            return gameObject.GetComponents<EntityStateMachine>().FirstOrDefault(m => m.customName == customName);
        }
    }

    public class SkillLocator : MonoBehaviour
    {
        public struct PassiveSkill
        {
            public bool enabled;
            public string skillNameToken;
            public string skillDescriptionToken;
            public string keywordToken;
            public Sprite icon;
        }

        public GenericSkill primary;
        public GenericSkill secondary;
        public GenericSkill utility;
        public GenericSkill special;
        public PassiveSkill passiveSkill;
    }

    // A skill slot: its stock, recharge, and activation of the skill def's state on its machine.
    public class GenericSkill : MonoBehaviour
    {
        private SkillFamily _skillFamily;
        public int stock;
        public float rechargeStopwatch;

        public SkillFamily skillFamily => _skillFamily;
        /// <summary>
        /// Always the family's first variant, unlike the game, which takes the variant chosen in
        /// the player's loadout.
        /// </summary>
        public SkillDef skillDef => _skillFamily && _skillFamily.variants.Length > 0 ? _skillFamily.variants[0].skillDef : null;
        public int maxStock => skillDef ? skillDef.baseMaxStock : 0;
        public EntityStateMachine stateMachine => skillDef ? EntityStateMachine.FindByCustomName(gameObject, skillDef.activationStateMachineName) : null;

        private void Awake()
        {
            stock = maxStock;
        }

        // The recharge waits while the skill's own state runs when it begins on the skill's end.
        private void FixedUpdate()
        {
            SkillDef def = skillDef;
            if (!def)
            {
                return;
            }
            EntityStateMachine machine = stateMachine;
            bool running = machine && machine.state != null && machine.state.GetType() == def.activationState.stateType;
            if (!(def.beginSkillCooldownOnSkillEnd && running))
            {
                RunRecharge(Time.fixedDeltaTime);
            }
        }

        public bool IsReady()
        {
            return skillDef && stock >= skillDef.requiredStock;
        }

        public void Reset()
        {
            stock = maxStock;
            rechargeStopwatch = 0f;
        }

        public void RunRecharge(float dt)
        {
            SkillDef def = skillDef;
            if (!def || stock >= maxStock)
            {
                rechargeStopwatch = 0f;
                return;
            }
            rechargeStopwatch += dt;
            // Each stock waits the def's base interval unchanged, unlike the game, where the
            // body's cooldown scale and flat reduction shorten it.
            while (rechargeStopwatch >= def.baseRechargeInterval && stock < maxStock)
            {
                rechargeStopwatch -= def.baseRechargeInterval;
                stock = Mathf.Min(maxStock, stock + Mathf.Max(1, def.rechargeStock));
            }
            if (stock >= maxStock)
            {
                rechargeStopwatch = 0f;
            }
        }

        public void DeductStock(int count)
        {
            stock = Mathf.Max(0, stock - count);
        }

        public bool ExecuteIfReady()
        {
            SkillDef def = skillDef;
            EntityStateMachine machine = stateMachine;
            if (!IsReady() || !machine || !machine.CanInterruptState(def.interruptPriority))
            {
                return false;
            }
            // Activation goes straight to the named machine. Unlike the game, the def's sprint
            // settings are not applied, and the body is not told a skill was activated; the game's
            // skill def does both when it executes.
            machine.SetInterruptState(EntityStateCatalog.Instantiate(def.activationState), def.interruptPriority);
            stock -= def.stockToConsume;
            return true;
        }
    }

    public class ViewablesCatalog
    {
        public class Node
        {
            public string name;
            public bool isFolder;
            public Node parent;

            public Node(string name, bool isFolder, Node parent = null)
            {
                this.name = name;
                this.isFolder = isFolder;
                this.parent = parent;
            }
        }
    }
}

namespace RoR2.Skills
{
    using EntityStates;

    public class SkillDef : ScriptableObject
    {
        public SerializableEntityStateType activationState;
        public string activationStateMachineName;
        public int baseMaxStock = 1;
        public float baseRechargeInterval = 1f;
        public bool beginSkillCooldownOnSkillEnd;
        public bool canceledFromSprinting;
        public bool fullRestockOnAssign = true;
        public InterruptPriority interruptPriority;
        public bool isCombatSkill;
        public bool mustKeyPress;
        public bool cancelSprintingOnActivation;
        public int rechargeStock = 1;
        public int requiredStock = 1;
        public int stockToConsume = 1;
        public Sprite icon;
        public string skillDescriptionToken;
        public string skillName;
        public string skillNameToken;
    }

    public class SkillFamily : ScriptableObject
    {
        public struct Variant
        {
            public SkillDef skillDef;
            public ViewablesCatalog.Node viewableNode;
        }

        public Variant[] variants = new Variant[0];
    }
}
