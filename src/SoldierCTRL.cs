using UnityEngine;

/// <summary>
/// A soldier's controller, referenced by SoldierAI.FromSoldierCTRL; a disabled one keeps a
/// musician's drums silent.
/// </summary>
public class SoldierCTRL : MonoBehaviour {

    public bool Disabled;
}
