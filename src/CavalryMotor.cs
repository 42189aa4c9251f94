using UnityEngine;

/// <summary>
/// Motor of a mounted soldier: SoldierMotor's modes, movement and SoldierDeath with the Officer
/// flag set and FromOfficerAI pointing at its CavalryAI. The horse (HorseControl, Mounted) moves
/// with it and drives nothing itself.
/// </summary>
public class CavalryMotor : SoldierMotor {

    /// <summary>
    /// Called by HorseControl 1 s after the horse died under a living rider (Dead already set): an
    /// officer of the rider's side is left standing where the horse fell, and the rider is hidden
    /// and removed as a death of the mounted soldier.
    /// </summary>
    public void HorseDeadOfficerSpawn () {
        // A rider killed before or after its horse has already gone through SoldierDeath.
        if (enabled) {
            GameObject OfficerOnFoot;
            if (FromOfficerAI.Faction == 1) {
                OfficerOnFoot = Instantiate(SoldierManager.Instance.OfficerSouthPrefab, transform.position, Quaternion.Euler(0f, transform.eulerAngles.y, 0f));
            }
            else {
                OfficerOnFoot = Instantiate(SoldierManager.Instance.OfficerNorthPrefab, transform.position, Quaternion.Euler(0f, transform.eulerAngles.y, 0f));
            }
            OfficerOnFoot.GetComponent<SoldierMotor>().Sector = Sector;
            SoldierMesh.SetActive(false);
            SoldierDeath();
        }
    }
}
