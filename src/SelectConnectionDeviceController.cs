using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the lanyard step from the anchor choice made earlier, and scores the chosen connection
/// device.
/// </summary>
public class SelectConnectionDeviceController : MonoBehaviour {

	//Reference to all lanyard buttons
	public List<GameObject> allLanyardButtons = new List<GameObject>(); //This should be all children of button grid storage

	//Reference to individual buttons being held and the grid the buttons are placed in
	private ConnectorDevice connectorPlayerShouldChoose;
	public GameObject _concrete_18ft_atGrade;
	public GameObject _concrete_18ft_Guardrail;
	public GameObject _concrete_40ft_AtGrade;
	public GameObject _concrete_40ft_Guardrail;
	public GameObject _concrete_40ft_Lineline;
	public GameObject _steel_30ft_Guardrail;
	public GameObject _steel_30ft_Lifeline;
	public GameObject _steel_30ft_AtGrade;
	public GameObject _steel_17ft_Guardrail;
	public GameObject _steel_17ft_Lifeline;
	public GameObject _steel_17ft_CrossArmStrap;
	public GameObject _pier_18ft_Anchor;
	public GameObject _pier_18ft_AtGrade;

	public GameObject buildingSpawnPoint;

	public List<GameObject> _concrete1_GoodLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily
	public List<GameObject> _concrete1_BadLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily

	public List<GameObject> _concrete2_GoodLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily
	public List<GameObject> _concrete2_BadLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily

	public List<GameObject> _concrete3_GoodLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily
	public List<GameObject> _concrete3_BadLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily

	public List<GameObject> _steel1_GoodLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily
	public List<GameObject> _steel1_BadLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily

	public List<GameObject> _steel2_GoodLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily
	public List<GameObject> _steel2_BadLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily

	public List<GameObject> _piers1_GoodLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily
	public List<GameObject> _piers1_BadLanyardButtons; //list of all of the buttons associated with this building so it can be sorted easily
 

	public UIGrid buttonDisplayGrid;
	public UIGrid buttonStorageGrid;
	public float webLanyardLength = 6;
	public float ropeLanyardLength = 6;
	public float webLanayardShkAbsrb = 9.5f;
	public float retractingLanyardLength = 5;
	public float twoWebLanyardsLength = 12;
	//Reference to game object
	public FallProtectionController game;

	public ConnectorDevice selectedDevice = ConnectorDevice.None;

	public GameObject currentPrefab;
	public float currentHeight;
	public TextMesh heightText;
	//Analyze button
	public UITweener analyzeButtonTween;

	public UILabel buttonLabel;

	// Use this for initialization
	void Start () {
		game = GameObject.Find ("FallProtectionController").GetComponent<FallProtectionController> ();
		heightText.text = "Height: --'";
	}

	public void SetupScene(){
		for(int i = 0; i < allLanyardButtons.Count; i++){
			// Every button returns to storage and is unchecked first, so only the buttons picked
			// below appear in the display grid.
			allLanyardButtons [i].transform.parent = buttonStorageGrid.transform; //Set parent of all lanyard buttons to the storage grid
			allLanyardButtons [i].GetComponent<UIToggle> ().Set (false);
		}

		//reset grid
		buttonStorageGrid.Reposition();

		if (currentPrefab != null) {
			// The last step's building is always removed before a new one is made, so two never
			// overlap.
			GameObject.DestroyImmediate(currentPrefab.gameObject); //Destroy prefabs no matter what

		}



		// bridgeType values 0..5 follow the prefab name mapping in SelectAnchorPointController.
		// Any other value leaves currentPrefab unset, or still pointing at the destroyed object.
		if(GameStateData.instance.bridgeType == 0){
			//***DO NOT TURN ON THE OBJECSTS IN THE BUTTON DISPLAY GRID STORE THEM IN THERE AND ONLY MOVE THEM IF THEY ARE CORRECT
			currentHeight = 40; //Set Current Height
			// A buildingHeight of 2 marks the tall bridges, types 0 and 3. Analyze uses it to
			// decide whether the shock-absorbing web lanyard scores as good.
			GameStateData.instance.buildingHeight = 2;
			//Allow for the two right building options to show depending upon the anchor point selected
			if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.ElevatedHorizontalLifeline || GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchorLifeline){
				
				currentPrefab = Instantiate (_concrete_40ft_Lineline) as GameObject;
				// Lifeline anchors give 40 + 4 = 44 ft.
				currentHeight += 4; //Increase height because IBeam has lanyards dropped.

			}else if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.WoodenGuardrail){
				currentPrefab = Instantiate (_concrete_40ft_Guardrail) as GameObject;
				currentHeight += 3; //Increase height because guardrails have height
			}else{
				currentPrefab = Instantiate (_concrete_40ft_AtGrade) as GameObject;
			}

			//Sort Grid (Choose 1 good and one bad object * 1 good and one bad lanyard (choose random 1*2 pairs) and instantiate into display grid

			int concrete1_GoodLanyardIndex = UnityEngine.Random.Range(0, _concrete1_GoodLanyardButtons.Count); //Chose a random index to choose a button to display
			// Random.Range with ints excludes the upper bound, so indexes stay in range. An empty
			// list gives index 0, and the lookup then throws.
			int concrete1_BadLanyardIndex = UnityEngine.Random.Range(0, _concrete1_BadLanyardButtons.Count); //Choose a random index to choose a button to display

			// Only one good and one bad button are moved to the display grid. Everything else
			// stays hidden in storage.
			_concrete1_GoodLanyardButtons[concrete1_GoodLanyardIndex].transform.parent = buttonDisplayGrid.transform; //Put the button in the display nfrid
			_concrete1_BadLanyardButtons[concrete1_BadLanyardIndex].transform.parent = buttonDisplayGrid.transform;

		}else if(GameStateData.instance.bridgeType == 1){
			currentHeight = 18;
			GameStateData.instance.buildingHeight = 1;
			if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchor){
				
				currentPrefab = Instantiate (_concrete_18ft_atGrade) as GameObject;

			}else if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.YellowMetalGuardrail){
				currentPrefab = Instantiate (_concrete_18ft_Guardrail) as GameObject;
				// Guardrail anchors give 18 + 3 = 21 ft.
				currentHeight += 3; //Increase height because guardrails have height
			}else{
				currentPrefab = Instantiate (_concrete_18ft_atGrade) as GameObject;
			}

			//Sort Grid (Choose 1 good and one bad object * 1 good and one bad lanyard (choose random 1*2 pairs) and instantiate into display grid

			int concrete2_GoodLanyardIndex = UnityEngine.Random.Range(0, _concrete2_GoodLanyardButtons.Count); //Chose a random index to choose a button to display
			int concrete2_BadLanyardIndex = UnityEngine.Random.Range(0, _concrete2_BadLanyardButtons.Count); //Choose a random index to choose a button to display

			_concrete2_GoodLanyardButtons[concrete2_GoodLanyardIndex].transform.parent = buttonDisplayGrid.transform; //Put the button in the display nfrid
			_concrete2_BadLanyardButtons[concrete2_BadLanyardIndex].transform.parent = buttonDisplayGrid.transform;
		}else if(GameStateData.instance.bridgeType == 2){
			currentHeight = 18;
			GameStateData.instance.buildingHeight = 1;
			if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.RebarLoop){
				
				currentPrefab = Instantiate (_concrete_18ft_atGrade) as GameObject;

			}else if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.WoodenGuardrail){
				currentPrefab = Instantiate (_concrete_18ft_Guardrail) as GameObject;
				currentHeight += 3; //Increase height because guardrails have height
			}else{
				// Every anchor except RebarLoop uses the guardrail model and height here, which is
				// 21 ft.
				currentPrefab = Instantiate (_concrete_18ft_Guardrail) as GameObject;
				currentHeight += 3; //Increase height because guardrails have height
			}

			//Sort Grid (Choose 1 good and one bad object * 1 good and one bad lanyard (choose random 1*2 pairs) and instantiate into display grid

			int concrete3_GoodLanyardIndex = UnityEngine.Random.Range(0, _concrete3_GoodLanyardButtons.Count); //Chose a random index to choose a button to display
			int concrete3_BadLanyardIndex = UnityEngine.Random.Range(0, _concrete3_BadLanyardButtons.Count); //Choose a random index to choose a button to display

			_concrete3_GoodLanyardButtons[concrete3_GoodLanyardIndex].transform.parent = buttonDisplayGrid.transform; //Put the button in the display nfrid
			_concrete3_BadLanyardButtons[concrete3_BadLanyardIndex].transform.parent = buttonDisplayGrid.transform;
		}else if(GameStateData.instance.bridgeType == 3){
			currentHeight = 30;
			GameStateData.instance.buildingHeight = 2;
			if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.ElevatedHorizontalLifeline || GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchorLifeline){
				
				currentPrefab = Instantiate (_steel_30ft_Lifeline) as GameObject;
				// Lifeline anchors on the 30 ft steel bridge give 31.5 ft.
				currentHeight += 1.5f; //Increase height because of IBeams

			}else if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.YellowMetalGuardrail){
				currentPrefab = Instantiate (_steel_30ft_Guardrail) as GameObject;
				currentHeight += 3; //Increase height because guardrails have height
			}else{
				currentPrefab = Instantiate (_steel_30ft_AtGrade) as GameObject;
			}

			//Sort Grid (Choose 1 good and one bad object * 1 good and one bad lanyard (choose random 1*2 pairs) and instantiate into display grid

			int steel1_GoodLanyardIndex = UnityEngine.Random.Range(0, _steel1_GoodLanyardButtons.Count); //Chose a random index to choose a button to display
			int steel1_BadLanyardIndex = UnityEngine.Random.Range(0, _steel1_BadLanyardButtons.Count); //Choose a random index to choose a button to display

			_steel1_GoodLanyardButtons[steel1_GoodLanyardIndex].transform.parent = buttonDisplayGrid.transform; //Put the button in the display nfrid
			_steel1_BadLanyardButtons[steel1_BadLanyardIndex].transform.parent = buttonDisplayGrid.transform;

		}else if(GameStateData.instance.bridgeType == 4){
			currentHeight = 17;
			GameStateData.instance.buildingHeight = 1;
			if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.ElevatedHorizontalLifeline || GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchorLifeline){
				
				currentPrefab = Instantiate (_steel_17ft_Lifeline) as GameObject;
				currentHeight += 1.5f; //Increase height because of IBeams

			}else if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.WoodenGuardrail){
				currentPrefab = Instantiate (_steel_17ft_Guardrail) as GameObject;
				currentHeight += 3; //Increase height because guardrails have height
			}else{
				currentPrefab = Instantiate (_steel_17ft_CrossArmStrap) as GameObject;
				// Any other anchor uses the cross-arm strap model at 17 - 4.5 = 12.5 ft.
				currentHeight -= 4.5f; //Decrease height because the bridge has no railing or lanyard connection
			}

			//Sort Grid (Choose 1 good and one bad object * 1 good and one bad lanyard (choose random 1*2 pairs) and instantiate into display grid

			int steel2_GoodLanyardIndex = UnityEngine.Random.Range(0, _steel2_GoodLanyardButtons.Count); //Chose a random index to choose a button to display
			int steel2_BadLanyardIndex = UnityEngine.Random.Range(0, _steel2_BadLanyardButtons.Count); //Choose a random index to choose a button to display

			_steel2_GoodLanyardButtons[steel2_GoodLanyardIndex].transform.parent = buttonDisplayGrid.transform; //Put the button in the display nfrid
			_steel2_BadLanyardButtons[steel2_BadLanyardIndex].transform.parent = buttonDisplayGrid.transform;

		}else if(GameStateData.instance.bridgeType == 5){
			currentHeight = 18;
			GameStateData.instance.buildingHeight = 1;
			if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchor){
				currentPrefab = Instantiate (_pier_18ft_Anchor) as GameObject;
			}else if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.AtGradeHorizontalLifeline){
				
				currentPrefab = Instantiate (_pier_18ft_AtGrade) as GameObject;
				// The at-grade lifeline gives 18 - 5 = 13 ft. Other anchors reuse the same model
				// but keep 18 ft.
				currentHeight -= 5f; //Decrease height because the lifeline no longer has height

			}else{
		
				currentPrefab = Instantiate (_pier_18ft_AtGrade) as GameObject;
			}

			//Sort Grid (Choose 1 good and one bad object * 1 good and one bad lanyard (choose random 1*2 pairs) and instantiate into display grid

			int pier1_GoodLanyardIndex = UnityEngine.Random.Range(0, _piers1_GoodLanyardButtons.Count); //Chose a random index to choose a button to display
			int pier1_BadLanyardIndex = UnityEngine.Random.Range(0, _piers1_BadLanyardButtons.Count); //Choose a random index to choose a button to display

			_piers1_GoodLanyardButtons[pier1_GoodLanyardIndex].transform.parent = buttonDisplayGrid.transform; //Put the button in the display nfrid
			_piers1_BadLanyardButtons[pier1_BadLanyardIndex].transform.parent = buttonDisplayGrid.transform;

		}

		//Placement
		currentPrefab.transform.parent = buildingSpawnPoint.transform;
		// Scale and position are set after parenting, so they are local to buildingSpawnPoint.
		currentPrefab.transform.localScale = new Vector3 (.92f, .92f, .92f);
		currentPrefab.transform.localPosition = Vector3.zero; //Flush to center

		//Shuffle children of grid
		buttonDisplayGrid.Shuffle();

		//Reposition the grids
		buttonDisplayGrid.Reposition();

		// The fall height is stored after all the height adjustments for the chosen anchor.
		GameStateData.instance.fallHeight = currentHeight;
	}

	public void Analyze(){
		//Set Line Length in Game State Manager based upon the selected device
		if(selectedDevice == ConnectorDevice.WebLanyard6ShkAbsrb3_5){
			// This adds to lineLength and does not overwrite it. The shock absorber option adds
			// 9.5, which is 6 plus 3.5.
			GameStateData.instance.lineLength += webLanayardShkAbsrb;
		} else if(selectedDevice == ConnectorDevice.SelfRetractingLanyard5){
			GameStateData.instance.lineLength += retractingLanyardLength;
 		} else if(selectedDevice == ConnectorDevice.RopeLanyard6){
			GameStateData.instance.lineLength += ropeLanyardLength;
		} else if(selectedDevice == ConnectorDevice.WebLanyard6){
			GameStateData.instance.lineLength += webLanyardLength;
		} else {
			// Any other device, including None, is counted as two web lanyards at 12.
			GameStateData.instance.lineLength += twoWebLanyardsLength;
		}

		GameStateData.instance.selectedConnectorDevice = selectedDevice;

		// The retracting lanyard always scores as good. The shock-absorbing web lanyard is good
		// only when buildingHeight is 2. Every other device is bad.
		if(selectedDevice == ConnectorDevice.SelfRetractingLanyard5){
			game.AddGoodPoints();
		}else if(selectedDevice == ConnectorDevice.WebLanyard6ShkAbsrb3_5 && GameStateData.instance.buildingHeight == 2){
			game.AddGoodPoints();
		}else{
			game.AddBadPoints();
		}

		// Ending the step is deferred, so the scoring and state above settle before the step
		// changes.
		Task.DeferredCall (0, game.EndCurrentStep); //end step

	}

	void EndThisStep()
	{
		game.EndCurrentStep();
	}

	public void Reset()
	{
		heightText.text = "Height: --'";
		analyzeButtonTween.PlayReverse ();
	}

	//Select Functions for connection devices
	public void SelectWebLanyard6() {
		// Each selector records the device, slides in the analyze button and relabels it. Analyze
		// uses only the last selection.
		selectedDevice = ConnectorDevice.WebLanyard6;
		analyzeButtonTween.PlayForward ();
		buttonLabel.text = "Select Web Lanyard";
	}
	public void SelectRopeLanyard6() {
		selectedDevice = ConnectorDevice.RopeLanyard6;
		analyzeButtonTween.PlayForward ();
		buttonLabel.text = "Select Rope Lanyard";
	}
	public void SelectWebLanyard6ShkAbsrb3_5() {
		selectedDevice = ConnectorDevice.WebLanyard6ShkAbsrb3_5;
		analyzeButtonTween.PlayForward ();
		buttonLabel.text = "Select Web Lanyard w/ Shock Absorber";
	}
	public void SelectRetractingLanyard5() {
		selectedDevice = ConnectorDevice.SelfRetractingLanyard5;
		analyzeButtonTween.PlayForward ();
		buttonLabel.text = "Select Retracting Lanyard";
	}
	public void SelectTwoLanyards() {
		selectedDevice = ConnectorDevice.TwoWebLaynards12;
		analyzeButtonTween.PlayForward ();
		buttonLabel.text = "Select Two Lanyards";
	}
}
