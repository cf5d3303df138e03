/*
 * Plays turns through Player.Update on a fresh classic board with its starting pawns. The cases
 * cover a human moving a cursor with the gamepad and a CPU using either its scripted opening or
 * its background search. Update's result tells whether the turn passed, and the CPU cases set
 * Board.AIDepth to 2.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Dou_Shou_Qi;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class TurnTests
    {
        static readonly GameTime Time = new GameTime();
        readonly Player one = new Player(), two = new Player();
        readonly Board board;

        public TurnTests(GameFixture fixture)
        {
            board = new Board("classic", one, two);
        }

        Pawn Pawn(Player owner, PawnType type)
        {
            return board.FindPawn(owner, type);
        }

        /// <summary>A frame with the pad at rest, then one with the stick and buttons given.</summary>
        bool Pad(float x, float y, params Buttons[] buttons)
        {
            // The rest frame must never end the turn, and only the second frame's result is
            // returned.
            Assert.False(one.Update(Time, new GamePadState(), board));
            return one.Update(Time, new GamePadState(new Vector2(x, y), Vector2.Zero, 0, 0, buttons), board);
        }

        [Fact]
        public void HumanSelectsAttacksAndMovesAndOnlyAMoveOrCapturePassesTheTurn()
        {
            Pawn cat = new Pawn(PawnType.Cat) { Owner = two, x = 1, y = 4 };
            board.Pawns.Add(cat);
            Pawn dog = Pawn(one, PawnType.Dog);
            // The cursor starts on the den at 1/3 of the board's first row, 0/3.
            Assert.False(Pad(1, 0));
            // Stick x of 1 moved the cursor from 0/3 to 1/3, and each push down raises y by one,
            // so two pushes bring it to the dog at 1/5, where A selects it without passing the
            // turn.
            Assert.False(Pad(0, -1));
            Assert.False(Pad(0, -1));
            Assert.False(Pad(0, 0, Buttons.A));
            // The dog at 1/5 is selected; the enemy cat at 1/4 is attacked and taken.
            Assert.False(Pad(0, 1));
            Assert.True(Pad(0, 0, Buttons.A));
            Assert.DoesNotContain(cat, board.Pawns);
            Assert.Equal(new Point(1, 4), new Point(dog.x, dog.y));
            // Two squares away is no move; one square is.
            Assert.False(Pad(0, 1));
            Assert.False(Pad(0, 1));
            Assert.False(Pad(0, 0, Buttons.A));
            Assert.False(Pad(0, -1));
            Assert.True(Pad(0, 0, Buttons.A));
            Assert.Equal(new Point(1, 3), new Point(dog.x, dog.y));
        }

        void CpuTurn()
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The CPU's search runs in the background, so Update is polled every 5 ms with a
            // resting pad until it reports the turn passed, failing after a minute.
            while (!two.Update(Time, new GamePadState(), board))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "the CPU did not move");
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void CpuPlaysItsScriptedOpeningOnClassic()
        {
            two.CPU = true;
            Board.AIDepth = 2;
            // At the default move number the first Update already returns true, so the opening
            // move is made at once without waiting on a search.
            Assert.True(two.Update(Time, new GamePadState(), board));
            Assert.Equal(new Point(7, 2), new Point(Pawn(two, PawnType.Dog).x, Pawn(two, PawnType.Dog).y));
        }

        [Fact]
        public void PastTheOpeningTheCpuSearchPlaysALegalMoveOnTheLiveBoard()
        {
            two.CPU = true;
            Board.AIDepth = 2;
            board.moveNumber = 5;
            // Legal destinations are collected before the move as pairs of type and square,
            // because afterwards the board has changed.
            var legal = board.Pawns.Where(p => p.Owner == two)
                .SelectMany(p => board.GetMoves(two, p.Type).Select(m => (p.Type, new Point(m.x, m.y)))).ToList();
            var before = board.Pawns.Select(p => (p, new Point(p.x, p.y))).ToList();
            CpuTurn();
            // Comparing each pawn's coordinates with its snapshot finds the pawns that moved;
            // there must be exactly one, owned by player two, with its type and square among the
            // legal pairs.
            var moved = before.Where(b => new Point(b.p.x, b.p.y) != b.Item2).ToList();
            Assert.Single(moved);
            Assert.Equal(two, moved[0].p.Owner);
            Assert.Contains((moved[0].p.Type, new Point(moved[0].p.x, moved[0].p.y)), legal);
        }

        [Fact]
        public void CpuSearchExpandsOnlyTheMovesItsPruningKeeps()
        {
            // The search works on a copy of the board, and the test only counts the leaf nodes
            // GenerateMoves builds for player two with these arguments.
            AIMoveNode root = new AIMoveNode(new Board(board));
            root.GenerateMoves(two, 0, 1, 3);
            List<AIMoveNode> leaves = new List<AIMoveNode>();
            root.GetBaseNodes(leaves);
            Assert.Equal(3, leaves.Count);
        }

        [Fact]
        public void CpuSearchTakesTheWinningStepIntoTheDen()
        {
            two.CPU = true;
            Board.AIDepth = 2;
            board.moveNumber = 5;
            // With only a player one cat at 6/0 and a player two dog at 0/2 beside player one's
            // den at 0/3, stepping into the den wins at once, and moveNumber 5 keeps the scripted
            // opening from choosing the move instead.
            board.Pawns.Clear();
            board.Pawns.Add(new Pawn(PawnType.Cat) { Owner = one, x = 6, y = 0 });
            board.Pawns.Add(new Pawn(PawnType.Dog) { Owner = two, x = 0, y = 2 });
            CpuTurn();
            Assert.Equal(two, board.GetWinner(one, two));
        }
    }
}
