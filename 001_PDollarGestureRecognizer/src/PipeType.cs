/// <summary>
/// Eleven values, 0 to 10.
/// </summary>
public enum PipeType
{
    Horizontal,
    Vertical,
    BottomToRight,
    TopToRight,
    TopToLeft,
    BottomToLeft,
    Bombeamento,
    Decantacao,
    Cloracao,
    Reservatorio,
    Distribuicao,
    /// <summary>
    /// Curva shares Vertical's value 1, so the two cannot be told apart.
    /// </summary>
    Curva = Vertical
}
