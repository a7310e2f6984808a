using UnityEngine;

// The fight-start effect, added by GameWorldScript and run when the fight starts.
public class FightStartScript : MonoBehaviour {

	public void Execute() {
	}
}
