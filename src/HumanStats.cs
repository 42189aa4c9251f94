/*
 * Holds one human's name and stats. Start sets them at random (health 100, energy 90–100, loyalty
 * 40–80, value 50–150). Every 30 seconds after that, the overseer's coercion level adjusts them:
 * level 0 gives +1 loyalty and -2 energy, level 1 gives -4 energy, and level 2 gives -1 loyalty
 * and -8 energy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HumanStats : MonoBehaviour {

    // public variables
    public string Name;

    public float Health;
    public float Energy;

    public float Loyalty;
    public float Value;

    IEnumerator MainTimer () {

        while (true) {

            yield return new WaitForSeconds (30);

            // Coercion levels other than 0, 1 and 2 leave the stats unchanged.
            if (OverseerManager.Instance.CoercionLevel == 0) {

                Loyalty += 1;
                Energy -= 2;

            } else if (OverseerManager.Instance.CoercionLevel == 1) {

                Energy -= 4;

            } else if (OverseerManager.Instance.CoercionLevel == 2) {

                Loyalty -= 1;
                Energy -= 8;

            }

        }

    }

    void SetStartValues () {

        Health = 100;
        Energy = Random.Range (90, 101);
        Loyalty = Random.Range (40, 81);
        Value = Random.Range (50, 151);

    }

    void Start () {
        SetStartValues ();
        StartCoroutine ("MainTimer");
    }
}
