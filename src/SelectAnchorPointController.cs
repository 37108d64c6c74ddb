/*
 * Runs the anchor-point step: SpawnNewScene instantiates the next bridge prefab from a shuffled
 * pool, wires every AnchorPoint child to SelectPoint and records a bridge index in GameStateData.
 * Choosing a point reveals the OK button and deselects the rest. ConfirmSelection disables the
 * colliders and scores the choice through FallProtectionController before ending the step. While
 * dragging is enabled, vertical touch movement tilts camera3D, and Reset destroys the spawned
 * prefab and hides the OK button.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectAnchorPointController : MonoBehaviour {

	private float mouseDragFactor = 1;

	public Transform spawnPoint;
	public List <GameObject> anchorPointPrefabs;
	public List<GameObject> usedPrefabs;
	public GameObject currentAnchorPointPrefab;

	public AnchorPoint[] possiblePoints; //This is all possible points in game
	public AnchorPoint selectedPoint;

	public FallProtectionController game;
	private bool canDrag;

	//Camera Tilt Variables
	public Camera camera3D;
	public float cameraMaxRot;
	public float mouseDragSpeed;
	public float touchDragSpeed;
	private Vector3 prevMousePosition;

	//Continue Button Variables
	public ToggleEnabled okButtonToggle;
	public UILabel buttonLabel;
	public UITweener okButtonContainerTween; //This tweener drags the ok button into the middle of the screen

	// Use this for initialization
	void Start () {
		anchorPointPrefabs.Shuffle ();
		game = GameObject.Find ("FallProtectionController").GetComponent<FallProtectionController> ();
		canDrag = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (canDrag) DragCamera ();
	}

	public void StartStep() {
		// Dragging turns on only after Task.DeferredCall's delay of 1, and ConfirmSelection turns
		// it off again.
		Task.DeferredCall (1, () => canDrag = true);
	}

	void EndThisStep()
	{
		// Set when any point in the spawned scene is a HorizontalLifeline, and stored for later
		// steps.
		bool isIBeamInScene = false;
		for (int i = 0; i < possiblePoints.Length; i++) {
			if (possiblePoints [i].type == AnchorPointType.HorizontalLifeline) {
				isIBeamInScene = true;
			}

		}

		GameStateData.instance.wasIBeamInScene = isIBeamInScene;
		GameStateData.instance.selectedAnchorPointType = selectedPoint.type;
		GameStateData.instance.selectedAnchorPoint = selectedPoint;

		// Only Good, Ok and Bad award points; any other value ends the step with no score change.
		Feedback.Goodness goodness = selectedPoint.GetGoodness ();
		if (goodness == Feedback.Goodness.Good) {
			game.AddGoodPoints ();
		} else if(goodness == Feedback.Goodness.Ok) {
			game.AddOKPoints ();
		} else if(goodness == Feedback.Goodness.Bad) {
			game.AddBadPoints ();
		}
			
		game.EndCurrentStep ();
	}

	public void SpawnNewScene(){
		//Shuffle prefabs
		if(anchorPointPrefabs.Count <= 0){
			// When every prefab has been used, the used list is moved back and reshuffled, so each
			// prefab appears once per cycle before any repeats.
			anchorPointPrefabs.AddRange (usedPrefabs);
			anchorPointPrefabs.Shuffle ();
			usedPrefabs.Clear ();
		}

		currentAnchorPointPrefab = Instantiate (anchorPointPrefabs [0]);
		usedPrefabs.Add (anchorPointPrefabs [0]);
		anchorPointPrefabs.RemoveAt (0);
		currentAnchorPointPrefab.transform.position = spawnPoint.position;
		currentAnchorPointPrefab.transform.SetParent(spawnPoint);
		currentAnchorPointPrefab.transform.localRotation = Quaternion.identity;
		currentAnchorPointPrefab.transform.localScale = new Vector3 (0.1744183f, 0.1744183f, 0.1744183f);
		//Find all anchor points in scene
		possiblePoints = currentAnchorPointPrefab.transform.GetComponentsInChildren<AnchorPoint>();
		for(int i = 0; i < possiblePoints.Length; i++){
			possiblePoints [i].onClick = this.SelectPoint;
		}

		// Unity names instances with a "(Clone)" suffix, so the instance name is matched to a
		// bridge index 0 to 5; any other name leaves bridgeType unchanged.
		if (currentAnchorPointPrefab.name == "Bridge_Concrete_1(Clone)") {
			GameStateData.instance.bridgeType = 0;
		} else if (currentAnchorPointPrefab.name == "Bridge_Concrete_2(Clone)") {
			GameStateData.instance.bridgeType = 1;
		} else if (currentAnchorPointPrefab.name == "Bridge_Concrete_3(Clone)") {
			GameStateData.instance.bridgeType = 2;
		} else if (currentAnchorPointPrefab.name == "Bridge_Steel_1(Clone)") {
			GameStateData.instance.bridgeType = 3;
		} else if (currentAnchorPointPrefab.name == "Bridge_Steel_2(Clone)") {
			GameStateData.instance.bridgeType = 4;
		} else if (currentAnchorPointPrefab.name == "Bridge_Piers_1(Clone)") {
			GameStateData.instance.bridgeType = 5;
		}
			
	}
		
	public void SelectPoint(GameObject target){
		selectedPoint = target.GetComponent<AnchorPoint>();
		//Activate Ok Button
		okButtonToggle.Enable();
		buttonLabel.text = "Select " + selectedPoint.name + "?";

		okButtonContainerTween.PlayForward ();
		for(int i = 0; i < possiblePoints.Length; i++){
			if(possiblePoints[i] != selectedPoint){
				possiblePoints [i].Deselect ();
			}
		}
	}

	public void ConfirmSelection(){
		//TURN OFF COLLIDERS
		for(int i = 0; i < possiblePoints.Length; i++){
			possiblePoints [i].ToggleCollider (false);
		}
		canDrag = false;
		EndThisStep();
	}

	public void Reset(){
		//Destroy current prefab
		GameObject.DestroyImmediate(currentAnchorPointPrefab);
		okButtonToggle.Disable ();
		okButtonContainerTween.PlayReverse ();
	}

	//CAMERA TILT CONTROLS
	public void DragCamera() {
		if (Input.touchCount > 0 && !UICamera.GetTouch(0).isOverUI) {
			// Vertical touch movement adjusts the factor, clamped to 0..1; multiplying by
			// Time.timeScale stops tilting while time is paused.
			mouseDragFactor = Mathf.Clamp (mouseDragFactor + (Input.GetTouch (0).deltaPosition.y * touchDragSpeed * Time.timeScale * 6), 0, 1);
			TiltCamera (mouseDragFactor);
		}

	}

	public void TiltCamera(float value) {
		float angle = cameraMaxRot * value;
		// Factor 1 gives a level camera and 0 gives twice cameraMaxRot, e.g. cameraMaxRot 10 and
		// value 0.5 give angle 5 and an X rotation of 10 degrees.
		camera3D.transform.localRotation = Quaternion.Euler((cameraMaxRot-angle)*2, 0, 0);
	}

}
