/*
 * Moves sixteen unit slots as one rigidbody-driven group and reshapes them between line, column
 * and wedge layouts. Start stores each slot's local position as the line layout and the same point
 * with x and z swapped as the column layout. Line, Coloumn and Wedge set a blend flag and
 * FormationState, reset the shared blend value t, and schedule a stop three seconds later, while
 * Update blends the slots toward the chosen layout. A once-per-second coroutine refreshes
 * NearPlayer and rolls random idle values. FixedUpdate refreshes SlopeFactor, which Update uses to
 * scale the push toward the player (Opmode 1) or TargetWaypoint (Opmode 3).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class FormationMotor : MonoBehaviour {

    public FormationStats FromFormationStats;
    public FormationAI FromFormationAI;

    public GameObject[] UnitPositions;
    public Vector3 TargetWaypoint;
    Vector3 StartPos;
    float RandomRotationSpeed;

    /// <summary>
    /// Sized 17, but every loop in this class reads and writes only indices 0 to 15.
    /// </summary>
    public Vector3[] UnitLinePositions = new Vector3[17];
    public Vector3[] UnitColumnPositions = new Vector3[17];
    public Vector3[] UnitWedgePositions = new Vector3[17];
    public Vector3[] UnitWedgeInvertedPositions = new Vector3[17];

    public Vector3[] UnitLineLoosePositions = new Vector3[17];
    public Vector3[] UnitWedgeLoosePositions = new Vector3[17];
    public Vector3[] UnitWedgeLooseInvertedPositions = new Vector3[17];

    /// <summary>
    /// Half-width of the square box around TargetWaypoint that CheckWaypointNear tests in x and z;
    /// height is ignored.
    /// </summary>
    float WaypointAreaRange = 2f;

    public bool NearPlayer;

    public float Speed;
    public float SpeedMultiplier;
    public float RotationSpeed;
    /// <summary>
    /// Yaw from the previous Update, kept so that Update can turn the change in heading into
    /// RotationSpeed.
    /// </summary>
    float rotationlastframe;
    public int FormationState; // 1 = line, 2 =coloumn, 3 = wedge
    public int Opmode; // 1 = follow player, 3 = move to target waypoint
    float SpeedCurrent;

    public Rigidbody FormationRigidbody;

    public int Sector;

    bool LineLerp;
    bool ColoumnLerp;
    bool WedgeLerp;
    /// <summary>
    /// Blend progress shared by all three layout changes; each of Line, Coloumn and Wedge resets it
    /// to 0.
    /// </summary>
    float t;

    RaycastHit RayHitDown;

    /// <summary>
    /// Counts FixedUpdate calls so that the ground raycast runs only on every tenth physics step.
    /// </summary>
    int raycastcounter;

    public float SlopeAngle;
    public float SlopeFactor;

    void CheckWaypointNear()
    {
        // Per-axis test, so the area is a square box rather than a circle, and the comparisons are
        // strict. Example: position (101, y, 98.5) against target (100, y, 100) gives dx = 1 and
        // dz = -1.5, both inside ±2, so Opmode 1 drops to 0. A difference of exactly 2 counts as
        // outside.
        if (transform.position.x - TargetWaypoint.x < WaypointAreaRange) {
            if (transform.position.x - TargetWaypoint.x > -WaypointAreaRange) {
                if (transform.position.z - TargetWaypoint.z < WaypointAreaRange) {
                    if (transform.position.z - TargetWaypoint.z > -WaypointAreaRange) {
                        if (Opmode == 1) {
                            Opmode = 0;
                        }
                    }
                    else {
                    }
                }
            }
        }
    }

    public void Line()
    {
           
        FormationState = 1;

        foreach (GameObject unit in UnitPositions) {
            if (unit != null) {
                // Resets every non-null slot's local rotation before the blend starts.
                unit.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            }
        }

        t = 0;
        LineLerp = true;
        // Invoke finds the method by name, so the string must match StopLineLerp. An earlier
        // scheduled stop is not cancelled. If Line is called again within three seconds, the first
        // stop ends the newer blend.
        Invoke("StopLineLerp", 3f);
    }

    void StopLineLerp()
    {
        LineLerp = false;
    }

    public void Coloumn()
    {
        foreach (GameObject unit in UnitPositions) {
            if (unit != null) {
            }
        }

        t = 0;
        ColoumnLerp = true;
        Invoke("StopColoumnLerp", 3f);
        // FormationState is set only after the stop is scheduled. Wedge relies on the old value
        // still being in place when it runs.
        FormationState = 2;
    }

    void StopColoumnLerp()
    {
        ColoumnLerp = false;
    }

    public void Wedge()
    {
        foreach (GameObject unit in UnitPositions) {
            if (unit != null) {
                // FormationState still holds the previous layout here, because it is assigned only
                // after this loop. Rotations are therefore reset only when switching from column
                // to wedge.
                if (FormationState == 2) {
                    unit.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                }
            }
        }

        t = 0;
        WedgeLerp = true;
        Invoke("StopWedgeLerp", 3f);
        FormationState = 3;
    }

    void StopWedgeLerp()
    {
        WedgeLerp = false;
    }

    IEnumerator MainTimer()
    {
        // Runs once per second for as long as the object is active and not destroyed.
        while (true) {
            yield return new WaitForSeconds(1f);
            // Three-dimensional distance to the player's static position, so height difference
            // counts toward the 15-unit threshold.
            var followrelativePos = PlayerMotor.PlayerPos - transform.position;
            if (followrelativePos.magnitude < 15f) {
                NearPlayer = true;
            }
            else {
                NearPlayer = false;
            }

            if (Opmode == 0) {
                

                // About 60% of the time a speed is rolled. The integer overload of Random.Range
                // gives whole values from 60 to 99.
                if (Random.value > 0.4) {
                    SpeedCurrent = Random.Range(60, 100);
                }
                else {
                    SpeedCurrent = 0;
                }

                // About 40% of the time a turn rate is rolled in the range -0.3 to 0.3; otherwise
                // the rate is set to zero.
                if (Random.value >= 0.6f) {
                    RotationSpeed = Random.Range(-0.3f, 0.3f);
                }
                else {
                    RotationSpeed = 0f;
                }
            

            }
        }
    }
    /// <summary>
    /// Removes this formation from the manager's lists and as its active one before refreshing the
    /// buttons, so the buttons no longer list it.
    /// </summary>
    public void DestroyFormation()
    {
        FormationManager.Instance.FormationsNear.Remove(this.gameObject);
        FormationManager.Instance.Formations.Remove(this.gameObject);
        if (FormationManager.Instance.ActiveFormation == gameObject) {
            FormationManager.Instance.ActiveFormation = null;
        }
        FormationManager.Instance.UddateFormationButtons();
        // Destroy takes effect at the end of the frame. The button refresh above therefore runs
        // while this object still exists but is already gone from the manager's lists.
        Destroy(gameObject);
    }
    void Start()
    {
        FormationState = 1;
        StartCoroutine("MainTimer");
        // Assumes UnitPositions holds at least 16 non-null slots; fewer slots or a null entry
        // throws here.
        for (int i = 0; i <= 15; i++) {
            UnitLinePositions[i] = UnitPositions[i].transform.localPosition;
        }
        for (int i = 0; i <= 15; i++) {
            // Swapping x and z turns a row along x into a file along z. Example: a slot at (3, 0,
            // -1) becomes (-1, 0, 3).
            UnitColumnPositions[i] = new Vector3(UnitPositions[i].transform.localPosition.z, UnitPositions[i].transform.localPosition.y, UnitPositions[i].transform.localPosition.x);
        }

        StartPos = transform.position;
    }

    void FixedUpdate()
    {
        raycastcounter++;
        // With Unity's default 0.02 s fixed step, this runs about five times per second. Between
        // runs, SlopeFactor keeps its last value.
        if (raycastcounter >= 10) {
            // An idle formation (Opmode 0) skips the raycast and uses neutral values.
            if (Opmode != 0) {
                // Casts 1.5 units down from the pivot. A miss, for example when the pivot is in
                // the air, falls back to neutral values.
                if (Physics.Raycast(transform.position, -Vector3.up, out RayHitDown, 1.5f)) {
                    if (RayHitDown.transform.tag == "Terrain") {
                        // Angle between ground normal and the backward facing; 90 on flat ground.
                        // Facing uphill lowers it, so SlopeFactor 90/angle rises above 1 and pushes
                        // harder on the climb, as for the player, horse and soldiers; downhill it
                        // drops below 1. Example: 120 degrees (downhill) gives 0.75.
                        SlopeAngle = Vector3.Angle(RayHitDown.normal, -transform.forward);
                        if (SlopeAngle != 0f) {
                            SlopeFactor = 90f / SlopeAngle;
                        }
                        else {
                            SlopeFactor = 1f;
                        }
                    }
                    else {
                        // Any hit on a collider not tagged Terrain uses fixed values. A
                        // SlopeFactor of 1.25 pushes 25% harder than on flat ground.
                        SlopeAngle = 40f;
                        SlopeFactor = 1.25f;
                    }
                }
                else {
                    SlopeAngle = 90f;
                    SlopeFactor = 1f;
                }
            }
            else {
                SlopeAngle = 90f;
                SlopeFactor = 1f;
            }
            raycastcounter = 0;
        }
    }

    void Update()
    {
        // The else-if chain gives line precedence over column and column over wedge. If a second
        // layout is ordered while an earlier flag is still set, the earlier layout keeps winning
        // until its stop fires.
        if (LineLerp) {
            // t grows by 0.1 per second, so it reaches about 0.3 in the three-second window;
            // SmoothStep(0, 1, 0.3) = 0.216. Each frame lerps from the current position, so the
            // slot covers that fraction of the remaining distance every frame, and most of the
            // move happens well before t nears 1.
            t += Time.deltaTime * 0.1f;
            for (int i = 0; i <= 15; i++) {
                // Unlike the wedge branch, this branch and the column branch do not skip null
                // slots.
                UnitPositions[i].transform.localPosition = Vector3.Lerp(UnitPositions[i].transform.localPosition, UnitLinePositions[i], Mathf.SmoothStep(0f, 1f, t));
            }
        }
        else if (ColoumnLerp) {
            t += Time.deltaTime * 0.1f;
            for (int i = 0; i <= 15; i++) {
                UnitPositions[i].transform.localPosition = Vector3.Lerp(UnitPositions[i].transform.localPosition, UnitColumnPositions[i], Mathf.SmoothStep(0f, 1f, t));
            }
        }
        else if (WedgeLerp) {
            t += Time.deltaTime * 0.1f;
            for (int i = 0; i <= 15; i++) {
                if (UnitPositions[i] != null) {
                    // The wedge uses raw t without SmoothStep and skips null slots.
                    UnitPositions[i].transform.localPosition = Vector3.Lerp(UnitPositions[i].transform.localPosition, UnitWedgePositions[i], t);
                }
            }
        }
        

        if (Opmode == 0) {
        }
        else if (Opmode == 1) {
            // Uses the formation's own height for the target, so LookRotation yields a pure yaw
            // toward the player.
            Vector3 relativePos = new Vector3(PlayerMotor.PosX, transform.position.y, PlayerMotor.PosZ) - transform.position;
            Quaternion rotation = Quaternion.LookRotation(relativePos);
            // Turns at most 60 degrees per second toward the player.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, Time.deltaTime * 60f);

            // Pushes only while more than 8 units away. The line layout gets a smaller force
            // constant (220000) than the other layouts (300000), and both are scaled by
            // SlopeFactor and SpeedMultiplier.
            if (relativePos.magnitude > 8f) {
                if (FormationState == 1) {
                    FormationRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * 220000f * SpeedMultiplier);
                }
                else {
                    FormationRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * 300000f * SpeedMultiplier);
                }
            }
        }
        else if (Opmode == 2) {

        }
        else if (Opmode == 3) {
            Vector3 relativePos = new Vector3(TargetWaypoint.x, transform.position.y, TargetWaypoint.z) - transform.position;
            Quaternion rotation = Quaternion.LookRotation(relativePos);
            // Unlike follow mode, yaw is set outright to face the waypoint each frame, plus the
            // RandomRotationSpeed offset, instead of turning gradually.
            transform.eulerAngles = new Vector3(rotation.eulerAngles.x, rotation.eulerAngles.y + RandomRotationSpeed * Time.deltaTime * 100f, rotation.eulerAngles.z);
            if (relativePos.magnitude > 8f) {
                if (FormationState == 1) {
                    FormationRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * 260000f * SpeedMultiplier);
                }
                else {
                    FormationRigidbody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * 350000f * SpeedMultiplier);
                }
            }
        }
        else if (Opmode == 10) {
        }

        // RotationSpeed here is still the previous frame's value, since it is recomputed on the
        // next line.
        Speed =  FormationRigidbody.velocity.magnitude + RotationSpeed;
        // Example: yaw going from 10 to 12 degrees in a 0.02 s frame gives 2 × 0.02 × 50 = 2.
        // Crossing the 0/360 boundary, say from 359 to 1, yields a difference of 358.
        RotationSpeed = Mathf.Abs((rotationlastframe - transform.eulerAngles.y)) * Time.deltaTime * 50;
        rotationlastframe = transform.eulerAngles.y;
    }
}
