/*
 * Reads one input device by action name and lets its bindings be changed while the game runs. Held
 * keys are checked through the bound KeyCode fields, and the four directions also accept the
 * joystick axes pushed past half. SetKeyInterface or SetAxisInterface names a field to fill and a
 * state to return to. Update then takes the first key that went down, or the first listed axis
 * pushed past half. It writes that key or axis into the named field by reflection and sets
 * controlState on the _MasterObj's MasterScript to the saved state.
 */
using UnityEngine;

// one input device (a keyboard or a joystick) and its bindings, which ControlSetup shows and sets by field name
public class Sinput : MonoBehaviour {
	public string controlID = "Keyboard";
	public KeyCode jumpKey = KeyCode.Z;
	public KeyCode actionKey = KeyCode.X;
	public KeyCode shiftLeftKey = KeyCode.A;
	public KeyCode shiftRightKey = KeyCode.S;
	public KeyCode leftKey = KeyCode.LeftArrow;
	public KeyCode rightKey = KeyCode.RightArrow;
	public KeyCode upKey = KeyCode.UpArrow;
	public KeyCode downKey = KeyCode.DownArrow;
	public KeyCode quitKey = KeyCode.Escape;
	public string joyHorizontal = string.Empty;
	public string joyVertical = string.Empty;
	public string[] joyAxes = new string[0]; // the axes of this joystick that can be bound

	string waitingField = string.Empty; // the binding that takes the next key or axis
	bool waitingForAxis = false;
	string returnState;

	public bool GetKey(string keyName) {
		switch (keyName) {
		case "Action": return Input.GetKey(actionKey);
		case "Jump": return Input.GetKey(jumpKey);
		case "Quit": return Input.GetKey(quitKey);
		case "shiftLeft": return Input.GetKey(shiftLeftKey);
		case "shiftRight": return Input.GetKey(shiftRightKey);
		case "left": return Input.GetKey(leftKey) || AxisValue(joyHorizontal) < -0.5f;
		case "right": return Input.GetKey(rightKey) || AxisValue(joyHorizontal) > 0.5f;
		case "up": return Input.GetKey(upKey) || AxisValue(joyVertical) > 0.5f;
		case "down": return Input.GetKey(downKey) || AxisValue(joyVertical) < -0.5f;
		}
		return false;
	}

	/// <summary>
	/// Only Jump and Action have a went-down check; any other name gives false.
	/// </summary>
	public bool GetKeyDown(string keyName) {
		if (keyName == "Jump") {
			return Input.GetKeyDown(jumpKey);
		}
		if (keyName == "Action") {
			return Input.GetKeyDown(actionKey);
		}
		return false;
	}

	float AxisValue(string axisName) {
		// A keyboard device has no axis names, so it reads 0 without asking Input.
		if (axisName == string.Empty) {
			return 0;
		}
		return Input.GetAxis(axisName);
	}

	public void SetKeyInterface(string fieldName, string state) {
		waitingField = fieldName;
		waitingForAxis = false;
		returnState = state;
	}

	public void SetAxisInterface(string fieldName, string state) {
		waitingField = fieldName;
		waitingForAxis = true;
		returnState = state;
	}

	void Update () {
		if (waitingField == string.Empty) {
			return;
		}
		if (waitingForAxis) {
			foreach (string axisName in joyAxes) {
				if (Mathf.Abs(Input.GetAxis(axisName)) > 0.5f) {
					Bind(axisName);
					return;
				}
			}
		} else {
			// Keys are checked in KeyCode order and the first one down wins: X and Z pressed in
			// the same frame bind X.
			foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode))) {
				if (Input.GetKeyDown(key)) {
					Bind(key);
					return;
				}
			}
		}
	}

	void Bind(object keyOrAxis) {
		// waitingField must name a public field of the right type, KeyCode for a key or string for
		// an axis; any other name makes GetField return null and this line throw.
		GetType().GetField(waitingField).SetValue(this, keyOrAxis);
		waitingField = string.Empty;
		GameObject.Find("_MasterObj").GetComponent<MasterScript>().controlState = returnState;
	}
}
