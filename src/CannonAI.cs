using UnityEngine;

/// <summary>
/// Crew fire for the field gun; the same as the 42-pounder's, kept a separate type to match
/// CannonControl (CannonType 0).
/// </summary>
public class CannonAI : Gun42PounderAI {

}
