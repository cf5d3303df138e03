/*
 * Drives the running game through the fixture: startup checks, a menu whose image fails to load,
 * and leaving a game while the CPU's background search is running. Each Do or Until body runs on
 * the game's thread between updates, and private fields and SetState are reached through
 * reflection.
 */
using System.Linq;
using System.Reflection;
using Dou_Shou_Qi;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class GameTests
    {
        readonly GameFixture f;
        public GameTests(GameFixture fixture) { f = fixture; }

        [Fact]
        public void StartOpensTheWindowLoadsAllContentAndLeavesTheIntroForTheMainMenu()
        {
            f.Do(() =>
            {
                Assert.Equal(7, Board.MoveEffects.Count);
                Assert.Equal(3, Board.SelectEffects.Count);
                Assert.Equal(1280, f.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, f.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                // Forcing State to InitClient and setting transitionTicks to 1 lets the test watch
                // the game leave that state for the main menu within the Until limit.
                typeof(Game1).GetField("State", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f.Game, Game1.GameState.InitClient);
                Game1.transitionTicks = 1;
            });
            f.Until(() => f.Get<Game1.GameState>("State") == Game1.GameState.MainMenu);
        }

        [Fact]
        public void AMenuWhoseGraphicFailsToLoadStillDrawsThatOption()
        {
            f.Do(() =>
            {
                Menu menu = new Menu(new string[] { "classic" }, new string[] { "missing" });
                // The "missing" graphic is expected to fail to load, and the test passes if
                // loading and drawing both complete without throwing.
                menu.LoadContent(f.Game.Content);
                using (SpriteBatch batch = new SpriteBatch(f.Game.GraphicsDevice))
                {
                    batch.Begin();
                    menu.Draw(f.Get<SpriteFont>("MenuFont"), batch, f.Game.GetUnsafeRect());
                    batch.End();
                }
            });
        }

        static Point[] Places(Board board)
        {
            // Positions are listed in Pawns order, so Assert.Equal on two such arrays compares
            // them pawn by pawn.
            return board.Pawns.Select(p => new Point(p.x, p.y)).ToArray();
        }

        [Fact]
        public void LeavingAGameAfterTheCpuSearchedNeitherCrashesNorLetsTheOldSearchMove()
        {
            Point[] before = null;
            f.Do(() =>
            {
                f.Game.Reset("classic", false);
                f.Get<Player>("PlayerTwo").CPU = true;
                Board.AIDepth = 2;
                // A moveNumber of 5, as in the TurnTests' search cases, keeps the CPU off its
                // scripted opening, so its move comes from the background search.
                f.Get<Board>("Board").moveNumber = 5;
                f.Game.NextPlayer();
                // Clearing AIThread lets the following Until detect the new search by the field
                // becoming non-null.
                Player.AIThread = null;
                f.SetState(Game1.GameState.Game);
                before = Places(f.Get<Board>("Board"));
            });
            // The CPU starts its search, the game is paused and continued: the CPU still moves.
            f.Until(() => Player.AIThread != null);
            f.Do(() =>
            {
                f.SetState(Game1.GameState.PauseMenu);
                f.SetState(Game1.GameState.Game);
            });
            // Player one becomes current again only once the CPU has completed its move after the
            // pause and resume.
            f.Until(() => f.Get<Player>("CurrentPlayer") == f.Get<Player>("PlayerOne"));
            Point[] after = null;
            f.Do(() => after = Places(f.Get<Board>("Board")));
            Assert.NotEqual(before, after);

            // The CPU starts another search and the game is left for the main menu while it runs.
            f.Do(() =>
            {
                // AIThread is cleared again so the next wait sees a fresh search and not the
                // finished one.
                Player.AIThread = null;
                f.Game.NextPlayer();
            });
            f.Until(() => Player.AIThread != null);
            Board fresh = null;
            f.Do(() =>
            {
                f.SetState(Game1.GameState.PauseMenu);
                f.Game.Reset();
                f.SetState(Game1.GameState.MainMenu);
                fresh = f.Get<Board>("Board");
                before = Places(fresh);
            });
            // Joining the old search thread and then running one empty frame gives the game a
            // chance to act on any leftover result before the fresh board is compared.
            Player.AIThread.Join();
            f.Do(() => { });
            Assert.Equal(before, Places(fresh));
            Assert.Equal(Game1.GameState.MainMenu, f.Get<Game1.GameState>("State"));
        }
    }
}
