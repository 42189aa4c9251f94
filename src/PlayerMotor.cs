/*
 * Moves and poses the player character from joystick-style input, and shares its position, input
 * and animator through static fields. Awake assigns Instance and, when a game is loading, restores
 * position and heading from PlayerPrefs keys chosen by faction. Start sets the static Player and
 * PlayerAnimator and starts a once-a-second coroutine that picks the terrain under the player.
 * FixedUpdate measures the slope that Update uses to scale the walking force. Update also maps
 * keys to weapon buttons, drives footstep audio and head animation, and turns the aim. SitDown,
 * LieDown and StandUp switch the collider and physics into and out of resting poses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMotor : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last PlayerMotor to wake is the one that other code reaches.
    /// </summary>
    public static PlayerMotor Instance;
    public PlayerStats FromPlayerStats;

    /// <summary>
    /// Assigned in Start, so SitDown, LieDown, StandUp and FixedUpdate rely on Start having run
    /// first.
    /// </summary>
    public static GameObject Player;
    /// <summary>
    /// Copied from the transform on every Update, so readers see the position as of the last frame.
    /// SavePrefs writes the PosX, PosY, PosZ and RotationY copies.
    /// </summary>
    public static Vector3 PlayerPos;
    public static float PosX;
    public static float PosY;
    public static float PosZ;
    public static float RotationY;
    // Speed
    public float Speed;
    /// <summary>
    /// Scales every walking and skiing force linearly, so a value of 0 stops forced movement.
    /// </summary>
    public float SpeedMultiplier;
    public Rigidbody PlayerRigidbody;

    /// <summary>
    /// Latest horizontal and vertical axis values from CnInputManager, kept static so other code
    /// reads the same input. While aiming, v has its sign flipped unless controls are inverted.
    /// </summary>
    public static float h;
    public static float v;
    private int WalkSpeedSoundnNr = 0;
    /// <summary>
    /// Set from the size of v in steps of 0.125 while the player moves on foot.
    /// </summary>
    private int WalkSpeedCurrentSoundNr = 0;
    public GameObject Head;

    // Actions
    private bool Seated;
    private bool LyingDown;
    public bool Aiming;
    /// <summary>
    /// When set, each frame that has movement input steps the pitch one degree toward level. It
    /// stops once x reaches 1 or 359 degrees, or falls outside the two ranges it handles.
    /// </summary>
    public bool AimCorrecting;
    public bool UsingCannon;
    public bool MovingCannon;
    public bool ReloadingMusket;
    public bool ReloadingRevolver;
    public bool Mounted;
    public bool OnSkiis;
    public bool OnRaft;
    public bool InBalloon;
    public static bool NearCampFire;
    public static bool InsideTent;
    public GameObject Pistol;
    public GameObject Compass;
    public Rigidbody FrontPos2m5Rigidbody;
    public SphereCollider CommandDetectCol;

    //Slope Check
    private RaycastHit RayHit;
    private RaycastHit RayHitDown;
    private RaycastHit RayHitMarkTarget;
    private Vector3 terrainNormal;
    private Vector3 contactPoint;
    /// <summary>
    /// In degrees. 90 leaves the walking force unchanged, and it is also the value used when the
    /// ground ray misses.
    /// </summary>
    public float SlopeAngle;

    // Animator
    public static Animator PlayerAnimator;
    public Animator HeadAnimator;

    // Surroundings
    public bool NearWater;

    public AudioSource MusketAudioSource;

    /// <summary>
    /// Lowers the head to 0.9 and the capsule to height 1, and makes the body kinematic so forces
    /// no longer move it. Seated then keeps Update from pushing.
    /// </summary>
    public void SitDown()
    {
        Head.transform.localPosition = new Vector3(0, 0.9f, 0);
        Player.GetComponent<CapsuleCollider>().height = 1f;
        Player.GetComponent<Rigidbody>().isKinematic = true;
        Seated = true;
    }

    /// <summary>
    /// Lowers the player the same way as SitDown, then pitches the body to -90 degrees about x
    /// while keeping its current yaw.
    /// </summary>
    public void LieDown()
    {
        Head.transform.localPosition = new Vector3(0, 0.9f, 0);
        Player.GetComponent<CapsuleCollider>().height = 1f;
        Player.GetComponent<Rigidbody>().isKinematic = true;

        Player.transform.rotation = Quaternion.Euler(-90, transform.eulerAngles.y, 0);
        LyingDown = true;
    }

    /// <summary>
    /// Restores head height 1.7, capsule height 1.8 and physics from either resting pose. Only the
    /// lying case resets the rotation to upright with the same yaw, because sitting never changed
    /// it.
    /// </summary>
    public void StandUp()
    {
        if (!LyingDown)
        {
            Head.transform.localPosition = new Vector3(0, 1.7f, 0);
            Player.GetComponent<CapsuleCollider>().height = 1.8f;
            Player.GetComponent<Rigidbody>().isKinematic = false;
            Seated = false;
        }
        else
        {
            Head.transform.localPosition = new Vector3(0, 1.7f, 0);
            Player.GetComponent<CapsuleCollider>().height = 1.8f;
            Player.GetComponent<Rigidbody>().isKinematic = false;
            Player.transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
            Seated = false;
            LyingDown = false;
        }

    }

    /// <summary>
    /// Writes the static copies from the latest Update, not a fresh read of the transform. These
    /// unprefixed keys are not the C- or U-prefixed ones that Awake reads when loading.
    /// </summary>
    public static void SavePrefs()
    {
        PlayerPrefs.SetFloat("PlayerPosX", PosX);
        PlayerPrefs.SetFloat("PlayerPosY", PosY);
        PlayerPrefs.SetFloat("PlayerPosZ", PosZ);
        PlayerPrefs.SetFloat("PlayerRotY", RotationY);
    }

    /// <summary>
    /// Waits one second before the first check, then calls RaycastTerrain once per second for as
    /// long as the coroutine runs, not every frame.
    /// </summary>
    private IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            RaycastTerrain();
        }
    }

    /// <summary>
    /// Casts 2 units along the player's local down from half a unit above its origin, so it reaches
    /// about 1.5 units below the feet. Only a hit tagged "Terrain" that differs from the current
    /// TerrainMain replaces it. Nothing happens while ActiveTool is 5 or when the ray misses.
    /// </summary>
    private void RaycastTerrain()
    {
        // Ray triggered Terrain Load
        if (PlayerTools.Instance.ActiveTool != 5)
        {
            if (Physics.Raycast(transform.position + transform.up * 0.5f, -transform.up, out RayHit, 2))
            {
                if (RayHit.transform.tag == "Terrain")
                {
                    if (TerrainModManager.Instance.TerrainMain != RayHit.transform.GetComponent<Terrain>())
                    {
                        TerrainModManager.Instance.TerrainMain = RayHit.transform.GetComponent<Terrain>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Casts up to 500 units along the head's forward. A hit stores the point and sets
    /// MarkPosActive; a miss leaves any earlier mark as it was.
    /// </summary>
    public void RaycastMarkTarget()
    {
        // Ray Mark target, used by Artillery to fire to specific location
        if (Physics.Raycast(Head.transform.position, Head.transform.forward, out RayHitMarkTarget, 500))
        {
            ArtilleryManager.Instance.MarkPos = RayHitMarkTarget.point;
            ArtilleryManager.Instance.MarkPosActive = true;
            Debug.Log("Mark Pos: " + ArtilleryManager.Instance.MarkPos);
        }
    }

    private void Awake()
    {
        // Assigned before anything else in Awake, so other objects' Start methods can already
        // reach Instance.
        Instance = this;

        // Loading Game
        if (LoadManager.Instance.LoadingGame)
        {
            // Reads LoadManager.Instance and GameManager.Instance, so both must already be
            // assigned when this Awake runs. Keys that are absent read as 0, which puts the player
            // at the world origin facing yaw 0.
            if (!GameManager.Instance.UnionFaction)
            {
                // Spanish
                transform.position = new Vector3(PlayerPrefs.GetFloat("CPlayerPosX"), PlayerPrefs.GetFloat("CPlayerPosY"), PlayerPrefs.GetFloat("CPlayerPosZ"));
                transform.rotation = Quaternion.Euler(0, PlayerPrefs.GetFloat("CPlayerRotY"), 0);
            }
            else
            {
                // Union
                transform.position = new Vector3(PlayerPrefs.GetFloat("UPlayerPosX"), PlayerPrefs.GetFloat("UPlayerPosY"), PlayerPrefs.GetFloat("UPlayerPosZ"));
                transform.rotation = Quaternion.Euler(0, PlayerPrefs.GetFloat("UPlayerRotY"), 0);
            }
        }
    }

    void Start()
    {
        // Start Main Timer
        StartCoroutine("MainTimer");

        Player = gameObject;
        PlayerAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// Casts 1.5 units straight down in world space. For example, facing straight up a 30 degree
    /// slope gives an angle of about 60, or 90/60 = 1.5 times the push. Facing down the same slope
    /// gives 120, or 0.75 times the push.
    /// </summary>
    private void FixedUpdate()
    {
        // Slope Angle of Terrain
        if (Physics.Raycast(transform.position, -Vector3.up, out RayHitDown, 1.5f))
        {
            // The angle is between the ground normal and the backward facing, so on flat ground it
            // is 90 and the force factor 90/SlopeAngle is 1; facing uphill the angle shrinks and the
            // push grows.
            SlopeAngle = Vector3.Angle(RayHitDown.normal, -Player.transform.forward);
        }
        else
        {
            // The ray misses when nothing lies within 1.5 units below, for example in the air,
            // which keeps the force factor at 1.
            SlopeAngle = 90;
        }
    }

    void Update()
    {
        // Controls
        h = CnControls.CnInputManager.GetAxis("Horizontal");
        if (GameManager.Instance.InvertedControls)
        {
            v = CnControls.CnInputManager.GetAxis("Vertical");
        }
        else 
        {
            // Without inverted controls, aiming flips v, so pushing forward lowers euler x and
            // tilts the aim up. With inverted controls, pushing forward tilts it down.
            if (Aiming)
            {
                v = -CnControls.CnInputManager.GetAxis("Vertical");
            }
            else
            {
                v = CnControls.CnInputManager.GetAxis("Vertical");
            }
        }

        // Musket
        if (GameMainUI.Instance.MusketUI.activeSelf)
        {
            if (Input.GetKeyDown("space"))
            {
                GameMainUI.Instance.FireMusketButtonDownClick();
            }
            if (Input.GetKeyUp("space"))
            {
                GameMainUI.Instance.FireMusketButtonUpClick();
            }
            if (Input.GetKeyDown("r"))
            {
                GameMainUI.Instance.MusketReloadButtonClick();
            }
        }
        // Revolver
        else if (GameMainUI.Instance.OfficerUI.activeSelf)
        {
            if (Input.GetKeyDown("space"))
            {
                GameMainUI.Instance.RevolverButtonDown();
            }
            if (Input.GetKeyUp("space"))
            {
                GameMainUI.Instance.RevolverButtonUp();
            }
            if (Input.GetKeyDown("r"))
            {
                GameMainUI.Instance.RevolverReloadButtonClick();
            }
        }

        PlayerPos = gameObject.transform.position;
        PosX = transform.position.x;
        PosY = transform.position.y;
        PosZ = transform.position.z;
        RotationY = transform.eulerAngles.y;
        // Read from the PlayerRigidbody field, while the forces below go to
        // GetComponent<Rigidbody>(). Both name the same body only if that field points at this
        // object's Rigidbody.
        Speed = PlayerRigidbody.velocity.magnitude;

        // While PlayerIsDead, animation, footsteps, movement and aiming stop, but the input and
        // the static copies above still update.
        if (!FromPlayerStats.PlayerIsDead)
        {
            #region Animator
            // WalkSpeed receives v unchanged, so it is negative when walking backward.
            HeadAnimator.SetFloat("WalkSpeed", v);

            if (v != 0)
            {
                if (!HeadAnimator.GetBool("Walk"))
                {
                    HeadAnimator.SetBool("Walk", true);
                }
            }
            else
            {
                HeadAnimator.SetBool("Walk", false);
            }
            #endregion

            #region FootStepsSound
            // Example: at Speed 2 the pitch is 0.4 + 0.5 = 0.9 and the volume 0.03 + 0.03 = 0.06.
            SoundManager.Instance.FootStepsSource.pitch = 0.4f + Speed * 0.25f;
            // Not while fading out below, or each frame would undo the fade.
            if (Speed >= 0.1 || h >= 0.1)
            {
                SoundManager.Instance.FootStepsSource.volume = 0.03f + Speed * 0.015f;
            }

            // Standing still means Speed below 0.1. Because h is signed, turning with negative h
            // counts as no turning and fades the steps out, while positive h plays them at a pitch
            // equal to h.
            if (Speed < 0.1)
            {
                if (h < 0.1)
                {
                    if (SoundManager.Instance.FootStepsSource.isPlaying)
                    {
                        // Volume drops by 1 per second, so from 0.06 it reaches the pause
                        // threshold in about 0.05 seconds.
                        SoundManager.Instance.FootStepsSource.volume -= Time.deltaTime;
                        if (SoundManager.Instance.FootStepsSource.volume < 0.01)
                        {
                            SoundManager.Instance.FootStepsSource.Pause();
                        }
                    }
                }
                else
                {
                    SoundManager.Instance.FootStepsSource.pitch = h;
                    if (!SoundManager.Instance.FootStepsSource.isPlaying)
                    {
                        SoundManager.Instance.FootStepsSource.Play();
                    }
                }
            }
            else
            {
                if (!SoundManager.Instance.FootStepsSource.isPlaying)
                {
                    SoundManager.Instance.FootStepsSource.Play();
                }
            }
            #endregion

            // Movement and turning run only when not mounted, not lying down and not aiming;
            // otherwise the else branch below handles the aim.
            if (!Mounted && !LyingDown && !Aiming)
            {
                #region Move Player
                if (h != 0 || v != 0)
                {
                    if (!OnRaft && !UsingCannon)
                    {
                        // Turns at 100 degrees per second at full h. On a raft or at a cannon the
                        // heading is not changed here.
                        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + h * Time.deltaTime * 100, transform.eulerAngles.z);
                    }

                    // The size of v is sorted into steps of 0.125: v = -0.3 gives 3, any size
                    // above 0.875 gives 8, and v = 0 while turning gives 1.
                    if (Mathf.Abs(v) <= 0.125f)
                    {
                        WalkSpeedCurrentSoundNr = 1;
                    }
                    else if (Mathf.Abs(v) <= 0.25f)
                    {
                        WalkSpeedCurrentSoundNr = 2;
                    }
                    else if (Mathf.Abs(v) <= 0.375f)
                    {
                        WalkSpeedCurrentSoundNr = 3;
                    }
                    else if (Mathf.Abs(v) <= 0.5f)
                    {
                        WalkSpeedCurrentSoundNr = 4;
                    }
                    else if (Mathf.Abs(v) <= 0.625f)
                    {
                        WalkSpeedCurrentSoundNr = 5;
                    }
                    else if (Mathf.Abs(v) <= 0.75f)
                    {
                        WalkSpeedCurrentSoundNr = 6;
                    }
                    else if (Mathf.Abs(v) <= 0.875f)
                    {
                        // Faster walk
                        WalkSpeedCurrentSoundNr = 7;
                    }
                    else if (Mathf.Abs(v) <= 1f)
                    {
                        WalkSpeedCurrentSoundNr = 8;
                    }

                    #region Aiming
                    // Correction advances only on frames with h or v input, one degree per frame.
                    // It also adds 75 degrees per second of yaw on top of the turn above, 175 in
                    // all at full h.
                    if (AimCorrecting)
                    {
                        // Euler x between 1 and 100 is pitched down and goes down by one degree;
                        // between 260 and 359 it is pitched up and goes up by one; anything else
                        // ends the correction.
                        if (transform.eulerAngles.x < 100 && transform.eulerAngles.x > 1)
                        {
                            transform.eulerAngles = new Vector3(transform.eulerAngles.x - 1, transform.eulerAngles.y + h * Time.deltaTime * 75, transform.eulerAngles.z);
                        }
                        else if (transform.eulerAngles.x > 260 && transform.eulerAngles.x < 359)
                        {
                            transform.eulerAngles = new Vector3(transform.eulerAngles.x + 1, transform.eulerAngles.y + h * Time.deltaTime * 75, transform.eulerAngles.z);
                        }
                        else
                        {
                            AimCorrecting = false;
                        }
                    }
                    #endregion

                    // Seated or on a raft, input still turns the player but adds no force.
                    if (!Seated && !OnRaft)
                    {
                        if (!OnSkiis)
                        {
                            if (v > 0)
                            {
                                if (!MovingCannon)
                                {
                                    if (!ReloadingMusket)
                                    {
                                        // Example: v = 1, a 0.02 second frame, flat ground and
                                        // SpeedMultiplier 1 give 1 × 0.02 × 1 × 28125 = 562.5
                                        // force for that frame. Multiplying by deltaTime keeps the
                                        // total per second about the same at any frame rate.
                                        GetComponent<Rigidbody>().AddForce(transform.forward * v * Time.deltaTime * (90f / SlopeAngle) * 28125f * SpeedMultiplier);

                                        // Jump
                                        if (v > 0.85f && Speed < 0.01f)
                                        {
                                            GetComponent<Rigidbody>().AddForce(transform.up * Random.Range(10000f, 12500f));
                                        }
                                    }
                                    else
                                    {
                                        // Reloading the musket lowers the forward factor from
                                        // 28125 to 24000.
                                        GetComponent<Rigidbody>().AddForce(transform.forward * v * Time.deltaTime * (90f / SlopeAngle) * 24000f * SpeedMultiplier);
                                    }
                                }
                                else
                                {
                                    // Moving a cannon lowers the factor further, to 18750, and the
                                    // reload state is not checked on this path.
                                    GetComponent<Rigidbody>().AddForce(transform.forward * v * Time.deltaTime * (90f / SlopeAngle) * 18750f * SpeedMultiplier);
                                }
                            }
                            else
                            {
                                // Negative v pushes backward with the 24000 factor, whatever the
                                // cannon or reload state.
                                GetComponent<Rigidbody>().AddForce(transform.forward * v * Time.deltaTime * (90f / SlopeAngle) * 24000f * SpeedMultiplier);
                            }
                        }
                        else
                        {
                            if (v > 0)
                            {
                                // Skis never push backward: the push runs from half force just
                                // above v = 0 to full force at v = 1 (below, from a quarter at v = 0
                                // to none at v = -1), and it grows with the slope angle instead of
                                // shrinking with it.
                                GetComponent<Rigidbody>().AddForce(transform.forward * (0.5f * v + 0.5f) * Time.deltaTime * (SlopeAngle * 2 / 90f) * 10500 * SpeedMultiplier);
                            }
                            else
                            {
                                // Example on flat ground (factor 2) with a 0.02 second frame: v =
                                // 1 gives 1 × 0.02 × 2 × 10500 = 420. Turning with v = 0 gives 0.5
                                // × 0.02 × 2 × 5250 = 105, so the skis keep gliding forward while
                                // the player only turns.
                                GetComponent<Rigidbody>().AddForce(transform.forward * (0.5f * v + 0.5f) * Time.deltaTime * (SlopeAngle * 2 / 90f) * 5250 * SpeedMultiplier);
                            }
                        }
                    }
                }
                #endregion
            }
            else
            {
                #region Aiming
                // Reached when mounted, lying down or aiming, but only aiming while not Mounted
                // changes anything here, lying down or not.
                if (!Mounted && Aiming)
                {
                    // Pitch is free within 45 degrees of level (x below 45 or above 315). Beyond
                    // that, input is applied only when it moves the pitch back toward that band,
                    // so the aim can pass the limit by at most one frame's step.
                    if (transform.eulerAngles.x < 45 || transform.eulerAngles.x > 315)
                    {
                        // With SensitivityAim 10, full v turns the pitch at 10 × 0.1 × 25 = 25
                        // degrees per second and full h turns the yaw at 19.
                        transform.eulerAngles = new Vector3(transform.eulerAngles.x + v * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 25, transform.eulerAngles.y + h * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 19, transform.eulerAngles.z);
                    }
                    else if (transform.eulerAngles.x <= 315 && transform.eulerAngles.x > 180)
                    {
                        if (v > 0)
                        {
                            transform.eulerAngles = new Vector3(transform.eulerAngles.x + v * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 25, transform.eulerAngles.y + h * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 19, transform.eulerAngles.z);
                        }
                    }
                    else if (transform.eulerAngles.x >= 45 && transform.eulerAngles.x <= 180)
                    {
                        if (v < 0)
                        {
                            transform.eulerAngles = new Vector3(transform.eulerAngles.x + v * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 25, transform.eulerAngles.y + h * GameManager.Instance.SensitivityAim * 0.1f * Time.deltaTime * 19, transform.eulerAngles.z);
                        }
                    }
                }
                #endregion
            }
        }
    }
}
