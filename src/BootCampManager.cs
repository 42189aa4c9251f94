/*
 * Tracks two training ranges, shooting and artillery; each is completed once its hit counter
 * reaches 4. Callers raise a counter and call CheckBootCampProgress, which finishes each range
 * only once: it awards 5 XP, hides the markers of the player's faction, swaps the range texts, and
 * hides that range's UI three seconds later. Whichever range finishes second stores completion in
 * PlayerPrefs, unlocks sector 4 and saves. Start treats stored completion as finished and hides
 * the other faction's camp, and a timer marks both ranges complete once game time passes 240
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BootCampManager : MonoBehaviour {

    public static BootCampManager Instance;

    public GameObject BootCampCSA;
    public GameObject BootCampUSA;

    public int ShootingRangeTargetsHit;
    public int ArtilleryRangeTargetsHit;

    public GameObject CSAShootingRangeMarker;
    public GameObject CSAArtilleryRangeMarker;
    public GameObject UnionShootingRangeMarker;
    public GameObject UnionArtilleryRangeMarker;

    public GameObject CSAShootingRangeTargetMarker;
    public GameObject CSAArtilleryRangeTargetMarker;
    public GameObject UnionShootingRangeTargetMarker;
    public GameObject UnionArtilleryRangeTargetMarker;

    public bool ShootingRangeCompleted;
    public bool ArtilleryRangeCompleted;

    public GameObject ShootingRangeText;
    public GameObject ArtilleryRangeText;
    public GameObject ShootingRangeDoneText;
    public GameObject ArtilleryRangeDoneText;

    public void CheckBootCampProgress () {

        // The completed flag prevents a second award; a counter above 4, for example 5 after an
        // extra hit, also counts.
        if (!ShootingRangeCompleted) {

            if (ShootingRangeTargetsHit >= 4) {

                ShootingRangeDone ();

            }

        }

        if (!ArtilleryRangeCompleted) {

            if (ArtilleryRangeTargetsHit >= 4)

                ArtilleryRangeDone ();
        }

    }

    void ShootingRangeDone () {

        SkillManager.Instance.Xp += 5;
        SkillManager.Instance.UpdateRank ();

        if (!GameManager.Instance.UnionFaction) {
            // CSA

            CSAShootingRangeTargetMarker.SetActive (false);
            CSAShootingRangeMarker.SetActive (false);

        } else {
            // US
            UnionShootingRangeTargetMarker.SetActive (false);
            UnionShootingRangeMarker.SetActive (false);

        }

        ShootingRangeText.SetActive (false);
        ShootingRangeDoneText.SetActive (true);
        ShootingRangeCompleted = true;

        // Only the range that finishes second gets here. The stored "BootCampDone" flag makes
        // Start treat the camp as finished on later runs.
        if (ArtilleryRangeCompleted) {

            PlayerPrefs.SetInt ("BootCampDone", 1);

            GameManager.Instance.UnlockedSectors[4] = true;
            QuickTextUI.Instance.SetHeadlineText ("Sector 4 Unlocked!");

            SaveManager.Instance.SaveGame ();
            SaveManager.Instance.SaveToDisk ();

        }

        // The range UI is hidden three seconds after completion.
        Invoke ("DisableShootingRange", 3f);

    }

    /// <summary>
    /// Same steps as ShootingRangeDone for the artillery range; it checks the shooting range before
    /// unlocking.
    /// </summary>
    void ArtilleryRangeDone () {

        SkillManager.Instance.Xp += 5;
        SkillManager.Instance.UpdateRank ();

        if (!GameManager.Instance.UnionFaction) {
            // CSA

            CSAArtilleryRangeTargetMarker.SetActive (false);
            CSAArtilleryRangeMarker.SetActive (false);

        } else {
            // US

            UnionArtilleryRangeTargetMarker.SetActive (false);
            UnionArtilleryRangeMarker.SetActive (false);

        }

        ArtilleryRangeText.SetActive (false);
        ArtilleryRangeDoneText.SetActive (true);
        ArtilleryRangeCompleted = true;

        if (ShootingRangeCompleted) {

            PlayerPrefs.SetInt ("BootCampDone", 1);
            GameManager.Instance.UnlockedSectors[4] = true;
            QuickTextUI.Instance.SetHeadlineText ("Sector 4 Unlocked!");

            SaveManager.Instance.SaveGame ();
            SaveManager.Instance.SaveToDisk ();

        }

        Invoke ("DisableArtilleryRange", 3f);

    }

    void DisableShootingRange () {

        GameMainUI.Instance.ShootingRangeUI.SetActive (false);
    }

    void DisableArtilleryRange () {

        GameMainUI.Instance.ArtilleryRangeUI.SetActive (false);
    }

    /// <summary>
    /// Checks every 4 seconds. Once Time.time, counted since the game started, exceeds 240, both
    /// ranges count as complete, so CheckBootCampProgress no longer finishes either one and no XP,
    /// unlock or save follows.
    /// </summary>
    IEnumerator MainTimer () {

        while (true) {

            yield return new WaitForSeconds (4);

            if (Time.time > 240) {

                ShootingRangeCompleted = true;
                ArtilleryRangeCompleted = true;
                StopCoroutine ("MainTimer");

            }

        }

    }

    // Use this for initialization
    void Awake () {
        Instance = this;
    }

    void Start () {
        StartCoroutine ("MainTimer");
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run keeps both ranges open.
        if (PlayerPrefs.GetInt ("BootCampDone") == 1) {

            ShootingRangeCompleted = true;
            ArtilleryRangeCompleted = true;

            CSAShootingRangeMarker.SetActive (false);
            CSAArtilleryRangeMarker.SetActive (false);
            UnionShootingRangeMarker.SetActive (false);
            UnionArtilleryRangeMarker.SetActive (false);

        }

        // Only the camp of the player's own faction stays active.
        if (!GameManager.Instance.UnionFaction) {

            BootCampUSA.SetActive (false);

        } else {

            BootCampCSA.SetActive (false);

        }

    }
}
