/// <summary>
/// The sides of a match; None marks neutral bases and units. Unit.ChangeMesh relies on this order.
/// </summary>
public enum Team
{
    Player1,
    Player2,
    None
}
