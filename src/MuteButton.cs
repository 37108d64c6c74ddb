/*
 * Start enables the toggle matching DataSaver.muted; a click applies this button's mute value to
 * the listener volume, DataSaver and the Muted preference.
 */
using UnityEngine;

public class MuteButton : MonoBehaviour
{
	public bool            mute;
	public ToggleEnabled muteButtonToggle;
	public ToggleEnabled unmuteButtonToggle;

	void Start()
	{
		if(DataSaver.muted)
		{
			muteButtonToggle.Disable();
			unmuteButtonToggle.Enable();
		}
		else
		{
			muteButtonToggle.Enable();
			unmuteButtonToggle.Disable();
		}
	}

    public void Mute_OnClick()
    {
        AudioListener.volume = (mute ? 0 : 1f);

        DataSaver.muted = mute;
        PlayerPrefs.SetInt("Muted", (mute ? 0 : 1));
    }
}
