/// <summary>
/// Four values; Nenhum is 0, so an unset field holds it.
/// </summary>
public enum FontesDePoluicaoTipo
{
    Nenhum,
    Organico,
    Quimico,
    Algas
}
