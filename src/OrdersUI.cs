using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The orders panel's texts, written by OrdersManager: date, issuing H.Q. and the order itself.
/// </summary>
public class OrdersUI : MonoBehaviour {

    public Text OrderDateText;
    public Text OrderLocationText;
    public Text OrderMainText;
}
