using UnityEngine;

/// <summary>
/// The streak and strike counts of the Expert and Heroic modes.
/// </summary>
public class ScoreBar : MonoBehaviour
{
    public UILabel streakLabel;
    public UILabel strikeLabel;

    public void AddToStreak(int streak)
    {
        streakLabel.text = streak.ToString();
    }

    public void AddToStrike(int strikes)
    {
        strikeLabel.text = strikes.ToString();
    }
}
