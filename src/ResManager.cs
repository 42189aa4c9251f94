/*
 * Stores dollar, wood, yams and raw and processed crop amounts as public floats, reachable through
 * the static Instance set in Awake.
 */
using UnityEngine;

public class ResManager : MonoBehaviour
{
	public static ResManager Instance;

	public float Dollars;
	public float CottonRaw;
	public float Cotton;
	public float TobaccoRaw;
	public float Tobacco;
	public float SugarRaw;
	public float Sugar;
	public float Yams;
	public float Wood;
  	
	// START & AWAKE
	void Awake ()
	{
		Instance = this;
	}
    
	void Start ()
    {
		
	}
}
