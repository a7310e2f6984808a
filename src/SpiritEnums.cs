// Spirit and battle enums. The Factor_ names equal the strings of the spirits data.

public enum ElementalState
{
	Neutral,
	FireNormal,
	WaterNormal,
	EarthNormal
}

public enum EffectList
{
	DamageOnly,
	BoostAtk,
	BoostDef
}

public enum Rarity
{
	OneStar,
	TwoStars,
	ThreeStars,
	FourStars
}

// Turns an effect lasts: 1 + the value.
public enum Duration
{
	Factor_Duration_Turns1,
	Factor_Duration_Turns2,
	Factor_Duration_Turns3,
	Factor_Duration_Turns4,
	Factor_Duration_Turns5
}

public enum Factor_Rarity
{
	Factor_Rarity_1star,
	Factor_Rarity_2star,
	Factor_Rarity_3star,
	Factor_Rarity_4star,
	Factor_Rarity_5star
}

public enum Factor_BoostEffect
{
	Factor_BoostEffect_None
}

public enum Factor_BoostType
{
	Factor_BoostType_None
}

public enum Factor_ForcedMovement
{
	Factor_ForcedMovement_None
}

public enum MoveEffect
{
	Factor_BoostEffect_None
}

// Easing curves for GameWorldScript.Interpolation.
public enum TranslationType
{
	EaseInOutQuad,
	EaseInQuad,
	EaseOutQuad,
	EaseOutExp
}
