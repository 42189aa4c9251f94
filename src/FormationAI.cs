using UnityEngine;

/// <summary>
/// A formation's AI component, referenced by FormationMotor.FromFormationAI.
/// </summary>
public class FormationAI : MonoBehaviour {
}
