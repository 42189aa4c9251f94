/*
 * Holds a CoercionLevel value behind a static Instance assigned in Awake, with no further logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverseerManager : MonoBehaviour
{
	public static OverseerManager Instance;
    public int CoercionLevel;

	// START & AWAKE
	void Awake ()
	{
		Instance = this;
    }

	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}
}
