/*
 * Plays the mouse-driven menu through TestGame commands and checks both the Show text and the
 * files on disk, reading saved players back with XmlSerializer. Each test starts in a fresh data
 * folder and creates its players through the New User form. Where a rule needs game results, the
 * test adds them straight to UserController.Current and saves. Restart runs the host again on the
 * same folder, so a test can check what a reload keeps.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menu jobs from the start command: players, screens, level selection, intro and ending.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        /// <summary>
        /// Turns a save file back into UserData, so tests compare fields instead of XML text.
        /// </summary>
        static UserData ReadSave(string path)
        {
            using var stream = File.OpenRead(path);
            return (UserData)new XmlSerializer(typeof(UserData)).Deserialize(stream);
        }

        /// <summary>
        /// Needs a selected player, because it writes into UserController.Current. It then saves
        /// that player through the game's own SaveData.
        /// </summary>
        static void AddResult(TestGame game, int gameId, int level, float performance, int stars)
        {
            UserController.Current.Games[gameId].Performances.Add(new PerformanceData { Game = gameId, Level = level, Performance = performance, Stars = stars });
            game.Find<UserController>().SaveData(UserController.Current);
        }

        [Fact]
        public void StartShowsTheUserSelectionWithNoUser()
        {
            using var game = new TestGame();
            string screen = game.Show();
            Assert.Contains("scene SCN_Menu", screen);
            Assert.Contains("text No User: Nenhum jogador cadastrado.", screen);
            // With no players the next-page arrow is absent, not just locked.
            Assert.DoesNotContain("button Users Right", screen);
        }

        [Fact]
        public void CreatingAPlayerWarnsOfTheEmptyFieldAndTheAgeThatIsNoNumberThenSavesAndListsIt()
        {
            using var game = new TestGame();
            game.Run("click New User", "type Name Ana", "type Age dez", "type Year 5", "click Save");
            string screen = game.Show();
            // Both errors arrive in one pop-up: the empty School field and an Age that is not a
            // number. No file is written yet.
            Assert.Contains("text PopUp Message: O campo Nome da Escola precisa ser preeenchido.", screen);
            Assert.Contains("O campo Idade precisa ser um número.", screen);
            Assert.DoesNotContain("Nome do Jogador", screen);
            Assert.False(File.Exists(game.SavePath(0)));

            // Name and Year are not typed again, yet the save succeeds, so the form kept them
            // after OK. The player becomes file 0.
            game.Run("click PopUp OK", "type School Escola", "type Age 10", "click Save");
            Assert.Equal("Ana", ReadSave(game.SavePath(0)).Name);
            Assert.Contains("text User Button Label: Ana", game.Show());
        }

        [Fact]
        public void SelectingAPlayerShowsItOnTheMainMenuAndTheArrowsPage()
        {
            using var game = new TestGame();
            // Nine players overflow the first page: P9 is not listed there, and the left arrow is
            // locked.
            for (int i = 1; i <= 9; i++) game.CreatePlayer("P" + i);
            string screen = game.Show();
            Assert.DoesNotContain("P9", screen);
            Assert.Contains("button Users Left (locked)", screen);

            game.Run("click Users Right");
            Assert.Contains("text User Button Label: P9", game.Show());

            // Button ids count from 0 in creation order, so #UserButton_8 is P9 and its UserID is
            // 8.
            game.Run("click #UserButton_8");
            Assert.Contains("text Player Name: P9", game.Show());
            Assert.Equal(8, UserController.Current.UserID);
        }

        [Fact]
        public void EditingAPlayerFillsTheFormAndRewritesTheFile()
        {
            using var game = new TestGame();
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0", "click Edit Player");
            string screen = game.Show();
            Assert.Contains("field Name: Ana", screen);
            Assert.Contains("field Age: 10", screen);

            game.Run("type Age 11", "click Save");
            Assert.Contains("text PopUp Message: Dados de usuário atualizados com sucesso!", game.Show());
            Assert.Equal(11, ReadSave(game.SavePath(0)).Age);
        }

        [Fact]
        public void DeletingAPlayerAsksFirstAndKeepsTheFileMarkedDeleted()
        {
            using var game = new TestGame();
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0", "click Edit Player", "click Delete Player", "click PopUp No");
            // Answering No leaves DeletedOn at its default value.
            Assert.Equal(default, ReadSave(game.SavePath(0)).DeletedOn);

            game.Run("click Delete Player", "click PopUp Yes");
            string screen = game.Show();
            // After Yes the list is empty, but file 0 remains, with DeletedOn no earlier than
            // CreatedOn.
            Assert.Contains("text No User: Nenhum jogador cadastrado.", screen);
            UserData saved = ReadSave(game.SavePath(0));
            Assert.True(saved.DeletedOn >= saved.CreatedOn);
        }

        [Fact]
        public void SwitchCreditsAndReturnGoWhereTheScreensSay()
        {
            using var game = new TestGame();
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0", "click Credits");
            Assert.Contains("text Credits Text: Créditos", game.Show());
            game.Run("click Return");
            Assert.Contains("text Player Name: Ana", game.Show());
            // Return from a game's level selection goes back to the game list, where the Game 6
            // button shows.
            game.Run("click Play", "click Game 2", "click Return");
            Assert.Contains("button Game 6", game.Show());
            // Switch Player returns to the user list and clears UserController.Current.
            game.Run("click Return", "click Switch Player");
            Assert.Contains("text User Button Label: Ana", game.Show());
            Assert.Null(UserController.Current);
        }

        [Fact]
        public void LevelSelectionShowsTheGameUnlocksAndStarsThenLoadsTheScene()
        {
            using var game = new TestGame();
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0");
            // A result for level 0 at 0.8 with 2 stars opens Level 2 only. Level 3 and the free
            // level stay locked.
            AddResult(game, 0, 0, 0.8f, 2);
            game.Run("click Play", "click Game 1");
            string screen = game.Show();
            Assert.Contains("text Game Name: Assoreamento", screen);
            // Stripping \r lets the \n check that the Level 2 line ends right there, with no
            // locked mark.
            Assert.Contains("button Level 2\n", screen.Replace("\r", ""));
            Assert.Contains("button Level 3 (locked)", screen);
            Assert.Contains("text Free Level Locked", screen);
            // The first level button's three star images are two of one sprite and one of another,
            // matching the 2 stars.
            var stars = game.Find<MenuScreenLevelSelection>().btLevel[0].btn.Stars.Select(x => x.sprite.name);
            Assert.Equal(new[] { "TEX_Menu_Icone_Estrela_2", "TEX_Menu_Icone_Estrela_2", "TEX_Menu_Icone_Estrela_1" }, stars);

            bool male = UserController.Current.useMaleChar;
            // Clicking Character flips the player's character choice, and file 0 already holds the
            // flip when the program starts again.
            game.Run("click Character");
            game.Restart();
            Assert.Equal(!male, ReadSave(game.SavePath(0)).useMaleChar);

            // After a restart no player is selected, so Ana is picked again.
            game.Run("click #UserButton_0", "click Play", "click Game 1", "click Level 2");
            Assert.Contains("text Loading Tip: Dica:", game.Show());
            game.Run("wait 5.5");
            Assert.Contains("scene SCN_G1_Assoreamento", game.Show());
            // Level 2 starts with CurrentMiniGameLevel at 1, one less than the button number, and
            // the loaded scene is recorded as the last one.
            Assert.Equal(1, GameController.CurrentMiniGameLevel);
            Assert.Equal(ScenesName.SCN_G1_Assoreamento, MenuController.LAST_SCENE_LOADED);
        }

        [Fact]
        public void TheIntroTypesItsLinesSwapsTheBackgroundAndReturnsToTheMainMenu()
        {
            using var game = new TestGame();
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0", "click Intro", "wait 5.5");
            Assert.Contains("scene SCN_Introducao", game.Show());
            var intro = game.Find<IntroducaoController>();
            Assert.Equal("TEX_Introducao_Fundo_1", intro.backgroundImage.overrideSprite.name);

            // 0.3 s after the scene load, only part of the first line has been typed.
            game.Run("wait 0.3");
            string typed = game.Show().Split('\n').First(x => x.StartsWith("text Dialogue Text:"));
            Assert.True(typed.Length < "text Dialogue Text: Esta é uma cidade cortada por um rio.".Length);
            Assert.StartsWith("text Dialogue Text: Esta", typed);

            // By 11 s the second background is up. About 20 s later the intro has gone back to the
            // main menu with Ana still selected.
            game.Run("wait 11");
            Assert.Equal("TEX_Introducao_Fundo_2", intro.backgroundImage.overrideSprite.name);
            game.Run("wait 20");
            string screen = game.Show();
            Assert.Contains("scene SCN_Menu", screen);
            Assert.Contains("text Player Name: Ana", screen);
        }

        [Fact]
        public void TheEndingOpensOnlyWhenEveryGameHasALevelTwoResult()
        {
            using var game = new TestGame();
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0");
            Assert.Contains("button Ending (locked)", game.Show());
            // While the ending is locked, clicking it and waiting past a load leaves the menu in
            // place.
            game.Run("click Ending", "wait 6");
            Assert.Contains("scene SCN_Menu", game.Show());

            // A level-2 result of 0.5 in each of the six games opens the ending. The trip through
            // Credits shows the main menu again after those results were added.
            for (int i = 0; i < 6; i++) AddResult(game, i, 2, 0.5f, 1);
            game.Run("click Credits", "click Return", "click Ending", "wait 5.5");
            Assert.Contains("scene SCN_Encerramento", game.Show());
            game.Run("wait 20");
            Assert.Contains("text Player Name: Ana", game.Show());
        }

        [Fact]
        public void ARestartReadsPlayersBackAndGivesANewPlayerANewId()
        {
            using var game = new TestGame();
            game.CreatePlayer("Ana");
            game.CreatePlayer("Bia");
            string ana = File.ReadAllText(game.SavePath(0)), bia = File.ReadAllText(game.SavePath(1));

            // Two restarts in a row still read both players back.
            game.Restart();
            game.Restart();
            string screen = game.Show();
            Assert.Contains("text User Button Label: Ana", screen);
            Assert.Contains("text User Button Label: Bia", screen);

            // The new player takes id 2, after both existing files, and neither older file changes
            // by a single byte.
            game.CreatePlayer("Caio");
            Assert.Equal("Caio", ReadSave(game.SavePath(2)).Name);
            Assert.Equal(ana, File.ReadAllText(game.SavePath(0)));
            Assert.Equal(bia, File.ReadAllText(game.SavePath(1)));
        }
    }
}
