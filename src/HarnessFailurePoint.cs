/// <summary>
/// Ways the harness can be worn wrong.
/// </summary>
public enum HarnessFailurePoint
{
    LeftLegUnbuckled,
    RightLegUnbuckled,
    ChestStrapLoose,
    LeftLegLoose,
    RightLegLoose,
    ChestStrapHigh
}
