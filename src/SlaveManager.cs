/*
 * SlaveFollow sets ActiveSlave's HumanMotor Opmode to 1 and records it in SlavesFollowing;
 * SlavesStayWork sets every recorded one back to Opmode 0 and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlaveManager : MonoBehaviour
{
	public static SlaveManager Instance;

	public GameObject ActiveSlave;
	public List<GameObject> SlavesFollowing = new List<GameObject>();

	public void SlavesStayWork()
	{
		// Walking backward keeps index i valid, because each pass removes one entry.
		for (int i = SlavesFollowing.Count - 1; i >= 0; i--)
		{
            SlavesFollowing[i].GetComponent<HumanMotor>().Opmode = 0;
            SlavesFollowing.Remove(SlavesFollowing[i]);
        }
    }

	public void SlaveFollow()
	{
		ActiveSlave.GetComponent<HumanMotor>().Opmode = 1;
		SlavesFollowing.Add(ActiveSlave);
	}

	// START & AWAKE
	void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{
		
	}
}
