using UnityEngine;
using System.Collections.Generic;

// A unit on the battle grid. Declared for the battle controller; its turn logic comes with the battle.
public class UnitScript : MonoBehaviour {

	public int UnitID;
	public bool isEnemy;
	public ElementalState UnitPrimaryElement;
	public EquipedAbilities UnitAbilities;
	public List<EffectOverTime> effectslist = new List<EffectOverTime>();

	public int CurrentGridID;
	public int AbilityToTarget;
	public int PositionToTarget;
	public int CurrentAbilityIndex;

	public float hitpoints;
	public float maxhitpoints;
	public float extrahitpoints;
	public float anticipatedboost;
	public float anticipateddamage;
	public float ExtraAttack;
	public float ExtraMove;

	public bool isActive;
	public bool isDead;
	public bool isDone;
	public bool delayed_isDone;
	public bool isBlocked;
	public bool isBoostBlocked;
	public bool isMovePreviewDone;
	public bool AbilityEnable;
	public bool CallAI;
	public bool CallAIAttack;
	public bool GetLightOnSelf;
	public bool PreviewBoost;
	public bool SuggestEnable;
	public bool UnitHasMoved;

	public float FallingTimeOffset;
	public float GetLightOnSelfTimer;
	public float TimeBeforeMove;
	public float elapsedtime;
	public float timeline;

	public void ResetCharacter() {
	}

	public void StopCharacter() {
	}

	public void AIDecisionIntro() {
	}

	public void AbilityPreview(int ability) {
	}

	public void FlushAbilityPreview() {
	}

	public void FlushAOEPreview() {
	}

	public void ApplyEffectOverTime(bool enemy) {
	}

	public void DeactivateShadowVolume() {
	}

	public void SlowActivateShadowVolume() {
	}

	public void SlowDeactivateShadowVolume() {
	}
}
