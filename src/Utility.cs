/*
 * Dashes the character along the aim direction for a fixed time, then hands off to UtilityFire.
 * OnEnter spawns a dash mesh at the starting position, plays Spell3 over duration, reads the blink
 * vector and posts the skin's sound. Each fixed tick zeroes velocity and adds root motion along
 * that vector. After duration the authority passes the mesh to UtilityFire, and OnExit destroys
 * the mesh if it was not passed on.
 */
using EntityStates;
using RoR2;
using UnityEngine;

namespace Pyke
{
    internal class Utility : BaseSkillState
    {
        [SerializeField]
        public float duration = 0.35f;

        [SerializeField]
        public float speedCoefficient = 5;
        private Vector3 direction;
        private Transform modelTransform;
        private float stopwatch;
        private Vector3 blinkVector = Vector3.zero;
        private CharacterModel characterModel;
        private HurtBoxGroup hurtboxGroup;
        internal GameObject mesh;
        uint cast;
        private Ray aimRay;

        public override void OnEnter()
        {
            base.OnEnter();
            this.aimRay = base.GetAimRay();
            // The dash only hands off to UtilityFire while this spawned object still exists.
            mesh = GameObject.Instantiate(Prefabs.dashMesh, base.transform.position, Quaternion.identity);
            base.PlayAnimation("FullBody, Override", "Spell3", "Spell3", duration);
            this.direction = base.GetAimRay().direction;

            this.modelTransform = base.GetModelTransform();
            if (this.modelTransform)
            {
                this.characterModel = this.modelTransform.GetComponent<CharacterModel>();
                this.hurtboxGroup = this.modelTransform.GetComponent<HurtBoxGroup>();


            }
            this.blinkVector = GetBlinkVector();

            switch (CharacterMain.skinIndex)
            {
                case 0:
                    cast = Sounds.Play_Pyke_BASE_EHIT;
                    break;
                case 1:
                    cast = Sounds.Play_Pyke_PROJECT_EHIT;
                    break;
                case 2:
                    cast = Sounds.Play_Pyke_ASHEN_EHIT;
                    break;
            }
            AkSoundEngine.PostEvent(cast, base.gameObject);
        }
        /// <summary>
        /// Virtual so a subclass can dash in another direction; here it is the aim direction, read
        /// once in OnEnter.
        /// </summary>
        protected virtual Vector3 GetBlinkVector()
        {
            return base.inputBank.aimDirection;
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.characterMotor && base.characterDirection)
            {
                base.characterDirection.moveVector = this.aimRay.direction;
            }
            this.stopwatch += Time.fixedDeltaTime;
            if (base.characterMotor && base.characterDirection)
            {
                base.characterMotor.velocity = Vector3.zero;
                // Distance per tick is move speed × 5 × fixed step: at move speed 7 the dash
                // covers 35 units per second, about 12 units over 0.35 s.
                base.characterMotor.rootMotion += this.blinkVector * (this.moveSpeedStat * this.speedCoefficient * Time.fixedDeltaTime);
            }

            if (this.stopwatch >= this.duration && base.isAuthority && mesh)
            {
                UtilityFire nextState = new UtilityFire { mesh = mesh };
                // Clearing the field hands the mesh to UtilityFire, so OnExit here leaves it
                // alone.
                mesh = null;
                this.outer.SetNextState(nextState);
                return;
            }
        }
        public override void OnExit()
        {
            base.OnExit();
            // A mesh not handed on to UtilityFire goes with this state.
            if (mesh) Destroy(mesh);
        }
        public override EntityStates.InterruptPriority GetMinimumInterruptPriority()
        {
            // Only PrioritySkill interruptions or higher cut the dash short.
            return EntityStates.InterruptPriority.PrioritySkill;
        }
    }
}
