using UnityEngine;

/// <summary>
/// On the land-mine prefab; PlayerTools marks the mines the player plants.
/// </summary>
public class LandmineControl : MonoBehaviour {

    public bool PlantedByPlayer;
}
