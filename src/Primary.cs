/*
 * Runs one step of a three-hit melee combo, and each step is a fresh instance of this state.
 * OnEnter uses comboState to pick the step's timing, damage coefficient, animation layer,
 * swing-effect mirroring, muzzle child and damage type. FixedUpdate fires the overlap on the
 * authority every tick, freezes in hit pause on a new hit, plays the swing sound and effect once,
 * and decides when to leave. Holding the primary input once the early-exit window opens starts a
 * new Primary with the next comboState, so Attack1 leads to Attack2 and then Attack3, and Attack3
 * always ends the chain. comboState is sent over the network as one byte so other copies play the
 * same step.
 */
using R2API;
using RoR2;
using EntityStates;
using EntityStates.Merc;
using UnityEngine;
using UnityEngine.Networking;

namespace Pyke
{
    internal class Primary : BaseSkillState
    {
        /// <summary>
        /// The values are cast to and from a byte in OnSerialize and OnDeserialize and stepped with
        /// + 1 when chaining, so their order is the combo order.
        /// </summary>
        public enum ComboState { Attack1, Attack2, Attack3 }

        internal static float baseComboAttackDuration;
        internal static float baseFinisherAttackDuration;
        internal static float baseEarlyExitDuration;
        /// <summary>
        /// Attack1 and Attack2 read this value.
        /// </summary>
        internal static float comboDamageCoefficient = 1.7f;
        internal static float finisherDamageCoefficient = 2.5f;
        internal static string comboAttackSoundString;
        internal static string finisherAttackSoundString;
        internal static float forceMagnitude;
        internal static float hitPauseDuration;
        internal static float selfForceMagnitude;
        internal static float slashPitch;

        private float stopwatch;
        private float attackDuration;
        private float earlyExitDuration;
        private Animator animator;
        private OverlapAttack overlapAttack;
        private float hitPauseTimer;
        private bool isInHitPause;
        private bool hasSwung;
        private bool hasHit;
        internal ComboState comboState;
        private Vector3 characterForward;
        private string slashChildName;
        private HitStopCachedState hitStopCachedState;
        /// <summary>
        /// Points at the shared Prefabs.M1SwingEffect object, so the scale each step writes to its
        /// transform stays on it for later swings.
        /// </summary>
        public GameObject swingEffectPrefab = Prefabs.M1SwingEffect;
        public GameObject hitEffectPrefab;
        private string attackSoundString;

        public override void OnEnter()
        {
            base.OnEnter();
            // Allows at most one small hop per step, spent in FixedUpdate.
            hop = true;
            base.StartAimMode(base.GetAimRay(), 3f, false);
            this.stopwatch = 0f;
            // Timing comes from GroundLight's static values, not this class's own fields, divided
            // by attack speed: at attack speed 2 every window is half as long.
            this.earlyExitDuration = GroundLight.baseEarlyExitDuration / this.attackSpeedStat;
            this.animator = base.GetModelAnimator();
            // Moving or airborne picks the Gesture layer so the legs keep their own animation;
            // standing on the ground plays the full-body version.
            bool isMoving = this.animator.GetBool("isMoving");
            bool isGrounded = this.animator.GetBool("isGrounded");

            // Resetting the Swing float lets FixedUpdate count from zero for this step.
            swingtimer = 0;
            this.animator.SetFloat("Swing", 0f);

            // Only skin indices 0, 1 and 2 assign a sound name; another index leaves it at its
            // default.
            switch (CharacterMain.skinIndex)
            {
                case 0:
                    attackSoundString = "Play_Pyke_BASE_M1SWING";
                    break;
                case 1:
                    attackSoundString = "Play_Pyke_PROJECT_M1SWING";
                    break;
                case 2:
                    attackSoundString = "Play_Pyke_ASHEN_M1SWING";
                    break;
            }
            switch (this.comboState)
            {
                case ComboState.Attack1:
                    this.attackDuration = GroundLight.baseComboAttackDuration / this.attackSpeedStat;
                    // The overlap is built from hitEffectPrefab before this step assigns that
                    // field; the chosen effect is copied onto the attack after the switch.
                    this.overlapAttack = base.InitMeleeOverlap(comboDamageCoefficient, this.hitEffectPrefab, base.GetModelTransform(), "Swing");
                    if (isMoving || !isGrounded)
                    {
                        base.PlayAnimation("Gesture, Override", "Attack1", "M1", this.attackDuration);
                    }
                    else
                    {
                        base.PlayAnimation("FullBody, Override", "Attack1", "M1", this.attackDuration);
                    }

                    hitEffectPrefab = Prefabs.pykeImpactEffectM1;
                    // Attack2 mirrors the shared swing effect, so Attack1 and Attack3 set it back
                    // to unit scale.
                    this.swingEffectPrefab.transform.localScale = Vector3.one;
                    this.slashChildName = "SwingMuzzle";
                    this.overlapAttack.damageType = DamageType.Generic;
                    break;

                case ComboState.Attack2:
                    this.attackDuration = GroundLight.baseComboAttackDuration / this.attackSpeedStat;
                    this.overlapAttack = base.InitMeleeOverlap(comboDamageCoefficient, this.hitEffectPrefab, base.GetModelTransform(), "Swing");
                    if (isMoving || !isGrounded)
                    {
                        base.PlayAnimation("Gesture, Override", "Attack2", "M1", this.attackDuration);
                    }
                    else
                    {
                        base.PlayAnimation("FullBody, Override", "Attack2", "M1", this.attackDuration);
                    }

                    hitEffectPrefab = Prefabs.pykeImpactEffectM1;
                    // A negative x scale mirrors the slash for the second hit.
                    this.swingEffectPrefab.transform.localScale = new Vector3(-1, 1, 1);
                    this.slashChildName = "SwingMuzzle";
                    this.overlapAttack.damageType = DamageType.Generic;

                    break;

                case ComboState.Attack3:
                    this.attackDuration = GroundLight.baseFinisherAttackDuration / this.attackSpeedStat;
                    this.overlapAttack = base.InitMeleeOverlap(finisherDamageCoefficient, this.hitEffectPrefab, base.GetModelTransform(), "Swing");
                    if (isMoving || !isGrounded)
                    {
                        base.PlayAnimation("Gesture, Override", "Attack3", "M1", this.attackDuration);
                    }
                    else
                    {
                        base.PlayAnimation("FullBody, Override", "Attack3", "M1", this.attackDuration);
                    }

                    hitEffectPrefab = Prefabs.pykeImpactEffectM1;
                    this.swingEffectPrefab.transform.localScale = Vector3.one;
                    // The finisher uses its own muzzle child and finisherDamageCoefficient, and
                    // adds bleed on hit.
                    this.slashChildName = "SwingMuzzle2";
                    this.overlapAttack.damageType = DamageType.BleedOnHit;

                    break;
            }

            // Keeps the character in aim mode one second past the end of the attack.
            base.characterBody.SetAimTimer(this.attackDuration + 1f);
            // Copies the impact effect chosen above onto the overlap, which was created before the
            // field was set.
            overlapAttack.hitEffectPrefab = hitEffectPrefab;
        }
        float swingtimer = 0;
        public override void OnExit()
        {
            base.OnExit();
        }
        bool hop = false;
        public override void FixedUpdate()
        {
            base.FixedUpdate();

            base.characterBody.isSprinting = false;
            // Counts down every tick, but it only matters while isInHitPause is true; a new pause
            // resets it to hitPauseDuration divided by attack speed.
            this.hitPauseTimer -= Time.fixedDeltaTime;
            swingtimer += Time.fixedDeltaTime;

            // Feeds the elapsed time to the animator's Swing parameter, which the swing check
            // further down reads back.
            animator.SetFloat("Swing", swingtimer);

            if (base.isAuthority)
            {
                // FireMeleeOverlap returns true only when this tick hits a target this overlap has
                // not hit before.
                bool hitNew = base.FireMeleeOverlap(this.overlapAttack, this.animator, "Swing", forceMagnitude);
                this.hasHit = (this.hasHit || hitNew);
                if (hitNew)
                {
                    // The hop happens on the first new hit while airborne; a hit on the ground
                    // leaves hop set, so a later airborne hit in the same step can still use it.
                    if (hop)
                    {
                        if (!base.characterMotor.isGrounded)
                        {
                            SmallHop(base.characterMotor, 5);
                            hop = false;
                        }
                    }
                    // Starts hit pause once per pause; further hits during it don't extend the
                    // timer.
                    if (!this.isInHitPause)
                    {
                        this.hitStopCachedState = base.CreateHitStopCachedState(base.characterMotor, this.animator, "M1");
                        this.hitPauseTimer = hitPauseDuration / this.attackSpeedStat;
                        this.isInHitPause = true;
                    }
                }
                // When the timer runs out, the cached motor and animator state is restored and the
                // step resumes.
                if (this.hitPauseTimer <= 0f && this.isInHitPause)
                {
                    base.ConsumeHitStopCachedState(this.hitStopCachedState, base.characterMotor, this.animator);
                    this.isInHitPause = false;
                }
            }
            // Swing was just set to the accumulated swingtimer, so this is true from the first
            // tick with a positive delta; hasSwung limits the sound, self push and muzzle flash to
            // once per step.
            if (this.animator.GetFloat("Swing") > 0f && !this.hasSwung)
            {
                Util.PlayAttackSpeedSound(attackSoundString, base.gameObject, this.attackSpeedStat);

                HealthComponent healthComponent = base.characterBody.healthComponent;
                CharacterDirection component = characterBody.GetComponent<CharacterDirection>();
                // The push along the facing direction is applied only where the server is active.
                if (healthComponent && NetworkServer.active)
                {
                    healthComponent.TakeDamageForce(selfForceMagnitude * component.forward, alwaysApply: true, disableAirControlUntilCollision: false);
                }
                this.hasSwung = true;
                EffectManager.SimpleMuzzleFlash(this.swingEffectPrefab, base.gameObject, this.slashChildName, false);
            }
            // The stopwatch stands still during hit pause, so a pause lengthens the step instead
            // of shortening it; velocity and the M1 animator value are held at zero meanwhile.
            if (!this.isInHitPause)
            {
                this.stopwatch += Time.fixedDeltaTime;
            }
            else
            {
                base.characterMotor.velocity = Vector3.zero;
                this.animator.SetFloat("M1", 0);
            }
            // The window opens at attackDuration minus earlyExitDuration: if these came out as 0.5
            // s and 0.1 s, chaining is possible from 0.4 s and the step ends on its own at 0.5 s.
            if (base.isAuthority && this.stopwatch >= this.attackDuration - this.earlyExitDuration)
            {
                // If the swing block has not yet run, the overlap is fired once more here.
                if (!hasSwung)
                {
                    overlapAttack.Fire(null);
                }
                // Only Attack1 and Attack2 can chain, and only while the primary input is held;
                // the return stops further work on this instance.
                if (base.inputBank.skill1.down && this.comboState != ComboState.Attack3)
                {
                    Primary nextState = new Primary();
                    nextState.comboState = this.comboState + 1;
                    this.outer.SetNextState(nextState);
                    return;
                }
                // Without a chain, the state waits for the full duration and then returns to the
                // main state.
                if (this.stopwatch >= this.attackDuration)
                {
                    this.outer.SetNextStateToMain();
                    return;
                }
            }
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Only interruptions of Skill priority or higher can end this state.
            return InterruptPriority.Skill;
        }
        public override void OnSerialize(NetworkWriter writer)
        {
            base.OnSerialize(writer);
            // The byte written here and the byte read in OnDeserialize must stay in the same order
            // and type.
            writer.Write((byte)this.comboState);
        }
        public override void OnDeserialize(NetworkReader reader)
        {
            base.OnDeserialize(reader);
            this.comboState = (ComboState)reader.ReadByte();
        }
    }
}
