/*
 * Holds the camp objects of each side as lists per sector, five sectors each for Confederate and
 * Union, plus the currently active camp, all reached through a static instance set in Awake.
 * Nothing shown here reads or changes the lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampManager : MonoBehaviour {

    public static CampManager Instance;

    public GameObject ActiveCamp;

    /// references
    public List<GameObject> ConfederateCampsSector1 = new List<GameObject> ();
    public List<GameObject> ConfederateCampsSector2 = new List<GameObject> ();
    public List<GameObject> ConfederateCampsSector3 = new List<GameObject> ();
    public List<GameObject> ConfederateCampsSector4 = new List<GameObject> ();
    public List<GameObject> ConfederateCampsSector5 = new List<GameObject> ();

    public List<GameObject> UnionCampsSector1 = new List<GameObject> ();
    public List<GameObject> UnionCampsSector2 = new List<GameObject> ();
    public List<GameObject> UnionCampsSector3 = new List<GameObject> ();
    public List<GameObject> UnionCampsSector4 = new List<GameObject> ();
    public List<GameObject> UnionCampsSector5 = new List<GameObject> ();

    // Use this for initialization
    void Awake () {

        // Assigned in Awake so other scripts can use Instance from their Start.
        Instance = this;
    }

    void Start () {

    }
}
