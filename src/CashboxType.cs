/// <summary>
/// Which packages a cashbox popup sells: those of the player's status, or the bonus ones.
/// </summary>
public enum CashboxType
{
    Normal,
    Bonus
}
