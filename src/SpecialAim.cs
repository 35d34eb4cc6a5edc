/*
 * Lifts the character into the air after the special's target is chosen, then hands off to
 * SpecialExecute. OnEnter stops movement, plays Spell4 and posts the skin's cast sound. After
 * prepDuration each fixed tick sets an upward velocity, and the authority ends the state between
 * the minimum and maximum jump time, passing the indicator's position on. OnExit destroys the
 * indicator.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using Pyke;

namespace Pyke
{
    internal class SpecialAim : BaseSkillState
    {
        private float duration = 0.5f;
        public float basePrepDuration = 0.2f;
        public float jumpDuration = 0.5f;
        public float jumpCoefficient = 150f;
        private float stopwatch;
        public float maxJumpDuration = 0.8f;
        public float minJumpDuration = 0.3f;
        private Transform modelTransform;
        [SerializeField]
        public Vector3 jumpVector;
        /// <summary>
        /// Special hands this on when it constructs the state, while the indicator still exists.
        /// </summary>
        internal GameObject areaIndicatorInstance;
        private float prepDuration;
        private bool beginJump;
        private CharacterModel characterModel;
        uint cast;
        uint hit;
        uint reset;


        public override void OnEnter()
        {
            base.OnEnter();
            if (base.characterMotor)
            {
                base.characterMotor.velocity = Vector3.zero;
            }
            base.PlayAnimation("FullBody, Override", "Spell4");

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
            AkSoundEngine.PostEvent(cast, base.gameObject);
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            this.stopwatch += Time.fixedDeltaTime;
            // prepDuration keeps its default of 0 in this class, so the jump begins on the first
            // tick.
            if (base.fixedAge >= this.prepDuration && !beginJump)
            {
                this.beginJump = true;
            }
            if (this.beginJump && base.characterMotor)
            {
                // Velocity is set each tick, not added: with jumpPower 20 and a 0.02 s fixed step
                // the body rises at 20 × 150 × 0.02 = 60 units per second.
                base.characterMotor.velocity = Vector3.up * (base.characterBody.jumpPower * this.jumpCoefficient * Time.fixedDeltaTime);
            }

            // With prepDuration 0, releasing the skill3 input ends the state from 0.3 s on, and
            // holding it ends the state at 0.8 s; only the authority decides.
            bool stateFinished = (base.fixedAge >= this.minJumpDuration + this.prepDuration && (base.isAuthority && !base.inputBank.skill3.down)) || (base.fixedAge >= this.maxJumpDuration + this.prepDuration && base.isAuthority);
            if (stateFinished)
            {
                SpecialExecute fallstate = new SpecialExecute();
                // SpecialExecute stores only the position, so the indicator can be destroyed when
                // this state exits.
                fallstate.SetPosition(this.areaIndicatorInstance.transform.position);
                outer.SetNextState(fallstate);
            }
        }

        public override void OnExit()
        {
            if (this.areaIndicatorInstance) Destroy(this.areaIndicatorInstance.gameObject);
            base.OnExit();
        }

    }
}
