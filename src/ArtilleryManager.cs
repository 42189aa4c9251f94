/*
 * Runs player cannon actions and a timed area barrage through one shared instance that Awake sets.
 * Each cannon action reads CannonType and forwards to the CannonControl or Gun42PounderControl
 * component on ActiveCannon, so ActiveCannon must carry the component that matches CannonType.
 * FireCannonButtonDown starts FuseSetTimer, which builds up a fuse time; FireCannon passes that
 * time to the shot and stops the timer. RequestBarrage fixes a target ahead of the player, then
 * after a delay MainTimer spawns impact prefabs at random points around it until StopBarrage ends
 * the run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArtilleryManager : MonoBehaviour {

    /// main control of weapons will be done here
    // holder or main switch for types and data of weapons, ammunition etc.
    public static ArtilleryManager Instance;

    // references
    public GameObject ActiveCannon;

    /// <summary>
    /// 0 sends cannon calls to CannonControl and 1 sends them to Gun42PounderControl. Any other
    /// value skips the cannon component, although OperateCannon still calls the soldier command and
    /// MoveCannon/MoveCannonStop still set the player's MovingCannon flag.
    /// </summary>
    public int CannonType;

    /// <summary>
    /// Fuse seconds handed to FireShot. FireCannonButtonDown resets it to 0.4 and each FuseSetTimer
    /// tick adds 0.1.
    /// </summary>
    public float CannonFuseTimeSet;

    public Vector3 MarkPos;
    /// <summary>
    /// Cleared by MarkPosNull 30 to 45 seconds after the last DelayMarkPosNull call.
    /// </summary>
    public bool MarkPosActive;

    public GameObject ArtilleryShellImpactPrefab;
    private GameObject ArtilleryShell;

    /// <summary>
    /// Barrage centre; AreaBombardement picks points within 50 units of it on x and z.
    /// </summary>
    public Vector3 PositionToBeBombarded;
    /// <summary>
    /// Seconds passed to Invoke: the wait before firing starts and then the firing length.
    /// </summary>
    public int BarrageRequestDelay;
    public int BarrageDuration;
    /// <summary>
    /// Bounds of the random wait before each shell.
    /// </summary>
    public float MinFireInterval;
    public float MaxFireInterval;
    public GameObject BarrageMarker;

    public void DelayMarkPosNull () {

        // Cancelling first restarts the countdown, so repeated calls keep the mark active until
        // 30–45 seconds after the latest call; the int overload of Random.Range excludes 46.
        CancelInvoke ("MarkPosNull");
        Invoke ("MarkPosNull", UnityEngine.Random.Range (30, 46));

    }

    private void MarkPosNull () {

        MarkPosActive = false;
    }

    public void RequestBarrage () {

        // Target is 125 units along the player's facing; transform.forward has unit length, so a
        // player at (0,0,0) facing +z gives (0,0,125).
        PositionToBeBombarded = PlayerMotor.PlayerPos + PlayerMotor.Instance.transform.forward * 125;

        // Clearing any pending start or stop and a running MainTimer makes a new request replace a
        // barrage in progress instead of stacking a second one.
        CancelInvoke ("StartBarrage");
        CancelInvoke ("StopBarrage");
        StopCoroutine ("MainTimer");

        Invoke ("StartBarrage", BarrageRequestDelay);

        BarrageMarker.SetActive (true);
        // The marker is shown for one second only.
        Invoke ("BarrageMarkerOff", 1);

    }

    void BarrageMarkerOff () {

        BarrageMarker.SetActive (false);

    }

    void StartBarrage () {

        StartCoroutine ("MainTimer");
        // The stop is scheduled when firing begins, so shells fall for BarrageDuration seconds
        // after the BarrageRequestDelay wait.
        Invoke ("StopBarrage", BarrageDuration);

    }

    void StopBarrage () {

        StopCoroutine ("MainTimer");

    }

    IEnumerator MainTimer () {

        while (true) {

            // The wait comes before each shot, so the first shell falls one random interval after
            // the barrage starts.
            yield return new WaitForSeconds (Random.Range (MinFireInterval, MaxFireInterval));

            AreaBombardement ();
        }

    }

    public void AreaBombardement () {

        // Y is left at 0 because ShellImpact replaces it with the terrain height. For example,
        // centre (10,0,125) gives x in [-40,60] and z in [75,175].
        Vector3 randomPos = new Vector3 (Random.Range (PositionToBeBombarded.x - 50, PositionToBeBombarded.x + 50), 0, Random.Range (PositionToBeBombarded.z - 50, PositionToBeBombarded.z + 50));
        ShellImpact (randomPos);

    }

    private void ShellImpact (Vector3 position) {
        // No impact is spawned while there is no main terrain.
        if (TerrainModManager.Instance.TerrainMain != null) {

            float terrainHeight = TerrainModManager.Instance.GetTerrainHeight (position);

            // The prefab is placed 25 to 30 units below the terrain surface; for example, terrain
            // height 12 gives y between -18 and -13.
            Vector3 spawnPoint = new Vector3 (position.x, terrainHeight - 30 + UnityEngine.Random.Range (0f, 5f), position.z);

            ArtilleryShell = Instantiate (ArtilleryShellImpactPrefab, spawnPoint, Quaternion.Euler (0, 0, 0));

            Debug.Log (terrainHeight);

        }

    }

    public void OperateCannon () {

        if (Instance.CannonType == 0) {

            ActiveCannon.GetComponent<CannonControl> ().PlayerOperating = true;

        } else if (Instance.CannonType == 1) {

            ActiveCannon.GetComponent<Gun42PounderControl> ().PlayerOperating = true;

        }

        SoldierManager.Instance.SoldiersStayCommand ();

    }

    /// <summary>
    /// Clears the same three flags that MoveCannon sets (player MovingCannon, cannon PlayerMoving,
    /// rotator RotationOn) so that they stay in step.
    /// </summary>
    public void MoveCannonStop () {

        PlayerMotor.Instance.MovingCannon = false;

        if (Instance.CannonType == 0) {

            ActiveCannon.GetComponent<CannonControl> ().PlayerMoving = false;
            ActiveCannon.GetComponent<CannonControl> ().FromRotatorGeneric.RotationOn = false;

        } else if (Instance.CannonType == 1) {

            ActiveCannon.GetComponent<Gun42PounderControl> ().PlayerMoving = false;
            ActiveCannon.GetComponent<Gun42PounderControl> ().FromRotatorGeneric.RotationOn = false;

        }
    }

    public void MoveCannon () {
        PlayerMotor.Instance.MovingCannon = true;

        if (Instance.CannonType == 0) {

            ActiveCannon.GetComponent<CannonControl> ().PlayerMoving = true;
            ActiveCannon.GetComponent<CannonControl> ().FromRotatorGeneric.RotationOn = true;

        } else if (Instance.CannonType == 1) {

            ActiveCannon.GetComponent<Gun42PounderControl> ().PlayerMoving = true;
            ActiveCannon.GetComponent<Gun42PounderControl> ().FromRotatorGeneric.RotationOn = true;

        }
    }

    public void ExitCannon () {

        if (Instance.CannonType == 0) {

            ActiveCannon.GetComponent<CannonControl> ().PlayerOperating = false;

        } else if (Instance.CannonType == 1) {

            ActiveCannon.GetComponent<Gun42PounderControl> ().PlayerOperating = false;

        }
    }

    public void FireCannon () {

        if (Instance.CannonType == 0) {

            ActiveCannon.GetComponent<CannonControl> ().FireShot (CannonFuseTimeSet);
            // FireShot receives the fuse value reached so far. The timer is then halted, so
            // CannonFuseTimeSet stops growing until the next button press.
            StopCoroutine ("FuseSetTimer");
            // The sound comes from the matching AI component, so a type 0 cannon also needs
            // CannonAI and a type 1 cannon needs Gun42PounderAI.
            ActiveCannon.GetComponent<CannonAI> ().CannonAudioSource.PlayOneShot (SoundClips.Instance.CannonFire);

        } else if (Instance.CannonType == 1) {
            ActiveCannon.GetComponent<Gun42PounderControl> ().FireShot (CannonFuseTimeSet);
            StopCoroutine ("FuseSetTimer");
            ActiveCannon.GetComponent<Gun42PounderAI> ().CannonAudioSource.PlayOneShot (SoundClips.Instance.CannonFire);
        }

    }

    public void FireCannonButtonDown () {

        // Every press restarts the fuse count from 0.4 seconds.
        CannonFuseTimeSet = 0.4f;
        StartCoroutine ("FuseSetTimer");

    }

    IEnumerator FuseSetTimer () {

        while (true) {

            yield return new WaitForSeconds (0.1f);

            // Checking before adding caps the value. From 7.9 or less it grows to about 8.0, and
            // later ticks change nothing. Starting at 0.4, the cap is reached after about 76
            // ticks, or 7.6 seconds of holding.
            if (CannonFuseTimeSet <= 7.9f) {

                CannonFuseTimeSet += 0.1f;
                // The label shows one decimal place, for example "Fuse Timer: 2.3".
                GameMainUI.Instance.ProjectileFuseTime.text = "Fuse Timer: " + CannonFuseTimeSet.ToString ("0.0");

            }

        }
    }

    public void ChangeProjectile () {
        if (Instance.CannonType == 0) {
            // ProjectileType cycles 1, 2, 3, 4, 1: any value above 4 wraps to 1, and a cannon
            // starting at 0 moves to 1 first.
            ActiveCannon.GetComponent<CannonControl> ().ProjectileType++;

            if (ActiveCannon.GetComponent<CannonControl> ().ProjectileType > 4)
                ActiveCannon.GetComponent<CannonControl> ().ProjectileType = 1;

            // The fuse display is shown only for types 2 and 3, the shell and case shot.
            if (ActiveCannon.GetComponent<CannonControl> ().ProjectileType == 1) {
                GameMainUI.Instance.ProjectileType.text = "Shot (Solid)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive (false);
            } else if (ActiveCannon.GetComponent<CannonControl> ().ProjectileType == 2) {
                GameMainUI.Instance.ProjectileType.text = "Shell (Expl.)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive (true);
            } else if (ActiveCannon.GetComponent<CannonControl> ().ProjectileType == 3) {
                GameMainUI.Instance.ProjectileType.text = "Case Shot (Frag.)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive (true);
            } else if (ActiveCannon.GetComponent<CannonControl> ().ProjectileType == 4) {
                GameMainUI.Instance.ProjectileType.text = "Canister (Buckshot)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive (false);
            }

        } else if (Instance.CannonType == 1) {
            // Same cycle and labels as the type 0 branch, applied to Gun42PounderControl.
            ActiveCannon.GetComponent<Gun42PounderControl> ().ProjectileType++;

            if (ActiveCannon.GetComponent<Gun42PounderControl> ().ProjectileType > 4)
                ActiveCannon.GetComponent<Gun42PounderControl> ().ProjectileType = 1;

            if (ActiveCannon.GetComponent<Gun42PounderControl> ().ProjectileType == 1) {
                GameMainUI.Instance.ProjectileType.text = "Shot (Solid)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive (false);
            } else if (ActiveCannon.GetComponent<Gun42PounderControl> ().ProjectileType == 2) {
                GameMainUI.Instance.ProjectileType.text = "Shell (Expl.)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive (true);
            } else if (ActiveCannon.GetComponent<Gun42PounderControl> ().ProjectileType == 3) {
                GameMainUI.Instance.ProjectileType.text = "Case Shot (Frag.)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive (true);
            } else if (ActiveCannon.GetComponent<Gun42PounderControl> ().ProjectileType == 4) {
                GameMainUI.Instance.ProjectileType.text = "Canister (Buckshot)";
                GameMainUI.Instance.ProjectileFuseTime.gameObject.SetActive (false);
            }

        }

    }

    // Use this for initialization
    void Awake () {

        // Assigned in Awake, which runs before any Start, so other scripts can use Instance from
        // their own Start.
        Instance = this;
    }

    void Start () {

    }

}
