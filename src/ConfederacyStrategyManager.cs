using UnityEngine;

/// <summary>
/// Confederate counterpart of UnionStrategyManager: the strongholds the Confederate side aims at.
/// </summary>
public class ConfederacyStrategyManager : MonoBehaviour {

    public static ConfederacyStrategyManager Instance;

    public GameObject ObjectivePrimary;
    public GameObject ObjectiveSecondary;
    public GameObject ObjectivePlanned;

    void Awake () {
        Instance = this;
    }
}
