/*
 * Checks Board's movement and combat rules directly, without the game loop: captures by rank,
 * swimming and jumping over the river, single steps and dens, traps, and the win test.
 */
using Dou_Shou_Qi;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rules on the classic map with pawns placed by hand. The river is rows 3 to 5, columns 1, 2,
    /// 4 and 5; player one's den is 0/3 with traps 0/2, 0/4 and 1/3.
    /// </summary>
    [Collection("game")]
    public class RuleTests
    {
        readonly Player one = new Player(), two = new Player();
        readonly Board board;

        public RuleTests(GameFixture fixture)
        {
            // xUnit builds a new instance for every test, so each test gets its own classic board,
            // emptied so that only the pawns it places are present.
            board = new Board("classic", one, two);
            board.Pawns.Clear();
        }

        Pawn Put(Player owner, PawnType type, int x, int y)
        {
            Pawn pawn = new Pawn(type) { Owner = owner, x = x, y = y };
            board.Pawns.Add(pawn);
            return pawn;
        }

        /// <summary>Player one's pawn attacks player two's on the square beside it.</summary>
        PawnType Winner(PawnType attacker, PawnType defender)
        {
            board.Pawns.Clear();
            // Both pawns sit in row 6, outside the river, so the attack itself is never refused by
            // the river rules.
            Pawn a = Put(one, attacker, 6, 0), d = Put(two, defender, 6, 1);
            Assert.True(board.Attack(a, d, board));
            Assert.Single(board.Pawns);
            // Exactly one pawn must remain, and comparing it by reference with the attacker tells
            // which side won.
            return board.Pawns[0] == a ? attacker : defender;
        }

        [Fact]
        public void RankDecidesAFightATieGoesToTheAttackerAndTheRatBeatsTheElephant()
        {
            Assert.Equal(PawnType.Dog, Winner(PawnType.Dog, PawnType.Cat));
            Assert.Equal(PawnType.Lion, Winner(PawnType.Cat, PawnType.Lion));
            Assert.Equal(PawnType.Wolf, Winner(PawnType.Wolf, PawnType.Wolf));
            Assert.Equal(PawnType.Rat, Winner(PawnType.Rat, PawnType.Elephant));
            Assert.Equal(PawnType.Rat, Winner(PawnType.Elephant, PawnType.Rat));
        }

        [Fact]
        public void OnlyTheRatSwimsAndNoFightCrossesTheRiverBank()
        {
            Pawn dog = Put(one, PawnType.Dog, 2, 2);
            Pawn rat = Put(one, PawnType.Rat, 2, 4);
            // 3/2 lies in the river, so the dog's step is refused, while the rat's step to 3/4 is
            // allowed.
            Assert.False(board.Move(dog, new Point(3, 2)));
            Assert.True(board.Move(rat, new Point(3, 4)));
            // The cat at 3/3 is on land in column 3, beside the rat in the water at 3/4, so
            // attacks either way and the rat's move list must all exclude it, and the pawn count
            // confirms nothing was taken.
            Pawn cat = Put(two, PawnType.Cat, 3, 3);
            Assert.False(board.Attack(rat, cat, board));
            Assert.False(board.Attack(cat, rat, board));
            Assert.DoesNotContain(board.GetMoves(one, PawnType.Rat), m => m.x == 3 && m.y == 3);
            Assert.Equal(3, board.Pawns.Count);
            Pawn otherRat = Put(two, PawnType.Rat, 4, 4);
            // Both rats are in the river, at 3/4 and 4/4, where a fight is allowed and the
            // attacking rat wins.
            Assert.Equal(rat, board.GetAttackVictor(rat, otherRat));
        }

        [Fact]
        public void LionAndTigerJumpTheRiverUnlessAPawnIsInTheWay()
        {
            Pawn lion = Put(one, PawnType.Lion, 2, 1);
            Pawn tiger = Put(two, PawnType.Tiger, 3, 0);
            Pawn dog = Put(one, PawnType.Dog, 2, 5);
            // The lion at 2/1 jumps rows 3 to 5 of column 1 to land on 6/1, and the tiger at 3/0
            // jumps columns 1 and 2 to reach 3/3; a dog cannot jump, and a lion cannot leap two
            // land squares from 2/1 to 2/3.
            Assert.True(board.InRange(lion, 6, 1));
            Assert.True(board.InRange(tiger, 3, 3));
            Assert.False(board.InRange(dog, 6, 5));
            Assert.False(board.InRange(lion, 2, 3));
            // A rat in the river at 4/1 lies on the lion's path and blocks the jump.
            Put(two, PawnType.Rat, 4, 1);
            Assert.False(board.InRange(lion, 6, 1));
        }

        [Fact]
        public void PawnsStepOneSquareStraightOntoFreeSquaresAndNeverIntoTheirOwnDen()
        {
            // The dog at 1/3 stands beside player one's den at 0/3, with an enemy on the trap at
            // 0/2. From there its own den, a diagonal, a two-square step and an occupied square
            // are all refused, while the enemy may enter that den.
            Pawn dog = Put(one, PawnType.Dog, 1, 3);
            Pawn enemy = Put(two, PawnType.Dog, 0, 2);
            Assert.False(board.Move(dog, new Point(0, 3)));
            Assert.False(board.Move(dog, new Point(2, 4)));
            Assert.False(board.Move(dog, new Point(1, 5)));
            Assert.False(board.Move(dog, new Point(0, 2)));
            Assert.True(board.Move(dog, new Point(1, 4)));
            Assert.True(board.Move(enemy, new Point(0, 3)));
        }

        [Fact]
        public void APawnInTheAttackersTrapsLosesToAnything()
        {
            // 1/3 is one of player one's traps, so the elephant there loses to the cat; at 2/3 and
            // 2/2, off the traps, rank applies again and the elephant wins.
            Pawn elephant = Put(two, PawnType.Elephant, 1, 3);
            Pawn cat = Put(one, PawnType.Cat, 1, 2);
            Assert.Equal(cat, board.GetAttackVictor(cat, elephant));
            elephant.x = 2;
            cat.x = 2;
            Assert.Equal(elephant, board.GetAttackVictor(cat, elephant));
            // A pawn in its own side's trap keeps its rank.
            Pawn ownCat = Put(one, PawnType.Cat, 0, 2);
            Pawn rat = Put(two, PawnType.Rat, 0, 1);
            Assert.Equal(ownCat, board.GetAttackVictor(rat, ownCat));
        }

        [Fact]
        public void ASideWinsByEnteringTheOtherDenOrTakingAllItsPawns()
        {
            Pawn dog = Put(one, PawnType.Dog, 1, 3);
            Pawn enemy = Put(two, PawnType.Dog, 7, 0);
            // With player two's dog far off at 7/0 no one has won; on 0/3 it has entered player
            // one's den, and once it is removed player two has no pawns left.
            Assert.Null(board.GetWinner(one, two));
            enemy.x = 0;
            enemy.y = 3;
            Assert.Equal(two, board.GetWinner(one, two));
            board.Pawns.Remove(enemy);
            Assert.Equal(one, board.GetWinner(one, two));
        }
    }
}
