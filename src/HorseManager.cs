using UnityEngine;

/// <summary>
/// Scene singleton for the player's horse: Activehorse is the horse the player stands at, and
/// mounting seats the player on it so HorseControl steers it from the player's input.
/// </summary>
public class HorseManager : MonoBehaviour {

    public static HorseManager Instance;

    public GameObject Activehorse;

    /// <summary>
    /// The player rides as a kinematic child of the horse, so the horse carries it; PlayerMotor
    /// stops walking while Mounted.
    /// </summary>
    public void MountHorse () {
        Activehorse.GetComponent<HorseControl>().PlayerIsRiding = true;
        PlayerMotor.Instance.Mounted = true;
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = true;
        PlayerMotor.Instance.transform.SetParent(Activehorse.transform);
        PlayerMotor.Instance.transform.localPosition = new Vector3(0f, 1f, 0f);
        PlayerMotor.Instance.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Sets the player down 1.5 units to the horse's left, facing the horse's way. Activehorse is
    /// kept, so the player can mount again until leaving the horse's trigger.
    /// </summary>
    public void DismountHorse () {
        Activehorse.GetComponent<HorseControl>().PlayerIsRiding = false;
        PlayerMotor.Instance.Mounted = false;
        PlayerMotor.Instance.transform.SetParent(null);
        PlayerMotor.Instance.transform.position = Activehorse.transform.position - Activehorse.transform.right * 1.5f;
        PlayerMotor.Instance.transform.rotation = Quaternion.Euler(0f, Activehorse.transform.eulerAngles.y, 0f);
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = false;
    }

    void Awake () {
        Instance = this;
    }
}
