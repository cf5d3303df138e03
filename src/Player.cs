using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace Dou_Shou_Qi
{
    public class Player
    {
        public Point DenPosition;
        private GameTime LastUpdate;
        private String name;
        private Point CursorPos;
        public bool CPU = false;
        private bool lockButtonInput;
        public enum Direction
        {
            Left,
            Right,
            Up,
            Down
        }
        private static List<Opening> Openings;
        private bool Keyup = false;
        /// <summary>
        /// Point values are absolute board coordinates, so these lines only fit the "classic" board
        /// and the side that starts there.
        /// </summary>
        public static void CreateOpening()
        {
            Openings = new List<Opening>();

            Opening DogOpening = new Opening();
            DogOpening.Add(new OpeningMove(new Point(7, 2), PawnType.Dog));
            DogOpening.Add(new OpeningMove(new Point(8, 1), PawnType.Lion));
            DogOpening.Add(new OpeningMove(new Point(7, 1), PawnType.Lion));
            DogOpening.Add(new OpeningMove(new Point(6, 1), PawnType.Lion));

            Opening ElephantOpening = new Opening();
            ElephantOpening.Add(new OpeningMove(new Point(7, 2), PawnType.Dog));
            ElephantOpening.Add(new OpeningMove(new Point(8, 1), PawnType.Lion));
            ElephantOpening.Add(new OpeningMove(new Point(6, 5), PawnType.Elephant));

            Openings.Add(DogOpening);
            Openings.Add(ElephantOpening);
        }
	    private static Texture2D Cursor;
        private static Texture2D Lightbulb;
        private static Texture2D CursorSelected;

        public bool HasPawns(Board Board)
        {
            foreach (Pawn pawn in Board.Pawns)
            {
                // Owner is compared by reference, so a player object must be the same instance the
                // pawns were made with.
                if (pawn.Owner == this)
                    return true;
            }
            return false;
        }

        public void Draw(GameTime gameTime, SpriteFont Font, SpriteBatch Batch, Board Board, Rectangle ScreenRect, double percent)
        {
            Rectangle cursorTileRect = Board.GetTileRect(CursorPos.X, CursorPos.Y, Board.GetBoardRect(ScreenRect, percent));
            Rectangle boardRect = Board.GetBoardRect(ScreenRect, percent);
            if (!CPU)
            {
                if (Selected != null)
                {
                    Rectangle selectedRect = Board.GetTileRect(Selected.x, Selected.y, boardRect);
                    Batch.Draw(CursorSelected, selectedRect, Color.White);
                    foreach (Point p in HighlightTiles)
                    {
                        Rectangle tileRect = Board.GetTileRect(p.X, p.Y, boardRect);
                        Batch.Draw(CursorSelected, tileRect, Color.White);
                    }
                }

                // Doubles the cursor height and then lifts it about half that height, so the
                // sprite stands above its tile.
                cursorTileRect.Height += cursorTileRect.Height;
                cursorTileRect.Y -= Convert.ToInt32(cursorTileRect.Height * 0.51);

                Batch.Draw(Cursor, cursorTileRect, Color.White);
            }
            Rectangle bulbRect = new Rectangle(boardRect.Width - Lightbulb.Width, boardRect.Height - Lightbulb.Height,
                Lightbulb.Width, Lightbulb.Height);
            if (CPU && AIPending)
            {
                
                // Blinks the thinking bulb: alpha climbs from 0.2 toward 1.2 within each second
                // and is reversed on odd seconds.
                double e = (double)gameTime.TotalGameTime.Milliseconds / 1000 + 0.2;
                if(gameTime.TotalGameTime.Seconds % 2 == 0)
                    Batch.Draw(Lightbulb, bulbRect, Color.White * (float)e);
                else
                    Batch.Draw(Lightbulb, bulbRect, Color.White * (1 - (float)e));
            }
        }

        public static void LoadContent(ContentManager CMS)
        {
            Cursor = CMS.Load<Texture2D>("cursor");
            CursorSelected = CMS.Load<Texture2D>("selected");
            Lightbulb = CMS.Load<Texture2D>("lightbulb");
            CreateOpening();
        }
        public void Move(Board Board, Direction Direction)
        {
            Point c = CursorPos;
            if (Direction == Direction.Up)
                c.Y -= 1;
            if (Direction == Direction.Down)
                c.Y += 1;
            if (Direction == Direction.Right)
                c.X += 1;
            if (Direction == Direction.Left)
                c.X -= 1;
           
            // The cursor only moves onto tiles the board accepts, so it stays put at edges.
            if (Board.Exists(c))
                CursorPos = c;
        }
		private static string _DebugText = "";
		public static string DebugText
		{
			get
			{
				// The lock uses the current string, which the setter swaps, so two threads can
				// hold different locks.
				lock (_DebugText)
					return _DebugText;
			}

			set
			{
				lock (_DebugText)
					_DebugText = value;
			}
		}
		private Pawn Selected = null;
        public int ticks = 0;

        /// <summary>
        /// Runs on the worker thread; it sets AICompleted before it clears AIPending, so the game
        /// thread reads the result only when it is done and never starts a second search.
        /// </summary>
        private void AI(object boardstate)
        {
            AIMoveNode.DebugNodeCount = 0;
            AIMoveTree Tree = new AIMoveTree((Board)boardstate, this, Board.AIDepth, 20);
            AIPendingMove = Tree.BestMove();
            AICompleted = true;
            AIPending = false;
        }

        volatile bool AIPending = false, AICompleted = false;
        AIMoveNode AIPendingMove = null;
		public static Thread AIThread;
        internal bool Update(GameTime gameTime, GamePadState gamePadState, Board Board)
        {
            if (ticks > 0)
                ticks--;
            // ticks paces the CPU too: after starting a search it waits 33 updates before checking
            // again.
            if (CPU && ticks == 0)
            {
                int openingIndex = 0;
                // Depths 2 and 3 use the elephant opening; any other depth uses the dog opening.
                if (Board.AIDepth == 3 || Board.AIDepth == 2)
                    openingIndex = 1;
                else
                    openingIndex = 0;
                // Scripted openings only run on the "classic" board, and only while the move
                // number is within the script.
                if (Board.moveNumber < Openings[openingIndex].Count && Board.boardName == "classic")
                {
                    OpeningMove om = Openings[openingIndex][Board.moveNumber];
                    Pawn p = Board.FindPawn(this, om.Type);
                    Board.Move(p, om.Move);
                    return true;
                }
                else
                {
                    // Starts one search per turn; the two flags keep a second thread from starting
                    // while one is running or its result is unused.
                    if (!AIPending && !AICompleted)
                    {
                        AIPending = true;
                        AIPendingMove = null;
                        AIThread = new Thread(delegate()
                        {
                            
#if XBOX
                            int[] i = new int[] { 4 };
                            // Pins the search to hardware thread 4 on the console.
                            Thread.CurrentThread.SetProcessorAffinity(i);
#endif
                            AI(Board);
                        });
                        AIThread.Start();

                        ticks = 33;
                        return false;


                    }
                    else if(AICompleted)
                    {
                        // The search worked on a board it may have copied, so the pawn is found
                        // here by type and owner on the live board.
                        AIMoveNode move = AIPendingMove;
                        Pawn movingPawn = null;
                        foreach (Pawn candidate in Board.Pawns)
                        {
                            if (candidate.Type == move.Pawn.Type && candidate.Owner == move.Pawn.Owner)
                                movingPawn = candidate;
                        }
                        if (move.Type == AIMoveType.Move)
                            Board.Move(movingPawn, new Point(move.x, move.y));
                        if (move.Type == AIMoveType.Attack)
                            Board.Attack(movingPawn, Board.TrySelect(new Point(move.x, move.y)), Board);
                        AIPending = false;
                        AICompleted = false;
                        AIPendingMove = null;
                        return true;
                    }
                    else
                        return false;
                }
            }
            else if (!CPU)
            {
                // Drops a selection whose pawn has been captured.
                if (!Board.Pawns.Contains(Selected))
                    Selected = null;
                bool turnPassed = false;

                // Keyup is set only when no key, stick or main button is active, so a held button
                // or key does not repeat.
                if (Keyboard.GetState().GetPressedKeys().Length == 0 && gamePadState.ThumbSticks.Left.X == 0 && gamePadState.ThumbSticks.Left.Y == 0 &&
                    gamePadState.Buttons.A == ButtonState.Released && gamePadState.Buttons.B == ButtonState.Released && gamePadState.Buttons.Start == ButtonState.Released)
                    Keyup = true;

                if (!lockButtonInput || ticks == 0 || Keyup)
                {
                    lockButtonInput = false;
                    if (gamePadState.Buttons.A == ButtonState.Pressed || (Keyup && (Keyboard.GetState().IsKeyDown(Keys.Enter))))
                    {
                        Pawn p = Board.TrySelect(CursorPos);

                        if (p != null)
                        {
                            // Picking an own pawn, other than the one already selected, selects it
                            // and marks its legal targets.
                            if (p.Owner == this && p != Selected)
                            {
                                Selected = p;
                                HighlightTiles = new List<Point>();
                                foreach (AIMoveNode node in Board.GetMoves(Selected.Owner, Selected.Type))
                                {
                                    HighlightTiles.Add(new Point(node.x, node.y));
                                }
                                if (Board.SelectEffects.Count > 0)
                                {
                                    Random r = new Random();
                                    Board.SelectEffects[r.Next(0, Board.SelectEffects.Count)].Play();
                                }
                                ticks = 20;
                                return false;
                            }
                            else if (p.Owner != this && Selected != null)
                            {
                                HighlightTiles = new List<Point>();
                                foreach (AIMoveNode node in Board.GetMoves(Selected.Owner, Selected.Type))
                                {
                                    HighlightTiles.Add(new Point(node.x, node.y));
                                }

                                ticks = 20;
                                if (Board.Attack(Selected, p, Board))
                                    turnPassed = true;
                                HighlightTiles = new List<Point>();
                                foreach (AIMoveNode node in Board.GetMoves(Selected.Owner, Selected.Type))
                                {
                                    HighlightTiles.Add(new Point(node.x, node.y));
                                }
                            }

                        }
                        else
                        {
                            // Clicking an empty tile with a pawn selected tries to move there.
                            if (Selected != null)
                            {
                                if (Board.Move(Selected, CursorPos))
                                    turnPassed = true;
                                HighlightTiles = new List<Point>();
                                foreach (AIMoveNode node in Board.GetMoves(Selected.Owner, Selected.Type))
                                {
                                    HighlightTiles.Add(new Point(node.x, node.y));
                                }
                                ticks = 20;
                            }
                        }
                    }

                    if (gamePadState.Buttons.B == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
                    {
                        if (Selected != null)
                            Selected = null;
                    }
                }

                // The cursor steps once per release, or every 16 ticks while held; the cooldown
                // resets even when no direction is pressed.
                if (Keyup || ticks == 0)
                {
                    if (gamePadState.ThumbSticks.Left.X > 0.2f || Keyboard.GetState().IsKeyDown(Keys.Right))
                    {
                        Move(Board, Direction.Right);
                        Keyup = false;
                    }
                    if (gamePadState.ThumbSticks.Left.X < -0.2f || Keyboard.GetState().IsKeyDown(Keys.Left))
                    {
                        Move(Board, Direction.Left);
                        Keyup = false;
                    }
                    if (gamePadState.ThumbSticks.Left.Y < -0.2f || Keyboard.GetState().IsKeyDown(Keys.Down))
                    {
                        Move(Board, Direction.Down);
                        Keyup = false;
                    }
                    if (gamePadState.ThumbSticks.Left.Y > 0.2f || Keyboard.GetState().IsKeyDown(Keys.Up))
                    {
                        Move(Board, Direction.Up);
                        Keyup = false;
                    }

                    ticks = 16;

                }

                // True only when this update made a move or capture that passes the turn.
                return turnPassed;
            }

            return false;
        }

        private List<Point> HighlightTiles;
        public List<Point> Traps;
        public void SetCursor(int x, int y)
        {
            CursorPos.X = x;
            CursorPos.Y = y;
        }
    }

}
