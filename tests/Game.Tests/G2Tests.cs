/*
 * Drives the G2 crack game end to end. Open cracks appear in game.Show() as "text Objeto Holder N:
 * crack" lines and are closed by clicking their holder. Between waves a heal phase runs while
 * SFX_G1_Drawing is listed, and swipes along y 150 raise health then. Cracks parses the open
 * holder numbers, and Play loops over clicking them and swiping until a given text shows. The
 * tests cover level progress, saving, the tutorials, the free level, pause, and the damage, crack
 * and heal rules with their numbers.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// G2 Depósitos Químicos: the crack game's jobs from the start command, then the rules they rest on.
    /// </summary>
    [Collection("Game")]
    public class G2Tests
    {
        /// <summary>
        /// Seven points at y 150 from x 200 to 1400: a 1200-pixel horizontal swipe in 200-pixel
        /// steps.
        /// </summary>
        const string Swipe = "drag 200 150 400 150 600 150 800 150 1000 150 1200 150 1400 150";

        /// <summary>
        /// Methods declared in this class are found before members brought in by using static, so
        /// this Until and UntilShown replace TestGame's inside this class. It waits at most 2000
        /// steps, which is 500 units with the default 0.25.
        /// </summary>
        static void Until(TestGame game, Func<bool> done, string what, string step = "0.25")
        {
            for (int i = 0; i < 2000 && !done(); i++) game.Run("wait " + step);
            // done is checked once more after the loop, so a condition met on the 2000th wait
            // still passes; otherwise what becomes the failure message.
            Assert.True(done(), what);
        }

        static void UntilShown(TestGame game, string text) => Until(game, () => game.Show().Contains(text), text);

        /// <summary>
        /// The holders whose crack is open, as show tells them.
        /// </summary>
        static int[] Cracks(TestGame game) =>
            Regex.Matches(game.Show(), @"text Objeto Holder (\d+): crack").Select(x => int.Parse(x.Groups[1].Value)).ToArray();

        static float Health(TestGame game) => game.Find<G2DepoQuiController>().GetHealth;

        static TestGame Open(string level, params int[] played) => OpenLevel(2, level, played);

        /// <summary>
        /// Clicks every open crack shut, and swipes the heal area while the heal sound plays, until TEXT shows.
        /// </summary>
        static void Play(TestGame game, string text)
        {
            // Each round does exactly one thing: it returns if text shows, clicks the first open
            // crack, swipes when the heal sound is listed, or waits 0.25. Three cracks needing
            // three clicks each therefore take nine rounds, and after 2000 rounds the test fails
            // with text as its message.
            for (int i = 0; i < 2000; i++)
            {
                string show = game.Show();
                if (show.Contains(text)) return;
                int[] open = Cracks(game);
                if (open.Length > 0) game.Run("click Objeto Holder " + open[0]);
                else game.Run(show.Contains("SFX_G1_Drawing") ? Swipe : "wait 0.25");
            }
            Assert.Fail(text);
        }

        [Fact]
        public void Level2ClosesCracksByClicksHealsBetweenWavesAndWinsWithScoreStarsAndTheSavedResult()
        {
            using var game = Open("Level 3", 0, 1);
            Assert.Contains("text Counter Text: 3", game.Show());
            Until(game, () => Cracks(game).Length == 3, "three open cracks");
            // With three cracks open, four more units bring health below full.
            game.Run("wait 4");
            float drained = Health(game);
            Assert.True(drained < 1);

            int holder = Cracks(game)[0];
            // One click takes a crack from 100% to 67%. After three clicks the holder is listed as
            // a locked button and no longer as a crack.
            game.Run("click Objeto Holder " + holder);
            Assert.Contains("text Objeto Holder " + holder + ": crack, health 67%", game.Show());
            game.Run("click Objeto Holder " + holder, "click Objeto Holder " + holder);
            Assert.Contains("button Objeto Holder " + holder + " (locked)", game.Show());
            // Cracks is read again after the first holder closed, so each remaining crack gets its
            // three clicks.
            foreach (int id in Cracks(game)) game.Run("click Objeto Holder " + id, "click Objeto Holder " + id, "click Objeto Holder " + id);

            // Closing the wave starts healing, marked by SFX_G1_Drawing, and one Swipe during it
            // raises health.
            UntilShown(game, "SFX_G1_Drawing");
            float before = Health(game);
            game.Run(Swipe);
            Assert.True(Health(game) > before);

            Play(game, "text Dialogue Text: Nenhum produto químico chega mais ao rio!");
            G2DepoQuiController g = game.Find<G2DepoQuiController>();
            UntilShown(game, "text Victory Score");
            Assert.Contains("text Victory Score: " + g.score.Score, game.Show());
            Assert.Equal(3, g.score.Stars);
            // The level is stored as 2 and the score as the one on the victory panel.
            string save = File.ReadAllText(game.SavePath(0));
            Assert.Contains("<Level>2</Level>", save);
            Assert.Contains("<Score>" + g.score.Score + "</Score>", save);
            game.Run("wait 0.5", "click Victory Menu", "wait 5.5");
            Assert.Contains("button Free Level", game.Show());
            Assert.All(game.Find<MenuScreenLevelSelection>().btLevel[2].btn.Stars, x => Assert.Equal("TEX_Menu_Icone_Estrela_2", x.sprite.name));
        }

        [Fact]
        public void CracksLeftOpenDrainHealthToGameOver()
        {
            using var game = Open("Level 3", 0, 1);
            G2DepoQuiController g = game.Find<G2DepoQuiController>();
            Until(game, () => Cracks(game).Length > 0, "a crack");
            // Pushes health down to about 0.05 or less, so the open cracks drain the rest.
            g.TakeDamage(0.95f);
            UntilShown(game, "text Game Over Title: Fim de jogo");
            Assert.Equal(0, g.GetHealth);
            // The cracks stay open at game over, and the controller's whole GameObject is
            // deactivated.
            Assert.NotEmpty(Cracks(game));
            Assert.False(g.gameObject.activeSelf);
        }

        [Fact]
        public void NaoPlaysTheLevel0TutorialToTheCountdownAndItsSkipButtonIsDoneOnceItEnds()
        {
            using var game = Open("Level 1");
            UntilShown(game, "text PopUp Message: Você deseja pular o tutorial?");
            game.Run("click PopUp No");
            // The first tutorial crack is holder 21; three clicks close it, and then holders 18
            // and 22 open together.
            UntilShown(game, "text Objeto Holder 21: crack, health 100%");
            game.Run("click Objeto Holder 21", "click Objeto Holder 21", "click Objeto Holder 21");
            UntilShown(game, "text Objeto Holder 18: crack");
            Assert.Contains("text Dialogue Text: Agora feche as duas rachaduras.", game.Show());
            Assert.Equal(new[] { 18, 22 }, Cracks(game));
            // These five clicks close 18 and leave 22 one click short; the countdown waits for
            // that sixth click.
            foreach (string id in new[] { "18", "18", "18", "22", "22" }) game.Run("click Objeto Holder " + id);
            Assert.DoesNotContain("text Counter Text", game.Show());
            game.Run("click Objeto Holder 22");
            UntilShown(game, "text Counter Text: 3");

            Play(game, "text Dialogue Text: Os tanques estão seguros outra vez.");
            // Skip at the end dialogue, followed by 1 of waiting, gives the victory panel with no
            // new countdown; 5 more leave no crack open.
            game.Run("click Skip", "wait 1");
            Assert.Contains("text Victory Score", game.Show());
            Assert.DoesNotContain("text Counter Text", game.Show());
            game.Run("wait 5");
            Assert.Empty(Cracks(game));
        }

        [Fact]
        public void Level1AsksSimGoesToTheCountdownNaoHealsTheWaterAndSkipEndsAnyStep()
        {
            using var game = Open("Level 2", 0);
            UntilShown(game, "button PopUp Yes");
            // Yes goes straight to the countdown, which shows within 0.5.
            game.Run("click PopUp Yes", "wait 0.5");
            Assert.Contains("text Counter Text: 3", game.Show());

            // After key F2 and 5.5 of waiting another pop-up comes, and No there starts the heal
            // tutorial with goActions playing.
            game.Run("key F2", "wait 5.5");
            UntilShown(game, "button PopUp No");
            game.Run("click PopUp No");
            UntilShown(game, "text Dialogue Text: Veja a água sendo curada.");
            Assert.True(game.Find<G2DepoQuiController>().goActions.isPlaying);
            UntilShown(game, "text Dialogue Text: Deslize o dedo de um lado a outro na área de cura.");
            // The button goes down and moves to x 800 without a release; the step ends only on
            // mouse up, after which the countdown shows.
            game.Run("wait 0.5", "mouse 200 150 down", "mouse 800 150");
            Assert.DoesNotContain("text Counter Text", game.Show());
            game.Run("mouse 800 150 up", "wait 0.5");
            Assert.Contains("text Counter Text", game.Show());

            game.Run("key F1", "wait 5.5");
            UntilShown(game, "button PopUp No");
            game.Run("click PopUp No");
            UntilShown(game, "text Objeto Holder 21: crack, health 100%");
            // After key F1, No leads to the crack tutorial at holder 21; one click then Skip ends
            // it with no crack left open.
            game.Run("click Objeto Holder 21", "click Skip", "wait 0.5");
            Assert.Contains("text Counter Text: 3", game.Show());
            Assert.Empty(Cracks(game));
        }

        [Fact]
        public void TheFreeLevelRepeatsItsWavesUntilGameOverAndRecordsTheRun()
        {
            using var game = Open("Free Level", 0, 1, 2);
            G2DepoQuiController g = game.Find<G2DepoQuiController>();
            // Plays until healing starts; 4.5 more then bring the next wave, and levelStage is
            // still 0.
            Play(game, "SFX_G1_Drawing");
            game.Run("wait 4.5");
            Until(game, () => Cracks(game).Length > 0, "the next wave");
            Assert.Equal(0, Get<int>(g, "levelStage"));

            // Game over here reads Muito Bem!, has no Next button, and the run is saved as level
            // 3.
            g.TakeDamage(0.95f);
            UntilShown(game, "text Game Over Title: Muito Bem!");
            Assert.Contains("text Game Over Score: " + g.score.Score, game.Show());
            Assert.DoesNotContain("button Game Over Next", game.Show());
            Assert.Contains("<Level>3</Level>", File.ReadAllText(game.SavePath(0)));
        }

        [Fact]
        public void ThePauseButtonOpensThePauseMenuThatContinuesRestartsAndLeaves()
        {
            using var game = Open("Level 3", 0, 1);
            G2DepoQuiController g = game.Find<G2DepoQuiController>();
            Until(game, () => Cracks(game).Length > 0, "a crack");
            game.Run("click Pause");
            Assert.Contains("button Pause Continue", game.Show());
            float health = Health(game);
            int[] open = Cracks(game);
            // Five units while paused change neither health nor the open cracks, by exact
            // equality.
            game.Run("wait 5");
            Assert.Equal(health, Health(game));
            Assert.Equal(open, Cracks(game));

            game.Run("click Pause Continue", "wait 1");
            Assert.DoesNotContain("button Pause Continue", game.Show());
            // Once play continues, the open cracks drain health again within 1.
            Assert.True(Health(game) < health);

            game.Run("click Pause", "click Pause Restart", "wait 1");
            // Restart builds a new controller, so the one found now is not the old g.
            Assert.NotSame(g, game.Find<G2DepoQuiController>());
            Assert.Contains("text Counter Text", game.Show());
            UntilShown(game, "button Pause");
            game.Run("click Pause", "click Pause Menu Button", "wait 5.5");
            Assert.Contains("scene SCN_Menu", game.Show());
        }

        [Fact]
        public void EachClickTakesItsShareOfACrackAndTheCrackShowsTheTextureForItsHealth()
        {
            using var game = Open("Level 3", 0, 1);
            Until(game, () => Cracks(game).Length > 0, "a crack");
            G2DepoQuiController g = game.Find<G2DepoQuiController>();
            // The number Show gives a crack is its index in the private _holders array.
            DepoQuiCollider holder = Get<DepoQuiCollider[]>(g, "_holders")[Cracks(game)[0]];
            Renderer crack = Get<DepoQuiCrack>(holder, "_crackHolder").GetComponentInChildren<Renderer>();
            // Health as a rounded percentage plus the crack renderer's texture name; two thirds of
            // health, 66.67, reads 67.
            string Seen() => Math.Round(holder.HealthPoints * 100) + " " + crack.material.mainTexture.name;
            var seen = new[] { Seen() };
            for (int i = 0; i < 2; i++)
            {
                game.Run("click " + holder.name);
                seen = seen.Append(Seen()).ToArray();
            }
            // Full health shows texture 4, a third gone shows 2 and two thirds gone shows 1, while
            // GetCrackTexture(0) gives texture 0.
            Assert.Equal(new[] { "100 TEX_G2_Rachadura_4", "67 TEX_G2_Rachadura_2", "33 TEX_G2_Rachadura_1" }, seen);
            Assert.Equal("TEX_G2_Rachadura_0", g.GetCrackTexture(0).name);

            int score = Get<int>(g.score, "score");
            // The third click closes the crack: the holder turns inactive, its renderer is
            // disabled and the score rises by exactly one.
            game.Run("click " + holder.name);
            Assert.False(holder.Active);
            Assert.False(crack.enabled);
            Assert.Equal(score + 1, Get<int>(g.score, "score"));
        }

        [Fact]
        public void HealthFallsByTheRatePerOpenCrackAndAWaveEndsWhenAllItsCracksAreClosed()
        {
            using var game = Open("Level 3", 0, 1);
            G2DepoQuiController g = game.Find<G2DepoQuiController>();
            Until(game, () => Cracks(game).Length == 3, "three open cracks");
            float health = Health(game);
            game.Run("wait 2");
            // Health falls 0.005 per open crack per unit of wait: 3 cracks over 2 units cost 0.03,
            // within 0.0005.
            Assert.Equal(health - 0.005 * 3 * 2, Health(game), 0.0005);

            // Skip(1) leaves the first-listed crack open and closes the others with three clicks
            // each.
            foreach (int id in Cracks(game).Skip(1)) game.Run("click Objeto Holder " + id, "click Objeto Holder " + id, "click Objeto Holder " + id);
            health = Health(game);
            game.Run("wait 2");
            // One open crack over 2 units costs 0.01, and healing has not started while any crack
            // is open.
            Assert.Equal(health - 0.005 * 2, Health(game), 0.0005);
            Assert.False(g.goActions.isPlaying);

            int last = Cracks(game).Single();
            game.Run("click Objeto Holder " + last, "click Objeto Holder " + last, "click Objeto Holder " + last, "wait 0.1");
            // Closing the last crack starts goActions and the heal sound; 4 units later healing
            // has ended and a new wave opens.
            Assert.True(g.goActions.isPlaying);
            Assert.Contains("SFX_G1_Drawing", game.Show());
            game.Run("wait 4");
            Assert.False(g.goActions.isPlaying);
            Until(game, () => Cracks(game).Length > 0, "the next wave");
        }

        [Fact]
        public void ASwipeHealsByTheDistanceItCoversInStepsOverAWidthTwentiethOnlyWhileHealingIsOnWithNoDamageSound()
        {
            using var game = Open("Level 3", 0, 1);
            G2DepoQuiController g = game.Find<G2DepoQuiController>();
            Until(game, () => Cracks(game).Length > 0, "a crack");
            // During the crack phase a swipe heals nothing: health stays 0.5 to two decimals, a
            // tolerance that leaves room for crack drain.
            g.TakeDamage(0.5f);
            game.Run(Swipe);
            Assert.Equal(0.5f, Health(game), 2);

            Play(game, "SFX_G1_Drawing");
            game.Run("wait 2");
            Assert.DoesNotContain("SFX_All_Damage", game.Show());
            float health = Health(game);
            // A 500-pixel drag in 100-pixel steps heals 0.1 × 500 / 1920, about 0.026.
            game.Run("drag 200 150 300 150 400 150 500 150 600 150 700 150");
            Assert.Equal(health + 0.1 * 500 / 1920, Health(game), 0.0001);
            // Healing plays no damage sound.
            Assert.DoesNotContain("SFX_All_Damage", game.Show());
            health = Health(game);
            // The same 500 pixels in 50-pixel steps heal the same amount, so the heal follows the
            // distance covered, not the number of moves.
            game.Run("drag 200 150 250 150 300 150 350 150 400 150 450 150 500 150 550 150 600 150 650 150 700 150");
            Assert.Equal(health + 0.1 * 500 / 1920, Health(game), 0.0001);
            health = Health(game);
            // A drag at y 600 instead of 150 leaves health exactly unchanged.
            game.Run("drag 200 600 700 600");
            Assert.Equal(health, Health(game));
        }
    }
}
