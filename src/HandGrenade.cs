/*
 * Grenade projectile that spins about its local x axis while flying. On contact with a Terrain or
 * EarthWorks collider, it plays the explosion sound, spawns a damage collider and two particle
 * effects, then hides and freezes itself. Each spawned object is removed by its own timed Invoke
 * after 1, 2 and 6 seconds. The grenade itself is destroyed 15 seconds after Start, whether or not
 * it has hit anything.
 */
using UnityEngine;

public class HandGrenade : MonoBehaviour {

 

    public GameObject SoldierWhoThrew;
    public bool ShotByPlayer;

    public GameObject ExplosionParticleSystem;
    public GameObject ExplosionSmokeLingerParticleSystem;
    GameObject ExplosionParticles;
    GameObject ExplosionSmokeLingerParticles;

    public GameObject HandGrenadeDmgColPrefab;
    GameObject ExplosionDmgCol;

    public int GrenadeType;

    public AudioSource ShellExplosionAudioSource;
    public AudioSource ShellIncomingAudioSource;

    private void OnCollisionEnter(Collision col)
    {
        // Contacts with any other tag let the grenade keep bouncing without exploding.
        if (col.gameObject.tag == "Terrain" || col.gameObject.tag == "EarthWorks") {
            ExplodeShell();
        }
    }

    private void ExplodeShell()
    {
        ShellExplosionAudioSource.PlayOneShot(SoundClips.Instance.CannonShellExplosion);

        ExplosionDmgCol = Instantiate(HandGrenadeDmgColPrefab, transform.position, Quaternion.Euler(0f, 0f, 0f));
        if (ShotByPlayer) {
            // Passes on the player flag so the damage collider can show wound and kill messages
            // and count kills for the player.
            ExplosionDmgCol.GetComponent<HandGrenadeDmgCol>().ShotByPlayer = true;
        }
        Invoke("DestroyExplosionDmgCol", 1f);

        ExplosionParticles = Instantiate(ExplosionParticleSystem, transform.position, Quaternion.Euler(0f, 0f, 0f));
        Invoke("DestroyExplosionParticle", 2f);
        ExplosionSmokeLingerParticles = Instantiate(ExplosionSmokeLingerParticleSystem, transform.position, Quaternion.Euler(-90f, 0f, 0f));
        Invoke("DestroyExplosionSmokeLingerParticles", 6f);

        // Hidden and made kinematic rather than destroyed, so the grenade stays put until
        // SelfDestruct while the spawned effects run out their timers.
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;

    }

    void DestroyExplosionParticle()
    {
        Destroy(ExplosionParticles);
    }

    void DestroyExplosionSmokeLingerParticles()
    {
        Destroy(ExplosionSmokeLingerParticles);
    }

    void DestroyExplosionDmgCol()
    {
        Destroy(ExplosionDmgCol);
    }

    void SelfDestruct()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        Invoke("SelfDestruct", 15f);
    }

    void Update()
    {
        transform.Rotate(50f*Time.deltaTime, 0f, 0f);
    }
}
