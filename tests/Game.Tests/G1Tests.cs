/*
 * Drives the G1 gesture game end to end through TestGame: each test opens a level, polls the
 * game.Show() text for what is on screen, feeds input as drag, click, mouse and wait commands, and
 * reads state from found components or private fields through Get. Shapes holds one pixel stroke
 * per gesture name. Now reads which gesture the shown trash awaits, and Draw waits for one and
 * plays its stroke, so most tests just call Draw in loops. The last tests build a GesturesHolder
 * from XML templates, or take the scene's, and feed it interpolated points to check recognition
 * directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// G1 Assoreamento: the gesture game's jobs from the start command, then the rules they rest on.
    /// </summary>
    [Collection("Game")]
    public class G1Tests
    {
        /// <summary>
        /// Each coordinate is cast to int, which truncates toward zero, so Path((600, 700), (650.9,
        /// 600)) gives "drag 600 700 650 600".
        /// </summary>
        static string Path(params (float x, float y)[] points) => "drag " + string.Join(" ", points.Select(p => (int)p.x + " " + (int)p.y));

        /// <summary>
        /// Strokes as a player draws them on the screen, in pixels.
        /// </summary>
        static readonly Dictionary<string, string> Shapes = new Dictionary<string, string>
        {
            ["Linha"] = Path(Enumerable.Range(0, 8).Select(i => (600f + 100 * i, 500f)).ToArray()),
            ["V"] = Path((600, 700), (650, 600), (700, 500), (750, 400), (800, 500), (850, 600), (900, 700)),
            ["Circulo"] = Path(Enumerable.Range(0, 21).Select(i => (960 + 200 * Mathf.Sin(i * Mathf.PI / 10), 540 + 200 * (float)Math.Cos(i * Math.PI / 10))).ToArray()),
            ["Z"] = Path((600, 700), (700, 700), (800, 700), (900, 700), (800, 550), (700, 400), (800, 400), (900, 400))
        };

        /// <summary>
        /// The gesture the shown trash waits for now, or null.
        /// </summary>
        static string Now(TestGame game) => Regex.Match(game.Show(), @"SGH#\d+: [^\n]*?(\w+) now").Groups[1].Value is var g && g != "" ? g : null;

        /// <summary>
        /// Waits for a trash and draws the gesture it waits for; returns the gesture.
        /// </summary>
        static string Draw(TestGame game)
        {
            // Now captures the word just before " now" on the first SGH# row, so "SGH#3: Linha
            // done, V now" yields V. It returns null when no row matches, so this waits until some
            // trash awaits a gesture.
            Until(game, () => Now(game) != null, "a trash");
            string gesture = Now(game);
            // Shapes has strokes only for Linha, V, Circulo and Z, so any other awaited name makes
            // this index throw. Circulo is 21 points on radius 200 around (960, 540), a twentieth
            // of a turn apart, so its first and last points are both (960, 740).
            game.Run(Shapes[gesture], "wait 0.1");
            return gesture;
        }

        static TestGame Open(string level, params int[] played) => OpenLevel(1, level, played);

        static TestGame Playing(string level, params int[] played)
        {
            TestGame game = Open(level, played);
            // With fewer than two entries in played, a pop-up is awaited and answered Yes; the Nao
            // test shows that No starts a tutorial. Playing("Level 1") and Playing("Level 2", 0)
            // answer it, while Playing("Free Level", 0, 1, 2) goes straight to waiting for a
            // trash.
            if (played.Length < 2)
            {
                UntilShown(game, "button PopUp Yes");
                game.Run("click PopUp Yes");
            }
            Until(game, () => Now(game) != null, "a trash");
            return game;
        }

        /// <summary>
        /// UnityEngine.Object is spelled out because both System and UnityEngine are imported and
        /// each has an Object. The count covers every spot holder in the scene, across all areas.
        /// </summary>
        static int Trashes(TestGame game) => UnityEngine.Object.FindObjectsOfType<AssoreamentoAreaSpotHolder>().Count(x => x.haveTrash);

        [Fact]
        public void Level2PassesRightShapesClearsTrashAndAreasThenWinsWithTheSavedResult()
        {
            // The "Level 3" button, opened with 0 and 1 played, is saved below as <Level>2</Level>
            // and read back as btLevel[2].
            using var game = Open("Level 3", 0, 1);
            Assert.Contains("text Counter Text: 3", game.Show());
            Until(game, () => Now(game) != null, "a trash");
            var g = game.Find<G1AssoreamentoController>();
            Assert.Matches(@"text Timer: time left \d", game.Show());
            // row keeps the whole shown line of the awaited trash, so the assert after the wrong
            // stroke can show the line is left exactly as it was.
            string gesture = Now(game), row = Regex.Match(game.Show(), @"text \S+SGH#[^\n]*").Value;

            // Draws V when Linha is awaited and Linha otherwise, so the stroke always differs from
            // the awaited gesture.
            game.Run(Shapes[gesture == "Linha" ? "V" : "Linha"]);
            Assert.Contains("SFX_G1_Error", game.Show());
            Assert.Contains(row, game.Show());
            Assert.Equal(0, Get<int>(g.score, "score"));

            // The correct stroke moves the row on to its next gesture, and only the following Draw
            // removes a trash, so this trash took two gestures.
            int trashes = Trashes(game);
            game.Run(Shapes[gesture]);
            Assert.Contains("SFX_G1_Success", game.Show());
            Assert.Matches(gesture + " done, \\w+ now", game.Show());
            Assert.Equal(1, Get<int>(g.score, "score"));
            Draw(game);
            Assert.Equal(trashes - 1, Trashes(game));

            Draw(game);
            Draw(game);
            // The camera's x equal to areaDistance, compared with exact float ==, marks the view
            // as having moved on to the second area.
            Until(game, () => Camera.main.transform.position.x == g.areaDistance, "the camera at area 1");
            while (!game.Show().Contains("Dialogue Text")) Draw(game);
            UntilShown(game, "text Dialogue Text: O rio inteiro está protegido!");
            UntilShown(game, "text Victory Score");
            Assert.Contains("text Victory Score: " + g.score.Score, game.Show());
            Assert.Equal(3, g.score.Stars);

            // The saved score is the same number the victory panel showed.
            string save = File.ReadAllText(game.SavePath(0));
            Assert.Contains("<Level>2</Level>", save);
            Assert.Contains("<Score>" + g.score.Score + "</Score>", save);
            game.Run("click Victory Menu", "wait 5.5");
            Assert.Contains("button Free Level", game.Show());
            // Every star image on that level's button now carries the same sprite name.
            Assert.All(game.Find<MenuScreenLevelSelection>().btLevel[2].btn.Stars, x => Assert.Equal("TEX_Menu_Icone_Estrela_2", x.sprite.name));
        }

        [Fact]
        public void TheTimerRunningOutCostsHealthEveryHalfSecondToGameOverWhichEndsTheStroke()
        {
            using var game = Playing("Level 1");
            var g = game.Find<G1AssoreamentoController>();
            UntilShown(game, "text Timer: time up");
            // Polls in 0.05 steps so the first hit is seen before a second one lands: health goes
            // from 1 to 0.9, then 0.5 later to 0.8, which is 0.1 per half second after time runs
            // out.
            Until(game, () => g.GetHealth < 1, "damage", "0.05");
            Assert.Equal(0.9f, g.GetHealth, 3);
            game.Run("wait 0.5");
            Assert.Equal(0.8f, g.GetHealth, 3);
            // A stroke still drawn at game over stops with it.
            game.Run("mouse 600 500 down", "mouse 700 500");
            AssoreamentoPainter painter = Get<AssoreamentoPainter>(g, "_painter");
            Assert.True(painter.particle.isPlaying);
            UntilShown(game, "text Game Over Title: Fim de jogo");
            Assert.Equal(0, g.GetHealth);
            Assert.DoesNotContain("SGH#", game.Show());
            // G1 disables its controller component at game over, while the G2 tests see G2
            // deactivate its whole GameObject.
            Assert.False(g.enabled);
            Assert.False(painter.particle.isPlaying);
        }

        [Fact]
        public void NaoPlaysTheLevel0TutorialAndLevel1TutorialSkipsToTheCountdown()
        {
            using var game = Open("Level 1");
            UntilShown(game, "text Dialogue Text: A terra das margens");
            UntilShown(game, "button PopUp No");
            game.Run("click PopUp No");
            UntilShown(game, "text Dialogue Text: Toque no centro da tela.");
            game.Run("wait 1", "click Center");
            UntilShown(game, "text Dialogue Text: Desenhe uma linha.");
            // A V drawn when a line is asked for leaves the same dialogue line up, so the tutorial
            // moves on only for the asked gesture.
            game.Run("wait 1", Shapes["V"], "wait 1");
            Assert.Contains("text Dialogue Text: Desenhe uma linha.", game.Show());
            game.Run(Shapes["Linha"]);
            UntilShown(game, "text Dialogue Text: Agora desenhe a linha e depois o V.");
            // Linha then V in one run ends the tutorial and brings the countdown.
            game.Run("wait 1", Shapes["Linha"], Shapes["V"]);
            UntilShown(game, "text Counter Text");
            Until(game, () => Now(game) != null, "a trash");

            // Skip in the end dialogue after a played tutorial ends only the dialogue.
            while (!game.Show().Contains("Dialogue Text")) Draw(game);
            // The half-second wait comes before Skip. Five more units later the victory panel is
            // up and no countdown has started again.
            game.Run("wait 0.5", "click Skip", "wait 5");
            Assert.Contains("text Victory Score", game.Show());
            Assert.DoesNotContain("Counter Text", game.Show());

            // Victory Next opens the next level, which asks the pop-up again; No shows that
            // level's tutorial.
            game.Run("click Victory Next", "wait 5.5");
            UntilShown(game, "button PopUp No");
            game.Run("click PopUp No");
            UntilShown(game, "text Dialogue Text: Veja o lixo na margem do rio.");
            game.Run("click Skip", "wait 0.5");
            Assert.Contains("text Counter Text", game.Show());
            Until(game, () => Now(game) != null, "a trash");
            // Level 1 was index 0, so after Next the current mini-game level reads 1.
            Assert.Equal(1, GameController.CurrentMiniGameLevel);
        }

        [Fact]
        public void TheFreeLevelLoadsAreasUntilGameOverAndRecordsTheRun()
        {
            // With three levels listed, Playing answers no pop-up.
            using var game = Playing("Free Level", 0, 1, 2);
            var g = game.Find<G1AssoreamentoController>();
            var areas = Get<List<AssoreamentoAreaHolder>>(g, "_areaHolders");
            // Two areas exist at the start; there are four after four draws and six after eight
            // more.
            Assert.Equal(2, areas.Count);
            for (int i = 0; i < 4; i++) Draw(game);
            Assert.Equal(4, areas.Count);
            for (int i = 0; i < 8; i++) Draw(game);
            Assert.Equal(6, areas.Count);
            // In the free level every area keeps levelStage 0, and the first area is no longer
            // active.
            Assert.All(areas, x => Assert.Equal(0, x.levelStage));
            Assert.False(areas[0].gameObject.activeSelf);
            Assert.Equal(4, g.terrasList.Count);
            // The fourth terra sits exactly 127.5 to the right of the third, by float ==.
            Assert.Equal(g.terrasList[2].transform.position.x + 127.5f, g.terrasList[3].transform.position.x);

            // Game over comes with no more input, and the free level is saved as level 3.
            UntilShown(game, "text Game Over Title: Muito Bem!");
            Assert.Contains("text Game Over Score: " + g.score.Score, game.Show());
            Assert.Contains("<Level>3</Level>", File.ReadAllText(game.SavePath(0)));
        }

        [Fact]
        public void ThePauseMenuStopsDrawingContinuesRestartsAndGoesBackToTheMenu()
        {
            using var game = Playing("Level 1");
            string gesture = Now(game);
            // The stroke is drawn while paused: the same gesture is still awaited and no row says
            // done.
            game.Run("click Pause", Shapes[gesture]);
            Assert.Contains("button Pause Continue", game.Show());
            Assert.Equal(gesture, Now(game));
            Assert.DoesNotContain("done", game.Show());
            game.Run("click Pause Continue", Shapes[gesture]);
            Assert.DoesNotContain("button Pause Continue", game.Show());
            Assert.Contains("SFX_G1_Success", game.Show());

            // Restart shows the level's opening dialogue again, so its pop-up has to be answered
            // once more.
            game.Run("click Pause", "click Pause Restart", "wait 5");
            Assert.Contains("text Dialogue Text: A terra", game.Show());
            UntilShown(game, "button PopUp Yes");
            game.Run("click PopUp Yes", "wait 4", "click Pause", "click Pause Menu Button", "wait 5.5");
            Assert.Contains("scene SCN_Menu", game.Show());
        }

        /// <summary>
        /// Builds a standalone GesturesHolder with one GestureItem per template, each holding a
        /// single XML TextAsset. The regex turns each "x y" pair, with an optional comma, into a
        /// Point element, so "0 0, 200 0" gives Points (0, 0) and (200, 0) inside one Stroke. Init
        /// runs after gestureItens is set and before the holder is returned.
        /// </summary>
        static GesturesHolder Holder(params (string name, string points)[] templates)
        {
            var holder = new GameObject("Holder").AddComponent<GesturesHolder>();
            holder.gestureItens = templates.Select(t => new GestureItem { name = t.name, xmlGesture = new[] { new TextAsset(
                "<Gesture Name=\"" + t.name + "\"><Stroke>" + Regex.Replace(t.points, @"(-?\d+) (-?\d+),?", "<Point X=\"$1\" Y=\"$2\"/>") + "</Stroke></Gesture>") } }).ToArray();
            holder.Init();
            return holder;
        }

        /// <summary>
        /// Starts at the first point, then feeds each segment as ten evenly spaced points, with j =
        /// 10 landing exactly on the segment's end; three points give 1 + 2 × 10 = 21 samples.
        /// </summary>
        static void Record(GesturesHolder holder, params (float x, float y)[] points)
        {
            holder.StartRecording(new Vector2(points[0].x, points[0].y));
            for (int i = 1; i < points.Length; i++)
                for (int j = 1; j <= 10; j++)
                    holder.UpdateRecording(Vector2.Lerp(new Vector2(points[i - 1].x, points[i - 1].y), new Vector2(points[i].x, points[i].y), j / 10f));
        }

        [Fact]
        public void TheRecogniserKnowsATemplatesShapeAtAnySizeAndPlaceAndNoOther()
        {
            using var game = new TestGame("SCN_G1_Assoreamento");
            var holder = game.Find<G1AssoreamentoController>().GetComponentInChildren<GesturesHolder>();
            // A V 120 wide and 200 tall still matches the scene's V template and no other.
            Record(holder, (100, 900), (160, 700), (220, 900));
            Assert.True(holder.Recognize("V"));
            Assert.False(holder.Recognize("Linha"));
            Assert.False(holder.Recognize("Circulo"));
            // Four corners of a Z 300 wide and 300 tall, placed elsewhere on the screen; the name
            // is passed here as lower-case z.
            Record(holder, (1200, 300), (1500, 300), (1200, 0), (1500, 0));
            Assert.True(holder.Recognize("z"));
            Assert.False(holder.Recognize("V"));
            Record(holder, (100, 100), (110, 100));
            // A 10-pixel stroke gives null rather than true or false.
            Assert.Null(holder.Recognize("Linha"));
        }

        [Fact]
        public void ASecondBestPassesOnlyWithinAQuarterHundredthOfTheBest()
        {
            using var game = new TestGame("SCN_G1_Assoreamento");
            // The templates are a straight 200-pixel line, a line bowed 4 pixels at its middle and
            // one bowed 60. The recorded line is 400 long, yet it still matches.
            var near = Holder(("Linha", "0 0, 200 0"), ("Reta", "0 0, 100 -4, 200 0"), ("Curva", "0 0, 100 -60, 200 0"));
            Record(near, (0, 0), (400, 0));
            Assert.True(near.Recognize("Linha"));
            // Reta, nearly as close as Linha, passes as second best; Curva does not.
            Assert.True(near.Recognize("Reta"));
            Assert.False(near.Recognize("Curva"));
            // Without Reta, Curva is second best and still fails, so being runner-up is not enough
            // by itself.
            var far = Holder(("Linha", "0 0, 200 0"), ("Curva", "0 0, 100 -60, 200 0"));
            Record(far, (0, 0), (400, 0));
            Assert.False(far.Recognize("Curva"));
        }

        [Fact]
        public void DamageGoesOnThroughATrashsGesturesUntilItsRowIsDone()
        {
            // Level 2 with only level 0 played still has one entry, so Playing answers the pop-up.
            using var game = Playing("Level 2", 0);
            var g = game.Find<G1AssoreamentoController>();
            UntilShown(game, "text Timer: time up");
            // One of the trash's gestures is drawn but its row goes on, so damage keeps coming at
            // 0.2 per unit of wait, the same 0.1 per half second as in the timer test.
            Draw(game);
            float health = g.GetHealth;
            game.Run("wait 1");
            Assert.Equal(health - 0.2f, g.GetHealth, 3);
            // The second gesture finishes the row: the timer shows time left again and health
            // stops falling.
            Draw(game);
            Assert.Matches(@"text Timer: time left \d", game.Show());
            health = g.GetHealth;
            game.Run("wait 1");
            Assert.Equal(health, g.GetHealth);
        }
    
        [Fact]
        public void AnAreaCanPutTrashOnEverySpot()
        {
            using var game = new TestGame("SCN_G1_Assoreamento");
            var g = game.Find<G1AssoreamentoController>();
            AssoreamentoAreaHolder area = Get<List<AssoreamentoAreaHolder>>(g, "_areaHolders")[0];
            // Area 0 is filled using the scene holder's gesture items under sceneGesturesParent;
            // every holder in fullHolders must then have trash.
            area.SetTrash(6, 1, g.GetComponentInChildren<GesturesHolder>().gestureItens, g.sceneGesturesParent);
            Assert.All(area.fullHolders, x => Assert.True(x.haveTrash));
        }
    }
}
