using UnityEngine;

/// <summary>
/// On each crop field prefab; FieldManager gives every spawned field its id.
/// </summary>
public class FieldControl : MonoBehaviour {

    public int FieldIdNr;
}
