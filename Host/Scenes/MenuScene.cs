/*
 * Builds the menu scene in code. Managers.Build supplies the game object and its CanvasController,
 * a MenuController is hung under it, and a menu canvas gets a shared background image, a Screens
 * node holding seven screens, and a return button. Every screen goes through Screen<T>, which
 * makes it inactive and fills in its Menus value, return target, background and colour before any
 * of its own code runs. Each screen builder then makes its widgets and hands them to the screen's
 * fields. Ui.Grid gives the widgets separate 400x80 rects in one column, and Place moves some of
 * them after the grid has run.
 */
using UnityEngine;
using UnityEngine.UI;
using Menus = MenuController.Menus;

namespace Host
{
    /// <summary>
    /// SCN_Menu: the managers, the menu controller and the menu canvas with every screen, wired as
    /// the screens' code reads them. Screens start closed; MenuController.Init opens the first one.
    /// </summary>
    internal static class MenuScene
    {
        public static void Build()
        {
            // Managers.Build makes the scene's shared objects and returns the GameController. The
            // menu controller is made as its child by Ui.Child, so it has a plain Transform rather
            // than a RectTransform.
            GameController game = Managers.Build(ScenesName.SCN_Menu);
            MenuController menu = Ui.Child<MenuController>("Menu Controller", game.gameObject);

            // The menu canvas goes under the first CanvasController found below the game object.
            // If Managers.Build made none, GetComponentInChildren gives null and the .transform
            // call throws.
            Transform canvas = Ui.Canvas("Menu Canvas", game.GetComponentInChildren<CanvasController>().transform, CanvasType.menuCanvas).transform;
            // Made before the Screens node, so it is the earlier sibling and is drawn behind every
            // screen. Each screen holds it as bgImage together with its own colour.
            Image background = Ui.Picture("Menu Background", canvas);

            // The screens are siblings under this node and no Grid runs on it, so every screen
            // root sits at the canvas centre. The order of the calls below is their sibling order.
            Transform screens = Ui.Node("Screens", canvas).transform;
            UserSelection(screens, background);
            MainMenu(screens, background);
            GameSelection(screens, background);
            LevelSelection(screens, background);
            Credits(screens, background);
            UserData(screens, background);
            SelectHand(screens, background);

            // Made after Screens, so the return button is the last child of the canvas and is
            // drawn over any open screen. Grid never runs on the canvas, so only the anchored
            // position set below places it: (-760, 460) from the centre is near the top-left
            // corner of the 1920x1080 canvas.
            menu.btReturn = Ui.Button<MenuBtBase>("Return", canvas, "Voltar");
            menu.btReturn.isBackBtn = true;
            ((RectTransform)menu.btReturn.transform).anchoredPosition = new Vector2(-760, 460);
        }

        /// <summary>
        /// A plain button that plays the hover and click sounds of the effects holder.
        /// </summary>
        static Button Sounding(Button button)
        {
            button.gameObject.AddComponent<ButtonsAudioEffects>();
            return button;
        }

        /// <summary>
        /// Ui.Add with active false makes the screen's object inactive, so the component's Awake
        /// waits until the object is first activated and then finds these four fields already set.
        /// returnTo is Menus.none for user selection and hand selection, and another screen for the
        /// rest.
        /// </summary>
        static T Screen<T>(string name, Transform parent, Image background, Menus screen, Menus returnTo, Color color) where T : MenuScreenBase
        {
            T menu = Ui.Add<T>(name, parent, false);
            menu.screen = screen;
            menu.returnTo = returnTo;
            menu.bgImage = background;
            menu.screenBgColor = color;
            return menu;
        }

        /// <summary>
        /// prfMenuBtUserHolder is a button kept inactive, with an empty label. The two pages each
        /// carry a CanvasGroup and a MenuUserSelectionPanel and share one spot. The arrows and the
        /// new-player button are plain Sounding buttons, and only the new-player button gets a
        /// click handler here.
        /// </summary>
        static void UserSelection(Transform parent, Image background)
        {
            var screen = Screen<MenuScreenUserSelection>("User Selection", parent, background, Menus.userSelection, Menus.none, new Color(0.3f, 0.6f, 0.9f));
            Transform t = screen.transform;
            Ui.Label("User Selection Title", t, "Quem vai jogar?");

            screen.prfMenuBtUserHolder = Ui.Button<MenuBtUserSelection>("User Button", t, "");
            screen.prfMenuBtUserHolder.gameObject.SetActive(false);
            screen.userPanel_Active = Ui.Add<CanvasGroup>("Users Page A", t).gameObject.AddComponent<MenuUserSelectionPanel>();
            screen.userPanel_Other = Ui.Add<CanvasGroup>("Users Page B", t).gameObject.AddComponent<MenuUserSelectionPanel>();
            screen.btLeft = Sounding(Ui.Button("Users Left", t, "<"));
            screen.btRight = Sounding(Ui.Button("Users Right", t, ">"));
            // Eight buttons under PageLayout fill four rows of two: y 150, 50, -50 and -150, each
            // row at x -225 and 225.
            screen.usersDisplayed = 8;
            screen.goNoUser = Ui.Label("No User", t, "Nenhum jogador cadastrado.").gameObject;
            Button newUser = Sounding(Ui.Button("New User", t, "Novo jogador", screen.AddUser));

            // The pages where MovePanel puts them, the arrows beside them and the new-player button below.
            Ui.Grid(t);
            // Grid has just put every child of the screen in one column and sized it 400x80,
            // including the title, template, pages, arrows and no-user label; the no-user label,
            // child 6, ends at y -160. The Place calls must come after Grid, or the grid would
            // move the pages, arrows and new-player button back into the column.
            foreach (MenuUserSelectionPanel page in new[] { screen.userPanel_Active, screen.userPanel_Other })
            {
                Place(page, 0, -100);
                // PageLayout lays out the page's own children every frame. Grid cannot do that
                // here, because the page has no children yet.
                page.gameObject.AddComponent<PageLayout>();
            }
            Place(screen.btLeft, -800, -100);
            Place(screen.btRight, 800, -100);
            Place(newUser, 0, -420);
        }

        /// <summary>
        /// Only the anchored position changes. The size stays whatever Grid gave, which is 400x80
        /// for every item placed in this file.
        /// </summary>
        static void Place(Component item, float x, float y)
        {
            ((RectTransform)item.transform).anchoredPosition = new Vector2(x, y);
        }

        /// <summary>
        /// What the scene's grid layout does for a page of player buttons, which the page makes at run
        /// time: each its own rect, two to a row.
        /// </summary>
        sealed class PageLayout : MonoBehaviour
        {
            /// <summary>
            /// Runs after every Update, so any position the page code gives its buttons in Update
            /// is replaced, and each button is reset to 400x80. With two columns and top 150, child
            /// 3 lands at x 225, y 50.
            /// </summary>
            void LateUpdate() { Ui.Grid(transform, 150, 2); }
        }

        static void MainMenu(Transform parent, Image background)
        {
            // Play and the three screen buttons carry a Menus value in goToMenu, while Intro and
            // Ending carry a ScenesName. Only the ending button's Button is kept, as
            // encerramentButton. Grid puts the name label at y 440 and the six buttons below it,
            // down to y -160.
            var screen = Screen<MenuScreenMain>("Main Menu", parent, background, Menus.mainMenu, Menus.userSelection, new Color(0.2f, 0.7f, 0.6f));
            Transform t = screen.transform;
            screen.txtUserSelected = Ui.Label("Player Name", t);
            Ui.Button<MenuBtBase>("Play", t, "Jogar").goToMenu = Menus.miniGameSelection;
            Ui.Button<MenuBtSceneSelection>("Intro", t, "Introdução").goToMenu = ScenesName.SCN_Introducao;
            MenuBtSceneSelection ending = Ui.Button<MenuBtSceneSelection>("Ending", t, "Encerramento");
            ending.goToMenu = ScenesName.SCN_Encerramento;
            screen.encerramentButton = ending.GetComponent<Button>();
            Ui.Button<MenuBtBase>("Edit Player", t, "Editar jogador").goToMenu = Menus.editUser;
            Ui.Button<MenuBtBase>("Switch Player", t, "Trocar jogador").goToMenu = Menus.userSelection;
            Ui.Button<MenuBtBase>("Credits", t, "Créditos").goToMenu = Menus.credits;
            Ui.Grid(t);
        }

        static void GameSelection(Transform parent, Image background)
        {
            // One button per entry of GameController.MiniGameNames, labelled with that name. value
            // is the zero-based index while the object name counts from 1, so the third game is
            // "Game 3" with value 2. An empty array leaves the screen with no buttons.
            var screen = Screen<MenuScreenBase>("Game Selection", parent, background, Menus.miniGameSelection, Menus.mainMenu, new Color(0.9f, 0.7f, 0.3f));
            for (int i = 0; i < GameController.MiniGameNames.Length; i++)
            {
                MenuBtGameSelection button = Ui.Button<MenuBtGameSelection>("Game " + (i + 1), screen.transform, GameController.MiniGameNames[i]);
                button.function = MenuBtGameSelection.BtMenuGameFunction.SelecteGame;
                button.value = i;
            }
            Ui.Grid(screen.transform);
        }

        static void LevelSelection(Transform parent, Image background)
        {
            // btLevel ends with four buttons: three levels with value 0 to 2 and three star images
            // each, then the free level with value 3, IsFreeMode set and no stars.
            var screen = Screen<MenuScreenLevelSelection>("Level Selection", parent, background, Menus.levelSelection, Menus.miniGameSelection, new Color(0.5f, 0.4f, 0.8f));
            Transform t = screen.transform;
            screen.txtLevel = Ui.Label("Game Name", t);

            Toggle character = Ui.Toggle("Character", t, "Personagem");
            // ToggleSwitch goes on the toggle's own object. Its two labels are children of the
            // toggle, so the screen's Grid never moves them and they sit at the toggle's centre.
            ToggleSwitch toggleSwitch = character.gameObject.AddComponent<ToggleSwitch>();
            toggleSwitch.groupOn = Ui.Label("Character Boy", character.transform, "Menino").gameObject;
            toggleSwitch.groupOff = Ui.Label("Character Girl", character.transform, "Menina").gameObject;
            screen.toggleCharacter = toggleSwitch;

            screen.btLevel = new MenuBtLevelSelection[4];
            for (int i = 0; i < 3; i++)
            {
                MenuBtLevelSelection level = Ui.Button<MenuBtLevelSelection>("Level " + (i + 1), t, "Nível " + (i + 1));
                level.value = i;
                level.btn = new MenuBtLevelSelection.BtnLevel { Stars = new System.Collections.Generic.List<Image>() };
                // The stars are children of the level button, which Grid does not reach, so all
                // three stars and the label sit at the button's centre.
                for (int s = 0; s < 3; s++) level.btn.Stars.Add(Ui.Picture("Level " + (i + 1) + " Star " + (s + 1), level.transform));
                screen.btLevel[i] = level;
            }

            // The free-level button sits inside this node rather than on the screen, so Grid
            // places the node and the button stays at the node's origin. The locked label is the
            // node's sibling.
            screen.freeLevelOn = Ui.Node("Free Level On", t);
            MenuBtLevelSelection free = Ui.Button<MenuBtLevelSelection>("Free Level", screen.freeLevelOn.transform, "Nível livre");
            free.value = 3;
            free.btn = new MenuBtLevelSelection.BtnLevel { IsFreeMode = true, Stars = new System.Collections.Generic.List<Image>() };
            screen.btLevel[3] = free;
            screen.freeLevelOff = Ui.Label("Free Level Locked", t, "Nível livre bloqueado").gameObject;
            // Seven children from y 440: game name, toggle, three levels at 240, 140 and 40, the
            // free-level node at -60 and the locked label at -160.
            Ui.Grid(t);
        }

        static void Credits(Transform parent, Image background)
        {
            // A single label and no Grid, so the text sits at the screen centre.
            var screen = Screen<MenuScreenBase>("Credits", parent, background, Menus.credits, Menus.mainMenu, new Color(0.3f, 0.3f, 0.3f));
            Ui.Label("Credits Text", screen.transform, "Créditos");
        }

        static void UserData(Transform parent, Image background)
        {
            // The four fields, two toggles and three buttons are plain UI rather than MenuBt
            // components. Save is not kept in a field, while Delete and Switch are. Grid lays the
            // nine children from y 440 down to y -360.
            var screen = Screen<MenuScreenUserData>("User Data", parent, background, Menus.editUser, Menus.userSelection, new Color(0.4f, 0.7f, 0.4f));
            Transform t = screen.transform;
            screen.txtName = Ui.Field("Name", t);
            screen.txtAge = Ui.Field("Age", t);
            screen.txtSchoolName = Ui.Field("School", t);
            screen.txtSchoolYear = Ui.Field("Year", t);
            screen.useRightHand = Ui.Toggle("Right Hand", t, "Destro");
            screen.isBoy = Ui.Toggle("Boy", t, "Menino");
            Sounding(Ui.Button("Save", t, "Salvar", screen.ButtonSave));
            screen.btDelete = Sounding(Ui.Button("Delete Player", t, "Excluir", screen.ButtonDelete));
            screen.btSwitch = Sounding(Ui.Button("Switch", t, "Trocar jogador", screen.ButtonSwitch));
            Ui.Grid(t);
        }

        static void SelectHand(Transform parent, Image background)
        {
            // The right holder is made first, so Grid puts it at y 440 and the left one at y 340,
            // both sized 400x80.
            var screen = Screen<MenuScreenSelectHand>("Select Hand", parent, background, Menus.selectHand, Menus.none, new Color(0.6f, 0.5f, 0.3f));
            screen.colorSelected = Color.green;
            screen.rightHandSelection = Hand("Right Hand Selection", screen.transform);
            screen.leftHandSelection = Hand("Left Hand Selection", screen.transform);
            Ui.Grid(screen.transform);
        }

        static MenuSelectHandHolder Hand(string name, Transform parent)
        {
            // The icon and bar are children of the holder, so Grid on the screen never reaches
            // them and both sit at the holder's centre.
            MenuSelectHandHolder hand = Ui.Add<MenuSelectHandHolder>(name, parent);
            hand.imgSelection = Ui.Picture(name + " Icon", hand.transform);
            hand.imgBarToFill = Ui.Picture(name + " Bar", hand.transform);
            return hand;
        }
    }
}
