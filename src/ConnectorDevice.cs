/// <summary>
/// The connection devices of the lanyard step.
/// </summary>
public enum ConnectorDevice
{
    None,
    WebLanyard6,
    SelfRetractingLanyard5,
    RopeLanyard6,
    WebLanyard6ShkAbsrb3_5,
    TwoWebLaynards12
}
