/*
 * Each test lays out a small board by hand, listens to the board's NotifyRemoval or NotifySwap
 * events, and then checks where the blocks end up after swaps, cursor moves and stuck checks.
 * Board overwrites every cell after Setup, so the colours Setup deals never reach a test.
 * Listeners must be attached before the swap they are meant to record.
 */
using System.Collections.Generic;
using GameLogic;
using Xunit;

namespace Colotristar.Tests
{
    /// <summary>
    /// The board rules through BlockBoard, Block and Cursor, as the game joins them.
    /// </summary>
    public class BoardTests
    {
        /// <summary>
        /// Lays a board out from rows of Y (yellow), B (blue), P (pink), N (brown) and . (empty).
        /// </summary>
        private static BlockBoard Board(params string[] rows)
        {
            BlockBoard board = new BlockBoard();
            // The row count and the first row's length size the board, so every row string must be
            // as long as the first.
            board.Setup(rows.Length, rows[0].Length, 0, false);
            for (int row = 0; row < rows.Length; row++)
                for (int column = 0; column < rows[row].Length; column++)
                    board.GetBlock(row, column).Type = Type(rows[row][column]);
            return board;
        }

        private static Block.BlockType Type(char letter)
        {
            // Any other letter, '.' included, becomes Empty.
            return letter == 'Y' ? Block.BlockType.Yellow : letter == 'B' ? Block.BlockType.Blue :
                letter == 'P' ? Block.BlockType.Pink : letter == 'N' ? Block.BlockType.Brown : Block.BlockType.Empty;
        }

        private static List<Block> Removals(BlockBoard board)
        {
            List<Block> removed = new List<Block>();
            // Every block the board reports as removed is appended in report order, so this must
            // run before the swap under test.
            board.NotifyRemoval += removed.Add;
            return removed;
        }

        [Fact]
        public void SwapThatLinesUpThreeRemovesExactlyThoseOnce()
        {
            // Swapping the blue at column 2 with the yellow to its right gives row 0 "YYYBP":
            // three yellows in a line. The blue lands on the blue below it, which makes only two
            // in column 3.
            BlockBoard board = Board("YYBYP", "PBPBN", "BNBNP");
            List<Block> removed = Removals(board);
            Block blue = board.GetBlock(0, 2);

            board.Swap(blue, blue.Right);

            // Sorting by position makes the check ignore the order in which removals are reported.
            Assert.Equal(new[] { board.GetBlock(0, 0), board.GetBlock(0, 1), board.GetBlock(0, 2) }, removed.ToArray().OrderByIndex());
            Assert.All(removed, block => Assert.Equal(Block.BlockType.Empty, block.Type));
            Assert.Equal(3, blue.ColumnIndex);
            Assert.Equal(Block.BlockType.Blue, board.GetBlock(0, 3).Type);
        }

        [Fact]
        public void RowAndColumnCrossingCountsTheCrossingOnce()
        {
            // Swapping the blue at row 2, column 2 with the yellow below gives row 2 "YYYPY" and
            // yellows in rows 0 to 2 of column 2. That is 3 + 3 blocks, less the shared corner, so
            // 5.
            BlockBoard board = Board("PBYNP", "NPYBN", "YYBPY", "PNYNB", "BPNPN");
            List<Block> removed = Removals(board);

            board.Swap(board.GetBlock(2, 2), board.GetBlock(3, 2));

            Assert.Equal(5, removed.Count);
            // A duplicate report of the crossing block would make the set smaller than the list.
            Assert.Equal(5, new HashSet<Block>(removed).Count);
            Assert.Equal(Block.BlockType.Blue, board.GetBlock(3, 2).Type);
        }

        [Fact]
        public void SwapWithoutLineExchangesAndInvalidSwapDoesNothing()
        {
            // After the first swap, row 0 reads "BY.P". Both blues in column 0 and both yellows in
            // column 1 make only two in a line, so nothing is removed.
            BlockBoard board = Board("YB.P", "BYPN");
            List<Block> removed = Removals(board);
            List<Block> swapped = new List<Block>();
            board.NotifySwap += (a, b) => swapped.Add(a);
            Block yellow = board.GetBlock(0, 0);

            board.Swap(yellow, yellow.Right);
            Assert.Equal(1, yellow.ColumnIndex);
            Assert.Equal(Block.BlockType.Blue, board.GetBlock(0, 0).Type);

            // An empty neighbour and the edge of the board.
            board.Swap(yellow, yellow.Right);
            // Above row 0 is Void, and the swap with it changes nothing.
            board.Swap(yellow, yellow.Above);
            Assert.Equal(1, yellow.ColumnIndex);
            Assert.Equal(0, yellow.RowIndex);
            Assert.Single(swapped);
            Assert.Empty(removed);
            Assert.True(yellow.Above.IsVoid);
        }

        [Fact]
        public void MirroredSetupIsTheSameGridTurnedHalfATurn()
        {
            BlockBoard board = new BlockBoard();
            board.Setup(9, 9, 17, false);
            BlockBoard mirrored = new BlockBoard();
            // Only the mirror flag differs, so the two boards are dealt from the same third
            // argument.
            mirrored.Setup(9, 9, 17, true);

            for (int row = 0; row < 9; row++)
                for (int column = 0; column < 9; column++)
                    Assert.Equal(board.GetBlock(row, column).Type, mirrored.GetBlock(8 - row, 8 - column).Type);
        }

        [Fact]
        public void CursorStepsOverGapsAndStaysAtTheEdge()
        {
            BlockBoard board = Board("YBPNY", "BPNYB", "PNYBP", "NYBPN", "YB..P");
            Cursor cursor = new Cursor(board, new BlockRenderer(1));
            Block start = board.GetBlock(4, 4);
            // A new cursor on this board starts at the bottom-right corner.
            Assert.Same(start, cursor.CurrentBlock);

            cursor.Left();
            // Moving left skips the two empty cells and stops on the blue.
            Assert.Same(board.GetBlock(4, 1), cursor.CurrentBlock);
            cursor.Down();
            // Down from the bottom row leaves the cursor where it is.
            Assert.Same(board.GetBlock(4, 1), cursor.CurrentBlock);

            // A block that is removed under the cursor gives way to one still valid.
            board.GetBlock(4, 1).Type = Block.BlockType.Empty;
            cursor.PopToValidBlock();
            Assert.True(cursor.CurrentBlock.IsValid);

            // A cleared board leaves no valid block to fall back to; the search still ends.
            for (int row = 0; row < 5; row++)
                for (int column = 0; column < 5; column++)
                    board.GetBlock(row, column).Type = Block.BlockType.Empty;
            // Running the search on its own thread lets the five-second join fail the test if the
            // search never returns. Making it a background thread keeps a stuck search from
            // holding the test process open.
            System.Threading.Thread search = new System.Threading.Thread(cursor.PopToValidBlock) { IsBackground = true };
            search.Start();
            Assert.True(search.Join(5000));
        }

        [Fact]
        public void BoardIsStuckOnlyWhenNoReachableIslandCanMakeALine()
        {
            BlockBoard board = Board("YB...", ".....", "..YYP", "..Y..", ".....");

            // From the corner only the yellow and blue pair is reachable; the island of three
            // yellows shares no row or column with it.
            Assert.True(board.IsBoardStuck(0, 0));
            // From row 2, column 2, the island of three yellows and a pink spans three valid cells
            // in row 2, which is room for a line.
            Assert.False(board.IsBoardStuck(2, 2));

            // Three yellows with no line of three cells to gather them in.
            board.GetBlock(2, 4).Type = Block.BlockType.Empty;
            Assert.True(board.IsBoardStuck(2, 2));
        }
    }

    static class BlockOrder
    {
        public static Block[] OrderByIndex(this Block[] blocks)
        {
            // The key row × 100 + column sorts by row, then by column, while columns stay below
            // 100. For example, (0,2) gives 2 and (1,0) gives 100. The array is sorted in place.
            System.Array.Sort(blocks, (a, b) => (a.RowIndex * 100 + a.ColumnIndex).CompareTo(b.RowIndex * 100 + b.ColumnIndex));
            return blocks;
        }
    }
}
