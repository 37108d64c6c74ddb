/// <summary>
/// The anchorage device chosen for an anchor point; None when nothing is picked.
/// </summary>
public enum AnchorageDevice
{
    None,
    CrossArmStrap,
    BeamClamp,
    Lanyard
}
