using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scenes 0 and 1 in code, as the engine's scene files would hold them, and the blank
/// placeholders that stand in for art and UI in every scene.
/// </summary>
public static class Scenes
{
    /// <summary>The UI panels of the running scenes, shown by name when active.</summary>
    public static readonly List<GameObject> Panels = new List<GameObject>();

    public static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>Scene 0: the splash, and the managers that persist across scenes.</summary>
    public static void Splash()
    {
        Add<SplashScreenControl>("SplashScreen");
        Add<GameManager>("GameManager");
        Add<LoadManager>("LoadManager");
        Add<SaveManager>("SaveManager");
        MusicManager music = Add<MusicManager>("MusicManager");
        music.MusicAudioSource = music.gameObject.AddComponent<AudioSource>();
        music.MusicAudioSource.clip = new AudioClip { name = "MenuMusic", length = 600f };
        music.MusicAudioSource.loop = true;
        music.MusicAudioSource.Play();
        FillAll();
    }

    /// <summary>
    /// Scene 1: the start menu with its panels, of which the main menu shows first. The Down buttons
    /// of the start year, mode, debug rank and quality are hidden at their minimum; the new game and
    /// the settings open on their main pages; buttons and texts sit in the menus they belong to.
    /// </summary>
    public static void Menu()
    {
        StartMenuControl menu = Add<StartMenuControl>("StartMenu");
        for (int i = 0; i < 5; i++)
        {
            menu.SectorSelectTexCSA.Add(new GameObject("SectorSelectTexCSA" + (i + 1)));
            menu.SectorSelectTexUSA.Add(new GameObject("SectorSelectTexUSA" + (i + 1)));
        }
        Add<LoadScreenTipsUI>("LoadScreenTips").Tips.AddRange(new[] { "Reload in cover.", "Stay with your company." });
        FillAll();
        menu.MainMenu.SetActive(true);
        menu.MenuScreenNorthSouth.SetActive(true);
        foreach (GameObject down in new[] { menu.StartYearDownButton, menu.ModeDownButton, menu.RankDownButton, menu.QualityLevelDownButton })
            down.SetActive(false);
        Under(menu.NewGameMenu, menu.NewGameMenuMain, menu.SelectStartSectorMenuCSA, menu.SelectStartSectorMenuUSA);
        menu.NewGameMenuMain.SetActive(true);
        Under(menu.NewGameMenuMain, menu.StartYearUpButton, menu.StartYearDownButton, menu.StartYearDisplay.gameObject, menu.DifficultyUpButton,
            menu.DifficultyDownButton, menu.ModeUpButton, menu.ModeDownButton, menu.ModeDisplay.gameObject, menu.RankUpButton, menu.RankDownButton,
            menu.RankDebugDisplay.gameObject, menu.InvertedControlsDisplay.gameObject);
        Under(menu.SelectStartSectorMenuCSA, menu.StartSectorUpButton, menu.StartSectorDownButton, menu.StartSectorCSADisplay.gameObject,
            menu.GoToFrontCSAButton.gameObject, menu.LockedIconCSA);
        Under(menu.SelectStartSectorMenuUSA, menu.StartSectorUpUSAButton, menu.StartSectorDownUSAButton, menu.StartSectorUSADisplay.gameObject,
            menu.GoToFrontUnionButton.gameObject, menu.LockedIconUSA);
        Under(menu.SettingsMenu, menu.SettingsMainMenu, menu.GameSettingsMenu, menu.ControlsSettingsMenu, menu.PerformanceSettingsMenu);
        Under(menu.ControlsSettingsMenu, menu.SensitivityAimUpButton, menu.SensitivityAimDownButton, menu.SensitivityAimDisplay.gameObject,
            menu.InvertedControlsInSettingsDisplay.gameObject);
        Under(menu.PerformanceSettingsMenu, menu.QualityLevelUpButton, menu.QualityLevelDownButton, menu.QualityLevelDisplay.gameObject);
        menu.SettingsMainMenu.SetActive(true);
        Under(menu.LoadGameMenu, menu.NoSavedCSAGamesText, menu.NoSavedUnionGamesText, menu.SavedCSAGameName, menu.SavedUnionGameName,
            menu.SavedGameCSAInfo.gameObject, menu.SavedGameUnionInfo.gameObject);
        Under(menu.HoFMenu, menu.HoFHighestRank.gameObject, menu.HoFKills.gameObject, menu.HoFKillStreak.gameObject,
            menu.HoFKillsFriendly.gameObject, menu.HoFHospitalAdmissions.gameObject, menu.HoFTimePlayed.gameObject);
    }

    /// <summary>Places blanks in the panel they belong to, so that they show only while it is open.</summary>
    public static void Under(GameObject panel, params GameObject[] blanks)
    {
        foreach (GameObject blank in blanks) blank.transform.SetParent(panel.transform, false);
    }

    /// <summary>Gives every unassigned field of every script in the scene a blank placeholder.</summary>
    public static void FillAll()
    {
        Panels.RemoveAll(p => !p);
        foreach (MonoBehaviour script in Engine.All<MonoBehaviour>()) Fill(script);
    }

    /// <summary>
    /// A GameObject, Text, Button, Camera, AudioSource, Animator, Rigidbody, collider or other engine
    /// component field left empty gets a blank object named after the field, as a child of the script's
    /// object; a blank clip for an empty clip field. The GameObject fields of UI scripts are panels,
    /// hidden until the script shows them (buttons aside).
    /// </summary>
    public static void Fill(MonoBehaviour script)
    {
        bool ui = script is StartMenuControl || script is GameMainUI;
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = f.GetValue(script);
            Type t = f.FieldType;
            if (t == typeof(List<AudioClip>) && value is List<AudioClip> clips && clips.Count == 0)
            {
                for (int i = 1; i <= 3; i++) clips.Add(new AudioClip { name = f.Name + i });
                continue;
            }
            if (value is UnityEngine.Object o && o) continue;
            if (t == typeof(AudioClip)) f.SetValue(script, new AudioClip { name = f.Name });
            else if (t == typeof(GameObject) || t.IsSubclassOf(typeof(Component)) && t.Assembly == typeof(GameObject).Assembly)
            {
                var blank = new GameObject(f.Name);
                blank.transform.SetParent(script.transform, false);
                if (t == typeof(GameObject))
                {
                    f.SetValue(script, blank);
                    if (ui && !f.Name.EndsWith("Button")) { blank.SetActive(false); Panels.Add(blank); }
                }
                else f.SetValue(script, t == typeof(Transform) ? blank.transform : blank.AddComponent(t));
            }
        }
    }
}
