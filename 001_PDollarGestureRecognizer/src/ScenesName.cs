/// <summary>
/// The game's scenes; each value is its scene's name, as GameController.OpenScene loads ToString().
/// </summary>
public enum ScenesName
{
    SCN_Menu,
    SCN_Introducao,
    SCN_Encerramento,
    SCN_G1_Assoreamento,
    SCN_G2_DepositosQuimicos,
    SCN_G3_DejetosSolidos,
    SCN_G4_SistemaDeTratamento,
    SCN_G5_FontesDePoluicao,
    SCN_G6_TratamentoBiologico
}
