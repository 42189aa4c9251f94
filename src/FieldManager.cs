/*
 * Spawns crop fields at the player's position from one of four prefabs and gives each a rising id
 * number; Instance, set in Awake, lets other scripts call BuildField and read ActiveField. The
 * four per-crop lists and the two flags are only declared in this class.
 */
using System.Collections.Generic;
using UnityEngine;

public class FieldManager : MonoBehaviour
{
	public static FieldManager Instance;

	public List<GameObject> CottonFields = new List<GameObject>();
	public List<GameObject> TobaccoFields = new List<GameObject>();
	public List<GameObject> SugarFields = new List<GameObject>();
	public List<GameObject> YamsFields = new List<GameObject>();

	public GameObject ActiveField;
	public int FieldIdCount;
	public bool PlayerOnAField;
	private GameObject prefab;

	public GameObject CottonFieldPrefab;
	public GameObject TobaccoFieldPrefab;
	public GameObject SugarFieldPrefab;
	public GameObject YamsFieldPrefab;
    public bool NoSpaceToPlantField;

    public void BuildField(int fieldtype)
    {
        // Codes 1 to 4 pick cotton, tobacco, sugar or yams; any other code keeps whichever prefab
        // the previous call chose.
        if (fieldtype == 1)
            prefab = CottonFieldPrefab;
        else if (fieldtype == 2)
            prefab = TobaccoFieldPrefab;
        else if (fieldtype == 3)
            prefab = SugarFieldPrefab;
        else if (fieldtype == 4)
            prefab = YamsFieldPrefab;

        // The counter rises before it is used, so the first field gets id 1 and the second gets id
        // 2.
        FieldIdCount++;
        ActiveField = Instantiate(prefab, PlayerMotor.Instance.transform.position, Quaternion.Euler(0.0f, 0.0f, 0.0f));
        ActiveField.GetComponent<FieldControl>().FieldIdNr = FieldIdCount;        
    }

	// START & AWAKE
	void Awake()
	{
		Instance = this;
	}

	void Start()
	{

	}
}
