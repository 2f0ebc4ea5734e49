/*
 * Registers a SceneManager builder for each of nine scene names. Each key is the ScenesName
 * member's name as a string, so SCN_Menu is registered under "SCN_Menu".
 */
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// One builder per scene that has landed; the mini-game scenes come with their own work.
    /// </summary>
    internal static class Scenes
    {
        /// <summary>
        /// The six mini-game scenes each have their own builder class, while the intro and the
        /// ending share DialogueScenes.
        /// </summary>
        public static void Register()
        {
            SceneManager.RegisterBuilder(ScenesName.SCN_Menu.ToString(), MenuScene.Build);
            SceneManager.RegisterBuilder(ScenesName.SCN_Introducao.ToString(), DialogueScenes.BuildIntro);
            SceneManager.RegisterBuilder(ScenesName.SCN_Encerramento.ToString(), DialogueScenes.BuildEnding);
            SceneManager.RegisterBuilder(ScenesName.SCN_G1_Assoreamento.ToString(), G1Scene.Build);
            SceneManager.RegisterBuilder(ScenesName.SCN_G2_DepositosQuimicos.ToString(), G2Scene.Build);
            SceneManager.RegisterBuilder(ScenesName.SCN_G3_DejetosSolidos.ToString(), G3Scene.Build);
            SceneManager.RegisterBuilder(ScenesName.SCN_G4_SistemaDeTratamento.ToString(), G4Scene.Build);
            SceneManager.RegisterBuilder(ScenesName.SCN_G5_FontesDePoluicao.ToString(), G5Scene.Build);
            SceneManager.RegisterBuilder(ScenesName.SCN_G6_TratamentoBiologico.ToString(), G6Scene.Build);
        }
    }
}
