/*
 * Holds a formation's identity, per-soldier health and morale. Start fills SoldierHealth with
 * sixteen entries of 100 and sets morale between 90 and 100. FormationHealthUpdate averages the
 * soldier health and calls DestroyFormation once the average falls below 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class FormationStats : MonoBehaviour {

    public int FormationId;
    public int FormationType;
    public string FormationName;
    public bool PlayerControlled;
    public int Faction;

    public int SoldiersInFormation;
    public bool Formation8;

    public float FormationHealth;
    float totalsoldierhealth;
    public float FormationXP;
    public float FormationMorale;
    public int OfficerSkill;

    public List<GameObject> Soldiers = new List<GameObject>();
    public List<float> SoldierHealth = new List<float>();

    public GameObject HomeBarracks;
    public Vector3 StartPos;

    public bool RocketIsSetup;

    public GameObject FormationInfoDisplayText;

    public void FormationHealthUpdate()
    {
        totalsoldierhealth = 0;
        // Sums only the first sixteen entries but divides by the whole list's count. Sixteen
        // entries at 100 give an average of 100. Calling this before Start has filled the list
        // throws.
        for (int i = 0; i <= 15; i++) {
            totalsoldierhealth += SoldierHealth[i];
        }
        FormationHealth = totalsoldierhealth / SoldierHealth.Count;

        if (FormationHealth < 1f) {
            DestroyFormation();
        }
    }

    public void RocketArtillerySoldierDeath(int unitnr)
    {
    }

    public void DestroyFormation()
    {
    }

    IEnumerator MainTimer()
    {
        while (true) {
            yield return new WaitForSeconds(1f);
        }
    }

    private void Awake()
    {
    }

    void Start()
    {
        StartCoroutine("MainTimer");
        for (int i = 0; i <= 15; i++) {
            SoldierHealth.Add(100f);
            // Morale is rolled on every pass, and only the last roll, between 90 and 100, is kept.
            FormationMorale = Random.Range(90f, 100f);
        }
    }
}
