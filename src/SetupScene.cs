using UnityEngine;
/// <summary>
/// Shows the bridge model that matches GameStateData.bridgeType, and hides all of them again when
/// the step ends.
/// </summary>
public class SetupScene : MonoBehaviour {
	
	public GameObject concrete40Object;
	public GameObject concrete18Object;
	public GameObject steel30Object;
	public GameObject steel17Object;
	public GameObject pierObject;

	//Reference to game object
	public FallProtectionController game;
	// Use this for initialization
	void Start () {
		// All models start hidden, so only the one picked by ShowBuilding is ever visible.
		concrete40Object.SetActive (false);
		concrete18Object.SetActive (false);
		steel30Object.SetActive (false);
		steel17Object.SetActive (false);
		pierObject.SetActive (false);

	}

	//Called from BRIDGE BEHAVIORS SCRIPTS!!!
	//AND
	//SCENE SETUP SCRIPTS
	public void ShowBuilding() {
		if (GameStateData.instance.bridgeType == 0) {
			concrete40Object.SetActive (true);
		} else if (GameStateData.instance.bridgeType == 1 || GameStateData.instance.bridgeType == 2) {
			concrete18Object.SetActive (true);
		} else if (GameStateData.instance.bridgeType == 3) {
			steel30Object.SetActive (true);
		} else if (GameStateData.instance.bridgeType == 4) {
			steel17Object.SetActive (true);
		} else {
			pierObject.SetActive (true);
		}
	}
		
	public void Ok_OnClick() {
		//OK BUTTONS
		game.EndCurrentStep();
		// The models are hidden one deferred tick after the step ends, so they stay visible during
		// the transition.
		Task.DeferredCall (1, EndThisStep); //Don't immediately end this step, wait til the game steps elevator thing has passed
	}

	public void EndThisStep() {
		concrete40Object.SetActive (false);
		concrete18Object.SetActive (false);
		steel30Object.SetActive (false);
		steel17Object.SetActive (false);
		pierObject.SetActive (false);
	}
}
