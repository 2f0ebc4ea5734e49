/// <summary>
/// Two damage causes, wrongObject (0) and lostObject (1).
/// </summary>
public enum FontesDePoluicaoDano
{
    wrongObject,
    lostObject
}
