using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets the crew serve the gun while no player operates or moves it: every reload it collects
/// the enemy soldiers in Range, turns on the nearest and fires. CannonAI derives from it.
/// </summary>
public class Gun42PounderAI : MonoBehaviour {

    public AudioSource CannonAudioSource;
    public List<GameObject> Targets = new List<GameObject> ();
    public float Range;

    Gun42PounderControl FromGunControl;

    void Start () {

        FromGunControl = GetComponent<Gun42PounderControl> ();
        StartCoroutine (MainTimer ());
    }

    IEnumerator MainTimer () {

        while (true) {

            yield return new WaitForSeconds (FromGunControl.ReloadTime);

            if (FromGunControl.CrewGunner != null && !FromGunControl.CrewGunner.GetComponent<SoldierMotor> ().Dead && !FromGunControl.PlayerOperating && !FromGunControl.PlayerMoving) {

                // Faction 1 (Confederate) fires on Union soldiers, faction 2 on Confederates.
                string enemyTag;
                if (FromGunControl.Faction == 1)
                    enemyTag = "SoldierN";
                else
                    enemyTag = "SoldierS";
                GameObject nearest = null;
                Targets.Clear ();
                foreach (SoldierMotor soldier in FindObjectsOfType<SoldierMotor> ()) {
                    if (soldier.tag == enemyTag && Vector3.Distance (soldier.transform.position, transform.position) <= Range) {
                        Targets.Add (soldier.gameObject);
                        if (nearest == null || Vector3.Distance (soldier.transform.position, transform.position) < Vector3.Distance (nearest.transform.position, transform.position))
                            nearest = soldier.gameObject;
                    }
                }

                if (nearest != null) {
                    float distance = Vector3.Distance (nearest.transform.position, transform.position);
                    transform.LookAt (new Vector3 (nearest.transform.position.x, transform.position.y, nearest.transform.position.z));
                    // Elevation for the drop over the distance (small-angle ballistics); the fuse
                    // is set to the flight time so shells burst over the target.
                    FromGunControl.Elevation = Mathf.Clamp (9.81f * distance / (2f * FromGunControl.MuzzleVelocity * FromGunControl.MuzzleVelocity) * 57.3f, -5f, 15f);
                    FromGunControl.FireShot (distance / FromGunControl.MuzzleVelocity);
                    CannonAudioSource.PlayOneShot (SoundClips.Instance.CannonFire);
                }
            }
        }
    }
}
