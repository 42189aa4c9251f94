using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's typed commands: click a wired button, wait, press a key, move the stick, show the
/// screen. Each returns what it prints.
/// </summary>
public static class Commands
{
    static string lastQuickText = "", lastHeadline = "";

    /// <summary>
    /// Handlers whose button field is named otherwise; for those whose button is no field (ManCannon,
    /// QuitToMenuButtonClick, ...), the panel the game shows it on. The click goes through when any
    /// one of them is shown and interactable.
    /// </summary>
    static readonly Dictionary<string, string[]> Wired = new Dictionary<string, string[]>
    {
        ["PlayButtonClick"] = new[] { "GoToFrontCSAButton", "GoToFrontUnionButton" },
        ["StartSectorUpClick"] = new[] { "StartSectorUpButton", "StartSectorUpUSAButton" },
        ["StartSectorDownClick"] = new[] { "StartSectorDownButton", "StartSectorDownUSAButton" },
        ["ControlsSensitivityAimUpClick"] = new[] { "SensitivityAimUpButton" }, ["ControlsSensitivityAimDownClick"] = new[] { "SensitivityAimDownButton" },
        ["SaberButtonClick"] = new[] { "OfficerWeaponsButton" }, ["ToolsButtonClick"] = new[] { "ToolButton" },
        ["BuildTypeButtonClick"] = new[] { "BuildTypeTButton" }, ["BuildMainButtonClick"] = new[] { "BuildButton" },
        ["FireMusketButtonDownClick"] = new[] { "MusketFireButton" }, ["FireMusketButtonUpClick"] = new[] { "MusketFireButton" },
        ["RevolverButtonDown"] = new[] { "RevolverFireButton" }, ["RevolverButtonUp"] = new[] { "RevolverFireButton" },
        ["HandGrenadeButtonDown"] = new[] { "GrenadeThrowCSAButton", "GrenadeThrowUnionButton" },
        ["HandGrenadeButtonUp"] = new[] { "GrenadeThrowCSAButton", "GrenadeThrowUnionButton" },
        ["Formation"] = new[] { "FormationButton", "FormationCreateButton" },
        ["OperateCannon"] = new[] { "UseCannonButton" }, ["ManCannon"] = new[] { "CannonNearUI" }, ["MoveCannonStop"] = new[] { "PlaceCannonButton" },
        ["FireCannonButtonDown"] = new[] { "FireCannonButton" }, ["FireCannonButtonUp"] = new[] { "FireCannonButton" },
        ["ExitCannon"] = new[] { "CannonOperateUI" }, ["CannonChangeProjectile"] = new[] { "CannonOperateUI" }, ["MountHorse"] = new[] { "HorseUI" },
        ["MusketMeleeAttackButtonClick"] = new[] { "MusketUI" }, ["MusketBayonetAttackButtonClick"] = new[] { "MusketUI" },
        ["SaberButtonDownClick"] = new[] { "OfficerUI" }, ["SaberButtonUpClick"] = new[] { "OfficerUI" },
        ["SaberParryButtonDownClick"] = new[] { "OfficerUI" }, ["SaberParryButtonUpClick"] = new[] { "OfficerUI" },
        ["TakeLandMineFromSupplyCrate"] = new[] { "LandMineSupplyCrateUI" }, ["PlaceLandMine"] = new[] { "LandMineUI" },
        ["FortButtonClick"] = new[] { "FortUI" }, ["RequestReinforcementsToStronghold"] = new[] { "FortManageUI" },
        ["ManDefenses"] = new[] { "FortManageUI" }, ["FortStandGround"] = new[] { "FortManageUI" }, ["OrderButtonClick"] = new[] { "OrdersUI" },
        ["QuitToMenuButtonClick"] = new[] { "MenuUI" }, ["StatsBackButton"] = new[] { "StatsUI" },
        ["BuildButton1Click"] = new[] { "BuildUI" }, ["BuildButton2Click"] = new[] { "BuildUI" }, ["BuildButton3Click"] = new[] { "BuildUI" },
        ["BuildButton4Click"] = new[] { "BuildUI" }, ["BuildButton5Click"] = new[] { "BuildUI" }, ["BuildButton6Click"] = new[] { "BuildUI" },
        ["BuildButton7Click"] = new[] { "BuildUI" }, ["BuildButton8Click"] = new[] { "BuildUI" }, ["BuildBackButtonClick"] = new[] { "BuildUI" },
        ["OverwriteWarningYesButtonClick"] = new[] { "OverwriteWarning", "OverwriteWarningUnion" },
        ["OverwriteWarningNoButtonClick"] = new[] { "OverwriteWarning", "OverwriteWarningUnion" },
        ["LoadSavedGameCSAButtonClick"] = new[] { "SavedCSAGameName" }, ["LoadSavedGameUSAButtonClick"] = new[] { "SavedUnionGameName" },
    };

    /// <summary>Registers a builder for each scene and loads scene 0; its splash opens the menu.</summary>
    public static void Boot()
    {
        Engine.Register(0, Scenes.Splash);
        Engine.Register(1, Scenes.Menu);
        Engine.Register(2, Battlefield.Build);
        Engine.LoadScene(0);
        Run(2 * Engine.Step);
    }

    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "click" when words.Length > 1:
                return Click(words[1], words.Skip(2).ToArray());
            case "wait" when words.Length > 1:
                Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return "";
            case "key" when words.Length > 1:
                Input.Press(words[1]);
                Run(2 * Engine.Step);
                return "";
            case "stick" when words.Length > 2:
                CnControls.CnInputManager.SetAxis("Horizontal", float.Parse(words[1], CultureInfo.InvariantCulture));
                CnControls.CnInputManager.SetAxis("Vertical", float.Parse(words[2], CultureInfo.InvariantCulture));
                return "";
            case "show":
                return Show();
            default:
                return "unknown command: " + line + "\n";
        }
    }

    /// <summary>Runs frames for that much game time, noting the messages shown on the way.</summary>
    public static void Run(float seconds)
    {
        for (float t = 0f; t < seconds - 1e-4f; t += Engine.Step)
        {
            Engine.Frame();
            Watch();
        }
    }

    /// <summary>What the engine does as the program ends: the settings in memory are written to disk.</summary>
    public static void Quit() => PlayerPrefs.Save();

    /// <summary>
    /// The GameObject and Button fields of the scene's scripts, by name: the buttons (and panels)
    /// the handlers are wired to.
    /// </summary>
    static IEnumerable<(string name, GameObject go, Selectable button)> Controls() =>
        UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().SelectMany(m => m.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Select(f => (f.Name, value: f.GetValue(m))).Where(f => f.value is GameObject || f.value is Selectable)
            .Select(f => (f.Name, go: f.value as GameObject ?? ((Selectable)f.value).gameObject, button: f.value as Selectable)))
            .Where(c => c.go);

    /// <summary>
    /// Calls the public method on the active object holding the script, as its wired button does,
    /// then runs a frame. The button is the script's field named after the handler (StartYearDownClick:
    /// StartYearDownButton) or the one in Wired; when it is hidden or not interactable the click does nothing.
    /// </summary>
    static string Click(string name, string[] args)
    {
        string[] parts = name.Split('.');
        MonoBehaviour target = parts.Length == 2 ? UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(m => m.GetType().Name == parts[0]) : null;
        MethodInfo method = target?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        if (method == null) return "unknown: " + name + "\n";
        string own = parts[1].EndsWith("Click") ? parts[1][..^5] : parts[1];
        string[] names = Wired.TryGetValue(parts[1], out string[] wired) ? wired : new[] { own.EndsWith("Button") ? own : own + "Button" };
        var buttons = Controls().Where(c => names.Contains(c.name)).ToList();
        if (buttons.Count > 0 && !buttons.Any(c => c.go.activeInHierarchy && (c.button == null || c.button.interactable)))
            return name + ": " + names[0] + (buttons.Any(c => c.go.activeInHierarchy) ? " is not interactable" : " is hidden") + "; nothing happens\n";
        try
        {
            method.Invoke(target, method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        }
        catch (TargetInvocationException e)
        {
            Engine.Errors++;
            Engine.Log("Exception in " + name + ": " + e.InnerException);
        }
        Watch();
        Run(Engine.Step);
        return "";
    }

    static void Watch()
    {
        if (QuickTextUI.Instance && QuickTextUI.Instance.QuickText.text != "") lastQuickText = QuickTextUI.Instance.QuickText.text;
        if (QuickTextUI.Instance && QuickTextUI.Instance.HeadlineText.text != "") lastHeadline = QuickTextUI.Instance.HeadlineText.text;
    }

    /// <summary>What the screen holds: scene, open panels, shown buttons, texts, messages, the player and the sounds heard since the last show.</summary>
    public static string Show()
    {
        var s = new StringBuilder();
        s.AppendLine("scene " + Engine.Scene);
        s.AppendLine("panels: " + string.Join(", ", Scenes.Panels.Where(p => p && p.activeInHierarchy).Select(p => p.name)));
        s.AppendLine("buttons: " + string.Join(", ", Controls().Where(c => c.name.EndsWith("Button") && c.go.activeInHierarchy)
            .Select(c => c.name + (c.button && !c.button.interactable ? " (not interactable)" : "")).Distinct()));
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
            s.AppendLine("text " + text.name + ": " + text.text);
        s.AppendLine("quick text: " + lastQuickText);
        s.AppendLine("headline: " + lastHeadline);
        if (PlayerMotor.Instance)
            s.AppendLine("player: " + PlayerMotor.Instance.transform.position + " facing " + PlayerMotor.Instance.transform.eulerAngles.y.ToString("F0", CultureInfo.InvariantCulture));
        s.AppendLine("sounds: " + string.Join(", ", Engine.Sounds));
        Engine.Sounds.Clear();
        return s.ToString();
    }
}
