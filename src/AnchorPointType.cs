/// <summary>
/// The kinds of anchor point that the bridges offer.
/// </summary>
public enum AnchorPointType
{
    IBeam,
    AtGradeHorizontalLifeline,
    ElevatedHorizontalLifeline,
    ConcreteAnchorLifeline,
    SaggyLifeLine,
    WoodenGuardrail,
    YellowMetalGuardrail,
    RebarOpenEnded,
    BeamClampOnOpenEnded,
    CrossArmStrapOnBeam,
    Column,
    Beam,
    IBeamOpenEnd,
    HorizontalLifeline,
    ConcreteAnchor,
    RebarLoop
}
