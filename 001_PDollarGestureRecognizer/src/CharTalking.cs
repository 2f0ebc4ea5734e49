/// <summary>
/// Slots of the dialogue portraits; each value indexes the controllers' Sprite[10].
/// </summary>
public enum CharTalking
{
    Cavaleira1 = 0,
    Cavaleira2 = 1,
    Liliana = 2,
    Pintamonstro = 3,
    Narrador = 4,
    Shimazu = 5,
    Rock = 6,
    Kazuko = 7,
    Bell = 8,
    Leild = 9
}
