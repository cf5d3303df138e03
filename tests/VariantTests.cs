/*
 * Builds a board for each variant name in the list and checks that both players' den squares are
 * dens, that the two differ, and that each side has pawns.
 */
using Dou_Shou_Qi;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class VariantTests
    {
        public VariantTests(GameFixture fixture) { }

        [Fact]
        public void EveryVariantOfTheMenuBuildsBothDensAndBothSidesPawns()
        {
            foreach (string name in new[] { "classic", "animal checkers", "fathom", "minimal", "lions and tigers", "step lightly", "traitorous" })
            {
                // Fresh players are made for each variant because the den positions checked are
                // read from them after the board is built; the name is passed as the failure
                // message so that a failure names the variant.
                Player one = new Player(), two = new Player();
                Board board = new Board(name, one, two);
                Assert.Equal(TileType.Den, board.GetTileType(one.DenPosition.X, one.DenPosition.Y));
                Assert.Equal(TileType.Den, board.GetTileType(two.DenPosition.X, two.DenPosition.Y));
                Assert.NotEqual(one.DenPosition, two.DenPosition);
                Assert.True(one.HasPawns(board), name);
                Assert.True(two.HasPawns(board), name);
            }
        }
    }
}
