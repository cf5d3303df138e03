/*
 * Represents one piece with its rank, owner and board square, and draws it with the texture set of
 * whichever of the board's two players owns it. Pawn.LoadContent must run before any Draw. The
 * drawn rectangle is kept between frames, so the sprite slides toward a new square instead of
 * jumping.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Dou_Shou_Qi
{
    /// <summary>
    /// The numeric values are ranks: Board compares them for captures and for choosing attackers
    /// and guards, and GetMoves turns them into scores. None has no texture, so drawing a None pawn
    /// would fail the dictionary lookup.
    /// </summary>
    public enum PawnType
    {
        None = 0,
        Rat = 1,
        Cat = 2,
        Dog = 3,
        Wolf = 4,
        Leopard = 5,
        Tiger = 6,
        Lion = 7,
        Elephant = 8,
    }
    public class Pawn
    {
        private static Dictionary<PawnType, Texture2D> PlayerOnePawnTextures;
        private static Dictionary<PawnType, Texture2D> PlayerTwoPawnTextures;
        /// <summary>
        /// Where the sprite was drawn last; a Width of 0 marks a pawn not yet drawn.
        /// </summary>
        public Rectangle LastDrawRect;
        public PawnType Type;
        public Player Owner;
        /// <summary>
        /// x indexes the layout string and y the character within it, the same as Board's map.
        /// </summary>
        public int x;
        public int y;

        public Pawn(PawnType Type)
        {
            this.Type = Type;
        }

        /// <summary>
        /// Fills both players' textures for the eight ranks; it must run before Draw, and a second
        /// call replaces both dictionaries.
        /// </summary>
        public static void LoadContent(ContentManager CMS)
        {
            PlayerOnePawnTextures = new Dictionary<PawnType, Texture2D>();
            PlayerOnePawnTextures.Add(PawnType.Cat, CMS.Load<Texture2D>("Pawns\\PlayerOne\\Cat"));
            PlayerOnePawnTextures.Add(PawnType.Dog, CMS.Load<Texture2D>("Pawns\\PlayerOne\\Dog"));
            PlayerOnePawnTextures.Add(PawnType.Elephant, CMS.Load<Texture2D>("Pawns\\PlayerOne\\Elephant"));
            PlayerOnePawnTextures.Add(PawnType.Leopard, CMS.Load<Texture2D>("Pawns\\PlayerOne\\Leopard"));
            PlayerOnePawnTextures.Add(PawnType.Lion, CMS.Load<Texture2D>("Pawns\\PlayerOne\\Lion"));
            PlayerOnePawnTextures.Add(PawnType.Rat, CMS.Load<Texture2D>("Pawns\\PlayerOne\\Rat"));
            PlayerOnePawnTextures.Add(PawnType.Tiger, CMS.Load<Texture2D>("Pawns\\PlayerOne\\Tiger"));
            PlayerOnePawnTextures.Add(PawnType.Wolf, CMS.Load<Texture2D>("Pawns\\PlayerOne\\Wolf"));
            PlayerTwoPawnTextures = new Dictionary<PawnType, Texture2D>();
            PlayerTwoPawnTextures.Add(PawnType.Cat, CMS.Load<Texture2D>("Pawns\\PlayerTwo\\Cat"));
            PlayerTwoPawnTextures.Add(PawnType.Dog, CMS.Load<Texture2D>("Pawns\\PlayerTwo\\Dog"));
            PlayerTwoPawnTextures.Add(PawnType.Elephant, CMS.Load<Texture2D>("Pawns\\PlayerTwo\\Elephant"));
            PlayerTwoPawnTextures.Add(PawnType.Leopard, CMS.Load<Texture2D>("Pawns\\PlayerTwo\\Leopard"));
            PlayerTwoPawnTextures.Add(PawnType.Lion, CMS.Load<Texture2D>("Pawns\\PlayerTwo\\Lion"));
            PlayerTwoPawnTextures.Add(PawnType.Rat, CMS.Load<Texture2D>("Pawns\\PlayerTwo\\Rat"));
            PlayerTwoPawnTextures.Add(PawnType.Tiger, CMS.Load<Texture2D>("Pawns\\PlayerTwo\\Tiger"));
            PlayerTwoPawnTextures.Add(PawnType.Wolf, CMS.Load<Texture2D>("Pawns\\PlayerTwo\\Wolf"));
        }

        /// <summary>
        /// Moves LastDrawRect up to 4 pixels per axis per call toward its tile, snapping once it is
        /// within 4 pixels. Example: going from X 100 toward 110, it draws at 104, then 108, then
        /// 110.
        /// </summary>
        public void Draw(SpriteBatch Batch, Board Board, Rectangle BoardRect)
        {
            Rectangle CorrectRect = Board.GetTileRect(x, y, BoardRect);
            // The first draw snaps straight onto the tile, so a new pawn does not slide in from
            // the origin.
            if (LastDrawRect.Width == 0)
            {
                LastDrawRect = CorrectRect;
            }
            if (CorrectRect.X != LastDrawRect.X || CorrectRect.Y != LastDrawRect.Y)
            {
                if (Math.Abs(LastDrawRect.X - CorrectRect.X) < 4) LastDrawRect.X = CorrectRect.X;
                if (Math.Abs(LastDrawRect.Y - CorrectRect.Y) < 4) LastDrawRect.Y = CorrectRect.Y;
                if (LastDrawRect.X < CorrectRect.X) LastDrawRect.X += 4;
                if (LastDrawRect.Y < CorrectRect.Y) LastDrawRect.Y += 4;
                if (LastDrawRect.X > CorrectRect.X) LastDrawRect.X -= 4;
                if (LastDrawRect.Y > CorrectRect.Y) LastDrawRect.Y -= 4;
            }
            // A pawn whose owner is neither player of this board is not drawn.
            if (Board.One == Owner) Batch.Draw(PlayerOnePawnTextures[Type], LastDrawRect, Color.White);
            if (Board.Two == Owner) Batch.Draw(PlayerTwoPawnTextures[Type], LastDrawRect, Color.White);
        }
    }
}
