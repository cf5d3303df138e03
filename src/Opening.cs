/*
 * An opening is an ordered list of scripted moves, each pairing a target point with a pawn type.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
namespace Dou_Shou_Qi
{
	public class OpeningMove
	{
		public Point Move;
		public PawnType Type;

		public OpeningMove(Point Move, PawnType Type)
		{
			this.Move = Move;
			this.Type = Type;
		}
	}

	public class Opening : List<OpeningMove>
	{

	}
}
