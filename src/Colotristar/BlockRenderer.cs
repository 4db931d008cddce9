/*
 * Keeps per-block animation state for one player's board and draws the blocks as 3D star models,
 * followed by the board itself. The board logic reports block creation, swaps and removals through
 * events. The handlers create or flag an InternalBlockInfo, stored both in a hashtable keyed by
 * block and in a list used for iteration. Update advances cursor spin, swap and removal timers
 * from game time, and holds removal animations back while any swap runs. A block's info is
 * dropped, and the player's score raised, only when its removal animation ends. Draw picks one of
 * three render paths per block, then draws the board tinted by a colour spectrum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLogic;
using Colotristar.Content;
using Model = Colotristar.Content.Definition.Model;
using GraphicsModel = Microsoft.Xna.Framework.Graphics.Model;

namespace Colotristar
{
    /// <summary>
    /// One renderer serves one player; playerNumber decides which global score counter its removals
    /// feed.
    /// </summary>
    class BlockRenderer
    {
        /// <summary>
        /// Stays null until AttachBoard is called; Draw reads its RowCount and ColumnCount, so the
        /// board must be attached before the first Draw.
        /// </summary>
        private GameLogic.BlockBoard attachedBoard;
        /// <summary>
        /// Update dereferences CurrentBlock every frame, so AttachCursor must be called before the
        /// first Update.
        /// </summary>
        private GameLogic.Cursor attachedCursor;

        /// <summary>
        /// Both flags are recomputed from scratch in every Update; their values from the previous
        /// frame are used to play a sound only when an animation begins.
        /// </summary>
        private bool isSwapping = false;
        private bool isRemoving = false;

        /// <summary>
        /// Advanced in Update; its CurrentColor tints the board model in RenderBoard.
        /// </summary>
        private Spectrum spectrum = new Spectrum();

        /// <summary>
        /// A value of 1 feeds GameClass.Score; any other value feeds GameClass.Score2.
        /// </summary>
        private int playerNumber = 1;

        /// <summary>
        /// Renderer-side state for one block: orientation, swap and removal timers, and the model
        /// to draw.
        /// </summary>
        private class InternalBlockInfo
        {
            public enum SwapDir { Left, Right , Down, Up }
            /// <summary>
            /// A single generator shared by all infos, used only to give each new block its own
            /// spin speed.
            /// </summary>
            public static Random RND = new Random();
            
            /// <summary>
            /// Accumulates only while the cursor is on this block, so other blocks keep whatever
            /// angle they last reached.
            /// </summary>
            public Vector3 Rotation = Vector3.Zero;
            /// <summary>
            /// Spin rate in radians per second on each axis.
            /// </summary>
            public Vector3 RotationSpeed = Vector3.Zero;

            public bool Removing = false;
            /// <summary>
            /// Seconds of removal animation so far; it advances only on frames with no swap
            /// running.
            /// </summary>
            public float RemoveAge = 0;
            /// <summary>
            /// Grows at 200 per second and scales the Z offset in RenderBlockRemove, so the motion
            /// widens over time.
            /// </summary>
            public float RemoveAmp = 0;

            public bool Swapping = false;
            /// <summary>
            /// Angle in radians that runs from 0 to π at 3 per second, so a swap lasts about π/3 ≈
            /// 1.05 seconds.
            /// </summary>
            public float SwapAge = 0;
            public SwapDir SwapDirection;
            /// <summary>
            /// Cell the block occupied when the swap event fired; RenderBlockSwap animates from
            /// this cell, not from the block's current indices.
            /// </summary>
            public int SwapSourceRow;
            public int SwapSourceColumn;

            /// <summary>
            /// Undefined makes every render path skip drawing this block.
            /// </summary>
            public Model Model = Model.Undefined;

            /// <summary>
            /// Sign of the swap arc angle; both blocks in a swap get the same sign.
            /// </summary>
            public float SwapRotationSign = 1;

            public Block Block = null;

            public float SelectionAge = 0;
            public float SelectionAmp = 0;
        }

        /// <summary>
        /// Holds the same infos as listBlockInfos and is used for lookups by block. Any add or
        /// remove must update both collections.
        /// </summary>
        private Hashtable blockInfosTable = new Hashtable();//<Block , InternalBlockInfo>
        /// <summary>
        /// Keeps creation order; this is the iteration order for Update and Draw.
        /// </summary>
        private List<InternalBlockInfo> listBlockInfos = new List<InternalBlockInfo>(); 

        public BlockRenderer(int playerNumber)
        {
            this.playerNumber = playerNumber;
        }

        /// <summary>
        /// Each call adds another subscription to the three board events.
        /// </summary>
        public void AttachBoard(BlockBoard boardLogic)
        {
            attachedBoard = boardLogic;

            boardLogic.NotifyCreation += new BlockBoard.NotifyCreationHandler(OnNotifyCreation);
            boardLogic.NotifyRemoval += new BlockBoard.NotifyRemovalHandler(OnNotifyRemoval);
            boardLogic.NotifySwap += new BlockBoard.NotifySwapHandler(OnNotifySwap);
        }

        public void AttachCursor(Cursor cursor)
        {
            attachedCursor = cursor;
        }

        /// <summary>
        /// Stays false while the last blocks are still animating their removal, because infos leave
        /// the list only when that animation ends.
        /// </summary>
        public bool IsBoardEmpty
        {
            get
            {
                return (listBlockInfos.Count == 0);
            }
        }

        /*********************/

        #region EVENT_RECEIVERS
        private void OnNotifyCreation(Block block)
        {
            CreateNewBlockInfo(block);
        }

        /// <summary>
        /// Both blocks must already have infos: a Hashtable returns null for a missing key, and the
        /// field writes below would then throw.
        /// </summary>
        private void OnNotifySwap(Block blockA, Block blockB)
        {
            InternalBlockInfo infoA = blockInfosTable[blockA] as InternalBlockInfo;
            InternalBlockInfo infoB = blockInfosTable[blockB] as InternalBlockInfo;

            infoA.Swapping = true;
            infoA.SwapAge = 0;

            infoB.Swapping = true;
            infoB.SwapAge = 0;

            // Captures each block's position as it reports it when the event fires; Draw uses
            // these values for the whole swap animation.
            infoA.SwapSourceRow = blockA.RowIndex;
            infoA.SwapSourceColumn = blockA.ColumnIndex;

            infoB.SwapSourceRow = blockB.RowIndex;
            infoB.SwapSourceColumn = blockB.ColumnIndex;

            // The four neighbour checks are independent. If none of them matches, SwapDirection
            // and SwapRotationSign keep their earlier values.
            if (blockA.Left.Equals(blockB))
            {
                infoA.SwapDirection = InternalBlockInfo.SwapDir.Left;
                infoB.SwapDirection = InternalBlockInfo.SwapDir.Right;

                infoA.SwapRotationSign = -1;
                infoB.SwapRotationSign = -1;
            }

            if (blockA.Right.Equals(blockB))
            {
                infoA.SwapDirection = InternalBlockInfo.SwapDir.Right;
                infoB.SwapDirection = InternalBlockInfo.SwapDir.Left;

                infoA.SwapRotationSign = 1;
                infoB.SwapRotationSign = 1;
            }

            if (blockA.Above.Equals(blockB))
            {
                infoA.SwapDirection = InternalBlockInfo.SwapDir.Up;
                infoB.SwapDirection = InternalBlockInfo.SwapDir.Down;

                infoA.SwapRotationSign = -1;
                infoB.SwapRotationSign = -1;
            }

            if (blockA.Below.Equals(blockB))
            {
                infoA.SwapDirection = InternalBlockInfo.SwapDir.Down;
                infoB.SwapDirection = InternalBlockInfo.SwapDir.Up;

                infoA.SwapRotationSign = 1;
                infoB.SwapRotationSign = 1;
            }

        }
        /// <summary>
        /// Only flags the block. The info stays in both collections until Update has played the
        /// removal animation.
        /// </summary>
        private void OnNotifyRemoval(Block block)
        {
            InternalBlockInfo info = blockInfosTable[block] as InternalBlockInfo;

            info.Removing = true;
            info.RemoveAge = 0;
        }

        /// <summary>
        /// The ContainsKey guard makes a repeated call a no-op, so each block adds exactly one
        /// point. The call also reports the current puzzle, the new score and the elapsed match
        /// time truncated to whole seconds.
        /// </summary>
        private void RemoveBlockPermanently(Block block)
        {
            if (blockInfosTable.ContainsKey(block))
            {
                if (playerNumber == 1)
                {
                    GameClass.Score++;
                    SaveData.Data.NotifyScore(GameClass.CurrentPuzzleId, GameClass.Score, (int)GameClass.ElapsedMatchTime);
                }
                else
                {
                    GameClass.Score2++;
                    SaveData.Data.NotifyScore(GameClass.CurrentPuzzleId, GameClass.Score2, (int)GameClass.ElapsedMatchTime);
                }
                // The list entry is found through the table, so it must be removed before the
                // table entry.
                listBlockInfos.Remove(blockInfosTable[block] as InternalBlockInfo);
                blockInfosTable.Remove(block);
            }
        }

        #endregion EVENT_RECEIVERS

        /*********************/
        private InternalBlockInfo GetBlockInfo(Block block)
        {
            if (!blockInfosTable.ContainsKey(block))
            {
                CreateNewBlockInfo(block);
            }
            return blockInfosTable[block] as InternalBlockInfo;
        }

        public bool IsSwapping
        {
            get
            {
                return this.isSwapping;
            }
        }

        public bool IsRemoving
        {
            get
            {
                return this.isRemoving;
            }
        }

        /// <summary>
        /// True if the last Update advanced either a swap or a removal.
        /// </summary>
        public bool IsAnimating
        {
            get
            {
                return (this.IsRemoving || this.IsSwapping);
            }
        }

        /// <summary>
        /// Repeated notifications for the same block are ignored, so an existing info keeps its
        /// timers and spin.
        /// </summary>
        private void CreateNewBlockInfo(Block block)
        {            
            if (!blockInfosTable.ContainsKey(block))
            {
                InternalBlockInfo info = new InternalBlockInfo();
                // The four colours map to four star models; any other type gets Undefined and is
                // never drawn.
                switch(block.Type)
                {
                    case Block.BlockType.Yellow:
                        info.Model = Model.Star1;   
                        break;
                    case Block.BlockType.Blue:
                        info.Model = Model.Star2;      
                        break;
                    case Block.BlockType.Pink:
                        info.Model = Model.Star3;        
                        break;
                    case Block.BlockType.Brown:
                        info.Model = Model.Star4;
                        break;
                    default:
                        info.Model = Model.Undefined;
                        break;
                }

                // X and Y spin rates fall in [1, 3) and Z in [0, 2) radians per second; one draw
                // might give (1.4, 2.9, 0.6).
                info.RotationSpeed = new Vector3(1 + 2 * (float)InternalBlockInfo.RND.NextDouble(), 1 + 2 * (float)InternalBlockInfo.RND.NextDouble(), 2 * (float)InternalBlockInfo.RND.NextDouble());
                
                info.Block = block;                
                blockInfosTable.Add(block, info);

                listBlockInfos.Add(info);
            }
        }

        /*********************/
        private void RenderBlock(Matrix view, Matrix projection, InternalBlockInfo blockInfo, int row, int column, int rowTotal, int columnTotal , bool stuck)
        {
            Vector3 rotation = blockInfo.Rotation;

            int blockSize = 120;

            // With blockSize 120 and 6 columns, x = column*120 - 360 + 60, so column 0 lands at
            // -300 and column 5 at 300. With 8 rows, row 0 lands at y = 540 and row 7 at y = -300.
            Vector3 position = new Vector3(column * blockSize - (int)(blockSize * columnTotal / 2f) + blockSize / 2f, -row * blockSize + (int)(blockSize * rowTotal / 2f) + blockSize / 2f, 0);

            if (!blockInfo.Model.Equals(Model.Undefined))
            {
                GraphicsModel model = Manager.Instance.Get<GraphicsModel>(blockInfo.Model);
                Matrix[] modelTransforms = new Matrix[model.Bones.Count];
                model.CopyAbsoluteBoneTransformsTo(modelTransforms);

                foreach (ModelMesh mesh in model.Meshes)
                {
                    BasicEffect e = (mesh.Effects[0] as BasicEffect);
                    e.EnableDefaultLighting();                    
                    // The model spins about its own origin first, then moves to its cell. The
                    // uniform scale of 2 comes last, so it also doubles the grid spacing to 240
                    // units.
                    e.World = modelTransforms[mesh.ParentBone.Index] * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position) * Matrix.CreateScale(2f);
                    e.View = view;
                    e.Projection = projection;

                    // An open menu darkens every block to 0.05 grey; otherwise a stuck board draws
                    // it at 0.5 grey. The saved colours are written back right after drawing, so
                    // later draws with the same effect use its normal colours.
                    if (GameClass.InGameMenuVisible == false)
                    {
                        if (!stuck)
                        {
                            mesh.Draw();
                        }
                        else
                        {
                            Vector3 saveDiffuse = e.DiffuseColor;
                            Vector3 saveSpecular = e.SpecularColor;
                            e.DiffuseColor = new Vector3(0.5f, 0.5f, 0.5f);
                            e.SpecularColor = new Vector3(0.5f, 0.5f, 0.5f);
                            mesh.Draw();
                            e.DiffuseColor = saveDiffuse;
                            e.SpecularColor = saveSpecular;
                        }
                    }
                    else 
                    {
                        Vector3 saveDiffuse = e.DiffuseColor;
                        Vector3 saveSpecular = e.SpecularColor;
                        e.DiffuseColor = new Vector3(0.05f, 0.05f, 0.05f);
                        e.SpecularColor = new Vector3(0.05f, 0.05f, 0.05f);
                        mesh.Draw();
                        e.DiffuseColor = saveDiffuse;
                        e.SpecularColor = saveSpecular;
                    }
                }
            }
        }
        /// <summary>
        /// Called with the source cell. It steps one cell in SwapDirection to find the target, then
        /// moves the block along a half circle between the two cells.
        /// </summary>
        private void RenderBlockSwap(Matrix view, Matrix projection, InternalBlockInfo blockInfo, int row, int column, int rowTotal, int columnTotal , bool stuck)
        {
            Vector3 rotation = blockInfo.Rotation;

            int blockSize = 120;

            Vector3 positionInitial = new Vector3(column * blockSize - (int)(blockSize * columnTotal / 2f) + blockSize / 2f, -row * blockSize + (int)(blockSize * rowTotal / 2f) + blockSize / 2f, 0);

            Matrix tr = Matrix.Identity;

            switch (blockInfo.SwapDirection)
            {
                case InternalBlockInfo.SwapDir.Up:
                    // Row indices grow downward on screen (y = -row*120), so Up steps to the
                    // previous row.
                    row--;
                    tr = Matrix.CreateRotationX(blockInfo.SwapRotationSign * blockInfo.SwapAge);
                    break;
                case InternalBlockInfo.SwapDir.Down:
                    row++;
                    tr = Matrix.CreateRotationX(blockInfo.SwapRotationSign * blockInfo.SwapAge);
                    break;
                case InternalBlockInfo.SwapDir.Right:
                    column++;
                    tr = Matrix.CreateRotationY(blockInfo.SwapRotationSign * blockInfo.SwapAge);
                    break;
                case InternalBlockInfo.SwapDir.Left:
                    column--;
                    tr = Matrix.CreateRotationY(blockInfo.SwapRotationSign * blockInfo.SwapAge);
                    break;
            }

            Vector3 positionFinal = new Vector3(column * blockSize - (int)(blockSize * columnTotal / 2f) + blockSize / 2f, -row * blockSize + (int)(blockSize * rowTotal / 2f) + blockSize / 2f, 0);

            // The pivot is halfway between the two cells; for a right swap from column 0 to 1 in a
            // 6-column grid, that is x = -240, between -300 and -180.
            Vector3 middlePosition = (positionFinal - positionInitial) / 2f + positionInitial;

            // The transform moves the pivot to the origin, rotates, and moves it back. At SwapAge
            // π/2 a horizontal swap puts the block 60 units in front of or behind the board plane;
            // at π it sits on the target cell.
            tr = Matrix.CreateTranslation(-middlePosition) * tr * Matrix.CreateTranslation(middlePosition);

            Vector3 position = Vector3.Transform(positionInitial, tr);

            if (!blockInfo.Model.Equals(Model.Undefined))
            {
                GraphicsModel model = Manager.Instance.Get<GraphicsModel>(blockInfo.Model);
                Matrix[] modelTransforms = new Matrix[model.Bones.Count];
                model.CopyAbsoluteBoneTransformsTo(modelTransforms);

                foreach (ModelMesh mesh in model.Meshes)
                {
                    BasicEffect e = (mesh.Effects[0] as BasicEffect);
                    e.EnableDefaultLighting();                    
                    e.World = modelTransforms[mesh.ParentBone.Index] * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position) * Matrix.CreateScale(2f);
                    e.View = view;
                    e.Projection = projection;

                    if (GameClass.InGameMenuVisible == false)
                    {
                        if (!stuck)
                        {
                            mesh.Draw();
                        }
                        else
                        {
                            Vector3 saveDiffuse = e.DiffuseColor;
                            Vector3 saveSpecular = e.SpecularColor;
                            e.DiffuseColor = new Vector3(0.5f, 0.5f, 0.5f);
                            e.SpecularColor = new Vector3(0.5f, 0.5f, 0.5f);
                            mesh.Draw();
                            e.DiffuseColor = saveDiffuse;
                            e.SpecularColor = saveSpecular;
                        }
                    }
                    else 
                    {
                        Vector3 saveDiffuse = e.DiffuseColor;
                        Vector3 saveSpecular = e.SpecularColor;
                        e.DiffuseColor = new Vector3(0.05f, 0.05f, 0.05f);
                        e.SpecularColor = new Vector3(0.05f, 0.05f, 0.05f);
                        mesh.Draw();
                        e.DiffuseColor = saveDiffuse;
                        e.SpecularColor = saveSpecular;
                    }
                }
            }
        }
        /// <summary>
        /// Draws a removed block moving along Z from its cell while staying at the same x and y.
        /// </summary>
        private void RenderBlockRemove(Matrix view, Matrix projection, InternalBlockInfo blockInfo, int row, int column, int rowTotal, int columnTotal, bool stuck)
        {
            Vector3 rotation = blockInfo.Rotation;

            int blockSize = 120;

            Vector3 origin = new Vector3(column * blockSize - (int)(blockSize * columnTotal / 2f) + blockSize / 2f, -row * blockSize + (int)(blockSize * rowTotal / 2f) + blockSize / 2f, 0);

            Vector3 position = origin;
            // Amp is 200*age, so Z ≈ 2000*age*(sin(2.5*age + π/4) - 0.7). It starts near 0 and
            // peaks around +188 at age ≈ 0.31. It crosses 0 near age 0.63 and reaches about -5500
            // at age 1.8, when the block is removed.
            position.Z = 10 * blockInfo.RemoveAmp * ((float)Math.Sin(2.5f * blockInfo.RemoveAge + Math.PI / 4) - 0.7f);

            if (!blockInfo.Model.Equals(Model.Undefined))
            {
                GraphicsModel model = Manager.Instance.Get<GraphicsModel>(blockInfo.Model);
                Matrix[] modelTransforms = new Matrix[model.Bones.Count];
                model.CopyAbsoluteBoneTransformsTo(modelTransforms);

                foreach (ModelMesh mesh in model.Meshes)
                {
                    BasicEffect e = (mesh.Effects[0] as BasicEffect);
                    e.EnableDefaultLighting();                    
                    e.World = modelTransforms[mesh.ParentBone.Index] * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position) * Matrix.CreateScale(2f);
                    e.View = view;
                    e.Projection = projection;

                    if (GameClass.InGameMenuVisible == false)
                    {
                        if (!stuck)
                        {
                            mesh.Draw();
                        }
                        else
                        {
                            Vector3 saveDiffuse = e.DiffuseColor;
                            Vector3 saveSpecular = e.SpecularColor;
                            e.DiffuseColor = new Vector3(0.5f, 0.5f, 0.5f);
                            e.SpecularColor = new Vector3(0.5f, 0.5f, 0.5f);
                            mesh.Draw();
                            e.DiffuseColor = saveDiffuse;
                            e.SpecularColor = saveSpecular;
                        }
                    }
                    else
                    {
                        Vector3 saveDiffuse = e.DiffuseColor;
                        Vector3 saveSpecular = e.SpecularColor;
                        e.DiffuseColor = new Vector3(0.05f, 0.05f, 0.05f);
                        e.SpecularColor = new Vector3(0.05f, 0.05f, 0.05f);
                        mesh.Draw();
                        e.DiffuseColor = saveDiffuse;
                        e.SpecularColor = saveSpecular;
                    }
                }
            }
        }

        /*********************/
        public void Update(GameTime gameTime)
        {
            spectrum.Update(gameTime);

            // True when the previous frame ended with no swap, so the swap sound plays only on the
            // frame a swap starts.
            bool wasSwapping = false;

            if (!isSwapping)
            {
                wasSwapping = true;
            }

            bool wasRemoving = false;

            if (!isRemoving)
            {
                wasRemoving = true;
            }

            isSwapping = false;
            isRemoving = false;

            // Removing infos are copied into a separate list, because RemoveBlockPermanently edits
            // listBlockInfos and that list cannot change while it is being enumerated.
            ArrayList removeDelayList = new ArrayList();

            foreach (InternalBlockInfo blockInfo in listBlockInfos)
            {                
                if (attachedCursor.CurrentBlock.Equals(blockInfo.Block))
                {
                    blockInfo.Rotation += (float)gameTime.ElapsedGameTime.TotalSeconds * blockInfo.RotationSpeed;
                }

                if (blockInfo.Swapping)
                {
                    isSwapping = true;

                    // Swapping is cleared on the frame SwapAge passes π. isSwapping is still set
                    // for that frame, so removals start one frame later.
                    blockInfo.SwapAge += 3 * (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (blockInfo.SwapAge >= Math.PI)
                    {
                        blockInfo.Swapping = false;
                    }
                }

                if (blockInfo.Removing)
                {
                    removeDelayList.Add(blockInfo);
                }
            }

            // Removals wait for every swap to finish, so a match made by a swap animates only
            // after the blocks have arrived.
            if (!isSwapping)
            {
                foreach (InternalBlockInfo blockInfo in removeDelayList)
                {
                    if (blockInfo.Removing)
                    {
                        isRemoving = true;

                        blockInfo.RemoveAge += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        blockInfo.RemoveAmp += 200 * (float)gameTime.ElapsedGameTime.TotalSeconds;

                        // After 1.8 seconds the info is dropped and the score rises; the overshoot
                        // on the last frame is never drawn.
                        if (blockInfo.RemoveAge >= 1.8)
                        {
                            blockInfo.Removing = false;
                            this.RemoveBlockPermanently(blockInfo.Block);
                        }
                    }
                }
            }
            if (isSwapping)
            {
                if (wasSwapping)
                {
                    GameClass.PlaySound("swap");
                }
            }
            if (isRemoving)
            {
                if (wasRemoving)
                {
                    GameClass.PlaySound("fall");
                }
            }
        }
        /*********************/
        public void Draw(Matrix view, Matrix projection , bool stuck)
        {
            foreach (InternalBlockInfo blockInfo in listBlockInfos)
            {
                if (blockInfo.Swapping)
                {
                    this.RenderBlockSwap(view, projection, blockInfo, blockInfo.SwapSourceRow, blockInfo.SwapSourceColumn, attachedBoard.RowCount, attachedBoard.ColumnCount , stuck);                    
                }
                else if (this.IsRemoving && blockInfo.Removing)
                {
                    this.RenderBlockRemove(view, projection, blockInfo, blockInfo.Block.RowIndex, blockInfo.Block.ColumnIndex, attachedBoard.RowCount, attachedBoard.ColumnCount , stuck);   
                }
                else
                {
                    this.RenderBlock(view, projection, blockInfo, blockInfo.Block.RowIndex, blockInfo.Block.ColumnIndex, attachedBoard.RowCount, attachedBoard.ColumnCount , stuck);
                }                
            }
            RenderBoard(view, projection);
        }

        /// <summary>
        /// Draws the board model tinted by the current spectrum colour, once per frame after the
        /// blocks.
        /// </summary>
        private void RenderBoard(Matrix view, Matrix projection)
        {
            // The scale is applied after the translation, so the 13.3 offset becomes 13.3*17 ≈ 226
            // units in y.
            Vector3 position = new Vector3(0, 13.3f, 0);

            GraphicsModel model = Manager.Instance.Get<GraphicsModel>(Model.Board);
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect e in mesh.Effects)
                {
                    e.EnableDefaultLighting();                    
                    // Every effect of every mesh gets the new colour each frame, and it is not
                    // restored, so the tint follows the spectrum.
                    e.DiffuseColor = spectrum.CurrentColor;
                    e.World = modelTransforms[mesh.ParentBone.Index] * Matrix.CreateRotationY(MathHelper.Pi) * Matrix.CreateTranslation(position) * Matrix.CreateScale(17.0f, 17.0f, 6);
                    e.View = view;
                    e.Projection = projection;
                }
                mesh.Draw();
            }
        }
    }
}
