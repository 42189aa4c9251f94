using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen fade on GameMainUI.FadeToBlack. Set FadeToBlack, call Reset, then activate the
/// object: it fades its Image to black over two seconds, or in from black and then hides itself.
/// </summary>
public class FadeBlack : MonoBehaviour {

    public bool FadeToBlack = true;

    /// <summary>
    /// Puts the Image at the fade's starting colour: clear before fading to black, black before
    /// fading in.
    /// </summary>
    public void Reset () {
        if (FadeToBlack) { GetComponent<Image>().color = Color.clear; }
        else { GetComponent<Image>().color = Color.black; }
    }

    void Update () {
        Image image = GetComponent<Image>();
        Color color = image.color;
        if (FadeToBlack) { color.a = Mathf.MoveTowards(color.a, 1f, Time.deltaTime * 0.5f); }
        else { color.a = Mathf.MoveTowards(color.a, 0f, Time.deltaTime * 0.5f); }
        image.color = color;

        // Once faded in it is left ready to fade to black, since PlayerStats and
        // UnionStrategyManager activate it without setting FadeToBlack or calling Reset.
        if (!FadeToBlack && color.a <= 0f) {
            FadeToBlack = true;
            gameObject.SetActive(false);
        }
    }
}
