using System;
using System.Collections.Generic;

namespace GameLogic
{
    /// <summary>
    /// One star on a BlockBoard. A block never leaves its board; a swap moves it to another slot,
    /// so its row and column are looked up from the board each time. A removed block stays on the
    /// board as Empty.
    /// </summary>
    public class Block
    {
        /// <summary>
        /// The first four are the colours Setup deals with random.Next(4), in the order of the
        /// models Star1 to Star4.
        /// </summary>
        public enum BlockType { Yellow, Blue, Pink, Brown, Empty }

        /// <summary>
        /// Stands for every cell off the board. It has no owner, so its neighbours are Void too.
        /// </summary>
        public static readonly Block Void = new Block(null, BlockType.Empty);

        private BlockBoard owner;
        private BlockType type;
        private bool isReachable = false;

        public Block(BlockBoard owner, BlockType type)
        {
            this.owner = owner;
            this.type = type;
        }

        public BlockType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        public bool IsVoid
        {
            get { return this.owner == null; }
        }

        public bool IsValid
        {
            get { return this.owner != null && this.type != BlockType.Empty; }
        }

        public bool IsReachable
        {
            get { return this.isReachable; }
            set { this.isReachable = value; }
        }

        public int RowIndex
        {
            get { return this.owner == null ? -1 : this.owner.GetBlockRowIndex(this); }
        }

        public int ColumnIndex
        {
            get { return this.owner == null ? -1 : this.owner.GetBlockColumnIndex(this); }
        }

        /// <summary>
        /// Row indices grow downward, so the block above is one row less.
        /// </summary>
        public Block Above { get { return this.Neighbour(-1, 0); } }
        public Block Below { get { return this.Neighbour(1, 0); } }
        public Block Left { get { return this.Neighbour(0, -1); } }
        public Block Right { get { return this.Neighbour(0, 1); } }

        private Block Neighbour(int rowStep, int columnStep)
        {
            if (this.owner == null)
            {
                return Void;
            }
            return this.owner.GetBlock(this.RowIndex + rowStep, this.ColumnIndex + columnStep);
        }

        /// <summary>
        /// Collects the unbroken run through this block, both ways along one axis, of blocks that
        /// pass the test. This block is always the first entry.
        /// </summary>
        private List<Block> GetRun(int rowStep, int columnStep, Predicate<Block> belongs)
        {
            List<Block> run = new List<Block>();
            run.Add(this);
            for (int sign = -1; sign <= 1; sign += 2)
            {
                Block block = this.Neighbour(sign * rowStep, sign * columnStep);
                while (belongs(block))
                {
                    run.Add(block);
                    block = block.Neighbour(sign * rowStep, sign * columnStep);
                }
            }
            return run;
        }

        private bool IsTwin(Block block)
        {
            return block.IsValid && block.Type == this.type;
        }

        public List<Block> GetRowTwins()
        {
            return this.GetRun(0, 1, this.IsTwin);
        }

        public List<Block> GetColumnTwins()
        {
            return this.GetRun(1, 0, this.IsTwin);
        }

        /// <summary>
        /// True when the valid blocks in an unbroken line through this block, in its row or in its
        /// column, number at least size.
        /// </summary>
        public bool IsNeighbourSpaceBigEnough(int size)
        {
            Predicate<Block> valid = delegate(Block block) { return block.IsValid; };
            return this.GetRun(0, 1, valid).Count >= size || this.GetRun(1, 0, valid).Count >= size;
        }

        /// <summary>
        /// This block and every valid block joined to it through directly adjacent valid blocks.
        /// An invalid block is an island of its own.
        /// </summary>
        public List<Block> GetIsland()
        {
            List<Block> island = new List<Block>();
            island.Add(this);
            if (!this.IsValid)
            {
                return island;
            }
            for (int index = 0; index < island.Count; index++)
            {
                Block block = island[index];
                foreach (Block next in new Block[] { block.Above, block.Below, block.Left, block.Right })
                {
                    if (next.IsValid && !island.Contains(next))
                    {
                        island.Add(next);
                    }
                }
            }
            return island;
        }
    }
}
