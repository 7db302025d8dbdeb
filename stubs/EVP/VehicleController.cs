// Stand-in for EVP's VehicleController, the vehicle physics package: it does no physics (the host
// moves the car). It holds the tuning fields, the car's Arrow, and its speed along its forward axis.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float maxSpeedForward;
        public float maxDriveForce;
        public float antiRoll;
        public float tireFriction;
        public float maxBrakeForce;
        public Arrow ArrowScript;
        /// <summary>Signed, along the car's forward axis, from how far it moved in the last frame.</summary>
        public float speed;

        Vector3 lastPosition;

        void Start() => lastPosition = transform.position;

        void Update()
        {
            speed = Time.deltaTime > 0 ? Vector3.Dot(transform.position - lastPosition, transform.forward) / Time.deltaTime : 0;
            lastPosition = transform.position;
        }

        /// <summary>Puts the car upright on its heading and stops it.</summary>
        public void ResetVehicle()
        {
            Vector3 f = transform.forward;
            transform.rotation = Quaternion.LookRotation(new Vector3(f.x, 0, f.z));
            lastPosition = transform.position;
            speed = 0;
        }
    }
}
