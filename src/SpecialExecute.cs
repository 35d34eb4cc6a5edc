/*
 * Finishes the special by moving the character to the chosen point and striking there. OnEnter
 * clears the executeCD buff on the server, finds the Execute hit box group and picks a dive
 * direction. FixedUpdate teleports the body to the stored position on the authority and returns to
 * main at once. OnExit runs Attack, which fires the overlap and kills each hit target whose health
 * is at or below a threshold. Each such kill resets the special and grants cloak on the authority
 * and raises onExecute.
 */
using EntityStates;
using R2API;
using RoR2;
using RoR2.HudOverlay;
using RoR2.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using UnityEngine.ResourceManagement.AsyncOperations;
using static RoR2.CameraTargetParams;

namespace Pyke
{
    internal class SpecialExecute : BaseSkillState
    {
        private float impactDamageCoefficient = 4f;
        private float knockupForce = 800;
        private Vector3 diveVector;
        private Animator animator;
        private HitBoxGroup hitBoxGroup;

        uint cast;
        uint hit;
        uint reset;
        /// <summary>
        /// Raised once for each executed target, with this state as the argument.
        /// </summary>
        internal static event Action<SpecialExecute> onExecute;
        int stockCount;
        /// <summary>
        /// Base fraction of full health at or below which a hit target is executed; the attacker's
        /// crit chance is added to it.
        /// </summary>
        public static float executeThreshold = 0.1f;
        internal static float goldCoefficient = 0.5f;

        private Vector3 indicatorPosition;
        private List<HurtBox> hurtBoxList = new List<HurtBox>();

        /// <summary>
        /// Must be called before the state is entered; a position left at Vector3.zero makes
        /// FixedUpdate return to main without a teleport.
        /// </summary>
        public void SetPosition(Vector3 pos)
        {
            this.indicatorPosition = pos;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            if (NetworkServer.active)
            {
                base.characterBody.ClearTimedBuffs(Prefabs.executeCD);
            }
            this.animator = base.GetModelAnimator();
            if (base.GetModelTransform())
            {
                this.hitBoxGroup = Array.Find(base.GetModelTransform().GetComponents<HitBoxGroup>(), (HitBoxGroup element) => element.groupName == "Execute");
            }
            if (base.inputBank) diveVector = base.inputBank.aimDirection;
            // A level or upward aim becomes straight down, so the dive never points upward.
            if (diveVector.y >= 0f) diveVector = Vector3.down;

            if (base.characterMotor)
            {
                // Air control stays off until the body next collides.
                base.characterMotor.disableAirControlUntilCollision = true;
            }

            switch (CharacterMain.skinIndex)
            {
                case 0:
                    cast = Sounds.Play_Pyke_BASE_RCAST;
                    hit = Sounds.Play_Pyke_BASE_RHIT;
                    reset = Sounds.Play_Pyke_BASE_RESET;
                    break;
                case 1:
                    cast = Sounds.Play_Pyke_PROJECT_RCAST;
                    hit = Sounds.Play_Pyke_PROJECT_RHIT;
                    reset = Sounds.Play_Pyke_PROJECT_RESET;
                    break;
                case 2:
                    cast = Sounds.Play_Pyke_ASHEN_RCAST;
                    hit = Sounds.Play_Pyke_ASHEN_RHIT;
                    reset = Sounds.Play_Pyke_ASHEN_RESET;
                    break;
            }
        }

        private void Attack()
        {
            EffectManager.SimpleEffect(Prefabs.pykeSpecialIndicatorEffect, this.indicatorPosition, Quaternion.identity, false);
            if (base.isAuthority)
            {
                AkSoundEngine.PostEvent(hit, base.gameObject);

                OverlapAttack overlapAttack = new OverlapAttack();
                overlapAttack.procChainMask = default(ProcChainMask);
                overlapAttack.procCoefficient = 1;
                overlapAttack.attacker = base.gameObject;
                overlapAttack.inflictor = base.gameObject;
                overlapAttack.teamIndex = base.characterBody.teamComponent.teamIndex;
                overlapAttack.damage = this.damageStat * this.impactDamageCoefficient;
                overlapAttack.forceVector = Vector3.up * knockupForce;
                overlapAttack.hitEffectPrefab = Prefabs.pykeSpecialImpactEffect;
                overlapAttack.isCrit = this.RollCrit();
                overlapAttack.damageColorIndex = DamageColorIndex.Default;
                overlapAttack.damageType = (DamageType.Stun1s | DamageType.BypassBlock);
                overlapAttack.maximumOverlapTargets = 9999999;
                overlapAttack.hitBoxGroup = this.hitBoxGroup;
                // Fire adds the hurt boxes it hits to hurtBoxList; only the authority calls it, so
                // on other copies the list stays empty and the loop below does nothing.
                overlapAttack.Fire(this.hurtBoxList);
            }
            for (int i = 0; i < this.hurtBoxList.Count; i++)
            {
                if (this.hurtBoxList[i] != null && this.hurtBoxList[i].healthComponent && this.hurtBoxList[i].healthComponent.body)
                {
                    // With executeThreshold 0.1 and 15 crit chance the threshold is 0.1 + 15 / 100
                    // = 0.25, so a target with 1000 full health is executed at 250 health or less.
                    if (hurtBoxList[i].healthComponent.health <= (hurtBoxList[i].healthComponent.fullHealth * (executeThreshold + base.characterBody.crit / 100)))
                    {
                        if (base.isAuthority && base.skillLocator)
                        {
                            // Resets the special's cooldown and adds 3 s of cloak and 5 s of
                            // executeCD; OnEnter clears executeCD when the next special lands.
                            base.skillLocator.special.Reset();
                            base.characterBody.AddTimedBuffAuthority(RoR2.RoR2Content.Buffs.Cloak.buffIndex, 3f);
                            base.characterBody.AddTimedBuffAuthority(Prefabs.executeCD.buffIndex, 5f);

                        }
                        if (NetworkServer.active)
                        {
                            // Only the server kills the target, with this body as attacker and
                            // inflictor.
                            this.hurtBoxList[i].healthComponent.Suicide(base.gameObject, base.gameObject, DamageType.BypassBlock);
                        }
                        // The reset sound plays only for boss, elite or player-controlled targets.
                        if (hurtBoxList[i].healthComponent.body.isBoss || hurtBoxList[i].healthComponent.body.isElite || hurtBoxList[i].healthComponent.body.isPlayerControlled)
                        {
                            AkSoundEngine.PostEvent(reset, base.gameObject);
                        }
                        
                        onExecute?.Invoke(this);
                    }
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            base.characterDirection.forward = diveVector;
            base.characterBody.isSprinting = true;
            if (base.characterMotor)
            {
                base.characterMotor.velocity = Vector3.zero;
                base.characterDirection.forward = diveVector;
                // A stored position exactly at the world origin counts as unset.
                if (indicatorPosition != Vector3.zero)
                {
                    if (base.isAuthority && base.skillLocator)
                    {
                        TeleportHelper.TeleportBody(base.characterBody, this.indicatorPosition);
                        outer.SetNextStateToMain();
                    }
                }
                else
                {
                    outer.SetNextStateToMain();
                }
            }
        }

        public override void OnExit()
        {
            if (base.characterMotor)
            {
                base.characterMotor.velocity = Vector3.zero;
            }
            // Attack runs on every exit, including the early return when no position was stored.
            Attack();
            base.OnExit();
        }
    }
}
