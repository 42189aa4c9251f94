using System.Collections;
using UnityEngine;

/// <summary>
/// A gun that the player operates, moves and fires, or that its crew serves through
/// Gun42PounderAI. CannonControl derives from it: GetComponent&lt;Gun42PounderControl&gt;() finds
/// either gun, GetComponent&lt;CannonControl&gt;() only the field gun (PlayerDetect relies on that).
/// </summary>
public class Gun42PounderControl : MonoBehaviour {

    public bool PlayerOperating;
    public bool PlayerMoving;
    public RotatorGeneric FromRotatorGeneric;

    // 1 Shot, 2 Shell, 3 Case Shot, 4 Canister
    public int ProjectileType = 1;
    public int Faction;

    public GameObject CrewGunner;
    public GameObject CrewArtillerist;
    public GameObject CrewPosGunner;
    public GameObject CrewPosArtillerist;

    // Barrel is elevated about its local x; Muzzle is its child at the tip, facing along the bore.
    public Transform Barrel;
    public Transform Muzzle;
    public float Elevation;
    public float MuzzleVelocity;
    public float ReloadTime;

    // Shot and Ball carry MusketProjectile, Shell is a plain body, Burst carries HandGrenadeDmgCol.
    public GameObject ShotPrefab;
    public GameObject ShellPrefab;
    public GameObject BallPrefab;
    public GameObject BurstPrefab;

    public void FireShot (float fuseTime) {

        // An elevation set this frame (by Gun42PounderAI) is applied before the shot leaves.
        Barrel.localRotation = Quaternion.Euler (-Elevation, 0, 0);

        if (ProjectileType == 4) {
            Scatter (Muzzle.position, Muzzle.forward);
        } else {
            GameObject projectile;
            if (ProjectileType == 1)
                projectile = Instantiate (ShotPrefab, Muzzle.position, Muzzle.rotation);
            else
                projectile = Instantiate (ShellPrefab, Muzzle.position, Muzzle.rotation);
            projectile.GetComponent<Rigidbody> ().velocity = Muzzle.forward * MuzzleVelocity;
            if (ProjectileType == 1)
                Credit (projectile.GetComponent<MusketProjectile> ());
            else
                StartCoroutine (Burst (projectile, fuseTime, ProjectileType == 3, Muzzle.forward));
        }

        // GameMainUI hides the fire button on each shot; it comes back once the gun is reloaded.
        if (PlayerOperating)
            StartCoroutine (Reload ());
    }

    IEnumerator Reload () {

        yield return new WaitForSeconds (ReloadTime);
        GameMainUI.Instance.FireCannonButton.SetActive (true);
    }

    /// <summary>
    /// When the fuse burns out a shell explodes where it is, a case shot throws its balls on
    /// in the direction it was fired.
    /// </summary>
    IEnumerator Burst (GameObject projectile, float fuseTime, bool caseShot, Vector3 direction) {

        yield return new WaitForSeconds (fuseTime);

        Vector3 position = projectile.transform.position;
        Destroy (projectile);

        // A burst of the player's within 10 of his side's artillery range target is a hit there.
        GameObject target;
        if (GameManager.Instance.UnionFaction)
            target = BootCampManager.Instance.UnionArtilleryRangeTargetMarker;
        else
            target = BootCampManager.Instance.CSAArtilleryRangeTargetMarker;
        if (PlayerOperating && Vector3.Distance (position, target.transform.position) < 10f) {
            QuickTextUI.Instance.SetText ("Target Hit");
            BootCampManager.Instance.ArtilleryRangeTargetsHit++;
            BootCampManager.Instance.CheckBootCampProgress ();
        }

        if (caseShot) {
            Scatter (position, direction);
        } else {
            GameObject explosion = Instantiate (BurstPrefab, position, Quaternion.identity);
            explosion.GetComponent<HandGrenadeDmgCol> ().ShotByPlayer = PlayerOperating;
            explosion.GetComponent<AudioSource> ().PlayOneShot (SoundClips.Instance.CannonShellExplosion);
            // Same 1 second life as the grenade's damage trigger.
            yield return new WaitForSeconds (1f);
            Destroy (explosion);
        }
    }

    /// <summary>Twelve balls leave from one point and pass through each other.</summary>
    void Scatter (Vector3 position, Vector3 direction) {

        Collider[] balls = new Collider[12];
        for (int i = 0; i < 12; i++) {
            GameObject ball = Instantiate (BallPrefab, position, Quaternion.LookRotation (direction) * Quaternion.Euler (Random.Range (-4f, 4f), Random.Range (-4f, 4f), 0));
            ball.GetComponent<Rigidbody> ().velocity = ball.transform.forward * MuzzleVelocity;
            Credit (ball.GetComponent<MusketProjectile> ());
            balls[i] = ball.GetComponent<Collider> ();
            for (int j = 0; j < i; j++)
                Physics.IgnoreCollision (balls[i], balls[j]);
        }
    }

    /// <summary>
    /// A ball's kills go to the player operating the gun, or count for his command when his
    /// soldier is the gunner.
    /// </summary>
    void Credit (MusketProjectile ball) {

        ball.ShotByPlayer = PlayerOperating;
        ball.ShotBySoldierUnderCommand = CrewGunner != null && CrewGunner.GetComponent<SoldierAI> ().CommandedByPlayer;
    }

    void Update () {

        if (PlayerOperating) {
            // The player sits on the gun, so the stick traverses and elevates it instead.
            transform.Rotate (0, PlayerMotor.h * Time.deltaTime * 20f, 0);
            Elevation = Mathf.Clamp (Elevation + PlayerMotor.v * Time.deltaTime * 5f, -5f, 15f);
        } else if (PlayerMoving) {
            // Pushed 1.5 ahead of the player, facing the same way: placed, the player already
            // stands where OperateCannon seats him.
            transform.position = PlayerMotor.PlayerPos + PlayerMotor.Player.transform.forward * 1.5f;
            transform.rotation = Quaternion.Euler (0, PlayerMotor.RotationY, 0);
        }

        Barrel.localRotation = Quaternion.Euler (-Elevation, 0, 0);
    }
}
