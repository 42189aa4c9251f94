using UnityEngine;

/// <summary>Scene 2, the battlefield: built in code with blank placeholders for art and UI.</summary>
public static class Battlefield
{
    public static void Build()
    {
        Scenes.FillAll();
    }
}
