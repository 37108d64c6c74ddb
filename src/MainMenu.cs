/*
 * Applies the saved mute setting on start. StartGame plays the skip-intro animation when the
 * SeenIntro key exists; otherwise it clears DataSaver.skipIntro and loads the Main scene through
 * Task.DeferredCall with 1f.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
	public TweenAlpha skipIntroChickenBoxAnim;
	public AudioClip introNarration;

	void Start()
	{
		if(PlayerPrefs.HasKey("Muted"))
        {
            int muted = PlayerPrefs.GetInt("Muted");
            AudioListener.volume = muted;
            // MuteButton saves 0 for muted and 1 for unmuted, so the stored value serves directly
            // as the listener volume.
            DataSaver.muted = muted == 0 ? true : false;
        }
	}
    public void StartGame()
    {
        if(PlayerPrefs.HasKey("SeenIntro"))
        {
            skipIntroChickenBoxAnim.PlayForward();
        }
        else
        {
            DataSaver.skipIntro = false;
            Task.DeferredCall(1f, () => {
                Application.LoadLevel("Main");
            });
        }
    }
}
