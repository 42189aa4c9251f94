using UnityEngine;

/// <summary>
/// Player stock or melee collider. A hit deals 50 damage, shows a wounded or killed message, and
/// one second after a kill adjusts skills by the player's faction.
/// </summary>
public class MusketMeleeAttackCol : MonoBehaviour
{
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "SoldierS")
        {
            col.gameObject.GetComponent<HumanStats>().Health -= 50;
            if (col.gameObject.GetComponent<HumanStats>().Health > 0)
            {
                QuickTextUI.Instance.SetText("Confederate Soldier Wounded!");
            }
            else
            {
                // This is reached only at zero or below. The Dead check stops a second blow on a
                // corpse from counting the kill again.
                if(!col.gameObject.GetComponent<SoldierMotor>().Dead)
                {
                    col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
                    QuickTextUI.Instance.SetText("Confederate Soldier Killed!");
                    // Invoke needs the method name as a string. Renaming NegativeSkillGain or
                    // SkillGain breaks this call silently. A kill on one's own side costs skill.
                    if (!GameManager.Instance.UnionFaction)
                    {
                        Invoke("NegativeSkillGain", 1f);
                    }
                    else
                    {
                        Invoke("SkillGain", 1f);
                    }
                }
            }
        }
        else if (col.gameObject.tag == "SoldierN")
        {
            col.gameObject.GetComponent<HumanStats>().Health -= 50;
            if (col.gameObject.GetComponent<HumanStats>().Health > 0)
            {
                QuickTextUI.Instance.SetText("Union Soldier Wounded!");
            }
            else
            {
                if(!col.gameObject.GetComponent<SoldierMotor>().Dead)
                {
                    col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
                    QuickTextUI.Instance.SetText("Union Soldier Killed!");
                    if (!GameManager.Instance.UnionFaction)
                    {
                        Invoke("SkillGain", 1f);
                    }
                    else
                    {
                        Invoke("NegativeSkillGain", 1f);
                    }
                }
            }
        }
    }

    void SkillGain()
    {
        SkillManager.Instance.Xp += 10;

        // Each roll is independent. With SkillGainFraction 0.1, Musket gains on a roll below 0.15.
        // Patriotism gets a fresh roll below 0.3 on the remaining cases, and Reputation takes all
        // the rest.
        if (Random.value < SkillManager.Instance.SkillGainFraction*1.5f)
        {
            SkillManager.Instance.Musket += SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Musket skill+");
        }
        else if (Random.value < SkillManager.Instance.SkillGainFraction*3f)
        {
            SkillManager.Instance.Patriotism += SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism skill+");
        }
        else
        {
            SkillManager.Instance.Reputation += SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");
        }
    }

    void NegativeSkillGain()
    {
        // Both rolls use the same 1.5 multiplier, and when both miss, nothing is deducted.
        if(Random.value < SkillManager.Instance.SkillGainFraction*1.5f)
        {
            SkillManager.Instance.Reputation -= SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputaion-");
        }
        else if(Random.value < SkillManager.Instance.SkillGainFraction*1.5f)
        {
            SkillManager.Instance.Patriotism -= SkillManager.Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism-");
        }
    }

    void Start()
    {
    }
}
