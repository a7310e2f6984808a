using UnityEngine;

// The battle's end, added by GameWorldScript when a camp is dead or on retreat.
public class EndScript : MonoBehaviour {

	public bool WinningTeam;

	public void Init() {
	}

	public void Execute() {
	}
}
