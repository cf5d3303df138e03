/*
 * Keeps a grid of tile types and the list of live pawns, builds both from one of several text
 * layouts, draws them, applies movement and capture rules, and scores candidate moves into
 * AIMoveNode objects. Reset parses a layout into the map, the pawns and each player's traps and
 * den, and it needs LoadContent to have filled the static symbol table and textures first. Move,
 * Attack and GetAttackVictor all go through Exists and InRange. GetMoves clones the board for each
 * candidate square, applies the move or capture on the clone and wraps the clone in a node with a
 * heuristic value. Clones share the tile array and Player objects with their source but get their
 * own Pawn objects.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Dou_Shou_Qi
{
    /// <summary>
    /// Reset only produces Grass, River, Den and Trap; Riser appears only as the texture Draw
    /// paints on Den squares.
    /// </summary>
    public enum TileType
    {
        Grass, River, Den, Trap, Riser
    }

    /// <summary>
    /// GetMoves tags each node as a step into an empty square or as a capture attempt.
    /// </summary>
    public enum AIMoveType
    {
        Move, Attack
    }

    public class Board
    {
        /// <summary>
        /// Filled by LoadContent with seven move clips and three select clips.
        /// </summary>
        public static List<SoundEffect> MoveEffects;
        public static List<SoundEffect> SelectEffects;
        public static int AIDepth;

        /// <summary>
        /// Indexed [x, y], where x runs over the layout strings and y over the characters of each
        /// string; copies made by the Board(Board) constructor point at this same array.
        /// </summary>
        private TileType[,] _Map;
        private TileType[,] Map
        {
            get { return _Map; }
            set { _Map = value; }
        }

        /// <summary>
        /// Width is the count of layout strings (9 for every built-in layout) and height is the
        /// length of each string (7).
        /// </summary>
        public int BoardWidth { get { return _Map.GetLength(0); } }
        public int BoardHeight{ get { return _Map.GetLength(1); } }

        public List<Pawn> Pawns;
        public Player One;
        public Player Two;
        public int moveNumber;

        /// <summary>
        /// A player loses when none of their pawns remain or when any pawn stands on their den;
        /// InRange never lets a pawn enter its own den, so that pawn belongs to the opponent. One
        /// is checked first, so if both players meet a losing condition at once, Two is returned;
        /// null means play continues.
        /// </summary>
        public Player GetWinner(Player One, Player Two)
        {
            if (!One.HasPawns(this) || (TrySelect(One.DenPosition) != null))
                return Two;
            else if (!Two.HasPawns(this) || (TrySelect(Two.DenPosition) != null))
                return One;
            else
                return null;
            
        }
        /// <summary>
        /// Makes a scratch copy for lookahead: the tile map and Player objects are shared by
        /// reference, while pawns are new objects with the same type, owner and square, so moves on
        /// the copy leave the source's pawns alone. boardName and moveNumber are not carried over.
        /// </summary>
        public Board(Board BoardState)
        {
            One = BoardState.One;
            Two = BoardState.Two;
            Map = BoardState.Map;
            Pawns = new List<Pawn>();
            foreach (Pawn p in BoardState.Pawns)
            {
                Pawns.Add(new Pawn(p.Type) { Owner = p.Owner, x = p.x, y = p.y });
            }
        }

        /// <summary>
        /// Picks the layout by exact lowercase name, and any other name leaves the map and pawn
        /// list unset. Both players must be non-null, because Reset writes their traps, den and
        /// cursor.
        /// </summary>
        public Board(string boardName, Player One, Player Two)
        {
            this.boardName = boardName;
            this.One = One;
            this.Two = Two;
            if (boardName == "classic")
                Reset();
            else
            {
                if (boardName == "fathom")
                    Reset(FathomGameBoard);
                if (boardName == "minimal")
                    Reset(MinimalGameBoard);
                if (boardName == "animal checkers")
                    Reset(AnimalCheckersGameBoard);
                if (boardName == "lions and tigers")
                    Reset(LionsAndTigersGameBoard);
                if (boardName == "step lightly")
                    Reset(StepLightlyGameBoard);
                if (boardName == "traitorous")
                    Reset(TraitorousGameBoard);
            }
        }

        public TileType GetTileType(int x, int y)
        {
            return _Map[x, y];
        }

        /// <summary>
        /// Draw looks up a texture for every square, so LoadContent has to run before any board is
        /// drawn.
        /// </summary>
        private static Dictionary<TileType, Texture2D> TileTextures;
        /// <summary>
        /// Layout legend used by Reset: each string is one x column read from y = 0 onward. '|' is
        /// river, '*' is a trap and '!' is a den. A letter from BoardSymbols is a pawn, lowercase
        /// for One and uppercase for Two, and any other character is grass.
        /// </summary>
        public static string[] AnimalCheckersGameBoard = new string[9]
        {
                "|||||||",
                "|-t!d-|",
                "|-e-r-|",
                "|-----|",
                "|-----|",
                "|-----|",
                "|-R-E-|",
                "|-D!T-|",
                "|||||||"
        };
        public static string[] FathomGameBoard = new string[9]
        {
                            "--|!*--",
                            "*r--d|l",
                            "|t|e--|",
                            "|||-|-|",
                            "-|---|-",
                            "|-|-|||",
                            "|--E|T|",
                            "L|D--R*",
                            "--*!|--",            
        };
        public static string[] TraitorousGameBoard = new string[9]
        {
                            "t-*!*-l",
                            "-c-*-d-",
                            "e-----R",
                            "-||-||-",
                            "-||-||-",
                            "-||-||-",
                            "r-----E",
                            "-D-*-C-",
                            "L-*!*-T",            
        };
        public static string[] StepLightlyGameBoard = new string[9]
        {
                            "t-----l",
                            "--*!*d-",
                            "e|c*||r",
                            "-||*||-",
                            "-------",
                            "-||*||-",
                            "R||*C|E",
                            "-D*!*--",
                            "L-----T",            
        };
        public static string[] LionsAndTigersGameBoard = new string[9]
        {
                            "--*!*--",
                            "-l-*d--",
                            "-||t||e",
                            "-|-r||c",
                            "--|||--",
                            "C||R-|-",
                            "E||T||-",
                            "--D*-L-",
                            "--*!*--",
        };
        public static string[] MinimalGameBoard = new string[9]
        {
                            "|t*!*l|",
                            "|--*--|",
                            "|e---r|",
                            "|-|-|-|",
                            "|-|-|-|",
                            "|-|-|-|",
                            "|R---E|",
                            "|--*--|",
                            "|L*!*T|",
        };
        public static string[] ClassicGameBoard = new string[9]
        {
                            "t-*!*-l",
                            "-c-*-d-",
                            "e-w-j-r",
                            "-||-||-",
                            "-||-||-",
                            "-||-||-",
                            "R-J-W-E",
                            "-D-*-C-",
                            "L-*!*-T",
        };

        /// <summary>
        /// Maps a lowercase layout letter to a pawn type; it stays empty until LoadBoardSymbols
        /// runs, so a Reset before LoadContent places no pawns.
        /// </summary>
        private static Dictionary<char, PawnType> BoardSymbols = new Dictionary<char, PawnType>();

        /// <summary>
        /// Must run before any board is built or drawn, since it fills the tile textures and the
        /// symbol table Reset relies on. A second call builds new collections rather than failing
        /// on duplicate keys.
        /// </summary>
        public static void LoadContent(ContentManager CMS)
        {
            MoveEffects = new List<SoundEffect>();
            MoveEffects.Add(CMS.Load<SoundEffect>("sound\\Move1"));
            MoveEffects.Add(CMS.Load<SoundEffect>("sound\\Move2"));
            MoveEffects.Add(CMS.Load<SoundEffect>("sound\\Move3"));
            MoveEffects.Add(CMS.Load<SoundEffect>("sound\\Move4"));
            MoveEffects.Add(CMS.Load<SoundEffect>("sound\\Move5"));
            MoveEffects.Add(CMS.Load<SoundEffect>("sound\\Move6"));
            MoveEffects.Add(CMS.Load<SoundEffect>("sound\\Move7"));
            SelectEffects = new List<SoundEffect>();
            SelectEffects.Add(CMS.Load<SoundEffect>("sound\\Select1"));
            SelectEffects.Add(CMS.Load<SoundEffect>("sound\\Select2"));
            SelectEffects.Add(CMS.Load<SoundEffect>("sound\\Select3"));
            TileTextures = new Dictionary<TileType, Texture2D>();
            TileTextures.Add(TileType.Den, CMS.Load<Texture2D>("Tiles\\Den"));
            TileTextures.Add(TileType.Grass, CMS.Load<Texture2D>("Tiles\\Grass"));
            TileTextures.Add(TileType.River, CMS.Load<Texture2D>("Tiles\\River"));
            TileTextures.Add(TileType.Trap, CMS.Load<Texture2D>("Tiles\\Trap"));
            TileTextures.Add(TileType.Riser, CMS.Load<Texture2D>("Tiles\\Riser"));
            LoadBoardSymbols();
        }

        public string boardName;

        /// <summary>
        /// Sizes the board as Percent of the screen on each axis and centres it horizontally. For
        /// width-to-height ratios strictly between 1.2 and 1.4 (4:3 is 1.33), Percent grows by 0.1
        /// and the board is centred vertically; otherwise it sits 100 pixels above centre. Example:
        /// 1280x720 has a ratio of 1.78, so Percent 0.5 gives 640x360 at X 320 and Y 360 - 180 -
        /// 100 = 80.
        /// </summary>
        public Rectangle GetBoardRect(Rectangle ScreenDrawRect, double Percent)
        {
            double ratio = (double)ScreenDrawRect.Width / ScreenDrawRect.Height;
            bool normalScreen = ratio > 1.2 && ratio < 1.4;
            if (normalScreen)
                Percent+=0.1;     
            int w = Convert.ToInt32(Math.Round(ScreenDrawRect.Width * Percent));
            int h = Convert.ToInt32(Math.Round(ScreenDrawRect.Height  * Percent));
            Rectangle ret = new Rectangle
            {
                Width = w,
                Height = h,
                X = ScreenDrawRect.Center.X - w / 2,
                Y = ScreenDrawRect.Center.Y - h / 2 - 100,
            };
            if (normalScreen)
                ret.Y = ScreenDrawRect.Center.Y - h/2;
            return ret;
        }

        public void Draw(SpriteBatch Batch, Rectangle ScreenDrawRect, double Percent)
        {
            // Sizes the board from the screen rectangle, then draws into that area.
            this.Draw(Batch, GetBoardRect(ScreenDrawRect, Percent));
        }

        /// <summary>
        /// Tiles are square, and both sides come from the board draw width divided by BoardWidth,
        /// truncated. Example: a 630-pixel-wide board over 9 columns gives 70-pixel tiles, so tile
        /// (2, 3) starts 140 and 210 pixels from the board's corner.
        /// </summary>
        public Rectangle GetTileRect(int x, int y, Rectangle BoardDrawRect)
        {
            int dx = BoardDrawRect.Width / BoardWidth;
            int dy = BoardDrawRect.Width / BoardWidth;
            return new Rectangle { X = x * dx + BoardDrawRect.X, Y = y * dy + BoardDrawRect.Y, Width = dx, Height = dy };
        }

        /// <summary>
        /// Paints every tile column by column and then every pawn, so pawns appear on top of the
        /// tiles.
        /// </summary>
        public void Draw(SpriteBatch Batch, Rectangle BoardDrawRect)
        {
             int x = 0;
             int y = 0;
             for (; x < this.BoardWidth; x++)
             {
                 for (; y < this.BoardHeight; y++)
                 {
                     Rectangle TileSize = GetTileRect(x, y, BoardDrawRect);
                     // Each tile image is drawn at 2.1 times the tile height and lifted by 0.3 of
                     // that new height, so it overlaps the row above; a 70-pixel tile becomes 147
                     // pixels tall and moves up 44.
                     TileSize.Height = TileSize.Height + Convert.ToInt32(TileSize.Height * 1.1);
                     TileSize.Y = TileSize.Y - Convert.ToInt32(TileSize.Height * 0.3);
                     // Den squares are painted with the Riser texture rather than the Den one.
                     if (this._Map[x, y] == TileType.Den)
                     {
                         Batch.Draw(TileTextures[TileType.Riser], TileSize, Color.White);
                     }
                     else
                         Batch.Draw(TileTextures[this._Map[x, y]], TileSize, Color.White);
                 }
                 // y is declared outside both loops, so it must go back to 0 before the next
                 // column, or only the first column would be painted.
                 y = 0;
             }
             foreach (Pawn p in this.Pawns)
                 p.Draw(Batch, this, BoardDrawRect);
        }

        /// <summary>
        /// Only these eight letters create pawns; Reset lowers upper case letters before the
        /// lookup, so one table serves both sides.
        /// </summary>
        private static void LoadBoardSymbols()
        {
            BoardSymbols = new Dictionary<char, PawnType>();
            BoardSymbols.Add('l', PawnType.Lion);
            BoardSymbols.Add('t', PawnType.Tiger);
            BoardSymbols.Add('d', PawnType.Dog);
            BoardSymbols.Add('c', PawnType.Cat);
            BoardSymbols.Add('r', PawnType.Rat);
            BoardSymbols.Add('j', PawnType.Leopard);
            BoardSymbols.Add('w', PawnType.Wolf);
            BoardSymbols.Add('e', PawnType.Elephant);
        }

        public void Reset()
        {
            Reset(ClassicGameBoard);
        }
        /// <summary>
        /// Replaces the pawn list and both players' trap lists, then rebuilds the map. Every layout
        /// string must be at least as long as the first one, which sets the height.
        /// </summary>
        public void Reset(string[] GameBoard)
        {
            Pawns = new List<Pawn>();
            Two.Traps = new List<Point>();
            One.Traps = new List<Point>();
            int width = GameBoard.Length;
            int height = GameBoard[0].Length;
            this._Map = new TileType[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // Every square starts as grass, and the checks below may overwrite it.
                    char SquareValue = GameBoard[x][y];
                    this._Map[x, y] = TileType.Grass;
                    if (SquareValue == '|')
                        this._Map[x, y] = TileType.River;
                    if (SquareValue == '*')
                    {
                        this._Map[x, y] = TileType.Trap;
                        // x > width / 2 puts strings 5 to 8 of a 9-string layout on Two's side and
                        // strings 0 to 4, the middle one included, on One's side; dens are split
                        // the same way below.
                        if (x > width / 2)
                        {
                            Two.Traps.Add(new Point(x, y));
                        }
                        else
                        {
                            One.Traps.Add(new Point(x, y));
                        }
                    }
                    if (SquareValue == '!')
                    {
                        this._Map[x, y] = TileType.Den;
                        if (x > width / 2)
                        {
                            Two.DenPosition = new Point(x, y);
                        }
                        else
                        {
                            One.SetCursor(x, y);
                            One.DenPosition = new Point(x, y);
                        }
                    }
                    Player P = null;
                    // Any character equal to its own upper case is assigned to Two, including
                    // river and grass marks, but only letters found in BoardSymbols create pawns,
                    // so those symbols never do.
                    if (SquareValue.ToString() == SquareValue.ToString().ToUpper())
                        P = Two;
                    else
                        P = One;
                    char S = SquareValue.ToString().ToLower()[0];
                    if (BoardSymbols.ContainsKey(S))
                    {
                        Pawn p = new Pawn(BoardSymbols[S]) { x = x, y = y, Owner = P };
                        Pawns.Add(p);
                    }
                }
            }
            // Both cursors start on their own den; a layout with no den for a player leaves that
            // player's DenPosition as it was before Reset.
            One.SetCursor(One.DenPosition.X, One.DenPosition.Y);
            Two.SetCursor(Two.DenPosition.X, Two.DenPosition.Y);
        }

        /// <summary>
        /// Returns the first pawn on the square, or null when the square is off the board or empty.
        /// </summary>
        internal Pawn TrySelect(Point CursorPos)
        {
            if (Exists(CursorPos))
            {
                foreach (Pawn p in Pawns)
                {
                    if (p.x == CursorPos.X && p.y == CursorPos.Y)
                        return p;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the first matching pawn in list order, or null once that pawn has been captured.
        /// </summary>
        public Pawn FindPawn(Player Player, PawnType Type)
        {
            foreach (Pawn p in this.Pawns)
            {
                if (p.Owner == Player && p.Type == Type)
                    return p;
            }
            return null;
        }

        //get pos for possible actions

        public List<AIMoveNode> GetMoves(Player CurrentPlayer, PawnType Type)
        {
            // Builds one AIMoveNode for each legal step or resolvable capture by the player's pawn
            // of this type. Each node holds a cloned board with that action applied and a
            // heuristic value. An empty list is returned when the pawn is gone.
            Pawn sel = FindPawn(CurrentPlayer, Type);
            List<AIMoveNode> Returns = new List<AIMoveNode>();
            if (sel == null)
                return Returns;
            // Lion and Tiger try 1 to 4 squares in each direction, 16 targets in all, while other
            // pawns try their 4 neighbours; the longer tries only pass InRange when they cross
            // river squares.
            int[] MovementRange = new int[] { 1 };
            if (sel.Type == PawnType.Lion || sel.Type == PawnType.Tiger) //if lion or tiger, they can move more than 1 space
                MovementRange = new int[] { 1, 2, 3, 4 };
            List<Point> AttemptedMoves = new List<Point>();
            foreach (int i in MovementRange)
            {
                AttemptedMoves.Add(new Point(sel.x + i, sel.y));
                AttemptedMoves.Add(new Point(sel.x - i, sel.y));
                AttemptedMoves.Add(new Point(sel.x, sel.y + i));
                AttemptedMoves.Add(new Point(sel.x, sel.y - i));
            }

            foreach (Point p in AttemptedMoves)
            {
                // Each target gets a fresh clone, so applying one move never affects the next; sel
                // is re-pointed at the clone's copy of the pawn, found again by owner and type.
                Board cs = new Board(this);
                sel = cs.FindPawn(sel.Owner, sel.Type);
                List<Pawn> Attackers = new List<Pawn>();
                List<Pawn> Guards = new List<Pawn>();

                // Both lists are built from the current player's pawns, sel included, and they
                // decide which scoring rules below apply to sel.
                foreach (Pawn pa in cs.Pawns)
                {
                    // Attackers keeps the three highest-ranked friendly pawns. Guards, filled
                    // below, keeps lower-ranked ones, and a Rat is always replaced there.
                    if (pa.Owner == sel.Owner)
                        if (Attackers.Count < 3)
                            Attackers.Add(pa);
                        else
                        {
                            Pawn weakest = Attackers[0];
                            for (int c = 0; c < Attackers.Count; c++)
                            {
                                // Ranks compare through PawnType values, from Rat at 1 up to
                                // Elephant at 8.
                                if (Attackers[c].Type<weakest.Type)
                                    weakest = Attackers[c];
                            }
                            if (pa.Type>weakest.Type)
                            {
                                Attackers.Remove(weakest);
                                Attackers.Add(pa);
                            }
                        }
                    if (pa.Owner == sel.Owner)
                        if (Guards.Count < 3)
                            Guards.Add(pa);
                        else
                        {
                            Pawn strongest = Guards[0];
                            for (int c = 0; c < Guards.Count; c++)
                            {
                                if (Guards[c].Type > strongest.Type)
                                    strongest = Guards[c];
                            }
                            // Example: with Rat, Cat and Dog held and Wolf arriving, the strongest
                            // is Dog and Wolf is not lower, so the list stays the same.
                            if (pa.Type < strongest.Type || strongest.Type == PawnType.Rat)
                            {
                                Guards.Remove(strongest);
                                Guards.Add(pa);
                            }
                        }
                }
                // Off-board targets are dropped before InRange is called, because InRange indexes
                // the map without its own bounds check.
                if (cs.Exists(p) && cs.InRange(sel, p.X, p.Y))
                {
                    Pawn Defender = cs.TrySelect(p);
                    Point EnemyDen;
                    // The opponent's den is the target of the approach score, and the pawn's own
                    // den anchors the guard score.
                    if (sel.Owner != cs.One)
                        EnemyDen = cs.One.DenPosition;
                    else
                        EnemyDen = cs.Two.DenPosition;
                    Point OwnDen;
                    if (sel.Owner == cs.One)
                        OwnDen = cs.One.DenPosition;
                    else
                        OwnDen = cs.Two.DenPosition;
                        // DistanceBefore and DistanceAfter are Manhattan distances to EnemyDen
                        // before and after the move. For example, going from distance 6 to
                        // distance 5 scores (6 - 5) * 4 = 4, or 5 and 10 for the chosen pawns.
                        double FromDx = (sel.x - EnemyDen.X);
                        double FromDy = (sel.y - EnemyDen.Y);
                        double ToDx = (p.X - EnemyDen.X);
                        double ToDy = (p.Y - EnemyDen.Y);
                        double DistanceBefore = Math.Abs(FromDx) + Math.Abs(FromDy);
                        double DistanceAfter = Math.Abs(ToDx) + Math.Abs(ToDy);
                        // MoveValue comes out negative when a pawn steps away from the enemy den.
                        int MoveValue = 0;
                        if (Attackers.Contains(sel))
                        {
                            int ApproachWeight = 5;
                            // Among attackers, Tiger and Leopard earn 10 per square gained, while
                            // the others earn 5.
                            if (sel.Type == PawnType.Tiger || sel.Type == PawnType.Leopard)
                                ApproachWeight = 10;
                            MoveValue += Convert.ToInt32(Math.Round((DistanceBefore - DistanceAfter) * ApproachWeight));
                        }
                        else
                        {
                            MoveValue = Convert.ToInt32(Math.Round((DistanceBefore - DistanceAfter)*4));
                        }
                    // Gains that end within two squares of the enemy den are doubled, so 5 becomes
                    // 10.
                    if (DistanceAfter < 3 && MoveValue>0)
                        MoveValue *= 2;
                    // Guard scoring looks at the four diagonal neighbours of the pawn's own den.
                    // Reaching one that sel can step to replaces the score with 10 plus its rank.
                    // When sel already stands on such a square, any move off it scores -20 minus
                    // its rank, because a pawn never counts its own square as in range.
                    if (Guards.Contains(sel))
                    {
                        List<Point> SurroundingSquares = new List<Point>();
                        SurroundingSquares.Add(new Point(OwnDen.X + 1, OwnDen.Y + 1));
                        SurroundingSquares.Add(new Point(OwnDen.X + 1, OwnDen.Y - 1));
                        SurroundingSquares.Add(new Point(OwnDen.X - 1, OwnDen.Y + 1));
                        SurroundingSquares.Add(new Point(OwnDen.X - 1, OwnDen.Y - 1));
                        foreach (Point po in SurroundingSquares)
                        {
                            if (cs.Exists(po) && cs.InRange(sel,po.X, po.Y))
                            {
                                if (p.X == po.X && p.Y == po.Y)
                                    MoveValue = 10 + (int)sel.Type;
                            }
                            else
                            {
                                if (sel.x == po.X && sel.y == po.Y)
                                    MoveValue = -20 - (int)sel.Type;
                            }
                        }
                    }
                        // Stepping into the enemy den overrides every other score.
                        if (EnemyDen.X == p.X && EnemyDen.Y == p.Y)
                            MoveValue = 99999;
                    // Only empty targets become plain moves; a friendly pawn on the target yields
                    // no node at all.
                    if (Defender == null)
                    {
                        cs.Move(sel, p);
                        // The node keeps the clone with the move applied, together with the target
                        // square and the pawn copy that moved.
                        AIMoveNode Node = new AIMoveNode(cs) { x = p.X, y = p.Y, Pawn = sel, value = MoveValue, Type = AIMoveType.Move };
                        Returns.Add(Node);
                    }
                    // Capture nodes ignore MoveValue. A win scores 100 per rank of the victim and
                    // a loss scores -100 per rank of sel, so Cat taking Rat is 100 and Cat losing
                    // to Dog is -200. Captures across a river edge return null and are skipped.
                    if (Defender != null && sel.Owner != Defender.Owner && cs.GetAttackVictor(sel, Defender) != null)
                    {
                        int Verdict = 0;
                        if (cs.GetAttackVictor(sel, Defender) == sel)
                        {
                            Verdict = (int)Defender.Type * 100;
                        }
                        else
                        {
                            Verdict = (int)sel.Type * -100;
                        }
                        cs.Attack(sel, Defender, cs);
                        AIMoveNode Node = new AIMoveNode(cs) { x = p.X, y = p.Y, Pawn = sel, value = Verdict, Type = AIMoveType.Attack };
                        Returns.Add(Node);
                    }
                }
            }

            return Returns;
        }
        /// <summary>
        /// Returns the pawn that survives, or null when the attack cannot happen because the target
        /// is out of reach or one pawn is on river and the other on land. Attacker.Owner.Traps are
        /// the traps on the attacker's own half, so a defender standing on one loses whatever its
        /// rank.
        /// </summary>
        public virtual Pawn GetAttackVictor(Pawn Attacker, Pawn Defender)
        {
            if (InRange(Attacker, Defender.x, Defender.y))
            {
                Point Den = Attacker.Owner.DenPosition;
                bool IsDefenderTrapped=false;
                foreach (Point Pos in Attacker.Owner.Traps)
                    if (Pos.X == Defender.x && Pos.Y == Defender.y)
                        IsDefenderTrapped=true;
                bool RatVsElephant = Attacker.Type == PawnType.Rat && Defender.Type == PawnType.Elephant;
                bool ElephantVsRat = Attacker.Type == PawnType.Elephant && Defender.Type == PawnType.Rat;
                // Equal ranks favour the attacker. Example: Cat (2) attacking Dog (3) on plain
                // ground returns the Dog, Rat attacking Elephant returns the Rat, and Elephant
                // attacking Rat also returns the Rat.
                bool IsHigherPawn = Attacker.Type >= Defender.Type;
                if (_Map[Attacker.x, Attacker.y] == TileType.River && _Map[Defender.x, Defender.y] != TileType.River)
                    return null;
                if (_Map[Attacker.x, Attacker.y] != TileType.River && _Map[Defender.x, Defender.y] == TileType.River)
                    return null;
                if (IsDefenderTrapped || RatVsElephant || (IsHigherPawn && !ElephantVsRat))
                {//if this happens the defender the pawn defending it dies
                    return Attacker;
                }
                else
                {
                    return Defender;
                }
            }
            else return null;
        }
        //attack move. returns whether or not play went through
        public bool Attack(Pawn Attacker, Pawn Defender, Board Board)
        {
            // Reach is checked on this board, but the outcome and removal use the Board argument,
            // and GetMoves passes the same clone for both. The attacker takes the defender's
            // square only when it wins. Returns false only when nothing happened.
            if (InRange(Attacker, Defender.x, Defender.y))
            {
                Pawn VictorPawn = Board.GetAttackVictor(Attacker, Defender);
                if (VictorPawn != null)
                {
                    if (VictorPawn == Attacker)
                    {//attacker wins so the defender is removed
                        Attacker.x = Defender.x;
                        Attacker.y = Defender.y;
                        Board.Pawns.Remove(Defender);
                    }
                    if (VictorPawn == Defender)//attacker was beat and is removed
                    {
                        Board.Pawns.Remove(Attacker);
                    }
                    return true;
                }
            }
            return false;
        }
        //check to see if it can do a move
        public bool Move(Pawn Mover, Point Pos)
        {
            // Only steps into an empty, in-range, on-board square; an occupied target leaves the
            // pawn where it is and returns false, because captures go through Attack instead.
            bool Moved = false;
            if (Exists(Pos))
            {
                if (InRange(Mover, Pos.X, Pos.Y) && TrySelect(Pos) == null)
                {
                    Mover.x = Pos.X;
                    Mover.y = Pos.Y;
                    Moved = true;
                }
            }
            return Moved;
        }
        //to see if movement is available
        public bool InRange(Pawn Mover, int x2, int y2)
        {
            // x2 and y2 must be on the board, because the map is indexed before any bounds check.
            // A pawn never enters its own den and only a Rat enters river squares. Otherwise a
            // pawn moves one square orthogonally, and Lion and Tiger may also jump in a straight
            // line.
            int x1 = Mover.x;
            int y1 = Mover.y;
            if (Mover.Owner.DenPosition.X == x2 && Mover.Owner.DenPosition.Y == y2)
                return false;
            if (_Map[x2, y2] == TileType.River && Mover.Type != PawnType.Rat)
                return false;
                //CHECK TO SEE IF ITS ADJECENT. STRAIGHT LINE DIRECTION. moving only in horizontal & veritical
            if (Math.Abs(x1 - x2) == 1 && Math.Abs(y1 - y2) == 0)
                return true;
            if (Math.Abs(x1 - x2) == 0 && Math.Abs(y1 - y2) == 1)
                return true;
            if (Mover.Type == PawnType.Lion || Mover.Type == PawnType.Tiger)
            {
                int xDif = x1 - x2;
                int yDif = y1 - y2;
                //jumping
                if (Math.Abs(xDif) > 1 && yDif == 0)//hori movement
                {
                    // A jump needs every square strictly between start and target to be empty
                    // river, and the river check above already makes the target land for a Lion or
                    // Tiger. Example: a Lion going from x 2 to x 6 passes 3, 4 and 5, and all of
                    // them must be empty river.
                    bool CanJump = true;
                    while (x1 != x2)
                    {
                        if (xDif > 0) x1--;
                        else x1++;
                        bool IsItLand = _Map[x1, y1] != TileType.River;
                        bool IsItOccupied = TrySelect(new Point(x1, y1)) != null;
                        if ((IsItLand || IsItOccupied) && x1 != x2)
                            CanJump = false;
                    }
                    if (CanJump)
                        return true;
                }
                // The same test runs along y; diagonal targets fail both branches and return
                // false.
                if (Math.Abs(yDif) > 1 && xDif == 0)//vert movement
                {
                    bool CanJump = true;
                    while (y1 != y2)
                    {
                        if (yDif > 0) y1--;
                        else y1++;
                        bool IsItLand = _Map[x1, y1] != TileType.River;
                        bool IsItOccupied = TrySelect(new Point(x1, y1)) != null;
                        if ((IsItLand || IsItOccupied) && y1 != y2)
                            CanJump = false;
                    }
                    if (CanJump)
                        return true;
                }
            }
            return false;
        }

        public bool Exists(Point P)
        {
            // True only for 0 <= X < BoardWidth and 0 <= Y < BoardHeight.
            return P.X >= 0 && P.Y >= 0 && P.X < BoardWidth && P.Y < BoardHeight;
        }
    }
}
