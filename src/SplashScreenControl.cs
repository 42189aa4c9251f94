using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// SplashScreenControl handles the logic for the splash screen
/// screen that occurs when a game is first loaded.
/// </summary>
public class SplashScreenControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach this object through the static field; a later
    /// instance replaces it.
    /// </summary>
    public static SplashScreenControl Instance;

    void Awake()
    {
        // Each Awake overwrites the field, so it always points at the most recently loaded splash
        // control.
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Load Level 1 without a loading screen
        SceneManager.LoadScene(1);
    }
}
