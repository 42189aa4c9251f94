/*
 * Holds a sector number in SectorNr and does nothing else.
 */
using UnityEngine;

public class SectorControl : MonoBehaviour {

	public int SectorNr;

	void Start () {
	
	}
}
