/*
 * Keeps a NearBase flag that is true while the object lies within Arearange of RallyPoint along
 * both x and z, and starts a coroutine that waits one second per pass without doing anything else.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class HumanAI : MonoBehaviour {

    public GameObject Ski;

    public int Arearange;
    public Vector3 RallyPoint;

    public bool NearBase;

    void CheckTentDistance()
    {
        // Strict square test that ignores height. Example: with Arearange 5, an offset of (4, y,
        // −6) fails on z, so NearBase becomes false.
        if (transform.position.x - RallyPoint.x < Arearange) {
            if (transform.position.x - RallyPoint.x > -Arearange) {
                if (transform.position.z - RallyPoint.z < Arearange) {
                    if (transform.position.z - RallyPoint.z > -Arearange) {
                        NearBase = true;
                        return;
                    }
                }
            }
        }
        NearBase = false;
    }

    IEnumerator MainTimer()
    {
        while (true) {
            yield return new WaitForSeconds(1f);
          
        }
    }

    void Start()
    {
        StartCoroutine("MainTimer");
    }
}
