/// <summary>
/// Base.SelectUnits steps through None, HalfSelected and AllSelected in this order; Deselected is
/// None again, so the next selection takes half.
/// </summary>
public enum BaseSelectState
{
    None,
    HalfSelected,
    AllSelected,
    Deselected = None
}
