/*
 * A timed skill state draws a laser line from a separate phantom object (mesh) to the character's
 * pelvis, then fires one hitscan shot back along it when the state ends. OnEnter spawns the line
 * effect and plays a skin-specific sound. Each FixedUpdate moves the line's ends and turns the
 * phantom to face the character. OnExit fires the shot from the phantom toward the character and
 * reports hits through onHit. After that, both the phantom and the line effect are destroyed.
 */
using UnityEngine;
using EntityStates;
using RoR2;
using System;
using HG;
using UnityEngine.Networking;

namespace Pyke
{
    internal partial class UtilityFire : BaseSkillState
    {

        /// <summary>
        /// Fixed-step time since entering. With duration 1 and a 0.02 s step, the authority leaves
        /// after about 50 ticks.
        /// </summary>
        private float stopwatch;
        private Transform parentTransform;
        private Transform laserPoint;
        private LineRenderer laserLineComponent;
        private Vector3 laserDirection;
        private uint ID;
        private GameObject laserEffect;
        private uint cast;
        private ChildLocator childLocator;
        private Transform laserEndPos;
        HitBoxGroup hitBoxGroup;
        /// <summary>
        /// Length of the start-to-pelvis segment, refreshed each tick by UpdatePointer. It becomes
        /// the shot's reach and stays 0 if UpdatePointer always returned early.
        /// </summary>
        float distance;
        Vector3 between;
        Transform startPoint;
        Transform endPoint;
        Vector3 midPoint;
        /// <summary>
        /// Must already be assigned when OnEnter runs; otherwise SpawnEffect creates no line and
        /// OnExit fires no shot.
        /// </summary>
        internal GameObject mesh;
        Ray aimRay;
        /// <summary>
        /// Counts hits on living hurt boxes of other teams during this one shot.
        /// </summary>
        int hitCount;

        public float duration = 1f;

        /// <summary>
        /// Static, so every listener hears hits from every instance, with the instance passed
        /// first.
        /// </summary>
        internal static event Action<UtilityFire, int> onHit;

        public override void OnEnter()
        {
            base.OnEnter();
            // Runs before the child locator lookup, so the line exists before its end anchor is
            // known.
            SpawnEffect();
            aimRay = GetAimRay();

            childLocator = GetModelChildLocator();
            if (childLocator)
            {
                // If no locator or pelvis is found, laserEndPos stays null and UpdatePointer skips
                // every tick.
                laserEndPos = childLocator.FindChild("Pelvis");
            }

            // For any skin index other than 0, 1 or 2, cast keeps its default of 0.
            switch (CharacterMain.skinIndex)
            {
                case 0:
                    cast = Sounds.Play_Pyke_BASE_EMIS;
                    break;
                case 1:
                    cast = Sounds.Play_Pyke_PROJECT_EMIS;
                    break;
                case 2:
                    cast = Sounds.Play_Pyke_ASHEN_EMIS;
                    break;
            }
            AkSoundEngine.PostEvent(cast, base.gameObject);
        }

        private void SpawnEffect()
        {
            Transform modelTransform = GetModelTransform();
            if (modelTransform && mesh)
            {
                laserEffect = UnityEngine.Object.Instantiate(Prefabs.utilLineEffect, mesh.transform.position, UnityEngine.Quaternion.identity);
                if (laserEffect)
                {
                    // The LineRenderer sits on the LaserStart child, which is also the start
                    // anchor found below.
                    laserLineComponent = laserEffect.transform.Find("LaserStart").gameObject.GetComponent<LineRenderer>();

                    if (laserLineComponent)
                    {
                        laserLineComponent.sharedMaterials = Prefabs.ELineRendererMats;
                    }

                    laserPoint = laserEffect.transform.Find("LaserEnd");
                    startPoint = laserEffect.transform.Find("LaserStart");
                    endPoint = laserEffect.transform.Find("LaserEnd");
                }
            }
        }

        /// <summary>
        /// Keeps the laser's start on the phantom and its end on the pelvis, the line between
        /// them, and the reach of the shot fired in OnExit.
        /// </summary>
        private void UpdatePointer()
        {
            if (!mesh || !startPoint || !endPoint || !laserEndPos)
            {
                return;
            }
            startPoint.position = mesh.transform.position;
            endPoint.position = laserEndPos.position;
            if (laserLineComponent)
            {
                laserLineComponent.SetPosition(0, startPoint.position);
                laserLineComponent.SetPosition(1, endPoint.position);
            }
            between = endPoint.position - startPoint.position;
            distance = between.magnitude;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if(characterMotor && characterDirection)
            {
                // Keeps the body turned along the aim ray captured on entry, not the live aim.
                characterDirection.moveVector = aimRay.direction;
            }
            UpdatePointer();

            stopwatch += Time.fixedDeltaTime;

            if (base.isAuthority && stopwatch >= duration)
            {
                // Only the authority ends the state; other clients follow the state change.
                outer.SetNextStateToMain();
            }

            if (mesh)
            {
                // The phantom's forward then points at the character, and OnExit uses that as the
                // shot direction.
                mesh.transform.LookAt(base.transform);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // The shot is fired only by the authority, but the cleanup below runs on every
            // instance.
            if (base.isAuthority)
            {
                if (mesh)
                {
                    new BulletAttack
                    {
                        // One spreadless bullet with a 5 m radius, reaching exactly the last
                        // measured distance. A phantom 12 m from the pelvis gives a 12 m shot,
                        // stopped by world geometry.
                        falloffModel = BulletAttack.FalloffModel.DefaultBullet,
                        stopperMask = LayerIndex.world.mask,
                        owner = base.gameObject,
                        weapon = base.gameObject,
                        maxDistance = distance,
                        origin = mesh.transform.position,
                        aimVector = mesh.transform.forward,
                        minSpread = 0,
                        maxSpread = 0,
                        bulletCount = 1,
                        damage = base.characterBody.damage * 2.5f,
                        force = 300f,
                        tracerEffectPrefab = null,
                        muzzleName = null,
                        hitEffectPrefab = Prefabs.pykeImpactEffectUtil,
                        isCrit = base.RollCrit(),
                        radius = 5f,
                        damageType = DamageType.ClayGoo | DamageType.BonusToLowHealth,
                        smartCollision = true,
                        hitCallback = (BulletAttack bulletAttack, ref BulletAttack.BulletHit info) =>
                        {
                            bool retval = BulletAttack.defaultHitCallback(bulletAttack, ref info);
                            HealthComponent healthComponent = info.hitHurtBox ? info.hitHurtBox.healthComponent : null;
                            // Default handling runs first. Only then is the hit checked: hits on
                            // dead targets, allies or non-hurt-box colliders are not counted.
                            if (healthComponent && healthComponent.alive && info.hitHurtBox.teamIndex != base.teamComponent.teamIndex)
                            {
                                hitCount++;
                            }
                            // Listeners run on every hit, not only counted ones, and get the running
                            // total.
                            onHit?.Invoke(this, hitCount);
                            return retval;
                        }
                    }.Fire();
                }
            }


            // Runs after the shot, because the shot reads mesh's position and facing.
            if (mesh) Destroy(mesh.gameObject);
            if (laserEffect) Destroy(laserEffect.gameObject);
        }
    }
}
