using UnityEngine;

/// <summary>
/// The field gun. It works exactly like the 42-pounder; the separate type is what lets
/// PlayerDetect tell the two apart (CannonType 0).
/// </summary>
public class CannonControl : Gun42PounderControl {

}
