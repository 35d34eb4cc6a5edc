using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Pyke
{
    internal class Utils
    {
        /// <summary>
        /// A new material on the game's standard shader with the given colour, textures, emission
        /// and normal strength.
        /// </summary>
        internal static Material InstantiateMaterial(Color color, Texture mainTexture, Color emissionColor, float emissionPower, Texture emissionTexture, float normalStrength, Texture normalTexture)
        {
            Material material = new Material(Addressables.LoadAssetAsync<Shader>("RoR2/Base/Shaders/HGStandard.shader").WaitForCompletion());
            material.SetColor("_Color", color);
            material.SetTexture("_MainTex", mainTexture);
            material.SetColor("_EmColor", emissionColor);
            material.SetFloat("_EmPower", emissionPower);
            material.SetTexture("_EmTex", emissionTexture);
            material.SetFloat("_NormalStrength", normalStrength);
            material.SetTexture("_NormalTex", normalTexture);
            return material;
        }

        /// <summary>
        /// Makes the prefab a spawnable effect that is gone after duration seconds, and adds it to
        /// content.
        /// </summary>
        internal static void RegisterEffect(GameObject effectPrefab, float duration)
        {
            if (!effectPrefab.GetComponent<EffectComponent>())
            {
                effectPrefab.AddComponent<EffectComponent>();
            }
            DestroyOnTimer timer = effectPrefab.GetComponent<DestroyOnTimer>();
            if (!timer)
            {
                timer = effectPrefab.AddComponent<DestroyOnTimer>();
            }
            timer.duration = duration;
            ContentAddition.AddEffect(effectPrefab);
        }

        internal static void RecolorEffect(GameObject effectPrefab, Color color)
        {
            foreach (ParticleSystemRenderer renderer in effectPrefab.GetComponentsInChildren<ParticleSystemRenderer>(true))
            {
                if (renderer.material)
                {
                    renderer.material.SetColor("_TintColor", color);
                }
            }
        }

        /// <summary>
        /// A hitbox of that size on a new child of parent, in a hitbox group of that name on the
        /// model, where the attack states look the group up.
        /// </summary>
        internal static void CreateHitbox(string groupName, Transform parent, Vector3 size)
        {
            GameObject hitboxObject = new GameObject(groupName + "Hitbox");
            hitboxObject.transform.SetParent(parent, false);
            hitboxObject.transform.localScale = size;
            HitBox hitBox = hitboxObject.AddComponent<HitBox>();

            HitBoxGroup hitBoxGroup = parent.GetComponentInParent<CharacterModel>().gameObject.AddComponent<HitBoxGroup>();
            hitBoxGroup.groupName = groupName;
            hitBoxGroup.hitBoxes = new HitBox[] { hitBox };
        }
    }
}
