/*
 * Picks a share path from the static GameStateData.success set in EndGame; success logs
 * successShareText formatted with the total score as {0}, and failure logs a fixed message.
 */
using UnityEngine;

public class ShareController : MonoBehaviour {
	public Texture2D successShareImage;
	public Texture2D failShareImage;

	public string successShareCaption;
	public string successShareText;

	public string failShareCaption;
	public string failShareText;

	public void ShareButton_OnClick() {
		if (GameStateData.success) {
			ShareSuccess();
		} else {
			ShareFail();
		}
	}

	void ShareSuccess() {
		Debug.Log (string.Format (successShareText, GameStateData.totalScore));
	}

	void ShareFail() {
		Debug.Log ("Share fail");
	}

}
