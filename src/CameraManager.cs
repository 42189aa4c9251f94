/*
 * Shares the main and map cameras through a static instance set in Awake.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

    public static CameraManager Instance;

    public Camera CameraMain;
    public Camera CameraMap;

    // Use this for initialization
    void Awake () {

        Instance = this;
    }

    void Start () {

    }
}
