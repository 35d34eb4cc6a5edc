/*
 * Charges a hook ability while the secondary input is held and resolves it on release. A release
 * within 0.3 s strikes the ShortHook hit box group at once with slow on hit; a later release, or 2
 * s of holding, fires a hook projectile whose speed, damage and force grow with the hold time. The
 * charge sound's playing ID is kept from OnEnter so each outcome, and OnExit, can stop it.
 */
using EntityStates;
using R2API;
using RoR2;
using RoR2.Projectile;
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using static RoR2.CameraTargetParams;

namespace Pyke
{
    internal class Secondary : BaseSkillState
    {
        private float baseDuration = 0.35f;
        private float duration;
        private float holdTime;
        private float damageCoefficient = 2f;
        private float hookDamageCoefficient = 1f;
        private Animator animator;
        private Ray aimRay;
        private HitBoxGroup hitBoxGroup;

        uint shortCast;
        uint throwCast;
        uint charge;
        private ChildLocator childLocator;
        private uint ID;

        public override void OnEnter()
        {
            base.OnEnter();
            childLocator = GetModelChildLocator();
            duration = baseDuration / base.attackSpeedStat;
            if (base.GetModelTransform())
            {
                // Picks the HitBoxGroup named ShortHook from the model; if none matches,
                // Array.Find gives null.
                this.hitBoxGroup = Array.Find(base.GetModelTransform().GetComponents<HitBoxGroup>(), (HitBoxGroup element) => element.groupName == "ShortHook");
            }
            // Captured once, so facing and the short hook's force use the aim from the moment the
            // skill began.
            aimRay = base.GetAimRay();
            animator = base.GetModelAnimator();
            PlayAnimation("Gesture, Override", "Spell1Charge");
            // Both branch flags start false; the release branch that runs sets one of them for the
            // animator.
            animator.SetBool("Spell1Short", false);
            animator.SetBool("Spell1Throw", false);

            switch (CharacterMain.skinIndex)
            {
                case 0:
                    shortCast = Sounds.Play_Pyke_BASE_QSHORT;
                    charge = Sounds.Play_Pyke_BASE_QCAS;
                    throwCast = Sounds.Play_Pyke_BASE_QTHROW;
                    break;
                case 1:
                    shortCast = Sounds.Play_Pyke_PROJECT_QSHORT;
                    charge = Sounds.Play_Pyke_PROJECT_QCAS;
                    throwCast = Sounds.Play_Pyke_PROJECT_QTHROW;
                    break;
                case 2:
                    shortCast = Sounds.Play_Pyke_ASHEN_QSHORT;
                    charge = Sounds.Play_Pyke_ASHEN_QCAS;
                    throwCast = Sounds.Play_Pyke_ASHEN_QTHROW;
                    break;
            }
            // PostEvent returns a playing ID, kept so StopPlayingID can end just this charge
            // sound.
            ID = AkSoundEngine.PostEvent(charge, gameObject);
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            base.characterBody.isSprinting = false;
            if (base.characterMotor && base.characterDirection)
            {
                base.characterDirection.moveVector = this.aimRay.direction;
            }
            // holdTime grows by one fixed step per tick held; the release branches below act only
            // on the authority.
            if (base.inputBank.skill2.down)
            {
                this.holdTime += Time.fixedDeltaTime;
            }
            else
            {
                // A release at or below 0.3 s of hold, including one on the very first tick,
                // counts as a short cast.
                if (holdTime <= 0.3f)
                {
                    if (base.isAuthority)
                    {
                        // The effect is parented to the HandR child so it follows the hand.
                        GameObject.Instantiate(Prefabs.pykeShortHookEffect, this.childLocator.FindChild("HandR"));
                        AkSoundEngine.StopPlayingID(ID);
                        AkSoundEngine.PostEvent(shortCast, base.gameObject);
                        animator.SetBool("Spell1Short", true);

                        OverlapAttack overlapAttack = new OverlapAttack();
                        overlapAttack.procChainMask = default(ProcChainMask);
                        overlapAttack.procCoefficient = 1;
                        overlapAttack.attacker = base.gameObject;
                        overlapAttack.inflictor = base.gameObject;
                        overlapAttack.teamIndex = base.characterBody.teamComponent.teamIndex;
                        overlapAttack.damage = this.damageStat * damageCoefficient;
                        // A backward force relative to the aim the character faces.
                        overlapAttack.forceVector = -this.aimRay.direction * 120;
                        // WaitForCompletion blocks until the addressable asset is loaded.
                        overlapAttack.hitEffectPrefab = Addressables.LoadAssetAsync<GameObject>("RoR2/Base/ExecuteLowHealthElite/OmniImpactExecute.prefab").WaitForCompletion();
                        overlapAttack.isCrit = this.RollCrit();
                        overlapAttack.damageColorIndex = DamageColorIndex.Default;
                        overlapAttack.damageType = (DamageType.SlowOnHit | DamageType.SuperBleedOnCrit);
                        // A cap this large lets the attack hit every target inside the hit boxes.
                        overlapAttack.maximumOverlapTargets = 9999999;
                        overlapAttack.hitBoxGroup = this.hitBoxGroup;
                        overlapAttack.Fire();

                        outer.SetNextStateToMain();
                        return;
                    }
                }
                else
                {
                    if (base.isAuthority)
                    {
                        AkSoundEngine.StopPlayingID(ID);
                        AkSoundEngine.PostEvent(throwCast, base.gameObject);
                        FireHook();

                        animator.SetBool("Spell1Throw", true);

                        outer.SetNextStateToMain();
                        return;
                    }
                }
            }
            // Holding for 2 s throws the hook without a release, at the longest hold time.
            if (holdTime >= 2)
            {
                AkSoundEngine.StopPlayingID(ID);
                AkSoundEngine.PostEvent(throwCast, base.gameObject);
                FireHook();

                animator.SetBool("Spell1Throw", true);

                outer.SetNextStateToMain();
            }
        }
        private void FireHook()
        {
            if (base.isAuthority)
            {
                ProjectileSimple projectilePrefab = Prefabs.pykeHookProjectile.GetComponent<ProjectileSimple>();
                if (projectilePrefab)
                {
                    // Writes the speed onto the ProjectileSimple of the shared prefab;
                    // speedOverride below carries the same value for this shot.
                    projectilePrefab.desiredForwardSpeed = 32 * (1 + holdTime);
                }

                // Values scale with holdTime: at 1 s the hook flies at 32 × 2 = 64, deals the
                // body's damage × 3 and has force −8000; at 2 s these become 96, × 4 and −12000.
                FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                {
                    crit = base.RollCrit(),
                    damage = base.characterBody.damage * hookDamageCoefficient * (2 + holdTime),
                    damageColorIndex = DamageColorIndex.Default,
                    damageTypeOverride = DamageType.NonLethal,
                    force = -4000 * (1 + holdTime),
                    owner = base.gameObject,
                    position = base.GetAimRay().origin,
                    procChainMask = default(ProcChainMask),
                    projectilePrefab = Prefabs.pykeHookProjectile,
                    rotation = Util.QuaternionSafeLookRotation(base.GetAimRay().direction),
                    useFuseOverride = false,
                    useSpeedOverride = true,
                    speedOverride = 32 * (1 + holdTime),
                    target = null
                };
                // Position and rotation come from the aim ray read at release, not the ray stored
                // in OnEnter.
                ProjectileManager.instance.FireProjectile(fireProjectileInfo);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // Stops the charge sound however the state ends.
            AkSoundEngine.StopPlayingID(ID);
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Only interruptions of PrioritySkill or higher end the charge early.
            return InterruptPriority.PrioritySkill;
        }
    }
}
