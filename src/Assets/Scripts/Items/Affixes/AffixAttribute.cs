/*
 * Turns one affix's tuning into a rolled value: a level-scaled base, capped by max when max is
 * nonzero, then randomly varied, rounded and floored at 0.1.
 */
using UnityEngine;

[System.Serializable]
public class AffixAttribute
{
	public Affix affix = Affix.HackSpeed;
	public float @base = 1.0f;
	public float scale;
	public float max;
	public float variation;
	public float rarity;
	
	//---------
	// Methods
	//---------
	public AffixAttribute() { }
	public AffixAttribute(Affix a, float b, float s, float m, float v, float r) {
		affix = a;
		@base = b;
		scale = s;
		max = m;
		variation = v;
		rarity = r;
	}
	
	public virtual float GetValue(int itemLevel) {
		// For example, base 1, scale 2, item level 10 gives 1 + 2*0.85 = 2.7 before variation.
		float ret = @base + scale*(itemLevel*0.085f);
		if( max != 0 ) ret = Mathf.Min(max, ret);
		
		ret += Random.Range(-variation, variation) * ret;
		if( max != 0 ) ret = Mathf.Min(max, ret);
		
		
		if( ItemGenerator.IsAffixWhole(affix) )
			ret = Mathf.Round(ret);
		
		else
			ret = Mathf.Round(ret*10.0f)/10.0f;
		
		ret = Mathf.Max(0.1f, ret);
		return ret;
	}
	
	
}
