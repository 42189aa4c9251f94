using UnityEngine;

/// <summary>
/// Decisions of a mounted soldier. A rider is run by its CavalryMotor as an officer (Officer flag
/// set, FromOfficerAI pointing here), so it takes its Waypoint, targets and panic state like one.
/// </summary>
public class CavalryAI : OfficerAI {
}
