using UnityEngine;

public class SelectAnchorDeviceController : MonoBehaviour
{
    public AnchorageDevice   selectedDevice;
    public TweenPosition     anchorageOptionsTween_3;
    public TweenPosition     anchorageOptionsTween_2;
    public UITweener         selectButtonTween;
    public UILabel           selectButtonLabel;
    public TweenAlpha        uiPanelTween;
    public FallProtectionController game;
    public ToggleEnabled okButtonToggle;

	void Start()
	{
		// get our reference to game
		game = GameObject.Find("FallProtectionController").GetComponent<FallProtectionController>();
		// The select button starts hidden and is shown only after a device is picked.
		selectButtonTween.PlayReverse();
	}

    public void ShowOptions()
    {
        // Exactly three choices uses the three-option panel; any other count uses the two-option
        // panel.
        if(GameStateData.instance.selectedAnchorPoint.deviceChoices.Count == 3)
        {
            anchorageOptionsTween_3.PlayForward();
        }
        else
        {
            anchorageOptionsTween_2.PlayForward();
        }
    }
    
    // end this step of the game process (determine if the user chose correctly
    private void EndThisStep()
    {
        if(selectedDevice == AnchorageDevice.CrossArmStrap)
        {
            // If user chose a device on a column or beam end Good!
            if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.Column || GameStateData.instance.selectedAnchorPointType == AnchorPointType.Beam || GameStateData.instance.selectedAnchorPointType == AnchorPointType.IBeamOpenEnd)
            {
                game.AddGoodPoints();
            }
            else
            {
                game.AddBadPoints();
            }
        }
        else if(selectedDevice == AnchorageDevice.BeamClamp)
        {
            // if there is nothing and we are trying to clamp a HSS or IBeam, that's awesome
            if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.Column || GameStateData.instance.selectedAnchorPointType == AnchorPointType.Beam)
            {
                game.AddGoodPoints();
            }
            else
            {
                game.AddBadPoints();
            }

        }
        else
        {
            // any other device choice is wrong
            game.AddBadPoints();
        }

        // Every path above adds points exactly once before the step ends.
        game.EndCurrentStep();
    }

    public void SelectCrossArm()
    {
        selectedDevice = AnchorageDevice.CrossArmStrap;
        selectButtonLabel.text = "Select Cross Arm Strap?";
        selectButtonTween.PlayForward();
        okButtonToggle.Enable();
    }

    public void SelectBeamClamp()
    {
        selectedDevice = AnchorageDevice.BeamClamp;
        selectButtonLabel.text = "Select Beam Clamp?";
        selectButtonTween.PlayForward();
        okButtonToggle.Enable();
    }

    public void SelectLanyard()
    {
        selectedDevice = AnchorageDevice.Lanyard;
        selectButtonLabel.text = "Select Lanyard?";
        selectButtonTween.PlayForward();
        okButtonToggle.Enable();
    }

    public void ConfirmSelection()
    {
        // apply this selection to the anchor device controller
        anchorageOptionsTween_2.PlayReverse();
        anchorageOptionsTween_3.PlayReverse();

        // tell the game more about what the user did
        EndThisStep();

        // selectedDevice is kept after confirming; only Reset sets it back to None.
        selectButtonTween.PlayReverse();
    }

    public void Reset()
    {
        selectedDevice = AnchorageDevice.None;
        okButtonToggle.Disable();
        selectButtonTween.PlayReverse();
    }
}
