using UnityEngine;
using UnityEngine.UI;

// A settings on/off control held by a Toggle
public class Switch : MonoBehaviour {

	public bool On {
		get { return GetComponent<Toggle>().isOn; }
	}

	public void Refresh(bool on) {
		GetComponent<Toggle>().isOn = on;
	}
}
