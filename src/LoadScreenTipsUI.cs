using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Start menu singleton holding the tips shown on the loading screen (at least one; the menu
/// picks any entry at random).
/// </summary>
public class LoadScreenTipsUI : MonoBehaviour {

    public static LoadScreenTipsUI Instance;

    public List<string> Tips = new List<string>();

    void Awake () {
        Instance = this;
    }
}
