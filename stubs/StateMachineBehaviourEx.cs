// A working replacement for the StateMachineBehaviourEx plug-in: setting currentState calls <old>_ExitState and
// <new>_EnterState, and Update, FixedUpdate and OnCollisionEnter2D go to the current state's handlers, by name.
using System;
using UnityEngine;

public class StateMachineBehaviourEx : MonoBehaviour {
	Enum state;

	public Enum currentState {
		get => state;
		set {
			Enum old = state;
			state = value;
			if (old != null) Call(old + "_ExitState");
			Call(value + "_EnterState");
		}
	}

	protected void Update () { Call(state + "_Update"); }
	protected void FixedUpdate () { Call(state + "_FixedUpdate"); }
	void OnCollisionEnter2D (Collision2D collision) { Call(state + "_OnCollisionEnter2D", collision); }
}
