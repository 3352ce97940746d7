/// <summary>
/// Base.OnBaseCapture changes an owner only for Cost10 and Cost15, so the neutral types that
/// MainGame.Init hands out share their values: a StartUnitBase is taken at 10 units, a Default base at 15.
/// </summary>
public enum BaseType
{
    Cost10,
    Cost15,
    StartBase,
    StartUnitBase = Cost10,
    Default = Cost15
}
