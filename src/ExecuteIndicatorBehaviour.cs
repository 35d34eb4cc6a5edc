/*
 * Attached to a target body, this component shows an execute marker on the target's main hurtbox
 * while its health is within reach of the attacker's execute, and it removes the marker when the
 * target leaves that range, dies, or the component is disabled. SetCharacterBody must supply the
 * attacker; until then isExecutable returns false and no marker appears.
 */
using RoR2;
using UnityEngine;

namespace Pyke
{
    class ExecuteIndicatorBehaviour : MonoBehaviour
    {
        private HealthComponent health;
        private GameObject indicator;
        private CharacterBody attacker;
        private Transform modelTransform;

        /// <summary>
        /// Example: with attacker damage 12, crit 10 and fullHealth 1000, the target is marked at
        /// or below 48 + 1000 × (executeThreshold + 0.01) health.
        /// </summary>
        private bool isExecutable()
        {
            bool executable = false;

            if (health && attacker)
            {
                if (health.health <= (attacker.damage * 4) + health.fullHealth * (SpecialExecute.executeThreshold + attacker.crit / 1000))
                {
                    executable = true;
                }
            }

            return executable;
        }

        public void SetCharacterBody(CharacterBody body)
        {
            if (body)
            {
                this.attacker = body;
            }
        }

        /// <summary>
        /// OnEnable runs during AddComponent, before SetCharacterBody, so it resolves only the
        /// target's own health and model.
        /// </summary>
        private void OnEnable()
        {
            CharacterBody body = base.GetComponent<CharacterBody>();

            if (body && body.healthComponent)
            {
                this.health = body.healthComponent;
                ModelLocator locator = base.GetComponent<ModelLocator>();

                if (locator && locator.modelTransform)
                {
                    modelTransform = locator.modelTransform;
                }
            }
        }

        private void Update()
        {
            // A marker is spawned only when none exists, so each target has at most one.
            if (!indicator)
            {
                if (isExecutable())
                {
                    if (modelTransform)
                    {
                        // The marker is parented to the main hurtbox, so it moves with the target.
                        indicator = GameObject.Instantiate<GameObject>(Prefabs.specialExecuteIndicator, health.body.mainHurtBox.transform);
                    }
                }
            }

            // Health is checked again each frame, so healing above the threshold removes the
            // marker.
            if (!isExecutable())
            {
                if (indicator)
                {
                    GameObject.Destroy(indicator);
                }
            }

            if (health && !health.alive)
            {
                if (indicator)
                {
                    GameObject.Destroy(indicator);
                }
            }
        }

        /// <summary>
        /// Disabling or destroying the component also removes its marker.
        /// </summary>
        private void OnDisable()
        {
            if (indicator)
            {
                GameObject.Destroy(indicator);
            }
        }
    }
}
