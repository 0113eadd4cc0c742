using UnityEngine;

public class TitleTextScript : StateMachineBehaviour {
	public string boolName = "FadedIn";
	public bool valueToSet = true;

	// this recieves callbacks from the animation clip
	// because it is included as a StateMachineBehavior in
	// the animator of the object
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Runs every time this state is entered, so the bool is set again on each re-entry, not
		// just the first.
		animator.SetBool(boolName, valueToSet);
		base.OnStateEnter (animator, stateInfo, layerIndex);
	}
}
