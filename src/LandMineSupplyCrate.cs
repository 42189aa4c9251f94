using UnityEngine;

/// <summary>
/// On a land-mine supply crate (tag "LandMineSupply"): the mines left, taken one at a time by
/// PlayerTools.
/// </summary>
public class LandMineSupplyCrate : MonoBehaviour {

    public int MinesInCrate;
}
