/*
 * Moves one human with its rigidbody. IdleSpeedTimer picks a new speed, turn rate and dodge side
 * every 1 to MotorTimerSeconds seconds, and Update applies them each frame. Front-left and
 * front-right collision flags, set from outside, steer the human away, with at least one second
 * between turn decisions; when both are set, LeftIfBothPositive picks the side. In mode 0 it roams
 * or stands; in mode 1 it faces the player and walks toward them until within 3 units, returning
 * to mode 0 once FromHumanAI reports NearBase. Talking skips steering and only turns the human
 * toward the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HumanMotor : MonoBehaviour {

    // cached references

    public HumanAI FromHumanAI;

    public bool NearPlayer;
    public bool TalkingToHuman;

    public Animator HumanAnimator;
    public Rigidbody HumanRigidBody;
    public AudioSource FootStepsSource;

    // controlled by behavior

    public float SpeedMinPct = 40;
    private float SpeedMax = 100;

    public float Speed;
    private float SpeedCurrent;

    private float RotationSpeed;

    public int Opmode; // 0: Idle, 1: Approach

    public float MoveActivity = 0.3f; // percentage of likelyhood to move when timer goes off
    public float BaseSpeedFactor = 1;
    public float RotationSpeedFactor = 1; // will multiply rotation change speed by factor
    public float MotorTimerSeconds = 3; // randomized seconds when idle

    public bool Talking;
    public bool Dead;
    Vector3 RallyPoint;

    // collision
    public bool FrontLCollision;
    public bool FrontRCollision;

    bool JustChangedDirection;
    bool TurningLeft;
    bool TurningRight;

    /// <summary>
    /// The side chosen when both front sensors hit; each timer tick flips it with a 60% chance.
    /// </summary>
    bool LeftIfBothPositive;

    IEnumerator IdleSpeedTimer () {

        while (true) {

            // MotorTimerSeconds is a float, so the float overload applies and waits fall anywhere
            // from 1 to MotorTimerSeconds seconds.
            yield return new WaitForSeconds (Random.Range (1, MotorTimerSeconds));


            if (Random.value > 0.4f) {

                if (LeftIfBothPositive) {

                    LeftIfBothPositive = false;

                } else if (!LeftIfBothPositive) {

                    LeftIfBothPositive = true;

                }

            }


            if (Opmode == 0) {

                // Random.value > MoveActivity sets the speed back to zero, so with MoveActivity
                // 0.3 the human stands still on about 70% of ticks.
                SpeedCurrent = Random.Range (SpeedMinPct, SpeedMax);

                if (Random.value > MoveActivity) {

                    SpeedCurrent = 0;

                }

                // The human turns on about 40% of ticks at up to ±0.6 × RotationSpeedFactor.
                // Update multiplies this by deltaTime × 100, giving up to 60 degrees per second at
                // factor 1.
                if (Random.value >= 0.6f) {

                    RotationSpeed = Random.Range (-0.6f * RotationSpeedFactor, 0.6f * RotationSpeedFactor);

                } else {

                    RotationSpeed = 0;

                }

            } else if (Opmode == 1) { /// APPROACH

                RotationSpeed = Random.Range (-0.8f * RotationSpeedFactor, 0.8f * RotationSpeedFactor);

                // Approach speed is 80 to 100 percent of SpeedMax, so 1.6 to 2 units per second
                // after scaling.
                SpeedCurrent = Random.Range (SpeedMax * 0.8f, SpeedMax);

                // This is checked only on timer ticks, so the return to idle can lag by up to
                // MotorTimerSeconds.
                if (FromHumanAI.NearBase) {

                    Opmode = 0;

                }

            }

        }

    }

    /// <summary>
    /// Unlocks turn decisions one second after each turn starts.
    /// </summary>
    void DelayTurnReset () {

        JustChangedDirection = false;
    }

    // Use this for initialization
    void Start () {

        RallyPoint = transform.position;

        StartCoroutine ("IdleSpeedTimer");

    }

    // Update is called once per frame
    void Update () {

        // Read from the rigidbody every frame, even when the human is dead.
        Speed = HumanRigidBody.velocity.magnitude;


        if (!Dead) {

            if (!Talking) {

                // collision detection utility
                if (!FrontLCollision) {

                    // A turn ends as soon as the sensor that caused it clears: the left sensor
                    // causes right turns and the right sensor causes left turns.
                    TurningRight = false;

                }

                if (!FrontRCollision) {

                    TurningLeft = false;

                }

                // JustChangedDirection blocks a new turn decision for one second after each one,
                // so the side picked while both sensors are hit is kept rather than re-chosen
                // every frame.
                if (FrontLCollision && FrontRCollision) {

                    if (!JustChangedDirection) {
                        JustChangedDirection = true;
                        Invoke ("DelayTurnReset", 1f);
                        if (LeftIfBothPositive) {

                            TurningLeft = true;

                        } else {

                            TurningRight = true;

                        }

                    }

                } else if (FrontLCollision) {

                    if (!JustChangedDirection) {
                        JustChangedDirection = true;
                        Invoke ("DelayTurnReset", 1f);
                        TurningRight = true;
                    }

                } else if (FrontRCollision) {

                    if (!JustChangedDirection) {
                        JustChangedDirection = true;
                        Invoke ("DelayTurnReset", 1f);
                        TurningLeft = true;
                    }

                }
                /// OPMODESWITCH
                if (Opmode == 0) { // ROAM AND IDLE




                    if (!TurningLeft && !TurningRight) {

                        // Velocity is replaced rather than added to: forward at 0.02 ×
                        // SpeedCurrent, minus one unit along the human's up axis.
                        transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y + RotationSpeed * Time.deltaTime * 100, transform.eulerAngles.z);
                        GetComponent<Rigidbody> ().velocity = transform.forward * SpeedCurrent * 0.02f - transform.up;

                    } else if (TurningRight) {

                        // Turning right adds 0.3 to 0.6 to the rate, which is 30 to 60 degrees per
                        // second beyond the idle turn; turning left subtracts the same amount.
                        transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y + ((RotationSpeed + 0.3f + Random.Range (0f, 0.3f)) * Time.deltaTime * 100), transform.eulerAngles.z);
                        GetComponent<Rigidbody> ().velocity = transform.forward * SpeedCurrent * 0.02f - transform.up;

                    } else if (TurningLeft) {

                        transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y + ((RotationSpeed - 0.3f - Random.Range (0f, 0.3f)) * Time.deltaTime * 100), transform.eulerAngles.z);
                        GetComponent<Rigidbody> ().velocity = transform.forward * SpeedCurrent * 0.02f - transform.up;

                    }

                } else if (Opmode == 1) { // APPROACH

                    // The target point is taken at the human's own height so the rotation stays
                    // level; velocity is set only while the human is more than 3 units away.
                    Vector3 direction = new Vector3 (PlayerMotor.PlayerPos.x, transform.position.y, PlayerMotor.PlayerPos.z) - transform.position;
                    Quaternion rotation = Quaternion.LookRotation (direction);
                    transform.rotation = rotation;

                    if (direction.magnitude > 3) {

                        GetComponent<Rigidbody> ().velocity = transform.forward * SpeedCurrent * 0.02f - transform.up;



                    }

                }

            } else { // if talking

                if (!TalkingToHuman) {
                    // The full direction is used here, height difference included, so the human
                    // can pitch toward the player.
                    Vector3 direction = PlayerMotor.PlayerPos - transform.position;
                    Quaternion rotation = Quaternion.LookRotation (direction);
                    transform.rotation = rotation;
                }

            }
            // The animation is driven by half the world-space z velocity, not by the speed
            // magnitude.
            HumanAnimator.SetFloat ("WalkSpeed", HumanRigidBody.velocity.z * 0.5f);

        }

    }
}
