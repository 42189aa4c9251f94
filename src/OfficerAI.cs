using UnityEngine;

/// <summary>
/// Decisions of an NPC officer: the same as a soldier's (SoldierAI), read by SoldierMotor through
/// FromOfficerAI when its Officer flag is set. CannonCrewPos is filled when the officer takes a gun
/// crew slot (SoldierManager.ManCannonImplement finds it as a SoldierAI), so its death frees the slot.
/// </summary>
public class OfficerAI : SoldierAI {
}
