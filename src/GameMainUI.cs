/*
 * Acts as the game's on-screen control layer, turning button presses into calls on the player,
 * tool, camera, artillery, soldier, formation, build and save singletons, and refreshing status
 * labels. PlayerTools.Instance.ActiveTool is the shared tool state. The click handlers set it to 0
 * for no tool, 1 hammer, 2 lamp, 3 saber with revolver, 4 musket, 5 binoculars and 10 map, and
 * they read 4 and 5 to undo zoomed aiming before switching. Panels are toggled through their
 * activeSelf state, so a second click on the same button reverses the first. Timed follow-up steps
 * such as resets, cooldowns and the scene change are scheduled with Invoke by method name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameMainUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can reach the component from their Start onward; if
    /// several instances exist, the last one to wake wins.
    /// </summary>
    public static GameMainUI Instance;
    
    public GameObject ToolMenuUI;
    public GameObject MenuUI;
    public GameObject MapUI;
    public GameObject Map;
    public GameObject OverseerUI;
    public GameObject OverseerMainUI;
    public GameObject OverseerCoercionUI;
    public GameObject SlaveUI;
    public GameObject HammerUI;
    public GameObject BuildUI;
    public GameObject FollowUI;
    public GameObject RankUI;
    public GameObject SoldierUI;
    public GameObject CannonUI;
    public GameObject CannonNearUI;
    public GameObject CannonOperateUI;
    public GameObject MusketUI;
    public GameObject OfficerUI;
    public GameObject HorseUI;
    public GameObject HorseMountedUI;
    public GameObject FortUI;
    public GameObject FortManageUI;
    public GameObject CampUI;
    public GameObject CampManageUI;
    public GameObject ShootingRangeUI;
    public GameObject ArtilleryRangeUI;
    public GameObject OrdersUI;
    public GameObject OrdersOpenUI;
    public GameObject ReportsUI;
    public GameObject ReportsOpenUI;
    public GameObject StatsUI;
    public GameObject FlagBearerUI;
    public GameObject FlagBearerCSAflag;
    public GameObject FlagBearerUnionflag;

    public GameObject BinocularsUI;
    public GameObject LandMineSupplyCrateUI;
    public GameObject LandMineUI;

    public GameObject TransferToSectorCSA3UI;
    public GameObject TransferToSectorCSA4UI;
    public GameObject TransferToSectorCSA5UI;
    public GameObject TransferToSectorUnion3UI;
    public GameObject TransferToSectorUnion4UI;
    public GameObject TransferToSectorUnion5UI;

    public GameObject FormationUI;
    public GameObject FormationCommandUI;

    public GameObject FormationButton;
    public GameObject FormationCreateButton;
    public GameObject FormationLineButton;
    public GameObject FormationColumnButton;
    public GameObject ToolButton;

    public GameObject UseCannonButton;
    public GameObject MoveCannonButton;
    public GameObject PlaceCannonButton;
    public GameObject FireCannonButton;
    public GameObject GrenadeThrowCSAButton;
    public GameObject GrenadeThrowUnionButton;
    public GameObject MapZoomInButton;
    public GameObject MapZoomOutButton;
    public GameObject SetArmyTargetButton;
    public GameObject CavalryCallButton;
    public GameObject ReportButton;
    public GameObject StatsButton;

    public Button OfficerWeaponsButton;
    public Button BuildButton;
    public Button BuildTypeTButton;
    public Text StrongholdCountCSA;
    public Text StrongholdCountUSA;

    public GameObject FieldUI;

    public Text FieldType;
    public Text FieldEstYield;
    public Text FieldCropMaturity;
    public Text FieldSoilMoisture;
    public Text FieldState;

    public FieldControl ActiveFieldControl;

    /// <summary>
    /// Despite its name, Update writes the active sector's Confederate and Union force counts into
    /// this label as "C/U".
    /// </summary>
    public Text Dollars;
    


    public GameObject PlantationResUI;
    public Text Cotton;
    public Text Tobacco;
    public Text Sugar;
    public Text Yams;
    public Text Wood;

 
    public Text Rank;
    public Text Xp;
    public Text Health;
    public Text ProjectileType;
    public Text ProjectileFuseTime;
    public Button MusketFireButton;
    public Button MusketReloadButton;
    public Button RevolverFireButton;
    public Button RevolverReloadButton;

    public GameObject RedDmgSplatter;
    public GameObject FadeToBlack;

    public Text StatsText;
    public Text StatsSkills;

   
    // Update is called once per frame
    void Update()
    {
        // Update rewrites these labels every frame, so they follow SkillManager and WarManager
        // without any change notification; Xp is formatted with no decimals, so 12.6 shows as "Xp:
        // 13".
        Rank.text = SkillManager.Instance.RankName;
        Xp.text = "Xp: " + SkillManager.Instance.Xp.ToString("0");
       
        // ActiveSector counts from 1 while the force arrays count from 0; with ActiveSector 3,
        // index 2 of both arrays is read, giving for example "120/95".
        Dollars.text = WarManager.Instance.ConfederateSectorForces[WarManager.Instance.ActiveSector - 1].ToString() + "/" + WarManager.Instance.UnionSectorForces[WarManager.Instance.ActiveSector - 1].ToString();
    }

    public void ToolsButtonClick()
    {
        // Opening the tool menu hides the Stats button and closing it shows it again, so the two
        // never appear together through this toggle.
        if (!ToolMenuUI.activeSelf)
        { ToolMenuUI.SetActive(true);
            StatsButton.SetActive(false);
        }
        else
        {
            ToolMenuUI.SetActive(false);
            StatsButton.SetActive(true);
        }
        
    }

    /// <summary>
    /// Hides every tool model and tool panel but leaves ActiveTool unchanged; each caller sets
    /// ActiveTool itself right afterwards.
    /// </summary>
    public void ResetTools()
    {
        PlayerTools.Instance.Musket.SetActive(false);
        PlayerTools.Instance.Saber.SetActive(false);
        PlayerTools.Instance.RevolverLeMat.SetActive(false);
        PlayerTools.Instance.Hammer.SetActive(false);
        OfficerUI.SetActive(false);
        MusketUI.SetActive(false);
        BinocularsUI.SetActive(false);
        LandMineUI.SetActive(false);
        HammerUI.SetActive(false);
    }

    public void MapButtonClick()
    {
       

        if (!MapUI.activeSelf)
        {
            // Tools 4 and 5 can leave the head camera zoomed and the player aiming, so their field
            // of view, far clip plane and aim flags are restored before the map takes over;
            // AimCorrecting is set so the motor can settle the aim.
            if (PlayerTools.Instance.ActiveTool == 4 || PlayerTools.Instance.ActiveTool == 5)
            {
                PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
                CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
                PlayerMotor.Instance.Aiming = false;
                PlayerMotor.Instance.AimCorrecting = true;
            }

            PlayerTools.Instance.ActiveTool = 10;
            MapUI.SetActive(true);
            // While the map is open the main camera stops rendering and the map camera object
            // draws instead, with scene fog turned off.
            CameraManager.Instance.CameraMain.enabled = false;
            CameraManager.Instance.CameraMap.gameObject.SetActive(true);
          
            RenderSettings.fog = false;

        }
        else
        {
            // Closing the map always lands on tool 0, whichever tool was selected before it
            // opened.
            PlayerTools.Instance.ActiveTool = 0;
            MapUI.SetActive(false);
            CameraMainControl.Instance.enabled = true;
            CameraManager.Instance.CameraMain.enabled = true;
            CameraManager.Instance.CameraMap.gameObject.SetActive(false);
            RenderSettings.fog = true;
           
        }
    }

    public void HammerButtonClick()
    {
       
       if (!HammerUI.activeSelf)
        {
            // The same zoom undo as in MapButtonClick, run before ResetTools hides the musket or
            // binocular panels.
            if(PlayerTools.Instance.ActiveTool == 4 || PlayerTools.Instance.ActiveTool == 5)
            {
                PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
                CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
                PlayerMotor.Instance.Aiming = false;
                PlayerMotor.Instance.AimCorrecting = true;
            }

            ResetTools();

            PlayerTools.Instance.ActiveTool = 1;
            PlayerTools.Instance.Hammer.SetActive(true);
            
            HammerUI.SetActive(true);
        }
        
        else
        {
           
            // The second click puts away only the hammer and its panel and returns to tool 0.
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Hammer.SetActive(false);
            HammerUI.SetActive(false);

           
        }
    }

    /// <summary>
    /// The lamp has no panel and no toggle; every click selects tool 2.
    /// </summary>
    public void LampButtonClick()
    {
        if (PlayerTools.Instance.ActiveTool == 4 || PlayerTools.Instance.ActiveTool == 5)
        {
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
            CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
            // Only in this branch is the binoculars panel closed; the lamp never calls ResetTools,
            // so other tool models are left as they are.
            BinocularsUI.SetActive(false);
            PlayerMotor.Instance.Aiming = false;
            PlayerMotor.Instance.AimCorrecting = true;
            
        }
        
        PlayerTools.Instance.ActiveTool = 2;
    }


    public void SaberButtonClick()
    {
        
        // Musket aiming (tool 4) only needs the aim flags cleared here, while binoculars (tool 5)
        // also changed the far clip plane and field of view, so those are reset too.
        if (PlayerTools.Instance.ActiveTool == 4)
        {
            PlayerMotor.Instance.Aiming = false;
            PlayerMotor.Instance.AimCorrecting = true;
        }

        else if (PlayerTools.Instance.ActiveTool == 5)
        {
            CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
            PlayerMotor.Instance.Aiming = false;
            PlayerMotor.Instance.AimCorrecting = true;
        }

        // OfficerUI acts as the toggle state. Opening selects tool 3, shows both the saber and the
        // LeMat revolver and plays the draw sound at volume 0.7; closing hides both and plays the
        // sheath sound.
        if (!OfficerUI.activeSelf)
        {

            ResetTools();

            PlayerTools.Instance.ActiveTool = 3;
            PlayerTools.Instance.Saber.SetActive(true);
            PlayerTools.Instance.Musket.SetActive(false);
            PlayerTools.Instance.RevolverLeMat.SetActive(true);
            OfficerUI.SetActive(true);
            MusketUI.SetActive(false);
            BinocularsUI.SetActive(false);
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberDraw, 0.7f, 1f);
        }
   
        else
        {
            
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Saber.SetActive(false);
            PlayerTools.Instance.RevolverLeMat.SetActive(false);
            OfficerUI.SetActive(false);
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberSheath, 0.9f, 1f);
        }
    }
    

    public void GunButtonClick()
    {
        
        // Only binoculars need undoing here; if the musket is already tool 4, the branch below
        // closes it.
        if (PlayerTools.Instance.ActiveTool == 5)
        {
            PlayerMotor.Instance.Aiming = false;
            PlayerMotor.Instance.AimCorrecting = true;
            CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
        }

        // MusketUI is the toggle state. Opening shows the musket and its panel as tool 4, and
        // closing returns to tool 0.
        if (!MusketUI.activeSelf)
        {

            ResetTools();

            PlayerTools.Instance.ActiveTool = 4;
            PlayerTools.Instance.Musket.SetActive(true);
            PlayerTools.Instance.Saber.SetActive(false);
            PlayerTools.Instance.RevolverLeMat.SetActive(false);
            MusketUI.SetActive(true);
            OfficerUI.SetActive(false);
            BinocularsUI.SetActive(false);
        }
        else
        {
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Musket.SetActive(false);
            MusketUI.SetActive(false);
        }
    }

    public void BinocularsButtonClick()
    {
       

        if (!BinocularsUI.activeSelf)
        {
           
            ResetTools();

            // Field of view 15 against the usual 60 gives the binocular zoom, and the far clip
            // plane switches to the binocular distance so far objects still render.
            PlayerMotor.Instance.Aiming = true;
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 15;
            CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.BinocularsFarClipPlane;

            PlayerTools.Instance.ActiveTool = 5;
            
            BinocularsUI.SetActive(true);
            PlayerTools.Instance.Musket.SetActive(false);
            PlayerTools.Instance.Saber.SetActive(false);
            PlayerTools.Instance.RevolverLeMat.SetActive(false);
            OfficerUI.SetActive(false);
            MusketUI.SetActive(false);
           
            
        }

        else
        { 
            // Closing puts back the normal field of view of 60 and the normal far clip plane.
            PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
            CameraManager.Instance.CameraMain.farClipPlane = CameraMainControl.Instance.FarClipPlane;
            PlayerMotor.Instance.Aiming = false;
            PlayerMotor.Instance.AimCorrecting = true;

            PlayerTools.Instance.ActiveTool = 0;
            BinocularsUI.SetActive(false);
        }

    }


    /// <summary>
    /// Each step narrows the map camera by 10 degrees. From 60 the steps go 50, 40, 30, and at 30
    /// the zoom-in button hides. Any zoom-in brings back the zoom-out button.
    /// </summary>
    public void MapZoomIn()
    {
        CameraManager.Instance.CameraMap.fieldOfView = CameraManager.Instance.CameraMap.fieldOfView - 10f;
        
        if (CameraManager.Instance.CameraMap.fieldOfView <= 30)
        {
            MapZoomInButton.SetActive(false);
        }
        if (!MapZoomOutButton.activeSelf)
        {
            MapZoomOutButton.SetActive(true);
        }
    }

    /// <summary>
    /// The reverse of MapZoomIn: each step widens the view by 10 degrees, and the zoom-out button
    /// hides once the view reaches 150 or more.
    /// </summary>
    public void MapZoomOut()
    {
        CameraManager.Instance.CameraMap.fieldOfView = CameraManager.Instance.CameraMap.fieldOfView + 10f;
        if (CameraManager.Instance.CameraMap.fieldOfView >= 150)
        {
            MapZoomOutButton.SetActive(false);
        }
        if (!MapZoomInButton.activeSelf)
        {
            MapZoomInButton.SetActive(true);
        }
    }
    
    /// <summary>
    /// Pressing down starts aiming. The head and musket animators enter their aim states and the
    /// view narrows to 40 until the button is released.
    /// </summary>
    public void FireMusketButtonDownClick()
    {
        PlayerMotor.Instance.HeadAnimator.SetBool("Aim", true);
        PlayerMotor.Instance.Aiming = true;
        MusketToolControl.Instance.MusketAnimator.SetBool("Aiming", true);
        PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 40f;
    }
    public void FireMusketButtonUpClick()
    {
        PlayerMotor.Instance.HeadAnimator.SetBool("Aim", false);
        // Release fires, ends aiming and hides the fire button. The field of view returns to 60
        // after 0.5 seconds through the Invoke below.
        MusketToolControl.Instance.FireMusket();
        PlayerMotor.Instance.Aiming = false;
        PlayerMotor.Instance.AimCorrecting = true;
        MusketToolControl.Instance.MusketAnimator.SetBool("Aiming", false);
        MusketFireButton.gameObject.SetActive(false);
        Invoke("DelayFieldOfViewToNormal", 0.5f);

       
            // Two independent rolls, with the second made only if the first fails. With
            // SkillGainFraction 0.1, musket skill rises 10% of the time, aim 0.9 × 0.1 = 9% of the
            // time, and neither 81% of the time.
            if (Random.value < SkillManager.Instance.SkillGainFraction)
            {
                SkillManager.Instance.Musket = SkillManager.Instance.Musket + SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Musket skill+");
            }

            else if (Random.value < SkillManager.Instance.SkillGainFraction)
            {
                SkillManager.Instance.Aim = SkillManager.Instance.Aim + SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Aim skill+");
            }
    }

    /// <summary>
    /// Run only through Invoke by name, so renaming it stops the delayed reset without any compile
    /// error.
    /// </summary>
    void DelayFieldOfViewToNormal()
    {
        PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 60;
    }

    public void MusketReloadButtonClick()
    {
       
        // The reload button hides as soon as it is pressed. The musket reload animation plays
        // first, and after 0.5 seconds DelayRamRodUse takes over.
        MusketToolControl.Instance.MusketReload();
        MusketReloadButton.gameObject.SetActive(false);
        
        MusketToolControl.Instance.MusketAnimator.SetBool("Reload", true);
        Invoke("DelayRamRodUse", 0.5f);
        SoundSources2D.Instance.PlaySound(SoundClips.Instance.MusketReload, 1f, 1f);
       
    }

    void DelayRamRodUse()
    {
        
        // The second stage of the reload: the ramrod is shown and animated, the musket's reload
        // flag is cleared, and RamRodStop hides the ramrod again 5 seconds later, about 5.5
        // seconds after the click.
        MusketToolControl.Instance.RamRod.SetActive(true);
        MusketToolControl.Instance.RamRodAnimator.SetBool("Reload", true);
        MusketToolControl.Instance.MusketAnimator.SetBool("Reload", false);
        Invoke("RamRodStop", 5f);
    }

    void RamRodStop()
    {
        MusketToolControl.Instance.RamRodAnimator.SetBool("Reload", false);
        MusketToolControl.Instance.RamRod.SetActive(false);
    }

    public void MusketMeleeAttackButtonClick()
    {
        // The Melee flag is set before the attack call and cleared by MusketMeleeAttackReset one
        // second later, which lets the animation run.
        MusketToolControl.Instance.MusketAnimator.SetBool("Melee", true);
        Invoke("MusketMeleeAttackReset", 1);
        MusketToolControl.Instance.MusketMeleeAttack();
    }

    void MusketMeleeAttackReset()
    {
        MusketToolControl.Instance.MusketAnimator.SetBool("Melee", false);
    }

    public void MusketBayonetAttackButtonClick()
    {
        // The bayonet works like the melee attack, with its flag reset after one second. The swing
        // sound waits 0.5 seconds so it lands mid-thrust.
        MusketToolControl.Instance.MusketAnimator.SetBool("Bayonet", true);
        Invoke("MusketBayonetAttackReset", 1);
        MusketToolControl.Instance.MusketBayonetAttack();
        Invoke("BayonetSoundDelay", 0.5f);
    }

    void BayonetSoundDelay()
    {
        
        // Volume varies between 0.8 and 1 and pitch between 0.95 and 1.5, so repeated thrusts
        // don't sound identical.
        SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberSwingAlt, Random.Range(0.8f, 1f), Random.Range(0.95f, 1.5f));
        
    }

    void MusketBayonetAttackReset()
    {
        MusketToolControl.Instance.MusketAnimator.SetBool("Bayonet", false);
    }

    /// <summary>
    /// Mirrors FireMusketButtonDownClick, using the revolver animator's Aim state instead of the
    /// musket's Aiming state.
    /// </summary>
    public void RevolverButtonDown()
    {
        PlayerMotor.Instance.HeadAnimator.SetBool("Aim", true);
        PlayerMotor.Instance.Aiming = true;
        RevolverToolControl.Instance.RevolverAnimator.SetBool("Aim", true);
        PlayerMotor.Instance.Head.GetComponentInChildren<Camera>().fieldOfView = 40f;
    }

    public void RevolverButtonUp()
    {
        PlayerMotor.Instance.HeadAnimator.SetBool("Aim", false);
        RevolverToolControl.Instance.FireRevolver();
        PlayerMotor.Instance.Aiming = false;
        PlayerMotor.Instance.AimCorrecting = true;
        RevolverToolControl.Instance.RevolverAnimator.SetBool("Aim", false);
        RevolverFireButton.gameObject.SetActive(false);
        Invoke("DelayFieldOfViewToNormal", 0.5f);

       
            // The same chained rolls as the musket. Revolver skill rises with probability
            // SkillGainFraction, and aim only when that roll fails and the second succeeds.
            if (Random.value < SkillManager.Instance.SkillGainFraction)
            {
                SkillManager.Instance.Revolver = SkillManager.Instance.Revolver + SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Revolver skill+");
            }

            else if (Random.value < SkillManager.Instance.SkillGainFraction)
            {
                SkillManager.Instance.Aim = SkillManager.Instance.Aim + SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Aim skill+");
            }
    }

    public void RevolverReloadButtonClick()
    {
     
        // The revolver reloads at once through RevolverToolControl, with no staged animation here
        // and no button hidden.
        RevolverToolControl.Instance.ReloadAllShots();

    }

    public void SaberButtonDownClick()
    {
        SaberToolControl.Instance.SaberButtonDownClick();
    }

    public void SaberButtonUpClick()
    {
        SaberToolControl.Instance.SaberButtonUpClick();

        // Random.value is greater than 0.4 about 60% of the time, so the main swing clip plays on
        // most strikes. Volume is StrikingForce clamped to 0.5–1, so a force of 0.3 still plays at
        // 0.5 and a force of 2 at 1.
        if (Random.value > 0.4)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberSwing, Mathf.Clamp(SaberToolControl.Instance.StrikingForce, 0.5f, 1f), Random.Range(0.95f, 1.5f));
        }

        else
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.SaberSwingAlt, Mathf.Clamp(SaberToolControl.Instance.StrikingForce, 0.5f, 1f), Random.Range(0.95f, 1.5f));
        }
    }

    public void SaberParryButtonDownClick()
    {
        SaberToolControl.Instance.Parry();
    }

    public void SaberParryButtonUpClick()
    {
        SaberToolControl.Instance.ResetParry();
    }

    public void CommandChargeButtonClick()
    {
        SaberToolControl.Instance.CommandCharge();
    }

    public void HandGrenadeButtonDown()
    {
        HandGrenadeToolControl.Instance.GrenadeButtonDown();
    }

    public void HandGrenadeButtonUp()
    {
        HandGrenadeToolControl.Instance.GrenadeButtonUp();
       
        // Only the button for the player's faction is hidden. HandgrenadeReady shows the same
        // faction's button again 10 seconds later, which sets the throw cooldown.
        if (!GameManager.Instance.UnionFaction)
        {
            GrenadeThrowCSAButton.SetActive(false);
        }

        else
        {
            GrenadeThrowUnionButton.SetActive(false);
           
        }

        Invoke("HandgrenadeReady", 10);
    }
    
    /// <summary>
    /// Also called from Start so the faction's throw button shows when the scene begins; it must
    /// stay named as is for the Invoke in HandGrenadeButtonUp.
    /// </summary>
    void HandgrenadeReady()
    {
        if (!GameManager.Instance.UnionFaction)
        {
            GrenadeThrowCSAButton.SetActive(true);
          
        }

        else
        {
            GrenadeThrowUnionButton.SetActive(true);
           
        }
    }

    


    public void OverseerButtonClick()
    {
        OverseerUI.SetActive(true);
    }

    /// <summary>
    /// Coercion choices replace the overseer main panel until one is picked.
    /// </summary>
    public void OverseerCoersionButtonClick()
    {
        OverseerCoercionUI.SetActive(true);
        OverseerMainUI.SetActive(false);
    }

    public void OverseerProductionButtonClick()
    {

    }

    public void OverseerReportButtonClick()
    {

    }

    /// <summary>
    /// Each of the three coercion buttons sets level 0, 1 or 2 and then swaps back from the
    /// coercion panel to the overseer main panel.
    /// </summary>
    public void OverseerCoercion1ButtonClick()
    {
        OverseerManager.Instance.CoercionLevel = 0;
        OverseerCoercionUI.SetActive(false);
        OverseerMainUI.SetActive(true);
    }

    public void OverseerCoercion2ButtonClick()
    {
        OverseerManager.Instance.CoercionLevel = 1;
        OverseerCoercionUI.SetActive(false);
        OverseerMainUI.SetActive(true);
    }

    public void OverseerCoercion3ButtonClick()
    {
        OverseerManager.Instance.CoercionLevel = 2;
        OverseerCoercionUI.SetActive(false);
        OverseerMainUI.SetActive(true);
    }

    public void BuildMainButtonClick()
    {
        BuildManager.Instance.Build();
    }

    public void BuildTypeButtonClick()
    {
        // Opening the build chooser hides the build button, the build-type button, the tool button
        // and the tool menu; BuildBackButtonClick shows all of them again.
        BuildUI.SetActive(true);
        BuildButton.gameObject.SetActive(false);
        BuildTypeTButton.gameObject.SetActive(false);
        ToolButton.SetActive(false);
        ToolMenuUI.SetActive(false);
    }

    public void BuildBackButtonClick()
    {
        BuildUI.SetActive(false);
        ToolButton.SetActive(true);
        ToolMenuUI.SetActive(true);
        BuildButton.gameObject.SetActive(true);
        BuildTypeTButton.gameObject.SetActive(true);
    }

    public void BuildFieldButton1Click()
    {
        // The list add must follow BuildField, because it stores whatever FieldManager.ActiveField
        // holds after the build. Buttons 1 to 4 pair field type 1 with cotton, 2 with tobacco, 3
        // with sugar and 4 with yams.
        FieldManager.Instance.BuildField(1);
        FieldManager.Instance.CottonFields.Add(FieldManager.Instance.ActiveField);
    }

    public void BuildFieldButton2Click()
    {
        FieldManager.Instance.BuildField(2);
        FieldManager.Instance.TobaccoFields.Add(FieldManager.Instance.ActiveField);
    }

    public void BuildFieldButton3Click()
    {
        FieldManager.Instance.BuildField(3);
        FieldManager.Instance.SugarFields.Add(FieldManager.Instance.ActiveField);
    }

    public void BuildFieldButton4Click()
    {
        FieldManager.Instance.BuildField(4);
        FieldManager.Instance.YamsFields.Add(FieldManager.Instance.ActiveField);
    }

    public void BuildButton1Click()
    {
        // Each build choice picks a prefab, turns digging off and closes the chooser through
        // BuildBackButtonClick.
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.FenceRailLink;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton2Click()
    {
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.FenceT2;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton3Click()
    {
        // Digging is the one choice that leaves ActivePrefab unchanged, so the prefab picked last
        // stays set while Dig is true.
        BuildManager.Instance.Dig = true;
        BuildBackButtonClick();
    }

    public void BuildButton4Click()
    {
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.RiflePit;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton5Click()
    {
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Gabion;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton6Click()
    {
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Barricade;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton7Click()
    {
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.Outpost;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void BuildButton8Click()
    {
        BuildManager.Instance.ActivePrefab = BuildManager.Instance.BlockHouse;
        BuildManager.Instance.Dig = false;
        BuildBackButtonClick();
    }

    public void StayWorkButtonClick()
    {
        SlaveManager.Instance.SlavesStayWork();
    }

    public void FollowButtonClick()
    {
        SlaveManager.Instance.SlaveFollow();
    }

    public void SlaveTalkNegButtonClick()
    {
        // Declining the talk only clears the quick-text line.
        QuickTextUI.Instance.SetText(string.Empty);
    }

    public void SoldiersStayButtonClick()
    {
        SoldierManager.Instance.SoldiersStayCommand();
        // The formation is told to stay only when one is active; the bugle call always plays. An
        // "Ok" voice follows in about 40% of calls, when Random.value is above 0.6.
        if (FormationManager.Instance.ActiveFormation != null)
        {
            FormationManager.Instance.FormationStay();
        }
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleHalt, 0.35f, 1f);

        if (Random.value > 0.6f)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.Ok, 1f, 1f);
        }
    }


    public void SoldiersNearFollowButtonClick()
    {
        // Unlike the stay command, the formation is told to follow without checking
        // ActiveFormation first.
        SoldierManager.Instance.SoldiersNearFollowCommand();
        FormationManager.Instance.FormationFollow();

        // The integer Random.Range excludes its upper bound, so 0 to 3 each pick one of four voice
        // lines with equal chance.
        int FollowAudioSelector = Random.Range(0, 4);

        if (FollowAudioSelector == 0)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.FollowMe, 1, 1);
        }
        else if (FollowAudioSelector == 1)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.HeyFollowMe, 1, 1);
        }
        else if (FollowAudioSelector == 2)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.ThisWayFollowMe, 1, 1);
        }
        else if (FollowAudioSelector == 3)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.Go, 1, 1);
        }
    }

    public void CavalryCall()
    {
        // The value tested here is the one stored as the faction's secondary objective, so nothing
        // is set when it is false or missing. The faction is chosen by UnionFaction: false means
        // Confederate and true means Union.
        if (PlayerStats.Instance.FlagBearerNear)
        {
            if (!GameManager.Instance.UnionFaction)
            {
                ConfederacyStrategyManager.Instance.ObjectiveSecondary = PlayerStats.Instance.FlagBearerNear;
            }
            else
            {
                UnionStrategyManager.Instance.ObjectiveSecondary = PlayerStats.Instance.FlagBearerNear;
            }
        }
    }

    public void OperateCannon()
    {
        // Before manning the gun, the fort panel, the mine crate panel and any held musket are put
        // away, with the tool reset to 0 when the musket was out.
        if (FortUI.activeSelf)
        {
            FortUI.SetActive(false);
        }
        
        LandMineSupplyCrateUI.SetActive(false);

        if(MusketUI.activeSelf)
        {
            MusketUI.SetActive(false);
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Musket.SetActive(false);
        }

        CannonOperateUI.SetActive(true);
        CannonNearUI.SetActive(false);
        SoldierUI.SetActive(false);
        ArtilleryManager.Instance.OperateCannon();
        PlayerMotor.Instance.UsingCannon = true;
        // The rigidbody is made kinematic and parented to the active cannon, so the player moves
        // with the gun. The capsule collider is disabled at the end so it doesn't collide with the
        // cannon. ExitCannon undoes these three steps.
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = true;
        PlayerMotor.Player.transform.SetParent(ArtilleryManager.Instance.ActiveCannon.transform);

        // Cannon types 0 and 1 get fixed seat offsets behind the gun in its local space. Any other
        // type keeps the world position the player had when parented, but the rotation is still
        // aligned with the cannon.
        if (ArtilleryManager.Instance.CannonType == 0)
        {
            PlayerMotor.Player.transform.localPosition = new Vector3(0f, 0f, -1.5f);
        }
        else if (ArtilleryManager.Instance.CannonType == 1)
        {
            PlayerMotor.Player.transform.localPosition = new Vector3(0f, 0.4f, -1.6f);
        }

        PlayerMotor.Player.transform.localRotation = Quaternion.Euler(0, 0, 0);

        PlayerMotor.Instance.GetComponent<CapsuleCollider>().enabled = false;
    }

    public void ManCannon()
    {
        SoldierManager.Instance.ManCannon();
    }

    public void MoveCannon()
    {
        if (MusketUI.activeSelf)
        {
            MusketUI.SetActive(false);
            PlayerTools.Instance.ActiveTool = 0;
            PlayerTools.Instance.Musket.SetActive(false);
        }

        // Swaps the move button for the place button until MoveCannonStop swaps them back.
        MoveCannonButton.SetActive(false);
        PlaceCannonButton.SetActive(true);
        SoldierUI.SetActive(false);
        ArtilleryManager.Instance.MoveCannon();
    }

    public void MoveCannonStop()
    {
        ArtilleryManager.Instance.MoveCannonStop();
        MoveCannonButton.SetActive(true);
        PlaceCannonButton.SetActive(false);
    }

    public void ExitCannon()
    {
        ToolButton.SetActive(true);
        CannonOperateUI.SetActive(false);
        CannonNearUI.SetActive(true);
        ArtilleryManager.Instance.ExitCannon();
        PlayerMotor.Instance.UsingCannon = false;
        PlayerMotor.Instance.PlayerRigidbody.isKinematic = false;
        // Unparenting keeps the player's current world position, so they leave from wherever the
        // cannon has carried them.
        PlayerMotor.Player.transform.SetParent(null);
        PlayerMotor.Instance.GetComponent<CapsuleCollider>().enabled = true;
    }

    public void FireCannonButtonUp()
    {
        // The fire button hides after each shot. Skill gain uses the same chained rolls as the
        // small arms, with artillery skill tried first and aim second.
        ArtilleryManager.Instance.FireCannon();
        FireCannonButton.SetActive(false);

        if (Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Artillery = SkillManager.Instance.Artillery + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Artillery skill+");
        }

        else if (Random.value < SkillManager.Instance.SkillGainFraction)
        {
            SkillManager.Instance.Aim = SkillManager.Instance.Aim + SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Aim skill+");
        }
    }

    public void FireCannonButtonDown()
    {
        ArtilleryManager.Instance.FireCannonButtonDown();
    }

    public void CannonChangeProjectile()
    {
        ArtilleryManager.Instance.ChangeProjectile();
    }

    public void TakeLandMineFromSupplyCrate()
    {
        PlayerTools.Instance.TakeLandMine();
    }

    public void PlaceLandMine()
    {
        PlayerTools.Instance.PlaceLandMine();
    }


    // Horse
    public void MountHorse()
    {
        HorseManager.Instance.MountHorse();
        // Mounted, the saber's damage capsule grows to height 1.5 and radius 0.2 to reach from the
        // saddle. DisountHorse puts back 0.9 and 0.1.
        HorseMountedUI.SetActive(true);
        PlayerTools.Instance.Saber.GetComponent<SaberToolControl>().SaberDmgCol.GetComponent<CapsuleCollider>().height = 1.5f;
        PlayerTools.Instance.Saber.GetComponent<SaberToolControl>().SaberDmgCol.GetComponent<CapsuleCollider>().radius = 0.2f;
        
    }

    public void DisountHorse()
    {
        HorseManager.Instance.DismountHorse();
        HorseMountedUI.SetActive(false);
        PlayerTools.Instance.Saber.GetComponent<SaberToolControl>().SaberDmgCol.GetComponent<CapsuleCollider>().height = 0.9f;
        PlayerTools.Instance.Saber.GetComponent<SaberToolControl>().SaberDmgCol.GetComponent<CapsuleCollider>().radius = 0.1f;
    }

    public void RequestMorterBarrage()
    {
        ArtilleryManager.Instance.RequestBarrage();
    }

    public void SoldiersChargeForward()
    {
        SoldierManager.Instance.SoldiersChargeForward();
        // Soldiers and the formation both receive the charge order. One of two voice lines
        // follows, since Random.Range(0, 2) returns only 0 or 1.
        FormationManager.Instance.FormationChargeForward();
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleChargeShort, 0.4f, 1f);

        int ChargeAudioSelector = Random.Range(0, 2);
        if (ChargeAudioSelector == 0)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.Go, 1, 1);
        }
        else if (ChargeAudioSelector == 1)
        {
            SoundSources2D.Instance.PlaySound(SoundClips.Instance.LetsGo, 1, 1);
        }
    }

    public void SoldiersRetreat()
    {

    }

    //Formation
    public void Formation()
    {
        // Once soldiers join a formation, the formation and create buttons hide.
        FormationManager.Instance.AddSoldiersToFormation();
        FormationButton.SetActive(false);
        FormationCreateButton.SetActive(false);
    }
    public void BreakFormation()
    {
        FormationManager.Instance.BreakFormation();
        FormationManager.Instance.UddateFormationButtons();
    }
    public void FormationColumn()
    {
        // Column and line are mutually exclusive. Choosing one hides its own button, shows the
        // other and plays a different bugle call.
        FormationManager.Instance.FormationColoumn();
        FormationColumnButton.SetActive(false);
        FormationLineButton.SetActive(true);
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleByLeftWheel, 1, 1);
    }

    public void FormationLine()
    {
        FormationManager.Instance.FormationLine();
        FormationColumnButton.SetActive(true);
        FormationLineButton.SetActive(false);
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleByRightWheel, 1, 1);
    }

    public void Formation1Click()
    {
        // Index 0 requires at least one formation. An index that is out of range throws.
        FormationManager.Instance.ActiveFormation = FormationManager.Instance.Formations[0];
    }

    public void Formation2Click()
    {
        // Selects the second formation, so at least two must exist.
        FormationManager.Instance.ActiveFormation = FormationManager.Instance.Formations[1];
    }

    //Stronghold management
    public void FortButtonClick()
    {
        // Opening the fort management panel closes the formation panel; closing it leaves other
        // panels alone.
        if (!FortManageUI.activeSelf)
        {
            FortManageUI.SetActive(true);

            if (FormationUI.activeSelf)
            {
                FormationUI.SetActive(false);
            }
        }
        else
        {
            FortManageUI.SetActive(false);
        }
    }

    public void SetArmyTarget()
    {
        SoldierManager.Instance.SetArmyTarget();
    }

    public void RequestReinforcementsToStronghold()
    {
        // All three stronghold commands act on the StrongpointControl of the stronghold
        // StrongholdManager currently has active.
        StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl>().RequestReinforcementToStronghold();
    }

    public void ManDefenses()
    {
        StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl>().ManDefenses();
    }

    public void FortStandGround()
    {
        StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl>().FortStandGround();
    }

    //Orders/Reports
    public void OrderButtonClick()
    {
        // OrdersManager is notified only when the panel opens, not when it closes.
        if (!OrdersOpenUI.activeSelf)
        {
            OrdersOpenUI.SetActive(true);
            OrdersManager.Instance.OrderButtonClicked();
        }
        else
        {
            OrdersOpenUI.SetActive(false);
        }
    }

    public void ReportButtonClick()
    {
        if (!ReportsOpenUI.activeSelf)
        {
            ReportsOpenUI.SetActive(true);
            OrdersManager.Instance.ReportButtonClicked();
        }
        else
        {
            // Closing the reports panel also hides the report button itself, unlike closing the
            // orders panel.
            ReportsOpenUI.SetActive(false);
            ReportButton.gameObject.SetActive(false);
        }
    }

    //Barrage Request
    public void MarkTarget()
    {
        // The raycast marks the target first, and then ArtilleryManager is asked to clear the
        // marked position after its delay.
        PlayerMotor.Instance.RaycastMarkTarget();
        ArtilleryManager.Instance.DelayMarkPosNull();
    }
    
    //Health
    public void DelayRedDmgStop()
    {
        // Hides the red damage overlay 0.5 seconds after this call, using RedDmgStop by name.
        Invoke("RedDmgStop", 0.5f);
    }

    

    public void RedDmgStop()
    {
        RedDmgSplatter.SetActive(false);
    }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after every Awake, so the health label and the faction's grenade button are
        // set once here. Map is forced active if the scene saved it hidden.
        HealthUpdate();
        if(!Map.activeSelf)
        {
            Map.SetActive(true);
        }
        HandgrenadeReady();
    }

    public void HealthUpdate()
    {
        // Thresholds are checked from the top down: 76 and over is Healthy, 51–75 Lightly Injured,
        // 26–50 Wounded, 11–25 Badly Wounded and 1–10 Critically Wounded. Zero or negative gives
        // Unconscious, so 75 reads Lightly Injured and 10 Critically Wounded.
        if (PlayerStats.Instance.Health > 75)
        {
            Health.text = "Healthy";
        }

        else if (PlayerStats.Instance.Health <= 75 && PlayerStats.Instance.Health > 50)
        {
            Health.text = "Lightly Injured";
        }

        else if (PlayerStats.Instance.Health <= 50 && PlayerStats.Instance.Health > 25)
        {
            Health.text = "Wounded";
        }

        else if (PlayerStats.Instance.Health <= 25 && PlayerStats.Instance.Health > 10)
        {
            Health.text = "Badly Wounded";
        }

        else if (PlayerStats.Instance.Health <= 10 && PlayerStats.Instance.Health > 0)
        {
            Health.text = "Critically Wounded";
        }

        else
        {
            Health.text = "Unconscious";
        }
    }

    //Menu
    public void MenuButtonClick()
    {
        if (!MenuUI.activeSelf)
        {
            MenuUI.SetActive(true);

            // Opening the menu closes the stats panel, and StatsButtonClick closes the menu, so
            // the two don't overlap through these buttons.
            if (StatsUI.activeSelf)
            {
                StatsUI.SetActive(false);
                
            }
        }
        else
        {
            MenuUI.SetActive(false);
        }
    }

    public void QuitToMenuButtonClick()
    {
        // The game is saved and written to disk before anything else, and the scene change waits
        // one second through Invoke.
        SaveManager.Instance.SaveGame();
        SaveManager.Instance.SaveToDisk();
        Invoke("QuitGame", 1f);
       
    }

    void QuitGame()
    {
        // LoadScene with an integer loads by build index, so the scene order in the build settings
        // decides which scene opens.
        SceneManager.LoadScene(1);
    }
    //Stats
    public void StatsButtonClick()
    {
        if (!StatsUI.activeSelf)
        {
            StatsUI.SetActive(true);
            MenuUI.SetActive(false);
            // The stats text is built only when the panel opens, so values that change while it
            // stays open aren't shown until it is reopened.
            StatsUpdate();
        }
        else
        {
            StatsUI.SetActive(false);
        }
    }

    public void StatsBackButton()
    {
        StatsUI.SetActive(false);
    }
    void StatsUpdate()
    {
        // The Deaths counter is shown under the label for field hospital admissions.
        StatsText.text = "Kills: " + PlayerStats.Instance.Kills.ToString() + "\nFriendly kills : " + PlayerStats.Instance.FriendlyKills.ToString() + "\nAdmissions to fieldhospitals: " + PlayerStats.Instance.Deaths + "\nOrders Completed: " + PlayerStats.Instance.OrdersCompleted.ToString() + "\nStrongholds conquered: " + PlayerStats.Instance.StrongholdsConquered.ToString();
        StatsSkills.text = "Reputation: " + SkillManager.Instance.Reputation.ToString() + ", Patriotism: " + SkillManager.Instance.Patriotism.ToString()
            + ", Leadership: " + SkillManager.Instance.Leadership.ToString() + "\n\nMusket: " + SkillManager.Instance.Musket.ToString() + ", Revolver: " + SkillManager.Instance.Revolver.ToString()
            + ", Reload: " + SkillManager.Instance.Reload.ToString() + ", Aim: " + SkillManager.Instance.Aim.ToString() + "\nArtillery: " + SkillManager.Instance.Artillery.ToString() + ", Saber: " + SkillManager.Instance.Saber.ToString();
    }
}
