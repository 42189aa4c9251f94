/*
 * Drives a horse's rigidbody from player input when ridden, or by random wandering when riderless,
 * and handles its death. MainTimer picks random turn and speed values every one to four seconds.
 * FixedUpdate feeds velocity to the animator and derives slope from a downward raycast, and Update
 * applies forces and rotation. HorseDeath stops animation and physics, hands a mounted rider over
 * to the cavalry motor, and starts a corpse check that repeats until the horse is off screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class HorseControl : MonoBehaviour {

    public CavalryMotor FromCavalryMotor;
    public bool PlayerIsRiding;
    public bool Mounted;
    public bool Dead;
    public float Health;

    RaycastHit RayHitDown;
    Vector3 terrainNormal;
    Vector3 contactPoint;

    public float SpeedMultiplier;
    public float SpeedFactor;

    public float Speed;
    public float RotationSpeedFactor;

    public float RotationSpeed;

    float SlopeAngle;
    public float SlopeFactor;


    public Rigidbody HorseRigidbody;
    public Rigidbody HorseUpperBodyRigidbody;
    public GameObject HorseMesh;
    public Animator HorseAnimator;

    public CapsuleCollider HorseBodyCol;
    public CapsuleCollider HorseFeetCol;
    public GameObject BloodSplatterParticles;

    IEnumerator MainTimer()
    {
        while (true) {

            yield return new WaitForSeconds(Random.Range(1f, 4f));

            if (Random.value >= 0.6f) {
                // About 40% of the time a turn rate is rolled within ±0.6 × RotationSpeedFactor.
                // Update applies it only when its magnitude exceeds 0.15.
                RotationSpeed = Random.Range(-0.6f * RotationSpeedFactor, 0.6f * RotationSpeedFactor);
            }
            else {
                RotationSpeed = 0f;
            }

            if (Random.value >= 0.6f) {
                // About 40% of the time the horse walks at 0.9–1 of full speed; otherwise
                // SpeedFactor is 0 and it stands still.
                SpeedFactor = Random.Range(0.9f, 1f);
            }
            else {
                SpeedFactor = 0f;
            }
        }
    }

    public void HorseDeath()
    {
        this.tag = "Corpse";
        HorseAnimator.SetFloat("Speed", 0f);
        HorseAnimator.enabled = false;
        HorseRigidbody.isKinematic = true;
        if (Mounted) {
            FromCavalryMotor.Dead = true;
            // The one-second delay lets the horse's death play out before the cavalry motor's
            // HorseDeadOfficerSpawn runs.
            Invoke("DelayHorseDeadOfficerSpawn", 1f);
            Mounted = false;
        }
        Dead = true;
        DisablePhysics();
        DestroyDelay();
    }

    void DelayHorseDeadOfficerSpawn()
    {
        FromCavalryMotor.HorseDeadOfficerSpawn();
    }

    void DisablePhysics()
    {
        HorseRigidbody.useGravity = false;
        HorseRigidbody.Sleep();
        HorseBodyCol.enabled = false;
        HorseFeetCol.enabled = false;
    }

    void DestroyCorpseIfInvisible()
    {
        // Looks at the first Renderer found on this object or its children. isVisible is true
        // while any camera, including the editor's scene view, renders it.
        if (!gameObject.GetComponentInChildren<Renderer>().isVisible) {
            Destroy(gameObject);
        }
        else {
            DestroyDelay();
        }
    }
    void DestroyDelay()
    {
        // Integer Random.Range, so the check recurs every 120 to 179 seconds until the corpse is
        // out of view.
        Invoke("DestroyCorpseIfInvisible", Random.Range(120, 180));
    }

    void Start()
    {
        StartCoroutine("MainTimer");

    }

    void FixedUpdate()
    {
        Speed = HorseRigidbody.velocity.magnitude;
        // Example: moving at 5 units per second without turning sets the animator's Speed to 2.
        HorseAnimator.SetFloat("Speed", (Speed * 0.4f) + Mathf.Abs(RotationSpeed));


        // On a miss, SlopeAngle and SlopeFactor keep their previous values.
        if (Physics.Raycast(transform.position, -Vector3.up, out RayHitDown, 1.5f)) {
            SlopeAngle = Vector3.Angle(RayHitDown.normal, -transform.forward);
            if (SlopeAngle != 0f) {
                SlopeFactor = 90f / SlopeAngle;
            }
            else {
                SlopeFactor = 1f;
            }
        }
        else {
        }
    }

    void Update()
    {
        if (PlayerIsRiding) {
            if (PlayerMotor.v >= 0f) {
                // When ridden, the climb scale is 90 / (SlopeAngle × 1.25) rather than
                // SlopeFactor, so flat ground (90) gives 0.8. Reversing uses a 400000 constant
                // instead of 1000000, so backing up is weaker.
                HorseRigidbody.AddForce(transform.forward * PlayerMotor.v * Time.deltaTime * (90f / (SlopeAngle * 1.25f)) * 1000000f);
            }
            else {
                HorseRigidbody.AddForce(transform.forward * PlayerMotor.v * Time.deltaTime * (90f / (SlopeAngle * 1.25f)) * 400000f);
            }
            // Full steering input turns 100 degrees per second, and roll is forced to zero.
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + PlayerMotor.h * Time.deltaTime * 100f, 0f);
            // Pitches only the mesh by SlopeAngle − 90: 0 on flat ground and −20 at a 70-degree
            // angle. The 2 × deltaTime factor eases the mesh toward that pitch instead of
            // snapping.
            float MeshPitch = Mathf.LerpAngle(HorseMesh.transform.localEulerAngles.x, SlopeAngle -90f, Time.deltaTime * 2f);
            HorseMesh.transform.localEulerAngles = new Vector3(MeshPitch, 0f, 0f);
        }
        else {
            if (!Mounted) {
                if (!Dead) {
                    HorseRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * 285000f * SpeedFactor * SpeedMultiplier);
                    if (Mathf.Abs(RotationSpeed) > 0.15f) {
                        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + RotationSpeed * Time.deltaTime * 75f, transform.eulerAngles.z);
                    }
                }
                else {
                    // A dead, riderless horse rolls at 80 degrees per second toward 80 or 280
                    // degrees about z. Example: an upright horse at z = 0 reaches 80 after one
                    // second. Angles between 80 and 280 are left alone.
                    if (transform.eulerAngles.z >280f) {
                        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z - Time.deltaTime * 80f);
                    }
                    else if (transform.eulerAngles.z < 80f) {
                        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + Time.deltaTime * 80f);
                    }

                   

                }
            }
            
        }  
    }
}
