/*
 * Gives this affix's enemy, and nearby enemies that Enemy.isFriendly accepts, extra shield worth a
 * quarter of the host's max health, through each target's ShieldManager. Setup shields the parent
 * first. On the owning client it then runs CheckShield every 0.25 seconds to scan a sphere around
 * the affix. Newcomers get the bonus, and targets that left the sphere lose it. _shielded records
 * who currently holds the bonus, so Die can take it back from each of them.
 */
#pragma warning disable 1591

using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;

[System.Serializable]
public class BubbleShield : EnemyAffix
{
    private int _shieldValue = 20;

    private float _radius = 5;

    public bool DrawGizmos;

    private Transform Sphere;

    private float _updateRate = 0.25f;

    private float _nextUpdateTime;

    private List<ShieldManager> _shielded = new List<ShieldManager>();

    private float _rotate = 50;

    public override void Awake()
    {
        Sphere = transform.FindChild("Sphere");
    }

    public override void Setup()
    {
        base.Setup();
        // For example, max health 100 gives 25, and max health 3 gives 0.75, which truncates to 0.
        _shieldValue = (int)(0.25f * Enemy.GetMaxHealth());
        // The floor of 1 means even a very low-health host adds some shield.
        _shieldValue = Mathf.Max(1, _shieldValue);
        Sphere.position = Enemy.GetCenter() + transform.up * Enemy.GetHalfHeight();
        if (photonView.isMine)
        {
            ShieldManager shield = (ShieldManager)transform.parent.GetComponent(typeof(ShieldManager));
            shield.AddShield(_shieldValue);
            _shielded.Add(shield);
            // Only the owner runs the scan, because ShieldManager ignores changes that do not come
            // from the owner.
            InvokeRepeating("CheckShield", 0.25f, 0.25f);
        }
    }

    public override void CheckShield()
    {
        if (Enemy && photonView.isMine)
        {
            int layerMask = 1 << LayerMask.NameToLayer("Enemies");
            var enemies = Physics.OverlapSphere(transform.position, _radius, layerMask);
            // Swapping lists leaves in previouslyShielded only the targets not found this pass,
            // and those are the ones stripped below.
            List<ShieldManager> previouslyShielded = _shielded;
            _shielded = new List<ShieldManager>();
            for (int i = 0; i < enemies.Length; i++)
            {
                if (Enemy.isFriendly(enemies[i].transform))
                {
                    ShieldManager nearbyShield = (ShieldManager)enemies[i].GetComponent(typeof(ShieldManager));
                    if (nearbyShield)
                    {
                        // A target found again is moved to the new list without a second
                        // AddShield, so its bonus is not stacked.
                        if (!previouslyShielded.Contains(nearbyShield))
                        {
                            nearbyShield.AddShield(_shieldValue);
                            _shielded.Add(nearbyShield);
                        }
                        else
                        {
                            previouslyShielded.Remove(nearbyShield);
                            _shielded.Add(nearbyShield);
                        }
                    }
                }
            }

            foreach (ShieldManager shield in previouslyShielded)
            {
                // Targets destroyed since the last scan are skipped.
                if (!shield)
                    continue;
                shield.RemoveShield(_shieldValue);
            }
        }
    }

    public override void OnDrawGizmos()
    {
        if (DrawGizmos) Gizmos.DrawWireSphere(transform.position, _radius);
    }

    public override void Die()
    {
        // base.Die is reached only on the owner, after every recorded bonus is removed.
        if (photonView.isMine)
        {
            for (int i = 0; i < _shielded.Count; i++)
            {
                ShieldManager shield = _shielded[i];
                if (!shield)
                    continue;
                shield.RemoveShield(_shieldValue);
            }
            base.Die();
        }
    }

    public override string GetDescription()
    {
        return "Shielding";
    }
}
#pragma warning restore 1591
