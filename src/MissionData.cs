using UnityEngine;
using System;

[Serializable]
public class Effect
{
	public EffectList Type;
	public Duration OverTime;  // EffectList=Duration: effect lasts over time (in turns); EffectList=Shield: shield lasts per rounds (0=per turn, 1=per round, 2=per 2 rounds, ...)
	public int     PersistenceType; //only for old code
	public int     PersistenceDuration; //only for old code
	public float   Intensity; 
	public int     Impact; // EffectList=Boost: boost or malus (1/-1); EffectList=Damage: damage (1) or heal (-1); EffectList=Stun: if stunable or not (1/0)
	public int     Range;
	public ElementalState ES;
	public bool    ExcludeCaster; // false by default; needed for effects that are also cast on spirits
	public MoveEffect Move = MoveEffect.Factor_BoostEffect_None;
}

[Serializable]
public class Ability
{
	public string Name;
	public ShapePattern Pattern;
	public Effect EffectType;
	public float   Cost;
	public Rarity Stars;
	public SpiritsAssetsAndTimings AssetsAndTimings;
	public StatsCard Stats;
}
