using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene singleton for on-screen messages: a short line and a larger headline, each cleared again
/// a few seconds after it was set.
/// </summary>
public class QuickTextUI : MonoBehaviour {

    public static QuickTextUI Instance;

    public Text QuickText;
    public Text HeadlineText;

    /// <summary>
    /// A new message restarts the 3 second timer; string.Empty clears at once.
    /// </summary>
    public void SetText (string text) {
        QuickText.text = text;
        CancelInvoke("ClearText");
        Invoke("ClearText", 3f);
    }

    public void SetHeadlineText (string text) {
        HeadlineText.text = text;
        CancelInvoke("ClearHeadlineText");
        Invoke("ClearHeadlineText", 4f);
    }

    void ClearText () {
        QuickText.text = string.Empty;
    }

    void ClearHeadlineText () {
        HeadlineText.text = string.Empty;
    }

    void Awake () {
        Instance = this;
    }
}
