/// <summary>
/// The gestures a trash can ask for; each value indexes GesturesHolder.gestureItens, whose items
/// keep this order.
/// </summary>
public enum GestureType
{
    Linha,
    V,
    Circulo,
    Z
}
