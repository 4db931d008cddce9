/*
 * Keeps a cursor on one block of a BlockBoard. Each move method searches one direction past
 * invalid blocks and pushes the block it reaches onto a stack. PopToValidBlock unwinds that stack
 * to the most recent block that is still valid, and the constructor seeds the stack so a fallback
 * exists before any move.
 */
using System;
using System.Collections.Generic;

namespace GameLogic
{
    class Cursor
    {
        private BlockBoard board;
        private Colotristar.BlockRenderer renderer;
        /// <summary>
        /// Pop returns the block most recently added.
        /// </summary>
        private Stack<Block> trace = new Stack<Block>();

        public Cursor(BlockBoard board, Colotristar.BlockRenderer renderer)
        {
            this.board = board;
            this.renderer = renderer;
            // The start cell is row 4, column 4; GetBlock takes the row first, as in the loops
            // below.
            currentBlock = board.GetBlock(4, 4);

            // Every block is pushed in row order, so the deepest fallback is the whole board,
            // tried from the last block of the last row backward.
            for (int y = 0; y < board.RowCount; y++)
            {
                for (int x = 0; x < board.ColumnCount; x++)
                {
                    this.AddToTrace(board.GetBlock(y, x));
                }
            }

            bool reachedStart = false;

            // Then the blocks before the start, in row order. With eight columns that is rows 0 to
            // 3 plus four blocks of row 4, 36 blocks, so a fallback from the start first tries the
            // block just before it in row order.
            for (int y = 0; y < board.RowCount; y++)
            {
                for (int x = 0; x < board.ColumnCount; x++)
                {
                    if (y == 4 && x == 4)
                        reachedStart = true;
                    if (reachedStart)
                        break;
                    this.AddToTrace(board.GetBlock(y, x));
                }
                if (reachedStart)
                    break;
            }

            // The start block ends on top, where PopToValidBlock expects the current block to be.
            this.AddToTrace(currentBlock);

            this.renderer.AttachCursor(this);
        }

        private void AddToTrace(Block block)
        {
            this.trace.Push(block);
        }

        public void PopToValidBlock()
        {
            // The top entry is normally the current block. It is popped and re-pushed if it is
            // still valid. When no valid block is left in the trace, the last one popped is kept.
            Block block = this.trace.Pop();
            // Invalid entries are dropped for good. The stack cannot run empty between calls
            // because the chosen block, valid or not, is always pushed back.
            while(!block.IsValid)
            {
                if(this.trace.Count > 0)
                    block = this.trace.Pop();
                else
                    break;
            }
            this.currentBlock = block;
            AddToTrace(this.currentBlock);
        }

        private Block currentBlock = Block.Void;
        public Block CurrentBlock { get { return currentBlock; } }

        public void Up()
        {
            // Walks upward past invalid blocks and stops at a void one. Only if the walk ends on a
            // valid block does the cursor move, play the sound and push that block; otherwise
            // nothing changes.
            Block b = currentBlock.Above;
            while (!b.IsValid)
            {
                if (b.IsVoid)
                    break;
                b = b.Above;
            }
            if (b.IsValid)
            {
                Colotristar.GameClass.PlaySound("move");
                currentBlock = b;
                this.AddToTrace(this.currentBlock);
            }
        }

        public void Left()
        {
            // Same search as Up, going left.
            Block b = currentBlock.Left;
            while (!b.IsValid)
            {
                if (b.IsVoid)
                    break;
                b = b.Left;
            }
            if (b.IsValid)
            {
                Colotristar.GameClass.PlaySound("move");
                currentBlock = b;
                this.AddToTrace(this.currentBlock);
            }
        }

        public void Down()
        {
            // Same search as Up, going down.
            Block b = currentBlock.Below;
            while (!b.IsValid)
            {
                if (b.IsVoid)
                    break;
                b = b.Below;
            }
            if (b.IsValid)
            {
                Colotristar.GameClass.PlaySound("move");
                currentBlock = b;
                this.AddToTrace(this.currentBlock);
            }
        }

        public void Right()
        {
            // Same search as Up, going right.
            Block b = currentBlock.Right;
            while (!b.IsValid)
            {
                if (b.IsVoid)
                    break;
                b = b.Right;
            }
            if (b.IsValid)
            {
                Colotristar.GameClass.PlaySound("move");
                currentBlock = b;
                this.AddToTrace(this.currentBlock);
            }
        }
    }
}
