/// <summary>
/// The kind of building in the connection step; no member is read yet.
/// </summary>
public enum BuildingType
{
}
