/*
 * Builds and scores the AI's search tree. GenerateMoves collects the current player's candidate
 * moves from the board and keeps a pruned subset. Under each kept move it attaches one opposing
 * reply, found by a separate, shallower AIMoveTree search, and then recurses from that reply for
 * the original player. Once the tree is built, BestMove uses GetBaseNodes to reach the leaves,
 * which sums move values from the root into value_dn, and it picks the leaf with the highest sum.
 * DebugNodeCount and Player.DebugText are shared by all nodes as progress text.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Dou_Shou_Qi
{
    public class AIMoveNode
    {
        public int x;
        public int y;
        public Pawn Pawn;
        /// <summary>
        /// Score of this single move as produced by the board; a reply move stores it negated.
        /// </summary>
        public int value;
        /// <summary>
        /// Sum of value along the path from the root to this leaf, filled in by GetBaseNodes and
        /// compared by BestMove; it is added to, never reset.
        /// </summary>
        public int value_dn;

        /// <summary>
        /// Static, so it counts nodes constructed across every tree, including response subtrees.
        /// </summary>
        public static int DebugNodeCount { get; set; }

        /// <summary>
        /// Children; null until GenerateMoves or GenerateResponseMove runs, and GetBaseNodes treats
        /// null or empty as a leaf.
        /// </summary>
        List<AIMoveNode> Moves = null;
        public Board BoardState;

        public AIMoveType Type;
        public AIMoveNode Parent;

        public string DebugBestMove { get { lock (this) { return ToString(); } } }

        public AIMoveNode(Board BoardState)
        {
            DebugNodeCount++;

            Player.DebugText = DebugNodeCount.ToString() + " nodes ";

            this.BoardState = BoardState;
        }

        public override string ToString()
        {
            List<AIMoveNode> Moves = new List<AIMoveNode>();
            // PathToRoot fills the list leaf first, so the text runs from this node up to the
            // root; nodes without a pawn are skipped.
            PathToRoot(Moves);

            string str = " ";

            if (Moves.Count > 1)
            {
                foreach (AIMoveNode Move in Moves)
                {
                    if (Move.Pawn != null)
                    {
                        if (Move.Pawn.Type == PawnType.Cat) str += "cat";
                        if (Move.Pawn.Type == PawnType.Dog) str += "dog";
                        if (Move.Pawn.Type == PawnType.Elephant) str += "elephant";
                        if (Move.Pawn.Type == PawnType.Leopard) str += "leopard";
                        if (Move.Pawn.Type == PawnType.Lion) str += "lion";
                        if (Move.Pawn.Type == PawnType.Rat) str += "rat";
                        if (Move.Pawn.Type == PawnType.Tiger) str += "tiger";
                        if (Move.Pawn.Type == PawnType.Wolf) str += "wolf";

                        str += Move.x.ToString() + "/" + Move.y.ToString() + " " + Move.value + " -> "; 
                    }
                }
            }

            str += " VALUE[" + this.value_dn.ToString() + "]";

            return str;
            
        }

        public void GenerateResponseMove(Player OpposingPlayer, int responseDepth)
        {
            AIMoveNode ResponseMove = null;

            // Each opposing pawn triggers a search of the same board for the same player, and
            // ResponseMove keeps the last result; with no opposing pawns there is no reply and
            // this node stays a leaf.
            foreach (Pawn Pawn in BoardState.Pawns)
                if (Pawn.Owner == OpposingPlayer)
                {
                    AIMoveTree MoveTree = new AIMoveTree(BoardState, OpposingPlayer, responseDepth, 20);

                    // AIMoveTree.BestMove returns the first move on that subtree's best line;
                    // negating its value makes the opponent's gain count against this side when
                    // GetBaseNodes sums the path.
                    AIMoveNode Move = MoveTree.BestMove();
                    Move.value *= -1;
                    ResponseMove = Move;
                }

            Moves = new List<AIMoveNode>();

            if (ResponseMove != null)
            {
                // Re-parenting attaches the reply to this node, so PathToRoot from below passes
                // through here rather than through the subtree's own root.
                ResponseMove.Parent = this;
                Moves.Add(ResponseMove);
            }
        }

        public void GenerateMoves(Player CurrentPlayer, int depth, int maxdepth, int pruning)
        {
            Moves = new List<AIMoveNode>();

            foreach (Pawn Pawn in BoardState.Pawns)
                if (Pawn.Owner == CurrentPlayer)
                    Moves.AddRange(BoardState.GetMoves(Pawn.Owner, Pawn.Type));

            List<AIMoveNode> prunedMoves = new List<AIMoveNode>();

            foreach (AIMoveNode move in Moves)
            {
                // Keeps up to "pruning" moves and swaps in a higher-valued move for the first one
                // it beats; only the kept moves are expanded below.
                if (prunedMoves.Count < pruning)
                    prunedMoves.Add(move); // automatically add the move if the pruned move collection is not full
                else
                    for (int i = 0; i < prunedMoves.Count; i++)
                        if (move.value > prunedMoves[i].value)
                        {
                            // With pruning 2 and values 3 and 7 kept, a 5 replaces the 3 to give
                            // [7, 5]; a later 6 does not beat 7 but beats 5, giving [7, 6].
                            prunedMoves.RemoveAt(i);
                            prunedMoves.Add(move);
                            break;
                        }
            }
            Moves = prunedMoves;

            // opposing player, is a child of a child
            Player OpposingPlayer = null;

            if (BoardState.One == CurrentPlayer)
                OpposingPlayer = BoardState.Two;
            else
                OpposingPlayer = BoardState.One;

            foreach (AIMoveNode moveNode in Moves)
            {
                moveNode.Parent = this;

                // Remaining depth: with maxdepth 3, depth 0 asks for a depth-2 reply, depth 1 for
                // depth 1, and depth 2 for none, which ends the recursion.
                if (maxdepth - (depth + 1) > 0)
                    moveNode.GenerateResponseMove(OpposingPlayer, maxdepth - (depth + 1));

                // This test is equivalent to the one above, so moveNode.Moves has always been
                // assigned by GenerateResponseMove by the time it is read here.
                if ((depth + 1 < maxdepth) && (maxdepth > 0))
                    if (moveNode.Moves.Count > 0)
                        foreach (AIMoveNode responseNode in moveNode.Moves)
                        {
                            responseNode.GenerateMoves(CurrentPlayer, depth + 1, maxdepth, pruning);
                        }
            }
        }

        /// <summary>
        /// Appends this node and then each ancestor, so the root ends up last.
        /// </summary>
        public void PathToRoot(List<AIMoveNode> Moves)
        {
            if (Moves == null) Moves = new List<AIMoveNode>();

            Moves.Add(this);

            if (Parent != null) Parent.PathToRoot(Moves);
        }

        public void GetBaseNodes(List<AIMoveNode> BaseNodes)
        {
            if (Moves != null && Moves.Count > 0)
            {
                foreach (AIMoveNode Move in Moves)
                    Move.GetBaseNodes(BaseNodes);
            }
            else
            {
                if (BaseNodes == null) BaseNodes = new List<AIMoveNode>();

                List<AIMoveNode> Path = new List<AIMoveNode>();
                this.PathToRoot(Path);
                Path.Reverse();

                // Path is root first here; once a node's absolute value equals 99999, every later
                // node is left out of the sum. For example, values 0, 5, -99999, 3 give -99994.
                bool StartCheck = false;
                List<AIMoveNode> PotentialRemoval = new List<AIMoveNode>();

                foreach (AIMoveNode Node in Path)
                    if (StartCheck == false && Math.Abs(Node.value) == 99999)
                        StartCheck = true;
                    else if (StartCheck)
                        PotentialRemoval.Add(Node);

                if (StartCheck)
                    foreach (AIMoveNode Node in PotentialRemoval)
                        Path.Remove(Node);


                Path.Reverse();


                foreach (AIMoveNode move in Path)
                    this.value_dn += move.value;

                BaseNodes.Add(this);
            }
        }

        /// <summary>
        /// Picks the leaf with the largest value_dn and keeps the first one on ties; a node with no
        /// children counts as its own leaf, so the list is never empty.
        /// </summary>
        public AIMoveNode BestMove()
        {
            List<AIMoveNode> Nodes = new List<AIMoveNode>();
            this.GetBaseNodes(Nodes);

            AIMoveNode bestMove = null;

            foreach (AIMoveNode move in Nodes)
            {
                if (bestMove == null || bestMove.value_dn < move.value_dn)
                    bestMove = move;
            }

            return bestMove;
        }
    }
}
