using UnityEngine;

/// <summary>
/// Scene singleton on the main camera holding its far clip distances: the normal one and the
/// longer one used while looking through the binoculars.
/// </summary>
public class CameraMainControl : MonoBehaviour {

    public static CameraMainControl Instance;

    public float FarClipPlane = 1000f;
    public float BinocularsFarClipPlane = 3000f;

    void Awake () {
        Instance = this;
    }
}
