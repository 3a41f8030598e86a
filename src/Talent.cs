/*
 * Holds one talent's affix, value, tooltip text built from them, and point counters.
 */
using System;

using UnityEngine;

[Serializable]
class Talent
{

  public Talent(Affix a, float value)
  {
    description = ItemGenerator.GetAffixTooltip(a, value);
    affix = a;
    amount = value;
  }
  public string description;
  public Affix affix;
  public int currentPoints;
  public float amount;
  public int allocated;
}
