/*
 * Serves as Pyke's main entity state. On entry it attaches an eye trail and records in a static
 * field which of three skins is in use. Every fixed tick it feeds the Cloaked animator flag and,
 * while cloaked, shows a fading overlay and an animation. While the special skill is ready, it
 * searches for enemies within 120 units and attaches an ExecuteIndicatorBehaviour to each one, and
 * that component marks the enemy when it can be executed.
 */
using System.Collections.Generic;
using RoR2;
using EntityStates;
using UnityEngine;
using RoR2.Projectile;
using System.Linq;
using R2API;
using R2API.Networking.Interfaces;
using R2API.Networking;

namespace Pyke
{
    class CharacterMain : GenericCharacterMain
    {
        private Animator animator;
        private Ray aimRay;
        /// <summary>
        /// Static, so it is shared by every instance: 0 for the default skin, 1 for SKIN03, 2 for
        /// SKIN06. Any other skin leaves the previous value.
        /// </summary>
        internal static int skinIndex = 0;

        private GameObject trail;
        private bool gotPassive;
        private float stopwatch;
        private TemporaryOverlay overlay;

        private BullseyeSearch targetFinder = new BullseyeSearch();

        public override void OnEnter()
        {
            base.OnEnter();

            if (!trail)
            {
                // The trail is parented to the model's EyeMuzzle child so it follows the eye.
                trail = GameObject.Instantiate(Prefabs.pykeEyeTrail, base.GetModelChildLocator().FindChild("EyeMuzzle"));
            }

            animator = base.GetModelAnimator();
            // The aim ray is captured once on entry, so the search in FixedUpdate uses the
            // direction from that moment, not the current aim.
            aimRay = base.GetAimRay();

            Transform modelTransform = base.GetModelTransform();
            if (modelTransform)
            {
                CharacterModel characterModel = modelTransform.GetComponent<CharacterModel>();
                if (characterModel)
                {
                    ModelSkinController skinController = characterModel.GetComponent<ModelSkinController>();
                    if (skinController)
                    {
                        // Skins are told apart by their name token, found through the body's skin
                        // index into the controller's skin list.
                        if (skinController.skins[base.characterBody.skinIndex].nameToken == "PYKEBODY_DEFAULT_SKIN_NAME")
                        {
                            skinIndex = 0;
                        }
                        if (skinController.skins[base.characterBody.skinIndex].nameToken == "PYKEBODY_SKIN03_SKIN_NAME")
                        {
                            skinIndex = 1;
                        }
                        if (skinController.skins[base.characterBody.skinIndex].nameToken == "PYKEBODY_SKIN06_SKIN_NAME")
                        {
                            skinIndex = 2;
                        }
                    }
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            
            // A new overlay is made only when none exists; because destroyComponentOnEnd removes
            // it after its 3-second duration, the overlay and Spell2Enter replay every 3 seconds
            // while the cloak buff lasts.
            if (!overlay)
            {
                if (base.characterBody.hasCloakBuff)
                {
                    overlay = this.GetModelTransform().gameObject.AddComponent<TemporaryOverlay>();
                    overlay.duration = 3f;
                    overlay.animateShaderAlpha = true;
                    // Alpha eases from 1 at the start to 0 at the end of the duration.
                    overlay.alphaCurve = AnimationCurve.EaseInOut(0f, 1f, 1f, 0f);
                    overlay.destroyComponentOnEnd = true;

                    overlay.originalMaterial = Assets.MainAssetBundle.LoadAsset<Material>("cloakMat");
                    overlay.AddToCharacerModel(this.GetModelTransform().GetComponent<CharacterModel>());

                    base.PlayAnimation("FullBody, Override", "Spell2Enter");
                }
            }

            animator.SetBool("Cloaked", base.characterBody.hasCloakBuff);
            // The search runs on every tick while the special has a stock ready, and indicators
            // are added only in that state.
            if (base.skillLocator && base.skillLocator.special.IsReady())
            {
                BullseyeSearch search = new BullseyeSearch();
                search.searchOrigin = base.characterBody.corePosition;
                search.searchDirection = aimRay.direction;
                search.maxDistanceFilter = 120f;
                // Unprotected teams relative to Pyke's own team, so allies are left out.
                search.teamMaskFilter = TeamMask.GetUnprotectedTeams(GetTeam());
                search.sortMode = BullseyeSearch.SortMode.Distance;
                search.RefreshCandidates();
                // Pyke's own object is removed from the results.
                search.FilterOutGameObject(gameObject);
                List<HurtBox> list = search.GetResults().ToList<HurtBox>();

                for (int i = 0; i < list.Count; i++)
                {
                    GameObject hurtboxObject = list[i].healthComponent.gameObject;

                    if (hurtboxObject)
                    {
                        ExecuteIndicatorBehaviour execute = hurtboxObject.GetComponent<ExecuteIndicatorBehaviour>();
                        // The check keeps a single indicator component per target; once added, it
                        // stays on the target and keeps updating after the special is used.
                        if (!execute)
                        {
                            ExecuteIndicatorBehaviour component = hurtboxObject.AddComponent<ExecuteIndicatorBehaviour>();
                            component.SetCharacterBody(base.characterBody);
                        }
                    }
                }             
            }
        }
    }
}
