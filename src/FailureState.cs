/*
 * A serializable record pairing a FailureReason with its title, explanatory text and correction
 * detail, all set at once by the constructor.
 */
using System;

[Serializable]
public struct FailureState
{
    public FailureReason reason;
    public string title;
    public string explanatoryText;
    public string correctionDetail;

    public FailureState( FailureReason _reason, string _title, string _explanatoryText, string _correctionDetail)
    {
        reason = _reason;
        title = _title;
        explanatoryText = _explanatoryText;
        correctionDetail = _correctionDetail;
    }
}
