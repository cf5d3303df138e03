using System.Collections.Generic;

namespace Dou_Shou_Qi
{
    /// <summary>
    /// Searches a copy of the board so the live board is left unchanged.
    /// </summary>
    public class AIMoveTree
    {
        AIMoveNode RootMove;

        public AIMoveTree(Board Board, Player CurrentPlayer, int maxdepth, int pruning)
        {
            RootMove = new AIMoveNode(new Board(Board));
            RootMove.GenerateMoves(CurrentPlayer, 0, maxdepth, pruning);
        }

        public AIMoveNode BestMove()
        {
            AIMoveNode Node = RootMove.BestMove();

            List<AIMoveNode> Path = new List<AIMoveNode>();
            Node.PathToRoot(Path);

            Player.DebugText = Node.ToString();

            // its a bit inconsistent but the last node in the path should be the initial node
            if (Path.Count > 1)
                return Path[Path.Count - 2];
            else
                return Path[Path.Count - 1];
        }
    }
}
