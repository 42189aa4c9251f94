/*
 * Keeps the player's health, status flags and kill counts, reachable through the static Instance
 * set in Awake. HealthUpdate runs after Health changes. The first drop to zero or below frees the
 * body to fall, shows the unconscious screen, rolls a revive by nearby soldiers and hands off to
 * the hospital. Above zero it shows the wounded text and, unless the player is already down, the
 * red splatter. Both paths end by refreshing the main UI's health display.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour {

    public static PlayerStats Instance;

    public PlayerMotor FromPlayerMotor;

    public int PlayerLegalStatus = 0;

    public int Health;
    public int Energy;
    public float Hunger;

    public bool HealthRecovering;

    public int ConfederateSoldiersKilled;
    public int UnionSoldiersKilled;

    public bool PlayerIsDead;
    public bool PlayerRevive;

    public bool Drunk;
    public bool Lucky;

    public int Kills;
    public int KillStreak;
    public int FriendlyKills;
    public int Deaths;
    public int StrongholdsConquered;
    public int OrdersCompleted;

    public GameObject FlagBearerNear;
    public bool MusicianNear;

    public void HealthUpdate () {
        if (Instance.Health <= 0) {
            // PlayerIsDead guards the knockdown, so later calls at zero or less health only
            // refresh the UI.
            if (!Instance.PlayerIsDead) {
                // Freeing all constraints lets the body topple, while drag of 10 damps its fall
                // and spin.
                PlayerMotor.Instance.PlayerRigidbody.constraints = RigidbodyConstraints.None;
                PlayerMotor.Instance.PlayerRigidbody.angularDrag = 10f;
                PlayerMotor.Instance.PlayerRigidbody.drag = 10f;

                Instance.PlayerIsDead = true;

                QuickTextUI.Instance.SetText ("You are unconscious!");

                GameMainUI.Instance.RedDmgSplatter.gameObject.SetActive (true);
                GameMainUI.Instance.FadeToBlack.SetActive (true);

            // Determining if soldiers nearby are going to revive player

                PlayerRevive = false;

                int SoldiersNearby = SoldierManager.Instance.SoldiersNear.Count;
                if (SoldiersNearby >= 0){
                    // There is one roll per nearby soldier and any success sets PlayerRevive: with
                    // 3 soldiers the chance is 1 - 0.8^3, about 49%.
                    for (int x = 1; x <= SoldiersNearby; x++) {
                        if (Random.value > 0.8f) { //20% chance to be revived
                            PlayerRevive = true;
                        }
                    }
                }
                // PlayerRevive is decided before this call, so its value is in place when the
                // hospital hand-off runs.
                HospitalManager.Instance.PlayerSentToHospital ();

            }
        } else {
            QuickTextUI.Instance.SetText ("You are wounded!");


            if (!Instance.PlayerIsDead) { // Didnt die
                GameMainUI.Instance.RedDmgSplatter.gameObject.SetActive (true);
                GameMainUI.Instance.DelayRedDmgStop ();
            }
        }

        GameMainUI.Instance.HealthUpdate ();

    }

    void Awake () {
        Instance = this;
    }


}
