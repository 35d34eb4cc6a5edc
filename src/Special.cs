/*
 * Lets the player aim a ground target for the special before committing. OnEnter requests the Aura
 * camera aim and spawns an indicator scaled to impactRadius. Update re-casts the aim every frame,
 * moves the indicator onto the surface it hits and hides it when nothing is hit. When the special
 * input is released after 0.2 s, the authority either cancels because no indicator is showing or
 * passes the indicator to a new SpecialAim state.
 */
using EntityStates;
using R2API;
using RoR2;
using RoR2.HudOverlay;
using RoR2.UI;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using UnityEngine.ResourceManagement.AsyncOperations;
using static RoR2.CameraTargetParams;

namespace Pyke
{
    internal class Special : BaseSkillState
    {
        /// <summary>
        /// Used as the indicator's uniform scale on all three axes.
        /// </summary>
        public static float impactRadius = 5f;

        public float duration = 1.5f;
        public AimRequest request;
        private float stopwatch;
        /// <summary>
        /// Handed on to SpecialAim, which destroys it after this state ends.
        /// </summary>
        internal GameObject areaIndicatorInstance;
        private Ray aimRay;

        public override void OnEnter()
        {
            base.OnEnter();
            if (base.cameraTargetParams)
            {
                // The request gets disposed on exit.
                request = base.cameraTargetParams.RequestAimType(AimType.Aura);
            }
            this.aimRay = base.GetAimRay();
            areaIndicatorInstance = GameObject.Instantiate(Prefabs.specialIndicator);
            areaIndicatorInstance.transform.localScale = new Vector3(impactRadius, impactRadius, impactRadius);
        }
        private void UpdateAreaIndicator()
        {
            if (areaIndicatorInstance)
            {
                // The camera offset is added so the reach is measured from the character rather
                // than from the camera.
                float maxDistance = 120f;
                float cameraOffset;
                Ray aimRay = CameraRigController.ModifyAimRayIfApplicable(this.aimRay, base.gameObject, out cameraOffset);
                // The ray reaches 120 plus the camera offset and is tested against the bullet
                // collision mask.
                if (Physics.Raycast(aimRay, out RaycastHit raycastHit, maxDistance + cameraOffset, LayerIndex.CommonMasks.bullet))
                {
                    areaIndicatorInstance.transform.position = raycastHit.point;
                    // Aligning up with the surface normal lays the indicator flat on slopes and
                    // walls.
                    areaIndicatorInstance.transform.up = raycastHit.normal;
                    areaIndicatorInstance.SetActive(true);
                }
                else
                {
                    areaIndicatorInstance.SetActive(false);
                }
            }
        }
        public override void Update()
        {
            base.Update();
            // Refreshing the ray each frame lets the indicator follow the view while the button is
            // held.
            this.aimRay = base.GetAimRay();
            this.UpdateAreaIndicator();
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            this.stopwatch += Time.fixedDeltaTime;
            if (base.isAuthority)
            {
                // A release within the first 0.2 s is ignored.
                if (stopwatch >= 0.2f && base.inputBank.skill4.justReleased)
                {
                    // Without a visible indicator there is no target point, so the skill is
                    // cancelled: RunRecharge(10f) is called on the special and the state returns
                    // to main.
                    if (!areaIndicatorInstance || !areaIndicatorInstance.activeSelf)
                    {
                        if (base.skillLocator)
                        {
                            base.skillLocator.special.RunRecharge(10f);
                            outer.SetNextStateToMain();
                            return;
                        }
                    }

                    SpecialAim nextState = new SpecialAim { areaIndicatorInstance = areaIndicatorInstance };
                    // Clearing the reference hands ownership to SpecialAim, so OnExit here doesn't
                    // destroy the indicator.
                    areaIndicatorInstance = null;
                    outer.SetNextState(nextState);
                    return;
                }

                return;
            }
        }
        public override void OnExit()
        {
            base.OnExit();
            request.Dispose();
            // An indicator not handed on to SpecialAim goes with this state.
            if (areaIndicatorInstance) Destroy(areaIndicatorInstance);
        }
        public override EntityStates.InterruptPriority GetMinimumInterruptPriority()
        {
            // Only Stun-level interruptions or higher can end the aiming.
            return EntityStates.InterruptPriority.Stun;
        }
    }
}
