/*
 * Trigger volume spawned at a grenade blast that damages what enters it. Colliders tagged SoldierS
 * or SoldierN get an explosion force and a health loss scaled by distance, plus death handling
 * and, for player throws, wound or kill messages and kill counts. The Player tag lowers
 * PlayerStats health and plays a wounded or death sound. Each hit also schedules SelfDestruct one
 * second later.
 */
using UnityEngine;


public class HandGrenadeDmgCol : MonoBehaviour
{

    public bool ShotByPlayer;
    public bool UnionTypeGrenade;

    void OnTriggerEnter(Collider target)
    {
        if (target.tag == "SoldierS") {
            // Ragdoll parts lack SoldierMotor, so force goes to the parent rigidbody instead, and
            // health and death are those of the soldier the part belongs to.
            if (target.GetComponent<SoldierMotor>() != null)
                target.GetComponent<Rigidbody>().AddExplosionForce(5000, this.transform.position, 8, 1f);
            else
                target.GetComponentInParent<Rigidbody>().AddExplosionForce(5000, this.transform.position, 8, 1f);

            var soldierStats = target.GetComponentInParent<HumanStats>();
            // Measured from the entered collider's own transform, so a ragdoll part uses its own
            // position rather than the soldier's root.
            var distance = (target.transform.position - this.transform.position).magnitude;
            if (!UnionTypeGrenade) {
                // Damage is 125 divided by the distance clamped to 0.25–3. At 0.1 units it deals
                // 500, at 1 unit 125, and at 5 units (clamped to 3) about 41.7. The Union type
                // doubles these values.
                soldierStats.Health -= 125f / Mathf.Clamp(distance, 0.25f, 3f);
            }
            else {
                soldierStats.Health -= 250f / Mathf.Clamp(distance, 0.25f, 3f);
            }


            if (soldierStats.Health > 0) {
                if (ShotByPlayer)
                    QuickTextUI.Instance.SetText("Confederate Soldier Wounded!");
            }
            else {
                // Several colliders of one soldier can enter the trigger. Each one lowers Health,
                // but this check lets SoldierDeath run and the kill count rise only once.
                if (!target.GetComponentInParent<SoldierMotor>().Dead) {
                    target.GetComponentInParent<SoldierMotor>().SoldierDeath();
                    if (ShotByPlayer) {
                        QuickTextUI.Instance.SetText("Confederate Soldier Killed!");
                        // Killing a SoldierS counts as a kill when the player is Union and as a
                        // friendly kill otherwise. The SoldierN branch applies the mirror rule.
                        if (GameManager.Instance.UnionFaction)
                            PlayerStats.Instance.Kills += 1;
                        else
                            PlayerStats.Instance.FriendlyKills += 1;
                    }
                }
            }
            // Every hit schedules another call, and the first one to run removes the collider.
            Invoke("SelfDestruct", 1f);
        }

        if (target.tag == "SoldierN") {
            if (target.GetComponent<SoldierMotor>() != null)
                target.GetComponent<Rigidbody>().AddExplosionForce(5000, this.transform.position, 8, 1f);
            else
                target.GetComponentInParent<Rigidbody>().AddExplosionForce(5000, this.transform.position, 8, 1f);

            var soldierStats = target.GetComponentInParent<HumanStats>();
            var distance = (target.transform.position - this.transform.position).magnitude;
            if (!UnionTypeGrenade) {
                soldierStats.Health -= 125f / Mathf.Clamp(distance, 0.25f, 3f);
            }
            else {
                soldierStats.Health -= 250f / Mathf.Clamp(distance, 0.25f, 3f);
            }

            
            if (soldierStats.Health > 0) {
                if (ShotByPlayer)
                    QuickTextUI.Instance.SetText("Union Soldier Wounded!");
            }
            else {
                if (!target.GetComponentInParent<SoldierMotor>().Dead) {
                    target.GetComponentInParent<SoldierMotor>().SoldierDeath();
                    if (ShotByPlayer) {
                        QuickTextUI.Instance.SetText("Union Soldier Killed!");
                        if (!GameManager.Instance.UnionFaction)
                            PlayerStats.Instance.Kills += 1;
                        else
                            PlayerStats.Instance.FriendlyKills += 1;
                    }
                }
            }
            Invoke("SelfDestruct", 1f);
        }

        if (target.tag == "Player") {
            // The player's rigidbody is fetched from the collider itself, with no parent fallback
            // as in the soldier branches.
            target.GetComponent<Rigidbody>().AddExplosionForce(5000, this.transform.position, 8, 1f);

            var distance = (target.transform.position - this.transform.position).magnitude;
            if (!UnionTypeGrenade) {
                // Uses the same falloff as for soldiers, rounded to a whole number. At 1.3 units,
                // 125 / 1.3 = 96.15 becomes 96.
                PlayerStats.Instance.Health -= Mathf.RoundToInt(125f / Mathf.Clamp(distance, 0.25f, 3f));
            }
            else {
                PlayerStats.Instance.Health -= Mathf.RoundToInt(250f / Mathf.Clamp(distance, 0.25f, 3f));
            }
            PlayerStats.Instance.HealthUpdate();
       
            if (PlayerStats.Instance.Health > 0) {
                // The integer Random.Range excludes its upper bound, so any clip in the list can
                // be picked.
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerWoundedSounds[Random.Range(0, SoundClips.Instance.PlayerWoundedSounds.Count)], 1f, 1f);
            }
            else {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerDeathSounds[Random.Range(0, SoundClips.Instance.PlayerDeathSounds.Count)], 1f, 1f);
            }
            Invoke("SelfDestruct", 1f);
        }
    }

    void SelfDestruct()
    {
        Destroy(gameObject);
    }
}
