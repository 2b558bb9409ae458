/// <summary>
/// Two shadowmap modes with explicit values: Dynamic is 0 and Static is 1.
/// </summary>
public enum LightShaftsShadowmapMode
{
    Dynamic = 0,
    Static = 1
}
