/*
 * Handles the player's grenade throw as a press-and-release action. Pressing hides the musket,
 * shows the faction's grenade model and starts a coroutine that raises GrenadeThrowForce from 0.4
 * by 0.05 every 0.1 s. Releasing stops the coroutine, restores the musket, hides the model and
 * spawns a grenade with a force based on how long the button was held. Awake publishes this
 * component as Instance, and the last one to wake is the one kept.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class HandGrenadeToolControl : MonoBehaviour
{
    public static HandGrenadeToolControl Instance;

    public float GrenadeThrowForce;

    public GameObject RainsGrenadeTool;
    public GameObject KetchumGrenadeTool;

    public GameObject RainsGrenadePrefab;
    public GameObject KetchumGrenadePrefab;

    GameObject Grenade;

    public void GrenadeButtonDown()
    {
        PlayerTools.Instance.Musket.SetActive(false);
        GrenadeThrowForce = 0.4f;
        StartCoroutine("ThrowForceTimer");
        if (!GameManager.Instance.UnionFaction) {
            RainsGrenadeTool.SetActive(true);
        }
        else {
            KetchumGrenadeTool.SetActive(true);
        }

    }

    public void GrenadeButtonUp()
    {
        PlayerTools.Instance.Musket.SetActive(true);
        // Stops the coroutine by the same string name it was started with. A started-by-string
        // coroutine can only be stopped this way.
        StopCoroutine("ThrowForceTimer");
        if (!GameManager.Instance.UnionFaction) {
            RainsGrenadeTool.SetActive(false);
        }
        else {
            KetchumGrenadeTool.SetActive(false);
        }
        ThrowHandGrenade();
    }

    public void ThrowHandGrenade()
    {
        if (!GameManager.Instance.UnionFaction) {
         
            // Spawns 0.8 units in front of and 0.3 to the right of the head, pitched 40 degrees
            // above the view direction.
            Grenade = Instantiate(RainsGrenadePrefab, (PlayerMotor.Instance.Head.transform.position + (PlayerMotor.Instance.Head.transform.forward * 0.8f) + (PlayerMotor.Instance.Head.transform.right * 0.3f)), Quaternion.Euler(PlayerMotor.Instance.Head.transform.eulerAngles.x - 40f, PlayerMotor.Instance.Head.transform.eulerAngles.y, 0f));
            // The force is forward × a random whole number from 450 to 549 × the hold factor × a
            // movement bonus. The hold factor is clamped to 0.5–1: it reaches 0.5 after 0.2 s and
            // 1 after about 1.2 s, so holding longer adds nothing. Moving forward (v up to 1) adds
            // up to 20%, while backing up adds nothing. Example: 500 × 1 × 1.2 = 600.
            Grenade.GetComponent<Rigidbody>().AddForce((Grenade.transform.forward * Random.Range(450, 550) * Mathf.Clamp(GrenadeThrowForce, 0.5f, 1f)) * (1f + Mathf.Clamp((PlayerMotor.v *0.2f), 0f,0.2f)));
        }
        else {
            Grenade = Instantiate(KetchumGrenadePrefab, (PlayerMotor.Instance.Head.transform.position + (PlayerMotor.Instance.Head.transform.forward * 0.8f) + (PlayerMotor.Instance.Head.transform.right * 0.3f)), Quaternion.Euler(PlayerMotor.Instance.Head.transform.eulerAngles.x - 40f, PlayerMotor.Instance.Head.transform.eulerAngles.y, 0f));
            // Same throw with a stronger base range of 800 to 999.
            Grenade.GetComponent<Rigidbody>().AddForce((Grenade.transform.forward * Random.Range(800, 1000) * Mathf.Clamp(GrenadeThrowForce, 0.5f, 1f)) * (1f + Mathf.Clamp((PlayerMotor.v * 0.2f), 0f, 0.2f)));
        }
    }

    IEnumerator ThrowForceTimer()
    {
        while (true) {
            yield return new WaitForSeconds(0.1f);
            GrenadeThrowForce += 0.05f;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        
    }
}
