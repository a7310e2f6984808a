/*
 * Records left presses, right presses and left releases as timestamped InputEvent entries. The
 * checks form an else-if chain, so at most one event is added per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputEvent{
	public float eventtime;
	public int eventtype;
	// - 0 : MouseDown
	// - 1 : RightClick
	// - 2 : MouseUp
	// - 3 : DoubleClick

}

public class InputManagerScript : MonoBehaviour {

	private List<InputEvent> listInputEvent = new List<InputEvent>();

	void Update () {


		if (Input.GetMouseButtonDown(0)) {
			InputEvent InputMouseDown = new InputEvent();
			InputMouseDown.eventtime = Time.time;
			InputMouseDown.eventtype = 0;
			listInputEvent.Add(InputMouseDown);
		}

		else if (Input.GetMouseButtonDown(1)) {
			InputEvent InputRightClick = new InputEvent();
			InputRightClick.eventtime = Time.time;
			InputRightClick.eventtype = 1;
			listInputEvent.Add(InputRightClick);
		}

		else if (Input.GetMouseButtonUp(0)) {
			InputEvent InputMouseUp = new InputEvent();
			InputMouseUp.eventtime = Time.time;
			InputMouseUp.eventtype = 2;
			listInputEvent.Add(InputMouseUp);

		}

		else if (Input.GetMouseButtonUp(0)) {
			InputEvent InputDoubleClick = new InputEvent();
			InputDoubleClick.eventtime = Time.time;
			InputDoubleClick.eventtype = 3;
			listInputEvent.Add(InputDoubleClick);
		}

		// A MouseDown added this frame is the newest entry and is removed again here, so only
		// right clicks and releases stay in the list.
		if ((listInputEvent.Count > 0) && (listInputEvent[listInputEvent.Count-1].eventtype == 0)) {
			listInputEvent.RemoveAt(listInputEvent.Count-1);
		}
	}
}
