/// <summary>
/// Why a fall went wrong. GetFailureState sorts by this order and reports the first, so the order
/// ranks the failures.
/// </summary>
public enum FailureReason
{
    None,
    LanyardTooLong,
    WithinSafetyBuffer,
    WeakAnchorPoint,
    ImproperAnchor,
    DamagedLifeline,
    DamagedLanyard,
    TwoLanyardsTogether,
    RopeLanyard,
    DamagedHarness,
    UnbuckledThighStraps,
    LooseChestStrap,
    LooseThighStraps,
    ChestStrapTooHigh
}
