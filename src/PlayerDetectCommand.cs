/*
 * Keeps the managers' lists of nearby units, and the command panels, in step with what enters or
 * leaves this object's trigger collider. Unity calls OnTriggerEnter and OnTriggerExit with the
 * other collider. GameManager.Instance.UnionFaction picks which set of tags counts, and any other
 * tag is ignored. Entering adds the object to SoldiersNear, CavalryNear or FormationsNear on the
 * SoldierManager and FormationManager singletons and opens panels on GameMainUI. Leaving removes
 * it again and closes those panels once nothing still needs them. Both handlers must match the
 * same tags, so each Add is later paired with a Remove.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDetectCommand : MonoBehaviour
{
    /// <summary>
    /// Adds an own-side soldier, cavalry unit or formation to its near list, refreshes the
    /// formation buttons and then opens the panels that fit. Tags are compared as strings, so a
    /// renamed tag no longer matches anything here.
    /// </summary>
    private void OnTriggerEnter(Collider target)
    {
        // The Spanish and Union regions do the same steps and differ in two ways: the tags they
        // match, and the Spanish formation case also closing CampUI and FortUI.
        if (!GameManager.Instance.UnionFaction)
        {
            #region SpanishTrigger
            //Soldiers
            if (target.gameObject.tag == "SoldierS")
            {
                SoldierManager.Instance.SoldiersNear.Add(target.gameObject);
                // UddateFormationButtons runs after the Add, so it already sees the new entry.
                FormationManager.Instance.UddateFormationButtons();
                // The soldier panel opens only when neither it nor the cannon panel is showing, so
                // an open cannon panel keeps its place.
                if (!GameMainUI.Instance.SoldierUI.activeSelf && !GameMainUI.Instance.CannonUI.activeSelf)
                {
                    GameMainUI.Instance.SoldierUI.SetActive(true);
                }
                // Only the last formation in the list is checked for room. A count of 15 or fewer
                // offers joining, so a formation of 15 still shows the join button and one of 16
                // switches to create. An empty Formations list also takes the create path, and the
                // Count > 0 test keeps the index in range.
                if (FormationManager.Instance.Formations.Count > 0 && FormationManager.Instance.Formations[FormationManager.Instance.Formations.Count - 1].GetComponent<FormationStats>().Soldiers.Count <= 15)
                {
                    // A soldier already in a formation changes neither button and keeps whatever
                    // state earlier entries set.
                    if (!target.gameObject.GetComponent<SoldierMotor>().InFormation)
                    {
                        GameMainUI.Instance.FormationButton.SetActive(true);
                        GameMainUI.Instance.FormationCreateButton.SetActive(false);
                    }
                }
                else
                {
                    // When there is no room, join is hidden even for a soldier already in a
                    // formation; only the create button depends on InFormation.
                    GameMainUI.Instance.FormationButton.SetActive(false);
                    if (!target.gameObject.GetComponent<SoldierMotor>().InFormation)
                    {
                        GameMainUI.Instance.FormationCreateButton.SetActive(true);
                    }
                }
            }
            else if (target.gameObject.tag == "CavalryS")
            {
                // Cavalry only opens the soldier panel and leaves the join and create buttons as
                // they are.
                SoldierManager.Instance.CavalryNear.Add(target.gameObject);
                FormationManager.Instance.UddateFormationButtons();
                if (!GameMainUI.Instance.SoldierUI.activeSelf && !GameMainUI.Instance.CannonUI.activeSelf)
                {
                    GameMainUI.Instance.SoldierUI.SetActive(true);
                }
            }
            // Formations
            else if (target.gameObject.tag == "FormationS")
            {
                FormationManager.Instance.FormationsNear.Add(target.gameObject);
                FormationManager.Instance.UddateFormationButtons();
                // The formation that entered most recently becomes the active one, replacing any
                // earlier active formation even if that one is still near.
                FormationManager.Instance.ActiveFormation = target.gameObject;
                GameMainUI.Instance.FormationUI.SetActive(true);
                // Opening the formation command panel also closes the camp and fort panels, so
                // only one command panel shows. If the command panel is already open, those panels
                // are left as they are.
                if (!GameMainUI.Instance.FormationCommandUI.activeSelf)
                {
                    GameMainUI.Instance.FormationCommandUI.SetActive(true);
                    // Close other Command UI
                    if (GameMainUI.Instance.CampUI.activeSelf)
                    {
                        GameMainUI.Instance.CampUI.SetActive(false);
                    }
                    if (GameMainUI.Instance.FortUI.activeSelf)
                    {
                        GameMainUI.Instance.FortUI.SetActive(false);
                    }
                }
            }
            #endregion
        }
        else
        {
            #region Union Trigger
            //Soldiers
            if (target.gameObject.tag == "SoldierN")
            {
                // Same steps as the Spanish soldier case, using the Union tag.
                SoldierManager.Instance.SoldiersNear.Add(target.gameObject);
                FormationManager.Instance.UddateFormationButtons();
                if (!GameMainUI.Instance.SoldierUI.activeSelf && !GameMainUI.Instance.CannonUI.activeSelf)
                {
                    GameMainUI.Instance.SoldierUI.SetActive(true);
                }
                if (FormationManager.Instance.Formations.Count > 0 && FormationManager.Instance.Formations[FormationManager.Instance.Formations.Count - 1].GetComponent<FormationStats>().Soldiers.Count <= 15)
                {
                    if (!target.gameObject.GetComponent<SoldierMotor>().InFormation)
                    {
                        GameMainUI.Instance.FormationButton.SetActive(true);
                        GameMainUI.Instance.FormationCreateButton.SetActive(false);
                    }
                }
                else
                {
                    GameMainUI.Instance.FormationButton.SetActive(false);
                    if (!target.gameObject.GetComponent<SoldierMotor>().InFormation)
                    {
                        GameMainUI.Instance.FormationCreateButton.SetActive(true);
                    }
                }
            }
            else if (target.gameObject.tag == "CavalryN")
            {
                // Same as the Spanish cavalry case: only the soldier panel may open.
                SoldierManager.Instance.CavalryNear.Add(target.gameObject);
                FormationManager.Instance.UddateFormationButtons();
                if (!GameMainUI.Instance.SoldierUI.activeSelf && !GameMainUI.Instance.CannonUI.activeSelf)
                {
                    GameMainUI.Instance.SoldierUI.SetActive(true);
                }
            }
            // Formations
            else if (target.gameObject.tag == "FormationN")
            {
                FormationManager.Instance.FormationsNear.Add(target.gameObject);
                FormationManager.Instance.UddateFormationButtons();
                // As in the Spanish case, except that CampUI and FortUI stay as they are when the
                // command panel opens.
                FormationManager.Instance.ActiveFormation = target.gameObject;
                GameMainUI.Instance.FormationUI.SetActive(true);
                if (!GameMainUI.Instance.FormationCommandUI.activeSelf)
                {
                    GameMainUI.Instance.FormationCommandUI.SetActive(true);
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Reverses OnTriggerEnter for the same tags: removes the object from its near list and closes
    /// panels once nothing is left that needs them.
    /// </summary>
    private void OnTriggerExit(Collider target)
    {
        if (!GameManager.Instance.UnionFaction)
        {
            #region SpanishTrigger
            if (target.gameObject.tag == "SoldierS")
            {
                // The soldier is removed before the emptiness check below, so it is no longer
                // counted there.
                SoldierManager.Instance.SoldiersNear.Remove(target.gameObject);
                // The soldier panel stays open while any soldier or cavalry follows or is near.
                if (GameMainUI.Instance.SoldierUI.activeSelf && SoldierManager.Instance.SoldiersFollowing.Count <= 0 && SoldierManager.Instance.SoldiersNear.Count <= 0
                    && SoldierManager.Instance.CavalryFollowing.Count <= 0 && SoldierManager.Instance.CavalryNear.Count <= 0)
                {
                    GameMainUI.Instance.SoldierUI.SetActive(false);
                    // The formation panel closes together with the soldier panel, whatever opened
                    // it.
                    GameMainUI.Instance.FormationUI.SetActive(false);
                }
            }
            else if (target.gameObject.tag == "CavalryS")
            {
                // Cavalry leaving runs the same four-list check, so whichever unit of either kind
                // leaves last closes the panels.
                SoldierManager.Instance.CavalryNear.Remove(target.gameObject);
                if (GameMainUI.Instance.SoldierUI.activeSelf && SoldierManager.Instance.SoldiersFollowing.Count <= 0 && SoldierManager.Instance.SoldiersNear.Count <= 0
                    && SoldierManager.Instance.CavalryFollowing.Count <= 0 && SoldierManager.Instance.CavalryNear.Count <= 0)
                {
                    GameMainUI.Instance.SoldierUI.SetActive(false);
                    GameMainUI.Instance.FormationUI.SetActive(false);
                }
            }
            // Formations
            else if (target.gameObject.tag == "FormationS")
            {
                FormationManager.Instance.FormationsNear.Remove(target.gameObject);
                // The buttons are refreshed for every formation that leaves, whether or not it was
                // the active one.
                FormationManager.Instance.UddateFormationButtons();
                // Only the active formation leaving clears it and closes the formation panels.
                if (FormationManager.Instance.ActiveFormation == target.gameObject)
                {
                    // No other near formation is promoted to active here; ActiveFormation stays
                    // null until a formation enters again.
                    FormationManager.Instance.ActiveFormation = null;
                    // Close Formation UI
                    if (GameMainUI.Instance.FormationUI.activeSelf)
                    {
                        GameMainUI.Instance.FormationUI.SetActive(false);
                    }
                    if (GameMainUI.Instance.FormationCommandUI.activeSelf)
                    {
                        GameMainUI.Instance.FormationCommandUI.SetActive(false);
                    }

                }
            }
            #endregion
        }
        else
        {
            #region Union Trigger
            if (target.gameObject.tag == "SoldierN")
            {
                // Union counterpart of the soldier exit above.
                SoldierManager.Instance.SoldiersNear.Remove(target.gameObject);
                if (GameMainUI.Instance.SoldierUI.activeSelf && SoldierManager.Instance.SoldiersFollowing.Count <= 0 && SoldierManager.Instance.SoldiersNear.Count <= 0
                    && SoldierManager.Instance.CavalryFollowing.Count <= 0 && SoldierManager.Instance.CavalryNear.Count <= 0)
                {
                    GameMainUI.Instance.SoldierUI.SetActive(false);
                    GameMainUI.Instance.FormationUI.SetActive(false);
                }
            }
            else if (target.gameObject.tag == "CavalryN")
            {
                // Union counterpart of the cavalry exit above.
                SoldierManager.Instance.CavalryNear.Remove(target.gameObject);
                if (GameMainUI.Instance.SoldierUI.activeSelf && SoldierManager.Instance.SoldiersFollowing.Count <= 0 && SoldierManager.Instance.SoldiersNear.Count <= 0
                    && SoldierManager.Instance.CavalryFollowing.Count <= 0 && SoldierManager.Instance.CavalryNear.Count <= 0)
                {
                    GameMainUI.Instance.SoldierUI.SetActive(false);
                    GameMainUI.Instance.FormationUI.SetActive(false);
                }
            }
            // Formations
            else if (target.gameObject.tag == "FormationN")
            {
                FormationManager.Instance.FormationsNear.Remove(target.gameObject);
                FormationManager.Instance.UddateFormationButtons();
                // As in the Spanish case, only the active formation leaving clears it and closes
                // the formation panels.
                if (FormationManager.Instance.ActiveFormation == target.gameObject)
                {
                    FormationManager.Instance.ActiveFormation = null;
                    // Close Formation UI
                    if (GameMainUI.Instance.FormationUI.activeSelf)
                    {
                        GameMainUI.Instance.FormationUI.SetActive(false);
                    }
                    if (GameMainUI.Instance.FormationCommandUI.activeSelf)
                    {
                        GameMainUI.Instance.FormationCommandUI.SetActive(false);
                    }
                }
            }
            #endregion
        }
    }

    void Start()
    {

    }
}
