/*
 * Drives one infantry soldier or officer as a Rigidbody figure whose behaviour is chosen by the
 * integer Opmode. The IdleSpeedTimer coroutine wakes at random intervals to raise morale, enter or
 * leave panic, and roll fresh speeds, turn rates, aiming and drum music for the current mode.
 * FixedUpdate then applies forces and facing on every physics step. It reads RelativePos and
 * RelativePosMagnitudeSqr, which the UpdateOpmode methods refresh every 30 steps and whenever a
 * setter calls them. Start adds the figure to the WarManager force counts, and SoldierDeath takes
 * it back out, releases it from managers, strongholds, cannons and formations, and leaves the body
 * to physics until it is destroyed off screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoldierMotor : MonoBehaviour
{
    /// <summary>
    /// Most branches read FromOfficerAI when Officer is true and FromSoldierAI otherwise, for
    /// targets, waypoints, faction, retreat point and state text.
    /// </summary>
    public SoldierAI FromSoldierAI;

    public OfficerAI FromOfficerAI;

    public bool NearPlayer;

    public bool TalkingToHuman;

    public Animator HumanAnimator;

    public Rigidbody HumanRigidBody;

    public int Sector;

    /// <summary>
    /// Measured, not commanded: FixedUpdate overwrites it each step with the Rigidbody's velocity
    /// magnitude, and the stuck checks and footstep sound read it.
    /// </summary>
    public float Speed;

    /// <summary>
    /// Rolled by the timer as a percentage between SpeedMinPct and SpeedMax. Only idle movement
    /// turns it into velocity, scaled by 0.02, so the default roll of 40 to 100 gives 0.8 to 2
    /// units per second.
    /// </summary>
    private float SpeedCurrent;

    public float SpeedMultiplier;

    public float SpeedMinPct = 40f;

    private float SpeedMax = 100f;

    /// <summary>
    /// Chance per timer tick that an idle figure keeps its rolled speed: at 0.3, roughly 3 ticks in
    /// 10 walk and the rest set SpeedCurrent to zero.
    /// </summary>
    public float MoveActivity = 0.3f;

    public float BaseSpeedFactor = 1f;

    /// <summary>
    /// Scales the random turn-rate ranges, which are ±0.6 in idle mode and ±0.8 in modes 1 and 2.
    /// </summary>
    public float RotationSpeedFactor = 1f;

    /// <summary>
    /// Horizontal offset from the figure to its current goal (player, defend position, waypoint or
    /// retreat point), with the goal's y replaced by the figure's own height. FixedUpdate compares
    /// the squared length below against squared thresholds, for example 5f * 5f = 25 for a 5 unit
    /// stop distance.
    /// </summary>
    private Vector3 RelativePos;

    private float RelativePosMagnitudeSqr;

    /// <summary>
    /// The timer raises this by 1 per tick, or by 4 while FlagBearerNear is set, and the figure
    /// panics at 25 or below. Nothing in this class lowers it.
    /// </summary>
    public float Morale;

    /// <summary>
    /// Upper bound in seconds of the random wait between timer ticks; the lower bound is fixed at 1
    /// second.
    /// </summary>
    public float MotorTimerSeconds = 3f;

    private float RotationSpeed;

    /// <summary>
    /// Values handled here: 0 idle wander, 1 head for the player or DefendPosition, 2 face a fight
    /// target, 3 travel to the AI waypoint, 4 run to the waypoint, 10 panic retreat. UpdateOpmode1
    /// writes 5 directly on reaching DefendPosition, and 5 matches no branch in the timer or
    /// FixedUpdate, so no driving force is applied.
    /// </summary>
    public int Opmode;

    /// <summary>
    /// Holds the mode that was active when panic began, so the timer can restore it once morale
    /// rises above 25.
    /// </summary>
    public int OpmodeBeforePanic;

    public bool Alert;

    public bool NightDetection;

    public bool InFormation;

    /// <summary>
    /// Set by ManDefenses; switches mode 1's goal from the player to DefendPosition.
    /// </summary>
    public bool Defending;

    public Vector3 DefendPosition;

    /// <summary>
    /// Set by SoldierDeath; while true, FixedUpdate skips all movement and footstep logic.
    /// </summary>
    public bool Dead;

    private Vector3 RallyPoint;

    /// <summary>
    /// Used only while InFormation: footstep pitch and WalkSpeed take their speed from it, and
    /// death removes the figure from its soldier list.
    /// </summary>
    public FormationMotor FromFormationMotor;

    public bool Officer;

    public bool Artillerist;

    public bool ArtilleryOfficer;

    public bool FlagBearer;

    public bool Musician;

    public bool SaberAttack;

    public GameObject Saber;

    public GameObject BeltSaber;

    public GameObject Armature;

    public GameObject SoldierMesh;

    public MeshRenderer SoldierLOD1MeshRend;

    public GameObject Musket;

    public bool Aiming;

    public bool MusketLoaded;

    public GameObject Bayonet;

    public GameObject BayonetDmgCol;

    public GameObject MusketFireSmoke;

    public GameObject MusketFireParticles;

    public GameObject MusketSmokeCloudParticles;

    public GameObject Pistol;

    public GameObject BeltPistol;

    public GameObject FlagBearerNear;

    /// <summary>
    /// In transit mode a charge pushes harder and skips the arrival check, and the musket stays
    /// aligned with the body.
    /// </summary>
    public bool BayonetCharge;

    public GameObject LeftHand;

    public GameObject RightHand;

    private RaycastHit RayHitDown;

    /// <summary>
    /// Counts physics steps between slope samples; the sample runs when it reaches 30.
    /// </summary>
    private int raycastcounter;

    /// <summary>
    /// Counts physics steps between goal refreshes in FixedUpdate; the Opmode0 and Opmode1 setters
    /// reset it after refreshing immediately.
    /// </summary>
    private int framecounter;

    /// <summary>
    /// Angle in degrees between the ground normal under the figure and its backward direction; flat
    /// ground gives 90.
    /// </summary>
    public float SlopeAngle;

    /// <summary>
    /// Multiplier on pushing forces, 90 / SlopeAngle, so it is above 1 facing uphill and below 1
    /// facing downhill.
    /// </summary>
    public float SlopeFactor;

    public GameObject BloodSplatterParticles;

    public AudioSource MusketAudioSource;

    public AudioSource MainAudioSource;

    public AudioSource FootStepsSource;

    /// <summary>
    /// Endless loop, kept to one running instance by OnEnable and stopped by SoldierDeath. Each
    /// tick applies morale first, then panic entry or exit, then the mode-specific rolls, so a tick
    /// that ends panic also applies the restored mode's rolls.
    /// </summary>
    private IEnumerator IdleSpeedTimer()
    {
        while (true)
        {
            // A fresh random wait each tick, from 1 to 3 seconds with the default
            // MotorTimerSeconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, MotorTimerSeconds));

            // morale
            if (FlagBearerNear)
            {
                // Adding 4 only at 96 or below keeps this path at 100 or less; the plain step can
                // reach 100.5 from 99.5.
                if (Morale <= 96f)
                {
                    Morale += 4f;
                }
            }
            else
            {
                if (Morale <= 99.5f)
                {
                    Morale++;
                }
            }
            if (Morale <= 25f)
            {
                // The guard keeps later low-morale ticks from overwriting OpmodeBeforePanic with
                // 10.
                if (Opmode != 10)
                {
                    OpmodeBeforePanic = Opmode;
                    Opmode10();

                    // display panic state text
                    if (UnityEngine.Random.value > 0.6f)
                    {
                        // About a 40% chance of the shout, since Random.value must exceed 0.6.
                        MainAudioSource.PlayOneShot(SoundClips.Instance.TheyAreEveryWhere);
                    }
                    if (!Officer)
                    {
                        FromSoldierAI.DisplayStateText.SetActive(true);
                        FromSoldierAI.DisplayStateText.GetComponent<TextMesh>().text = "!";
                        // Retreat target is a random offset on x and z; the int overload of
                        // Random.Range excludes its maximum, so offsets run from -300 to 299
                        // units.
                        FromSoldierAI.RetreatPostion = new Vector3(transform.position.x + UnityEngine.Random.Range(-300, 300), transform.position.y, transform.position.z + UnityEngine.Random.Range(-300, 300));
                    }
                    else
                    {
                        FromOfficerAI.DisplayStateText.SetActive(true);
                        FromOfficerAI.DisplayStateText.GetComponent<TextMesh>().text = "!";
                        FromOfficerAI.RetreatPostion = new Vector3(transform.position.x + UnityEngine.Random.Range(-300, 300), transform.position.y, transform.position.z + UnityEngine.Random.Range(-300, 300));
                    }
                }
            }
            else if (Opmode == 10)
            {
                // reset state to prev
                if (OpmodeBeforePanic == 0)
                {
                    // Runs on the first tick with morale above 25 while panicking. Only saved
                    // modes 0 to 4 are re-entered through their setters, and the "!" marker is
                    // hidden either way.
                    Opmode0();
                }
                else if (OpmodeBeforePanic == 1)
                {
                    Opmode1();
                }
                else if (OpmodeBeforePanic == 2)
                {
                    Opmode2();
                }
                else if (OpmodeBeforePanic == 3)
                {
                    Opmode3();
                }
                else if (OpmodeBeforePanic == 4)
                {
                    Opmode4();
                }
                if (!Officer)
                {
                    FromSoldierAI.DisplayStateText.SetActive(false);
                }
                else
                {
                    FromOfficerAI.DisplayStateText.SetActive(false);
                }
            }

            // idle
            if (Opmode == 0)
            {
                // Example: with defaults, a roll of 70 becomes 1.4 units per second of forward
                // velocity in FixedUpdate, unless the MoveActivity check below zeroes it.
                SpeedCurrent = UnityEngine.Random.Range(SpeedMinPct, SpeedMax);

                if (InFormation && !Dead)
                {
                    // Resets local rotation so a figure in formation faces the same way as its
                    // parent.
                    transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }


                if (!Artillerist)
                {
                    // Idle non-artillerists lower their weapon, and idle musicians stop their
                    // drums.
                    if (HumanAnimator.GetBool("Aim"))
                    {
                        HumanAnimator.SetBool("Aim", false);
                    }
                    if (Musician && MainAudioSource.isPlaying)
                    {
                        MainAudioSource.Stop();
                    }
                }

                if (UnityEngine.Random.value > MoveActivity)
                {
                    SpeedCurrent = 0f;
                }
                // About a 40% chance of turning this tick; otherwise the figure holds its heading.
                if (UnityEngine.Random.value >= 0.6f)
                {
                    RotationSpeed = UnityEngine.Random.Range(-0.6f * RotationSpeedFactor, 0.6f * RotationSpeedFactor);
                }
                else
                {
                    RotationSpeed = 0f;
                }
            }

            // feature/idle routine - can be used when the soldier has nothing to do
            if (Opmode == 1)
            {
                RotationSpeed = UnityEngine.Random.Range(-0.8f * RotationSpeedFactor, 0.8f * RotationSpeedFactor);
                SpeedCurrent = UnityEngine.Random.Range((SpeedMax * 0.9f), SpeedMax);
                // Starts the looping march drum only when nothing is playing. The clip, range and
                // loop are set only when a different clip is loaded, and loop is set again before
                // every Play.
                if (Musician && !MainAudioSource.isPlaying)
                {
                    if (MainAudioSource.clip != SoundClips.Instance.DrumsMarch)
                    {
                        MainAudioSource.clip = SoundClips.Instance.DrumsMarch;
                        MainAudioSource.minDistance = 12f;
                        MainAudioSource.loop = true;
                    }

                    MainAudioSource.loop = true;
                    MainAudioSource.Play();
                }
                // Jumps only when almost still and more than 20 units from the goal (squared 400).
                if (Speed <= 0.01f) // shouldn't happen, but just in case soldier is stuck
                {
                    if (RelativePosMagnitudeSqr > 20f * 20f)
                    {
                        Jump();
                    }
                }
            }

            // fight routine - used when soldier has a fighting target
            else if (Opmode == 2)
            {
                RotationSpeed = UnityEngine.Random.Range(-0.8f * RotationSpeedFactor, 0.8f * RotationSpeedFactor);
                SpeedCurrent = 0;

                // aim gun
                if (!Officer)
                {
                    if (FromSoldierAI.TargetMain != null)
                    {
                        // 70% of draws aim standing, once, until aiming stops. The other 30% set
                        // the crouch flag and re-align the musket on every such draw, even when
                        // already aiming.
                        if (UnityEngine.Random.value > 0.3)
                        {
                            if (!Aiming)
                            {
                                HumanAnimator.SetBool("Aim", true);
                                Aiming = true;
                                Musket.transform.rotation = transform.rotation;
                            }
                        }
                        else
                        {
                            HumanAnimator.SetBool("AimCrouching", true);
                            Aiming = true;
                            Musket.transform.rotation = transform.rotation;
                        }
                    }
                    else
                    {
                        // With no target left, the weapon is lowered and the body is levelled.
                        if (Aiming)
                        {
                            StopAiming();
                        }
                    }
                }
                else
                {
                    if (!(FromOfficerAI.TargetMain == null))
                    {
                        if (!Aiming)
                        {
                            HumanAnimator.SetBool("Aim", true);
                            Aiming = true;
                        }
                    }
                    else
                    {
                        if (Aiming)
                        {
                            StopAiming();
                        }
                    }
                }
            }

            // transit routine - used when target is far
            else if (Opmode == 3)
            {
                // The march drum plays only while the soldier controller is not disabled.
                if (Musician && !FromSoldierAI.FromSoldierCTRL.Disabled && !MainAudioSource.isPlaying)
                {
                    if (MainAudioSource.clip != SoundClips.Instance.DrumsMarch)
                    {
                        MainAudioSource.clip = SoundClips.Instance.DrumsMarch;
                        MainAudioSource.minDistance = 12f;
                        MainAudioSource.loop = true;
                    }

                    MainAudioSource.loop = true;
                    MainAudioSource.Play();
                }
                // Unlike mode 1, transit jumps on any near-zero speed, with no distance check.
                if (Speed <= 0.01f) // shouldn't happen, but just in case soldier is stuck
                {
                    Jump();
                }
            }

            // run routine - used to run to a waypoint
            else if (Opmode == 4)
            {
                SpeedCurrent = UnityEngine.Random.Range((SpeedMax * 0.9f), SpeedMax);
            }
        }
    }

    /// <summary>
    /// Clears the aim flags, returns a non-officer's musket to a fixed local carry pose, and keeps
    /// only the yaw. This stands upright a figure that LookRotation had pitched toward a target.
    /// </summary>
    public void StopAiming()
    {
        HumanAnimator.SetBool("Aim", false);
        if (!Officer)
        {
            HumanAnimator.SetBool("AimCrouching", false);
            Musket.transform.localRotation = Quaternion.Euler(254.4f, 94.8f, 156.4f);
        }
        Aiming = false;
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
    }
    public void ManDefenses()
    {
        Defending = true;
    }

    /// <summary>
    /// One-off upward push of random strength, applied with the default force mode in a single
    /// call; nothing here limits how often it is called.
    /// </summary>
    public void Jump()
    {
        HumanRigidBody.AddForce(transform.up * UnityEngine.Random.Range(11000f, 12500f));
    }
    /// <summary>
    /// Death cleanup must mirror Start: each force count added there is subtracted here, once.
    /// Sector arrays are indexed with Sector - 1, so Sector must be 1-based and within
    /// the array length.
    /// </summary>
    public void SoldierDeath()
    {
        // clean-up
        if (SoldierManager.Instance.SoldiersNear.Contains(gameObject))
        {
            // Removes the figure from the manager's near and following lists when present.
            SoldierManager.Instance.SoldiersNear.Remove(gameObject);
        }
        if (SoldierManager.Instance.SoldiersFollowing.Contains(gameObject))
        {
            SoldierManager.Instance.SoldiersFollowing.Remove(gameObject);
        }

        gameObject.tag = "Corpse";

        HumanAnimator.SetFloat("WalkSpeed", 0f);
        // With the animator off and all constraints released, the Rigidbody can topple freely.
        HumanAnimator.enabled = false;
        HumanRigidBody.constraints = RigidbodyConstraints.None;
        Dead = true;

        FootStepsSource.enabled = false;
        if (Musician)
        {
            MainAudioSource.enabled = false;
        }

        if (!Officer)
        {
            // The bayonet collider may be absent; when present and active, it is switched off.
            if (!(BayonetDmgCol == null))
            {
                if (BayonetDmgCol.activeSelf)
                {
                    BayonetDmgCol.SetActive(false);
                }
            }
            // Faction 1 leaves the Confederate list and faction 2 the Union list, and each then
            // has the stronghold recompute. No other faction value is handled.
            if (FromSoldierAI.StrongholdNear)
            {
                if (FromSoldierAI.Faction == 1)
                {
                    FromSoldierAI.Stronghold.GetComponent<StrongpointControl>().ConfederateSoldiersNear.Remove(gameObject);
                    FromSoldierAI.Stronghold.GetComponent<StrongpointControl>().UpdateStrongpoint();
                }
                else if (FromSoldierAI.Faction == 2)
                {
                    FromSoldierAI.Stronghold.GetComponent<StrongpointControl>().UnionSoldiersNear.Remove(gameObject);
                    FromSoldierAI.Stronghold.GetComponent<StrongpointControl>().UpdateStrongpoint();
                }
            }
            if (FromSoldierAI.Faction == 1)
            {
                // Example: Sector 3 uses index 2. Total deaths and either the artillery or the
                // infantry death count rise by one, and both force counts fall by one.
                WarManager.Instance.ConfederateSectorDeaths[Sector - 1]++;
                WarManager.Instance.ConfederateForceCount--;
                WarManager.Instance.ConfederateSectorForces[Sector - 1]--;

                if (Artillerist || ArtilleryOfficer)
                {
                    WarManager.Instance.ConfederateSectorDeathsArt[Sector - 1]++;
                }
                else
                {
                    WarManager.Instance.ConfederateSectorDeathsInf[Sector - 1]++;

                }
            }
            else
            {
                WarManager.Instance.UnionSectorDeaths[Sector - 1]++;
                WarManager.Instance.UnionForceCount--;
                WarManager.Instance.UnionSectorForces[Sector - 1]--;
                if (Artillerist || ArtilleryOfficer)
                {
                    WarManager.Instance.UnionSectorDeathsArt[Sector - 1]++;
                }
                else
                {
                    WarManager.Instance.UnionSectorDeathsInf[Sector - 1]++;
                }
            }

            if (FromSoldierAI.CommandedByPlayer)
            {
                SoldierManager.Instance.SoldiersCommanded.Remove(gameObject);
                FromSoldierAI.DisplayText.SetActive(false);
            }
            // A soldier's detector is checked for null; the officer path deactivates its detector
            // without that check.
            if (!(FromSoldierAI.SoldierDetect == null))
            {
                FromSoldierAI.SoldierDetect.SetActive(false);
            }
            // Disabling the AI component and stopping its coroutines ends all further decisions
            // for this body.
            FromSoldierAI.enabled = false;
            FromSoldierAI.StopAllCoroutines();
        }
        else
        {
            if (FromOfficerAI.StrongholdNear)
            {
                if (FromOfficerAI.Faction == 1)
                {
                    FromOfficerAI.Stronghold.GetComponent<StrongpointControl>().ConfederateSoldiersNear.Remove(gameObject);
                    FromOfficerAI.Stronghold.GetComponent<StrongpointControl>().UpdateStrongpoint();
                }
                else if (FromOfficerAI.Faction == 2)
                {
                    FromOfficerAI.Stronghold.GetComponent<StrongpointControl>().UnionSoldiersNear.Remove(gameObject);
                    FromOfficerAI.Stronghold.GetComponent<StrongpointControl>().UpdateStrongpoint();
                }
            }
            if (FromOfficerAI.Faction == 1)
            {
                WarManager.Instance.ConfederateSectorDeaths[Sector - 1]++;
                WarManager.Instance.ConfederateForceCount--;
                WarManager.Instance.ConfederateSectorForces[Sector - 1]--;
                if (Artillerist || ArtilleryOfficer)
                {
                    WarManager.Instance.ConfederateSectorDeathsArt[Sector - 1]++;
                }
                else
                {
                    WarManager.Instance.ConfederateSectorDeathsInf[Sector - 1]++;

                }
            }
            else
            {
                WarManager.Instance.UnionSectorDeaths[Sector - 1]++;
                WarManager.Instance.UnionForceCount--;
                WarManager.Instance.UnionSectorForces[Sector - 1]--;
                if (Artillerist || ArtilleryOfficer)
                {
                    WarManager.Instance.UnionSectorDeathsArt[Sector - 1]++;
                }
                else
                {
                    WarManager.Instance.UnionSectorDeathsInf[Sector - 1]++;
                }
            }
            if (FromOfficerAI.CommandedByPlayer)
            {
                SoldierManager.Instance.SoldiersCommanded.Remove(gameObject);
                FromOfficerAI.DisplayText.SetActive(false);
            }
            FromOfficerAI.SoldierDetect.SetActive(false);
            FromOfficerAI.enabled = false;
            FromOfficerAI.StopAllCoroutines();
            // The saber collider is switched off so the dead officer's blade no longer collides.
            Saber.GetComponent<Collider>().enabled = false;
            // check for if cannon crew - no use of cannon if no officers
            if (Artillerist || ArtilleryOfficer)
            {
                // Prefers a CannonControl among the crew position's parents and otherwise uses
                // Gun42PounderControl. It clears whichever crew slot holds this object and leaves
                // the other slot untouched.
                if (FromOfficerAI.CannonCrewPos != null)
                {
                    if (FromOfficerAI.CannonCrewPos.GetComponentInParent<CannonControl>() != null)
                    {
                        if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<CannonControl>().CrewGunner)
                        {
                            FromOfficerAI.CannonCrewPos.GetComponentInParent<CannonControl>().CrewGunner = null;
                        }
                        else if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<CannonControl>().CrewArtillerist)
                        {
                            FromOfficerAI.CannonCrewPos.GetComponentInParent<CannonControl>().CrewArtillerist = null;
                        }
                    }
                    else
                    {
                        if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<Gun42PounderControl>().CrewGunner)
                        {
                            FromOfficerAI.CannonCrewPos.GetComponentInParent<Gun42PounderControl>().CrewGunner = null;
                        }
                        else if (gameObject == FromOfficerAI.CannonCrewPos.GetComponentInParent<Gun42PounderControl>().CrewArtillerist)
                        {
                            FromOfficerAI.CannonCrewPos.GetComponentInParent<Gun42PounderControl>().CrewArtillerist = null;
                        }

                    }
                }

            }
        }

        // if in formation, leave it; an empty formation is destroyed
        if (InFormation)
        {
            // Unparenting lets the body fall on its own; when the last member leaves, the
            // formation is destroyed.
            FromFormationMotor.FromFormationStats.Soldiers.Remove(gameObject);
            gameObject.transform.parent = null;
            if (FromFormationMotor.FromFormationStats.Soldiers.Count <= 0)
            {
                FromFormationMotor.DestroyFormation();
            }
        }

        GetComponent<HumanStats>().enabled = false;
        // The corpse is checked for removal 120 to 179 seconds later, and DisablePhysics runs
        // after 4 seconds, once the body has had time to fall.
        DestroyDelay();
        Invoke("DisablePhysics", 4f);

        StopCoroutine("IdleSpeedTimer");
        // A spin of 4 radians per second about the world x axis tips the body over.
        HumanRigidBody.angularVelocity = new Vector3(4f, 0f, 0f);
        StopAllCoroutines();
        // Disabling the component stops FixedUpdate for this figure.
        this.enabled = false;
    }
    /// <summary>
    /// Turns off gravity, puts the Rigidbody to sleep and disables the capsule, so the corpse stays
    /// where it landed and no longer collides.
    /// </summary>
    private void DisablePhysics()
    {
        HumanRigidBody.useGravity = false;
        HumanRigidBody.Sleep();
        GetComponent<CapsuleCollider>().enabled = false;
    }

    private void DeathCheckIfFallen()
    {
        if (!(transform.rotation.x >= 45f))
        {
            if (!(transform.rotation.x <= -45f))
            {
                if (!(transform.rotation.z >= 45f))
                {
                    if (!(transform.rotation.z <= -45f))
                    {
                        transform.rotation = Quaternion.Euler(90f, transform.rotation.y, transform.rotation.z);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The int overload excludes its maximum, so the delay is 120 to 179 whole seconds.
    /// </summary>
    private void DestroyDelay()
    {
        Invoke("DestroyCorpseIfInvisible", UnityEngine.Random.Range(120, 180));
    }

    /// <summary>
    /// Looks at the first Renderer found on the object or its children. If any camera still sees
    /// it, another delay is scheduled, so a corpse only disappears out of view.
    /// </summary>
    private void DestroyCorpseIfInvisible()
    {
        if (!(GetComponentInChildren<Renderer>().isVisible))
        {
            Destroy(gameObject);
        }
        else
        {
            DestroyDelay();
        }
    }

    /// <summary>
    /// Applies one idle turn step immediately with the current RotationSpeed, then restarts the
    /// refresh counter.
    /// </summary>
    public void Opmode0()
    {
        Opmode = 0;

        UpdateOpmode0();
        framecounter = 0;
    }

    /// <summary>
    /// Refreshes the goal and distance at once, so FixedUpdate never acts on a distance left over
    /// from the previous mode. If the figure is defending and already within 2 units, this can
    /// leave Opmode at 5.
    /// </summary>
    public void Opmode1()
    {
        Opmode = 1;
        UpdateOpmode1();
        framecounter = 0;
    }

    /// <summary>
    /// Only the mode changes here; aiming is decided on the next timer tick and facing in
    /// FixedUpdate.
    /// </summary>
    public void Opmode2()
    {
        Opmode = 2;
    }

    /// <summary>
    /// Refreshes the soldier's or officer's waypoint direction at once.
    /// </summary>
    public void Opmode3()
    {
        Opmode = 3;
        if (!Officer)
        {
            UpdateOpmode3();
        }
        else
        {
            UpdateOpmode3Officer();
        }
    }

    /// <summary>
    /// No immediate refresh: RelativePosMagnitudeSqr keeps its previous value until FixedUpdate's
    /// counter reaches 30 and calls UpdateOpmode4.
    /// </summary>
    public void Opmode4()
    {
        Opmode = 4;
    }

    /// <summary>
    /// Facing toward the retreat point is likewise set only by FixedUpdate, after up to 30 steps.
    /// </summary>
    public void Opmode10()
    {
        Opmode = 10;
    }

    // update info routines

    private void UpdateOpmode0()
    {
        // Example: at 0.6 with a 0.02 second step, the turn is 0.6 × 0.02 × 75 = 0.9 degrees per
        // step. Rates of 0.15 or less are ignored.
        if (Mathf.Abs(RotationSpeed) > 0.15f)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + RotationSpeed * Time.deltaTime * 75f, transform.eulerAngles.z);
        }
    }

    private void UpdateOpmode1()
    {
        if (!Defending)
        {
            // The player's position is flattened to the figure's own height, so LookRotation
            // yields a pure yaw.
            RelativePos = new Vector3(PlayerMotor.PlayerPos.x, transform.position.y, PlayerMotor.PlayerPos.z) - transform.position;
            Quaternion rotation = Quaternion.LookRotation(RelativePos);
            RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

            transform.rotation = rotation;
        }
        else
        {
            RelativePos = new Vector3(DefendPosition.x, transform.position.y, DefendPosition.z) - transform.position;
            RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;
            // Within 2 units (squared 4) the figure stops turning and switches to mode 5.
            if (RelativePosMagnitudeSqr > 2f * 2f)
            {
                Quaternion rotation = Quaternion.LookRotation(RelativePos);
                transform.rotation = rotation;
            }
            else
            {
                Opmode = 5;
            }
        }
    }

    private void UpdateOpmode3()
    {
        // Same flattened waypoint aim as UpdateOpmode4; transit and run modes differ only in the
        // forces FixedUpdate applies.
        RelativePos = new Vector3(FromSoldierAI.Waypoint.x, transform.position.y, FromSoldierAI.Waypoint.z) - transform.position;
        Quaternion rotation = Quaternion.LookRotation(RelativePos);
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

        transform.rotation = rotation;
    }

    private void UpdateOpmode3Officer()
    {
        RelativePos = new Vector3(FromOfficerAI.Waypoint.x, transform.position.y, FromOfficerAI.Waypoint.z) - transform.position;
        Quaternion rotation = Quaternion.LookRotation(RelativePos);
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

        transform.rotation = rotation;
    }

    private void UpdateOpmode4()
    {
        RelativePos = new Vector3(FromSoldierAI.Waypoint.x, transform.position.y, FromSoldierAI.Waypoint.z) - transform.position;
        Quaternion rotation = Quaternion.LookRotation(RelativePos);
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

        transform.rotation = rotation;
    }

    private void UpdateOpmode4Officer()
    {
        RelativePos = new Vector3(FromOfficerAI.Waypoint.x, transform.position.y, FromOfficerAI.Waypoint.z) - transform.position;
        Quaternion rotation = Quaternion.LookRotation(RelativePos);
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;

        transform.rotation = rotation;
    }

    private void UpdateOpmode10()
    {
        // Uses the retreat point rolled when panic began.
        RelativePos = new Vector3(FromSoldierAI.RetreatPostion.x, transform.position.y, FromSoldierAI.RetreatPostion.z) - transform.position;
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;
        // A zero direction is skipped so LookRotation never receives a zero vector when the figure
        // is exactly on its retreat point.
        if (!(RelativePos == new Vector3(0, 0, 0)))
        {
            Quaternion rotation = Quaternion.LookRotation(RelativePos);
            transform.rotation = rotation;
        }
    }

    private void UpdateOpmode10Officer()
    {
        RelativePos = new Vector3(FromOfficerAI.RetreatPostion.x, transform.position.y, FromOfficerAI.RetreatPostion.z) - transform.position;
        RelativePosMagnitudeSqr = RelativePos.sqrMagnitude;
        if (!(RelativePos == new Vector3(0, 0, 0)))
        {
            Quaternion rotation = Quaternion.LookRotation(RelativePos);
            transform.rotation = rotation;
        }
    }



    private void OnEnable()
    {
        // Stopping first means that re-enabling the component never leaves two timer loops
        // running.
        StopAllCoroutines();
        StartCoroutine("IdleSpeedTimer");
    }

    private void Start()
    {
        RallyPoint = transform.position;

        // Every figure starts with a loaded musket, so aiming immediately aligns it.
        MusketLoaded = true;

        if (Officer)
        {
            // Faction 1 is counted as Confederate and any other value as Union, matching the split
            // in SoldierDeath.
            if (FromOfficerAI.Faction == 1)
            {
                WarManager.Instance.ConfederateForceCount++;
                WarManager.Instance.ConfederateSectorForces[Sector - 1]++;
            }
            else
            {
                WarManager.Instance.UnionForceCount++;
                WarManager.Instance.UnionSectorForces[Sector - 1]++;
            }
        }
        else
        {
            if (FromSoldierAI.Faction == 1)
            {
                WarManager.Instance.ConfederateForceCount++;
                WarManager.Instance.ConfederateSectorForces[Sector - 1]++;
            }
            else
            {
                WarManager.Instance.UnionForceCount++;
                WarManager.Instance.UnionSectorForces[Sector - 1]++;
            }
        }
    }

    private void FixedUpdate()
    {
        // Speed updates every step, while the slope sample below runs every 30 steps (0.6 seconds
        // at a 0.02 second step).
        Speed = HumanRigidBody.velocity.magnitude;
        raycastcounter++;
        if (raycastcounter >= 30)
        {
            // Idle figures skip the raycast and use the neutral values.
            if (Opmode != 0)
            {
                // check how steep hill is
                if (Physics.Raycast(transform.position, -Vector3.up, out RayHitDown, 1.5f))
                {
                    if (RayHitDown.transform.tag == "Terrain")
                    {
                        // Example: facing uphill, the normal leans backward and the angle drops to
                        // 60, so the factor is 1.5 (2.25 where it is squared). Facing downhill at
                        // 120, the factor is 0.75.
                        SlopeAngle = Vector3.Angle(RayHitDown.normal, -transform.forward);
                        if (SlopeAngle != 0f)
                        {
                            SlopeFactor = 90f / SlopeAngle;
                        }
                        else
                        {
                            SlopeFactor = 1f;
                        }
                    }
                    else if (RayHitDown.transform.tag == "EarthWorks")
                    {
                        if (SlopeAngle != 0f)
                        {
                            // Earthworks reuse the SlopeAngle left from the previous sample and
                            // scale by 1.7, so a previous 90 gives 1.7.
                            SlopeFactor = (90f / SlopeAngle) * 1.7f;
                        }
                        else
                        {
                            SlopeFactor = 1f;
                        }
                    }
                    else
                    {
                        // Any other tagged surface gets a neutral factor of 1.
                        SlopeAngle = 40f;
                        SlopeFactor = 1f;
                    }
                }
                else
                {
                    SlopeAngle = 90f;
                    SlopeFactor = 1f;
                }
            }
            else
            {
                SlopeAngle = 90f;
                SlopeFactor = 1f;
            }
            raycastcounter = 0;
        }
        if (!Dead)
        {
            // soldier sounds
            if (!Musician)
            {
                // Example: at speed 2, footsteps play at pitch 0.9 and volume 0.07. The first Play
                // only starts the sound, and pitch and volume are set on the next step.
                if (Speed > 0.1f)
                {
                    if (!InFormation)
                    {
                        if (FootStepsSource.isPlaying)
                        {
                            FootStepsSource.pitch = (0.4f) + (Speed * 0.25f);
                            FootStepsSource.volume = 0.03f + (Speed * 0.02f);
                        }
                        else
                        {
                            FootStepsSource.Play();
                        }
                    }
                    else
                    {
                        // In formation, the formation's speed drives the sound, with each added
                        // term clamped to 0..10.
                        FootStepsSource.pitch = (0.4f) + (Mathf.Clamp(FromFormationMotor.Speed * 0.25f, 0, 10));
                        FootStepsSource.volume = 0.03f + (Mathf.Clamp(FromFormationMotor.Speed * 0.02f, 0, 10));
                        if (!FootStepsSource.isPlaying)
                        {
                            FootStepsSource.Play();
                        }
                    }
                }
                else if (FootStepsSource.volume > 0.01f)
                {
                    // When nearly still, volume fades by one unit per second of step time, and
                    // playback pauses once it reaches 0.01 or less.
                    FootStepsSource.volume -= Time.deltaTime;
                }
                else if (FootStepsSource.isPlaying)
                {
                    FootStepsSource.Pause();
                }
            }



            // soldier update
            // idle
            if (Opmode == 0)
            {

                // Figures in formation get no idle motion of their own; the formation carries
                // them.
                if (!InFormation)
                {
                    UpdateOpmode0();
                    if (SpeedCurrent > 0)
                    {
                        // Velocity is set rather than added, and subtracting transform.up adds one
                        // unit per second along the figure's down axis.
                        HumanRigidBody.velocity = (transform.forward * SpeedCurrent * 0.02f) - transform.up;
                    }
                }
            }
            // feature/idle routine
            else if (Opmode == 1)
            {
                if (!InFormation)
                {
                    // The goal is re-aimed only every 30 steps, but force is applied on every step
                    // beyond 5 units.
                    framecounter++;
                    if (framecounter >= 30)
                    {
                        UpdateOpmode1();
                        framecounter = 0;
                    }
                    if (RelativePosMagnitudeSqr > 5f * 5f)
                    {
                        // Example: on flat ground with a 0.02 second step and SpeedMultiplier 1,
                        // each step adds 320 units of force; facing uphill with a factor of 1.5,
                        // it adds 720.
                        HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 16000f * SpeedMultiplier);
                    }
                }
            }
            // fighting routine
            else if (Opmode == 2)
            {
                if (!Officer)
                {
                    if (FromSoldierAI.TargetMain != null)
                    {
                        // Cavalry targets are aimed 1.25 units up along the target's up axis, and
                        // others at their pivot. LookRotation uses the full 3D direction, so the
                        // figure pitches.
                        if (FromSoldierAI.TargetMain.tag != "CavalryS" && FromSoldierAI.TargetMain.tag != "CavalryN")
                        {
                            Vector3 TargetDirection = FromSoldierAI.TargetMain.transform.position - transform.position;
                            Quaternion rotation = Quaternion.LookRotation(TargetDirection);
                            transform.rotation = rotation;
                        }
                        else
                        {
                            Vector3 TargetDirection = FromSoldierAI.TargetMain.transform.position + FromSoldierAI.TargetMain.transform.up * 1.25f - transform.position;
                            Quaternion rotation = Quaternion.LookRotation(TargetDirection);
                            transform.rotation = rotation;
                        }
                    }
                }
                else
                {
                    if (!(FromOfficerAI.TargetMain == null))
                    {
                        if (FromOfficerAI.TargetMain.tag != "CavalryS" && FromOfficerAI.TargetMain.tag != "CavalryN")
                        {
                            Vector3 TargetDirection = FromOfficerAI.TargetMain.transform.position - transform.position;
                            Quaternion rotation = Quaternion.LookRotation(TargetDirection);
                            transform.rotation = rotation;
                        }
                        else
                        {
                            Vector3 TargetDirection = FromOfficerAI.TargetMain.transform.position + FromOfficerAI.TargetMain.transform.up * 1.25f - transform.position;
                            Quaternion rotation = Quaternion.LookRotation(TargetDirection);
                            transform.rotation = rotation;
                        }
                    }
                }
            }
            // transit feature/idle routine, used when far from target
            else if (Opmode == 3)
            {
                if (!InFormation)
                {
                    if (!Officer)
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode3();
                            framecounter = 0;
                        }
                        if (!BayonetCharge)
                        {
                            // Arrival within 6 units (squared 36) drops the figure to idle.
                            if (RelativePosMagnitudeSqr > 6f * 6f)
                            {
                                HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 16000f * SpeedMultiplier);
                            }
                            else
                            {
                                Opmode0();
                            }
                        }
                        else
                        {
                            // The charge force uses SlopeFactor unsquared and has no arrival
                            // check, so pushing continues until the mode or BayonetCharge changes.
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * 20000f * SpeedMultiplier);
                        }
                    }
                    else
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode3Officer();
                            framecounter = 0;
                        }
                        if (RelativePosMagnitudeSqr > 6f * 6f)
                        {
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * SlopeFactor * 16000f * SpeedMultiplier);
                        }
                        else
                        {
                            Opmode0();
                        }
                    }
                }
            }
            // move to waypoint routine
            else if (Opmode == 4)
            {
                if (!InFormation)
                {
                    if (!Officer)
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode4();
                            framecounter = 0;
                        }
                        // Within 1 unit, a soldier copies the rotation of its crew position's
                        // parent on every step. An officer only stops pushing.
                        if (RelativePosMagnitudeSqr > 1f)
                        {
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * 18000f * SpeedMultiplier);
                        }
                        else
                        {
                            transform.rotation = FromSoldierAI.CannonCrewPos.transform.parent.rotation;
                        }
                    }
                    else
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode4Officer();
                            framecounter = 0;
                        }
                        if (RelativePosMagnitudeSqr > 1f)
                        {
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * 18000f * SpeedMultiplier);
                        }
                    }
                }
            }
            // panicked
            else if (Opmode == 10)
            {
                if (!InFormation)
                {
                    if (!Officer)
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode10();
                            framecounter = 0;
                        }
                        // The figure flees until it is within 10 units of the retreat point, then
                        // coasts.
                        if (RelativePosMagnitudeSqr > 10f * 10f)
                        {
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * 20000f * SpeedMultiplier);
                        }
                    }
                    else
                    {
                        framecounter++;
                        if (framecounter >= 30)
                        {
                            UpdateOpmode10Officer();
                            framecounter = 0;
                        }
                        if (RelativePosMagnitudeSqr > 10f * 10f)
                        {
                            HumanRigidBody.AddForce(transform.forward * Time.deltaTime * SlopeFactor * 20000f * SpeedMultiplier);
                        }
                    }
                }
            }

            if (!InFormation)
            {
                // The animator receives half the measured speed.
                HumanAnimator.SetFloat("WalkSpeed", Speed * 0.5f);
            }
            else
            {
                HumanAnimator.SetFloat("WalkSpeed", FromFormationMotor.Speed * 0.5f);
                // Local x and z are pinned to 0, so the figure stays on its formation slot while y
                // is left free.
                transform.localPosition = new Vector3(0, transform.localPosition.y, 0);
            }
            if (!Officer)
            {
                // The musket follows the body only while aiming loaded or during a bayonet charge;
                // otherwise the animation places it.
                if (Aiming)
                {
                    if (MusketLoaded)
                    {
                        Musket.transform.rotation = transform.rotation;
                    }
                }
                else
                {

                    if (BayonetCharge)
                    {
                        Musket.transform.rotation = transform.rotation;
                    }
                }
            }
            else
            {
                if (Aiming)
                {
                    if (!Artillerist)
                    {
                        // An officer's pistol follows the body with a 1 degree yaw offset.
                        Pistol.transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + 1f, transform.eulerAngles.z);
                    }
                }
            }
        }
        else
        {
            if (FootStepsSource.isPlaying)
            {
                FootStepsSource.Pause();
            }
        }
    }
}
