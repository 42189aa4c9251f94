/*
 * Spins the object while RotationOn is set, about only the first enabled axis (X, then Y, then Z),
 * at 10 × Speed degrees per second.
 */
using UnityEngine;

public class RotatorGeneric : MonoBehaviour {

	public bool AxisX;
	public bool AxisY;
	public bool AxisZ;

	public bool RotationOn;


	public float Speed;

	void Start () {
	
	}

	void Update () {
		if (RotationOn) {
			if (AxisX) {
				transform.Rotate (10f * Speed * Time.deltaTime, 0, 0);
			} else if (AxisY) {
				transform.Rotate (0, 10f * Speed * Time.deltaTime, 0);
			} else if (AxisZ) {
				transform.Rotate (0, 0, 10f * Speed * Time.deltaTime);
			}
		}
	}
}
