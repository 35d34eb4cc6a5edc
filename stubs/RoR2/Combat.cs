// Stand-in for the game's combat (RoR2, RoR2.Projectile): damage, melee boxes, bullets, damage over
// time, effects, target search and projectiles. Plain behaviour from the plugin's calls, not the game's code.
using System;
using System.Collections.Generic;
using System.Linq;
using R2API;
using UnityEngine;

namespace RoR2
{
    /// <summary>
    /// Plain imitations of the game's damage, hit detection, damage-over-time, effect, target
    /// search and projectile types, which resolve hits by comparing hurtbox positions and write
    /// events to GameLog instead of running the game's systems.
    /// </summary>
    [Flags]
    public enum DamageType : uint
    {
        Generic = 0,
        NonLethal = 1 << 0,
        BypassBlock = 1 << 1,
        IgniteOnHit = 1 << 2,
        BleedOnHit = 1 << 3,
        SlowOnHit = 1 << 4,
        SuperBleedOnCrit = 1 << 5,
        ClayGoo = 1 << 6,
        BonusToLowHealth = 1 << 7,
        Stun1s = 1 << 8
    }

    public enum DamageColorIndex
    {
        Default,
        Bleed
    }

    public struct ProcChainMask
    {
        public uint mask;
    }

    public class DamageInfo
    {
        public float damage;
        public bool crit;
        public GameObject attacker;
        public GameObject inflictor;
        public Vector3 position;
        public Vector3 force;
        public float procCoefficient = 1f;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;
        public DotController.DotIndex dotIndex = DotController.DotIndex.None;
    }

    public struct LayerIndex
    {
        public int intVal;

        public LayerMask mask => 1 << intVal;

        public static readonly LayerIndex world = new LayerIndex { intVal = 11 };
        public static readonly LayerIndex entityPrecise = new LayerIndex { intVal = 22 };

        public static class CommonMasks
        {
            public static readonly LayerMask bullet = world.mask | entityPrecise.mask;
        }
    }

    public static class Util
    {
        // Rolls come from one seeded source, so a run is repeatable.
        internal static System.Random random = new System.Random(1);

        /// <summary>
        /// The master argument is ignored here, so luck never changes a roll, unlike RoR2, which
        /// applies the master's luck to the chance.
        /// </summary>
        public static bool CheckRoll(float percentChance, CharacterMaster master = null)
        {
            return random.NextDouble() * 100.0 < percentChance;
        }

        public static uint PlaySound(string soundString, GameObject gameObject)
        {
            return string.IsNullOrEmpty(soundString) ? 0u : AkSoundEngine.PostEvent(soundString, gameObject);
        }

        /// <summary>
        /// The attack speed is ignored and the sound plays as with PlaySound, unlike RoR2, which
        /// also passes the attack speed to the sound engine.
        /// </summary>
        public static uint PlayAttackSpeedSound(string soundString, GameObject gameObject, float attackSpeedStat)
        {
            return PlaySound(soundString, gameObject);
        }

        public static Quaternion QuaternionSafeLookRotation(Vector3 forward)
        {
            return forward == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(forward);
        }
    }

    // Every enemy hurtbox inside a box of the group takes the hit, once per attack.
    public class OverlapAttack
    {
        public GameObject attacker;
        public GameObject inflictor;
        public TeamIndex teamIndex;
        public float damage;
        public Vector3 forceVector;
        public GameObject hitEffectPrefab;
        public bool isCrit;
        public DamageColorIndex damageColorIndex;
        public DamageType damageType;
        public ProcChainMask procChainMask;
        public float procCoefficient = 1f;
        public int maximumOverlapTargets = 100;
        public HitBoxGroup hitBoxGroup;
        private readonly List<HealthComponent> ignored = new List<HealthComponent>();

        public bool Fire(List<HurtBox> hitResults = null)
        {
            bool hit = false;
            if (!hitBoxGroup)
            {
                return false;
            }
            foreach (HurtBox hurtBox in HurtBox.Enemies(teamIndex, attacker).ToList())
            {
                if (ignored.Count >= maximumOverlapTargets || ignored.Contains(hurtBox.healthComponent))
                {
                    continue;
                }
                if (!hitBoxGroup.hitBoxes.Any(box => box && box.gameObject.activeInHierarchy && box.Contains(hurtBox.transform.position)))
                {
                    continue;
                }
                ignored.Add(hurtBox.healthComponent);
                hit = true;
                Vector3 position = hurtBox.transform.position;
                hurtBox.healthComponent.TakeDamage(new DamageInfo
                {
                    attacker = attacker,
                    inflictor = inflictor,
                    damage = damage,
                    crit = isCrit,
                    force = forceVector,
                    position = position,
                    procCoefficient = procCoefficient,
                    procChainMask = procChainMask,
                    damageColorIndex = damageColorIndex,
                    damageType = damageType
                });
                EffectManager.SimpleImpactEffect(hitEffectPrefab, position, Vector3.up, true);
                hitResults?.Add(hurtBox);
            }
            return hit;
        }
    }

    // A thick line: every enemy hurtbox within radius of the segment, nearest first.
    public class BulletAttack
    {
        public enum FalloffModel
        {
            None,
            DefaultBullet,
            Buckshot
        }

        public class BulletHit
        {
            public Vector3 direction;
            public Vector3 point;
            public Vector3 surfaceNormal;
            public float distance;
            public HurtBox hitHurtBox;
            public GameObject entityObject;
        }

        public delegate bool HitCallback(BulletAttack bulletAttack, ref BulletHit hitInfo);

        public static readonly HitCallback defaultHitCallback = DefaultHitCallback;

        public GameObject owner;
        public GameObject weapon;
        public Vector3 origin;
        public Vector3 aimVector;
        public float maxDistance = 200f;
        public float minSpread;
        public float maxSpread;
        public uint bulletCount = 1;
        public float damage;
        public float force;
        public float procCoefficient = 1f;
        public GameObject tracerEffectPrefab;
        public string muzzleName;
        public GameObject hitEffectPrefab;
        public bool isCrit;
        public float radius;
        public DamageType damageType;
        public FalloffModel falloffModel;
        public LayerMask stopperMask;
        public bool smartCollision;
        public HitCallback hitCallback = defaultHitCallback;

        /// <summary>
        /// In this stub bulletCount, spread, falloff, stopperMask, tracer and muzzle are ignored
        /// and one line is traced straight along aimVector, unlike RoR2, which fires bulletCount
        /// bullets spread between minSpread and maxSpread.
        /// </summary>
        public void Fire()
        {
            Vector3 direction = aimVector.normalized;
            TeamComponent team = owner ? owner.GetComponent<TeamComponent>() : null;
            var hits = new List<BulletHit>();
            foreach (HurtBox hurtBox in HurtBox.Enemies(team ? team.teamIndex : TeamIndex.None, owner))
            {
                Vector3 point = hurtBox.transform.position;
                float along = Mathf.Clamp(Vector3.Dot(point - origin, direction), 0f, maxDistance);
                if (Vector3.Distance(origin + direction * along, point) <= radius && hits.All(h => h.hitHurtBox.healthComponent != hurtBox.healthComponent))
                {
                    hits.Add(new BulletHit { direction = direction, point = point, distance = along, hitHurtBox = hurtBox, entityObject = hurtBox.healthComponent.gameObject, surfaceNormal = -direction });
                }
            }
            foreach (BulletHit hit in hits.OrderBy(h => h.distance))
            {
                BulletHit info = hit;
                if (hitCallback(this, ref info))
                {
                    break;
                }
            }
        }

        private static bool DefaultHitCallback(BulletAttack bulletAttack, ref BulletHit hitInfo)
        {
            if (hitInfo.hitHurtBox && hitInfo.hitHurtBox.healthComponent)
            {
                hitInfo.hitHurtBox.healthComponent.TakeDamage(new DamageInfo
                {
                    attacker = bulletAttack.owner,
                    inflictor = bulletAttack.weapon,
                    damage = bulletAttack.damage,
                    crit = bulletAttack.isCrit,
                    force = hitInfo.direction * bulletAttack.force,
                    position = hitInfo.point,
                    procCoefficient = bulletAttack.procCoefficient,
                    damageType = bulletAttack.damageType
                });
                EffectManager.SimpleImpactEffect(bulletAttack.hitEffectPrefab, hitInfo.point, hitInfo.surfaceNormal, true);
            }
            return false;
        }
    }

    // Damage over time on a body: each stack ticks its damage with its own damage type.
    public class DotController : MonoBehaviour
    {
        public enum DotIndex
        {
            None = -1,
            Bleed,
            SuperBleed
        }

        public class DotStack
        {
            public DotIndex dotIndex;
            public GameObject attackerObject;
            public float damage;
            public DamageType damageType;
            public float timer;
            internal float tickTimer;
        }

        // Tick interval and share of the attacker's damage per tick: plain values of this stand-in.
        private static readonly float[] interval = { 0.25f, 0.25f };
        private static readonly float[] coefficient = { 0.2f, 0.333f };

        public List<DotStack> dotStackList = new List<DotStack>();

        public static void InflictDot(GameObject victimObject, GameObject attackerObject, DotIndex dotIndex, float duration = 0f, float damageMultiplier = 1f)
        {
            if (!victimObject)
            {
                return;
            }
            DotController controller = victimObject.GetComponent<DotController>() ?? victimObject.AddComponent<DotController>();
            controller.AddDot(attackerObject, duration, dotIndex, damageMultiplier, null, null);
        }

        /// <summary>
        /// The maxStacksFromAttacker and totalDamage arguments are ignored here and each call adds
        /// one more stack, unlike RoR2, which uses them to limit stacks and to set damage from a
        /// total.
        /// </summary>
        public void AddDot(GameObject attackerObject, float duration, DotIndex dotIndex, float damageMultiplier, uint? maxStacksFromAttacker, float? totalDamage)
        {
            On.RoR2.DotController.AddDotChain(AddDotBody)(this, attackerObject, duration, dotIndex, damageMultiplier, maxStacksFromAttacker, totalDamage);
        }

        private void AddDotBody(DotController self, GameObject attackerObject, float duration, DotIndex dotIndex, float damageMultiplier, uint? maxStacksFromAttacker, float? totalDamage)
        {
            CharacterBody attackerBody = attackerObject ? attackerObject.GetComponent<CharacterBody>() : null;
            float attackerDamage = attackerBody ? attackerBody.damage : 0f;
            dotStackList.Add(new DotStack
            {
                dotIndex = dotIndex,
                attackerObject = attackerObject,
                damage = attackerDamage * coefficient[(int)dotIndex] * damageMultiplier,
                timer = duration,
                tickTimer = interval[(int)dotIndex]
            });
            GameLog.Write("dot " + dotIndex + " on " + GameLog.Name(gameObject) + " by " + GameLog.Name(attackerObject) + " for " + GameLog.Num(duration) + " s");
        }

        private void FixedUpdate()
        {
            HealthComponent health = GetComponent<HealthComponent>();
            foreach (DotStack stack in dotStackList.ToList())
            {
                stack.timer -= Time.fixedDeltaTime;
                stack.tickTimer -= Time.fixedDeltaTime;
                if (stack.tickTimer <= 0f && health && health.alive)
                {
                    stack.tickTimer += interval[(int)stack.dotIndex];
                    health.TakeDamage(new DamageInfo
                    {
                        attacker = stack.attackerObject,
                        damage = stack.damage,
                        damageType = stack.damageType,
                        dotIndex = stack.dotIndex,
                        procCoefficient = 0f,
                        position = transform.position,
                        damageColorIndex = DamageColorIndex.Bleed
                    });
                }
                if (stack.timer <= 0f)
                {
                    dotStackList.Remove(stack);
                }
            }
        }
    }

    public class EffectComponent : MonoBehaviour
    {
        public string soundName;

        private void Start()
        {
            Util.PlaySound(soundName, gameObject);
        }
    }

    public static class EffectManager
    {
        /// <summary>
        /// The transmit flag is ignored in this stub and the effect is only instantiated locally,
        /// unlike RoR2, which sends it to network clients when it is true.
        /// </summary>
        public static void SimpleEffect(GameObject effectPrefab, Vector3 position, Quaternion rotation, bool transmit)
        {
            Spawn(effectPrefab, position, rotation, "");
        }

        public static void SimpleImpactEffect(GameObject effectPrefab, Vector3 hitPos, Vector3 normal, bool transmit)
        {
            Spawn(effectPrefab, hitPos, Util.QuaternionSafeLookRotation(normal), "");
        }

        public static void SimpleMuzzleFlash(GameObject effectPrefab, GameObject obj, string muzzleName, bool transmit)
        {
            ModelLocator locator = obj ? obj.GetComponent<ModelLocator>() : null;
            ChildLocator children = locator && locator.modelTransform ? locator.modelTransform.GetComponent<ChildLocator>() : null;
            Transform muzzle = children ? children.FindChild(muzzleName) : null;
            Transform at = muzzle ?? obj.transform;
            Spawn(effectPrefab, at.position, at.rotation, " at " + muzzleName);
        }

        private static void Spawn(GameObject effectPrefab, Vector3 position, Quaternion rotation, string where)
        {
            if (!effectPrefab)
            {
                return;
            }
            UnityEngine.Object.Instantiate(effectPrefab, position, rotation);
            GameLog.Write("effect " + effectPrefab.name + where + " " + position);
        }
    }

    // Bullseyes of living bodies of the masked teams within the distance, nearest first.
    public class BullseyeSearch
    {
        public enum SortMode
        {
            None,
            Distance,
            Angle,
            DistanceAndAngle
        }

        public Vector3 searchOrigin;
        public Vector3 searchDirection;
        public float maxDistanceFilter = float.PositiveInfinity;
        public TeamMask teamMaskFilter;
        public SortMode sortMode;
        private List<HurtBox> candidates = new List<HurtBox>();

        /// <summary>
        /// Any sort mode other than None sorts by distance and searchDirection is never used,
        /// unlike RoR2, whose Angle modes order by angle from the search direction.
        /// </summary>
        public void RefreshCandidates()
        {
            candidates = HurtBox.live.ToList()
                .Where(h => h && h.isBullseye && h.healthComponent && h.healthComponent.alive && teamMaskFilter.HasTeam(h.teamIndex))
                .Where(h => Vector3.Distance(h.transform.position, searchOrigin) <= maxDistanceFilter)
                .ToList();
            if (sortMode != SortMode.None)
            {
                candidates = candidates.OrderBy(h => Vector3.Distance(h.transform.position, searchOrigin)).ToList();
            }
        }

        public void FilterOutGameObject(GameObject gameObject)
        {
            candidates.RemoveAll(h => h.healthComponent.gameObject == gameObject);
        }

        public IEnumerable<HurtBox> GetResults()
        {
            return candidates;
        }
    }

    public static class TeleportHelper
    {
        public static void TeleportBody(CharacterBody body, Vector3 targetFootPosition)
        {
            body.transform.position = targetFootPosition;
            GameLog.Write("teleport " + GameLog.Name(body.gameObject) + " to " + targetFootPosition);
        }
    }
}

namespace RoR2.Projectile
{
    public struct FireProjectileInfo
    {
        public GameObject projectilePrefab;
        public Vector3 position;
        public Quaternion rotation;
        public GameObject owner;
        public GameObject target;
        public bool useSpeedOverride;
        public float speedOverride;
        public bool useFuseOverride;
        public float damage;
        public float force;
        public bool crit;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;
        public DamageType? damageTypeOverride;
    }

    public class ProjectileManager
    {
        public static readonly ProjectileManager instance = new ProjectileManager();

        /// <summary>
        /// In this stub target, useFuseOverride and procChainMask are ignored and nothing is
        /// networked.
        /// </summary>
        public void FireProjectile(FireProjectileInfo fireProjectileInfo)
        {
            GameObject projectile = UnityEngine.Object.Instantiate(fireProjectileInfo.projectilePrefab, fireProjectileInfo.position, fireProjectileInfo.rotation);
            ProjectileController controller = projectile.GetComponent<ProjectileController>();
            controller.owner = fireProjectileInfo.owner;
            ProjectileDamage damage = projectile.GetComponent<ProjectileDamage>();
            damage.damage = fireProjectileInfo.damage;
            damage.force = fireProjectileInfo.force;
            damage.crit = fireProjectileInfo.crit;
            damage.damageColorIndex = fireProjectileInfo.damageColorIndex;
            if (fireProjectileInfo.damageTypeOverride.HasValue)
            {
                damage.damageType = fireProjectileInfo.damageTypeOverride.Value;
            }
            ProjectileSimple simple = projectile.GetComponent<ProjectileSimple>();
            if (simple && fireProjectileInfo.useSpeedOverride)
            {
                simple.desiredForwardSpeed = fireProjectileInfo.speedOverride;
            }
            GameLog.Write("projectile " + fireProjectileInfo.projectilePrefab.name + " by " + GameLog.Name(fireProjectileInfo.owner) + " speed " + GameLog.Num(simple ? simple.desiredForwardSpeed : 0f) + " damage " + GameLog.Num(damage.damage) + " force " + GameLog.Num(damage.force));
        }
    }

    public class ProjectileController : MonoBehaviour
    {
        public GameObject ghostPrefab;
        public GameObject owner;
        public float procCoefficient = 1f;
    }

    public class ProjectileDamage : MonoBehaviour
    {
        public float damage;
        public float force;
        public bool crit;
        public DamageColorIndex damageColorIndex;
        public DamageType damageType;
    }

    // Flies forward at its speed and is gone after its lifetime.
    public class ProjectileSimple : MonoBehaviour
    {
        public float desiredForwardSpeed;
        public float lifetime = 5f;
        private float age;

        private void FixedUpdate()
        {
            transform.position += transform.forward * desiredForwardSpeed * Time.fixedDeltaTime;
            age += Time.fixedDeltaTime;
            if (age >= lifetime)
            {
                Destroy(gameObject);
            }
        }
    }

    // The first enemy hurtbox the projectile passes within reach of takes its damage.
    public class ProjectileSingleTargetImpact : MonoBehaviour
    {
        public GameObject impactEffect;
        public float reach = 1f;
        private Vector3 lastPosition;
        private bool hit;

        private void Start()
        {
            lastPosition = transform.position;
        }

        private void FixedUpdate()
        {
            Vector3 from = lastPosition;
            Vector3 to = transform.position;
            lastPosition = to;
            ProjectileController controller = GetComponent<ProjectileController>();
            TeamComponent team = controller.owner ? controller.owner.GetComponent<TeamComponent>() : null;
            Vector3 flight = to - from;
            if (hit || flight == Vector3.zero)
            {
                return;
            }
            HurtBox target = HurtBox.Enemies(team ? team.teamIndex : TeamIndex.None, controller.owner)
                .Where(h => DistanceToSegment(h.transform.position, from, to) <= reach)
                .OrderBy(h => Vector3.Distance(h.transform.position, from))
                .FirstOrDefault();
            if (!target)
            {
                return;
            }
            hit = true;
            ProjectileDamage damage = GetComponent<ProjectileDamage>();
            var info = new DamageInfo
            {
                attacker = controller.owner,
                inflictor = gameObject,
                damage = damage.damage,
                crit = damage.crit,
                force = flight.normalized * damage.force,
                position = target.transform.position,
                procCoefficient = controller.procCoefficient,
                damageType = damage.damageType,
                damageColorIndex = damage.damageColorIndex
            };
            GetComponent<DamageAPI.ModdedDamageTypeHolderComponent>()?.CopyTo(info);
            target.healthComponent.TakeDamage(info);
            EffectManager.SimpleImpactEffect(impactEffect, info.position, -flight.normalized, true);
            Destroy(gameObject);
        }

        private static float DistanceToSegment(Vector3 point, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float t = Mathf.Clamp01(Vector3.Dot(point - a, ab) / ab.sqrMagnitude);
            return Vector3.Distance(point, a + ab * t);
        }
    }
}
