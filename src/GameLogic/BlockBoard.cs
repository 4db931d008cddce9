/*
 * Keeps a grid of blocks as an ArrayList of row ArrayLists, with each cell a BlockSlot holding a
 * Block, and raises creation, swap and removal notifications. Setup fills the grid from a seeded
 * random generator. Swap exchanges two blocks and empties each group of three or more twins found
 * around either moved block. IsBoardStuck first marks the blocks reachable from the cursor, then
 * looks for any reachable island that could still form a match. Block positions are found by
 * scanning the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameLogic
{
    public class BlockBoard
    {
        /// <summary>
        /// Slots stay fixed in slotRows. Swap moves blocks by reassigning Block, so a slot's
        /// content can change while its place does not.
        /// </summary>
        private class BlockSlot
        {
            public BlockBoard Owner;
            public Block Block;
            
            public BlockSlot(BlockBoard owner,Block block)
            {
                this.Owner = owner;
                this.Block = block;
            }
        }

        /// <summary>
        /// Null until a handler is added, so every raise site checks it before invoking.
        /// </summary>
        private NotifyCreationHandler NotifyCreationEvent;
        public event NotifyCreationHandler NotifyCreation
        {
            add { NotifyCreationEvent += value; }
            remove { NotifyCreationEvent -= value; }
        }
        public delegate void NotifyCreationHandler(Block block);

        private NotifySwapHandler NotifySwapEvent;
        public event NotifySwapHandler NotifySwap
        {
            add { NotifySwapEvent += value; }
            remove { NotifySwapEvent -= value; }
        }
        public delegate void NotifySwapHandler(Block blockA, Block blockB);

        private NotifyRemovalHandler NotifyRemovalEvent;
        public event NotifyRemovalHandler NotifyRemoval
        {
            add { NotifyRemovalEvent += value; }
            remove { NotifyRemovalEvent -= value; }
        }
        public delegate void NotifyRemovalHandler(Block block);

        /// <summary>
        /// Outer list of rows, each an ArrayList of BlockSlot. It is null until Setup, and RowCount
        /// treats that as zero rows.
        /// </summary>
        ArrayList slotRows;
        #region Properties
        public int RowCount
        {
            get
            {
                if (slotRows != null)
                {
                    return slotRows.Count;
                }
                return 0;
            }
        }
        public int ColumnCount
        {
            get 
            {
                // The first row's length stands for all rows, which holds because Setup and Clone
                // build every row with the same count.
                if (this.RowCount > 0)
                {
                    return (slotRows[0] as ArrayList).Count;
                }
                return 0;
            }
        }
        #endregion
        /// <summary>
        /// MemberwiseClone copies the fields, including the event delegates. slotRows is then
        /// replaced with new slots and new blocks owned by the clone. Only each block's Type is
        /// carried over, so changing the clone's blocks leaves this board's blocks as they are.
        /// </summary>
        public BlockBoard Clone()
        {
            BlockBoard clone;
            BlockSlot blockSlot;
            
            clone = this.MemberwiseClone() as BlockBoard;
            clone.slotRows = new ArrayList();
            for (int rowIndex = 0; rowIndex < this.RowCount;rowIndex++)
            {
                var row = new ArrayList();
                for (int columnIndex = 0; columnIndex < this.ColumnCount; columnIndex++)
                {
                    var clonedBlock = new Block(clone,this.GetBlock(rowIndex,columnIndex).Type);
                    blockSlot = new BlockSlot(clone,clonedBlock);
                    row.Add(blockSlot);
                }
                clone.slotRows.Add(row);
            }
            return clone;
        }
        /// <summary>
        /// Coordinates off the board return Block.Void instead of throwing, so callers can probe
        /// past an edge and test the result.
        /// </summary>
        public Block GetBlock(int row, int column)
        {
            var blockSlot = this.GetBlockSlot(row,column);
            if(blockSlot == null)
            {
                return Block.Void;
            }
            return blockSlot.Block;
        }
        /// <summary>
        /// Gathers every non-empty block before changing any of them. Each block's removal
        /// notification fires while it still has its old type, and only then is it set to Empty.
        /// </summary>
        public void Test_RemoveAll()
        {
            ArrayList blocksToRemove = new ArrayList();
            foreach (ArrayList row in this.slotRows)
            {
                foreach (BlockSlot blockSlot in row)
                {
                    if (blockSlot.Block.Type != Block.BlockType.Empty)
                    {
                        blocksToRemove.Add(blockSlot.Block);
                    }

                }
            }

            foreach (var block in blocksToRemove)
            {
                if (this.NotifyRemovalEvent != null)
                {
                    NotifyRemovalEvent(block as Block);
                }
                (block as Block).Type = Block.BlockType.Empty;
            }
        }
        private BlockSlot GetBlockSlot(int row, int column)
        {
            // Any row or column below zero or at or past the count gives null. For example, column
            // == ColumnCount is already out of range.
            if (row < 0 ||
                column < 0 ||
                row >= this.RowCount ||
                column >= this.ColumnCount)
            {
                return null;
            }
            return (slotRows[row] as ArrayList)[column] as BlockSlot;
        }
        /// <summary>
        /// The same seed gives the same layout. Each type is drawn as a value from 0 to 3. Creation
        /// notifications fire in generation order, before any mirroring. In a 2x2 board with mirror
        /// set, the blocks created at (0,0), (0,1), (1,0) and (1,1) end up at (1,1), (1,0), (0,1)
        /// and (0,0). Blocks from an earlier Setup are dropped without removal notifications.
        /// </summary>
        public void Setup(int rows, int columns, int seed, bool mirror)
        {
            Random random;
            ArrayList row;
            random = new Random(seed);
            slotRows = new ArrayList();
            for (int rowIndex = 0; rowIndex < rows; rowIndex++)
            {
                row = new ArrayList();
                for (int columnIndex = 0; columnIndex < columns; columnIndex++)
                {
                    var block = new Block(this,(Block.BlockType)random.Next(4));
                    row.Add(new BlockSlot(this, block));
                    if (NotifyCreationEvent != null)
                    {
                        NotifyCreationEvent(block);
                    }
                }
                // ArrayList.Reverse reverses the list in place. Reversing each row and then the
                // row order rotates the grid by half a turn.
                if (mirror)
                {
                    row.Reverse();
                }
                slotRows.Add(row);
            }
            if (mirror)
            {
                slotRows.Reverse();
            }
        }
        public int GetBlockRowIndex(Block block)
        {
            int rowIndex = 0;
            // Linear scan using Equals. It returns the first row holding the block, or -1 if the
            // block is not on the board.
            foreach (ArrayList row in this.slotRows)
            {
                foreach (BlockSlot blockSlot in row)
                {
                    if (blockSlot.Block.Equals(block))
                    {
                        return rowIndex;
                    }
                }
                rowIndex++;
            }
            return -1;
        }
        public int GetBlockColumnIndex(Block block)
        {
            // Reuses the row search, then scans only that row. The result is -1 whenever the block
            // is absent.
            int rowIndex = this.GetBlockRowIndex(block);
            if (rowIndex != -1)
            {
                ArrayList row = this.slotRows[rowIndex] as ArrayList;
                int columnIndex = 0;
                foreach (BlockSlot blockSlot in row)
                {
                    if (blockSlot.Block.Equals(block))
                    {
                        return columnIndex;
                    }
                    columnIndex++;
                }
            }
            return -1;
        }
        /// <summary>
        /// The list is new, but it holds the board's own Block objects, so setting a block's Type
        /// through it changes the board. A row index off the board gives ColumnCount entries of
        /// Block.Void.
        /// </summary>
        public ArrayList GetDetachedRow(int rowIndex)
        {
            ArrayList clonedRow;
            clonedRow = new ArrayList();
            for (int columnIndex = 0; columnIndex < this.ColumnCount;columnIndex++)
            {
                clonedRow.Add(this.GetBlock(rowIndex, columnIndex));
            }
            return clonedRow;
        }
        public ArrayList GetDetachedColumn(int columnIndex)
        {
            ArrayList clonedColumn;
            
            clonedColumn = new ArrayList();
            for (int rowIndex = 0; rowIndex < this.RowCount; rowIndex++)
            {
                clonedColumn.Add(this.GetBlock(rowIndex, columnIndex));
            }
            return clonedColumn;
        }
        public void Swap(Block blockA, Block blockB)
        {
            // The guards run in order and return quietly. Nothing is exchanged and no notification
            // fires unless both blocks are non-void and sit in valid slots.
            if (blockA.IsVoid || blockB.IsVoid)
            {
                return;
            }
            // The slot is located from the block's own RowIndex and ColumnIndex, not by searching
            // the grid.
            BlockSlot blockSlotA = this.GetBlockSlot(blockA.RowIndex, blockA.ColumnIndex);
            if (blockSlotA == null || ! blockSlotA.Block.IsValid)
            {
                return;
            }
            BlockSlot blockSlotB = this.GetBlockSlot(blockB.RowIndex, blockB.ColumnIndex);
            if (blockSlotB == null || !blockSlotB.Block.IsValid)
            {
                return;
            }
            // Listeners are notified before the exchange, while each slot still holds its original
            // block.
            if (this.NotifySwapEvent != null)
            {
                this.NotifySwapEvent(blockSlotA.Block, blockSlotB.Block);
            }

            blockSlotA.Block = blockB;
            blockSlotB.Block = blockA;
            // Matches are collected around both moved blocks. A block found from both sides is
            // kept only once, so its removal notification fires once.
            List<Block> blocksToRemove = new List<Block>();
            List<Block> removeBlocks = GetRemoveBlocks(blockA);
            removeBlocks.AddRange(GetRemoveBlocks(blockB));
            foreach (var block in removeBlocks)
            {
                if (!blocksToRemove.Contains(block))
                {
                    blocksToRemove.Add(block);
                } 
            }
            foreach (var block in blocksToRemove)
            {
                if (this.NotifyRemovalEvent != null)
                {
                    this.NotifyRemovalEvent(block);
                }
                // Removed blocks stay in their slots with type Empty rather than being taken out
                // of the grid.
                block.Type = Block.BlockType.Empty;
            }
        }
        private List<Block> GetRemoveBlocks(Block block)
        {
            List<Block> blocksToRemoveByColumnRemove = block.GetColumnTwins();
            List<Block> blocksToRemoveByRowRemove = block.GetRowTwins();
            // A direction counts only with at least three twins. For example, 2 column twins and 4
            // row twins give just the 4 row blocks.
            if (blocksToRemoveByColumnRemove.Count < 3)
            {
                blocksToRemoveByColumnRemove.Clear();
            }
            if (blocksToRemoveByRowRemove.Count < 3)
            {
                blocksToRemoveByRowRemove.Clear();
            }
            List<Block> blocksToRemove = new List<Block>();
            blocksToRemoveByColumnRemove.AddRange(blocksToRemoveByRowRemove);
            // Merges the two directions without duplicates, so a block at the crossing of a row
            // and a column match appears once.
            foreach (Block twin in blocksToRemoveByColumnRemove)
            {
                if (!blocksToRemove.Contains(twin))
                {
                    blocksToRemove.Add(twin);
                }
            }
            return blocksToRemove;
        }

        #region Stuck detection
        internal bool IsBoardStuck(int cursorRowIndex, int cursorColumnIndex)
        {
            // Must run first, because IsIslandStuck reads the IsReachable flags it sets. The
            // search returns false at the first cell whose island is not stuck, and a board with
            // no rows returns true.
            this.CalculateReachFrom(cursorRowIndex, cursorColumnIndex);
            for (int rowIndex = 0; rowIndex < this.RowCount; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < this.ColumnCount; columnIndex++)
                {
                    if (!this.IsIslandStuck(rowIndex, columnIndex))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        private bool IsIslandStuck(int row, int column)
        {
            Block block;
            List<Block> island;
            int[] colorCounters;
            bool foundOtherIsland;
            Block islandBlock;
            int highestCounter = 0;
            block = this.GetBlock(row, column);
            // Unreachable blocks count as stuck, so they never keep the board alive.
            if (!block.IsReachable)
            {
                return true;
            }

            island = block.GetIsland();
            colorCounters = new int[4];
            foundOtherIsland = false;

            // Counts valid blocks per type and notes whether any of them reports enough neighbour
            // space for 3. The two tests are independent: for example, 3 blocks of type 1 plus a
            // single type-2 block with room is enough to return false.
            for (int blockIndex = 0; blockIndex < island.Count; blockIndex++)
            {
                islandBlock = island[blockIndex];
                if (islandBlock.IsValid)
                {
                    // Indexes by type value, which only works for the 0 to 3 types that Setup
                    // produces.
                    colorCounters[(int)(islandBlock.Type)]++;
                    if (!foundOtherIsland)
                    {
                        foundOtherIsland = islandBlock.IsNeighbourSpaceBigEnough(3);
                    }
                }
            }

            highestCounter = Math.Max(highestCounter, colorCounters[0]);
            highestCounter = Math.Max(highestCounter, colorCounters[1]);
            highestCounter = Math.Max(highestCounter, colorCounters[2]);
            highestCounter = Math.Max(highestCounter, colorCounters[3]);

            if (highestCounter >= 3)
            {
                if (foundOtherIsland)
                {
                    return false;
                }
            }
            return true;
        }
        private void CalculateReachFrom(int rowIndex, int columnIndex)
        {
            // Only non-empty blocks are reset, so Empty blocks keep whatever IsReachable value
            // they had before.
            foreach (ArrayList row in this.slotRows)
            {
                foreach (BlockSlot blockslot in row)
                {
                    if (blockslot.Block.Type != Block.BlockType.Empty)
                    {
                        blockslot.Block.IsReachable = false;
                    }
                }
            }
            TraceReach(this.GetBlock(rowIndex, columnIndex), new List<Block>());

        }
        /// <summary>
        /// Recursive depth-first flood fill. The visited list stops each block from being expanded
        /// twice. An invalid start block is recorded as visited and ends that branch.
        /// </summary>
        private void TraceReach(Block fromBlock, List<Block> visited)
        {
            if (visited.Contains(fromBlock))
            {
                return;
            }
            visited.Add(fromBlock);
            if (fromBlock.IsValid)
            {
                fromBlock.IsReachable = true;
            }
            else
            {
                return;
            }

            // In each direction, the walk skips invalid blocks until it reaches a valid one or
            // Void. Whichever it stops at is passed to the recursion, which marks only valid
            // blocks as reachable.
            Block testBlock = fromBlock.Above;

            while (!testBlock.IsValid)
            {
                if (testBlock.IsVoid)
                {
                    break;
                }
                testBlock = testBlock.Above;
            }
                TraceReach(testBlock, visited);

                testBlock = fromBlock.Below;
                while (!testBlock.IsValid)
                {
                    if (testBlock.IsVoid)
                    {
                        break;
                    }
                    testBlock = testBlock.Below;
                }
                TraceReach(testBlock, visited);

                testBlock = fromBlock.Left;
                while (!testBlock.IsValid)
                {
                    if (testBlock.IsVoid)
                    {
                        break;
                    }
                    testBlock = testBlock.Left;
                }
                TraceReach(testBlock, visited);


                testBlock = fromBlock.Right;
                while (!testBlock.IsValid)
                {
                    if (testBlock.IsVoid)
                    {
                        break;
                    }
                    testBlock = testBlock.Right;

                }
                TraceReach(testBlock, visited);
        }
        #endregion
    }
}
