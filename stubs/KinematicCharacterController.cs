// Stand-in for KinematicCharacterController: the motor's settings as plain fields. The stand-in
// game's CharacterMotor does the moving.
using UnityEngine;

namespace KinematicCharacterController
{
    public interface ICharacterController
    {
    }

    public enum RigidbodyInteractionType
    {
        None,
        Kinematic,
        SimulatedDynamic
    }

    public enum StepHandlingMethod
    {
        None,
        Standard,
        Extra
    }

    public class KinematicCharacterMotor : MonoBehaviour
    {
        public ICharacterController CharacterController;
        public CapsuleCollider Capsule;
        public Rigidbody Rigidbody;
        public bool DetectDiscreteCollisions;
        public float GroundDetectionExtraDistance;
        public float MaxStepHeight;
        public float MinRequiredStepDepth;
        public float MaxStableSlopeAngle;
        public float MaxStableDistanceFromLedge;
        public bool PreventSnappingOnLedges;
        public float MaxStableDenivelationAngle;
        public RigidbodyInteractionType RigidbodyInteractionType;
        public bool PreserveAttachedRigidbodyMomentum;
        public bool HasPlanarConstraint;
        public Vector3 PlanarConstraintAxis;
        public StepHandlingMethod StepHandling;
        public bool LedgeHandling;
        public bool InteractiveRigidbodyHandling;
        public bool SafeMovement;
    }
}
