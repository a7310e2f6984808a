// Kinds of EffectOverTime.type.
public static class EffectType
{
	/// <summary>
	/// Same int as EffectList.DamageOnly (0); Shield equals BoostDef (2).
	/// </summary>
	public const int Damage = (int)EffectList.DamageOnly;
	public const int Shield = (int)EffectList.BoostDef;
}
