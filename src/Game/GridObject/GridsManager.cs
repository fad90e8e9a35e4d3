/*
 * Keeps a 2D array of Grid cells laid on the world X-Z plane from startPoint, and converts world
 * positions to cell indices and back. GridCntX, GridCntY, CellSize and startPoint must hold their
 * values before InitGridsLayer builds the array, and most methods index globalCells directly, so
 * they need that array to exist. An object covers a rectangle of Size cells whose lower-left cell
 * is GridPos. Placement checks test obstacles, area type and occupancy on the object's layer, and
 * AutoGetCanBuildGrid searches outward for a free rectangle. The openList and closeList fields are
 * reused by every search, and Clear drops the cells so InitGridsLayer must run again.
 */
using System.Collections.Generic;
using Game.Config;
using UnityEngine;

namespace Game.GridObject
{
    /// <summary>
    /// A pair of ushort coordinates, so each lies from 0 to 65535.
    /// </summary>
    public struct Pos
    {
        public ushort X;
        public ushort Y;

        public Pos(ushort x, ushort y)
        {
            X = x;
            Y = y;
        }
    }
    public abstract class GridsManager
    {
        #region Private Data
        /// <summary>
        /// Indexed [x, y]; null until InitGridsLayer runs and again after Clear.
        /// </summary>
        protected Grid[,] globalCells;
        /// <summary>
        /// Search queue for AutoGetCanBuildGrid; it is read by index and never dequeued, so
        /// visiting it front to back gives breadth-first order.
        /// </summary>
        private List<Grid> openList;
        /// <summary>
        /// Cells already queued in the current search; HashSet.Add returning false is what stops a
        /// cell being queued twice.
        /// </summary>
        private HashSet<Grid> closeList;

        #endregion
        #region Attribute
        //格子起始点
        protected Vector3 startPoint;
        //横格子个数
        public int GridCntX { get; set; }
        //竖格子个数
        public int GridCntY { get; set; }
        //格子尺寸
        public float CellSize { get; set; }
        #endregion

        protected GridsManager()
        {
        }

        /// <summary>
        /// Bounds-checked lookup that returns null for any index outside the grid, which lets the
        /// search step past the edges without throwing.
        /// </summary>
        private Grid GetGridByIndex(int cntX, int cntY)
        {
            if (cntX < 0 || cntX >= GridCntX || cntY < 0 || cntY >= GridCntY)
            {
                return null;
            }
            return globalCells[cntX, cntY];
        }

        /// <summary>
        /// 设置该格子中的内容,按照初始位置和尺寸即可
        /// </summary>
        public void SetCellContent(IGridObject obj)
        {
            // Precondition: the whole footprint from GridPos to GridPos + Size - 1 must lie inside
            // the grid, because indexing here is unchecked. A 2x3 object at (4,1) writes into the
            // six cells x 4..5, y 1..3, and each cell replaces whatever was already on the
            // object's layer.
            for (int i = 0; i < obj.Size.X; i++)
            {
                for (int j = 0; j < obj.Size.Y; j++)
                {
                    globalCells[obj.GridPos.X + i, obj.GridPos.Y + j].AddContent(obj);
                }
            }
        }
        /// <summary>
        /// 清除该格子中的内容
        /// </summary>
        public void ClearCellContent(ushort x, ushort y)
        {
            // No bounds check, and every layer of the cell is cleared, not just one.
            globalCells[x, y].ClearContent();
        }

        /// <summary>
        /// Clears the contents of every cell but keeps the cells themselves and their area types.
        /// </summary>
        public void ClearAllCellContent()
        {
            if (globalCells == null)
            {
                return;
            }
            for (int i = 0; i < GridCntX; i++)
            {
                for (int j = 0; j < GridCntY; j++)
                {
                    globalCells[i, j].ClearContent();
                }
            }
        }

        /// <summary>
        /// 清除该格子中的一个内容，按照显示尺寸范围内清除
        /// </summary>
        public void RemoveCellContent(IGridObject obj)
        {
            // Walks the same footprint as SetCellContent, and each cell drops whatever is on obj's
            // layer. Moving an object therefore needs this call with its old GridPos before
            // GridPos changes.
            for (int i = 0; i < obj.Size.X; i++)
            {
                for (int j = 0; j < obj.Size.Y; j++)
                {
                    globalCells[obj.GridPos.X + i, obj.GridPos.Y + j].RemoveContent(obj);
                }
            }
        }
        /// <summary>
        /// 通过世界坐标获取格子
        /// </summary>
        public Grid GetGridByWorldPos(Vector3 pos)
        {
            // Only x and z are used, so the height of pos is ignored.
            Vector2 localPos = new Vector2(pos.x - startPoint.x, pos.z - startPoint.z);
            // FloorToInt rather than truncation keeps positions just below or left of startPoint
            // negative: with CellSize 2, a local offset of -0.5 gives floor(-0.25) = -1, which is
            // then rejected as out of range.
            int cntX = Mathf.FloorToInt(localPos.x / CellSize);
            int cntY = Mathf.FloorToInt(localPos.y / CellSize);
            if (cntX < 0 || cntX >= GridCntX || cntY < 0 || cntY >= GridCntY)
            {
                return null;
            }
            return globalCells[cntX, cntY];
        }
        /// <summary>
        /// 判断该地方内容是否已存在对象
        /// </summary>
        public bool IsContentInPosition(Vector3 pos, byte layer = 0)
        {
            Grid grid = GetGridByWorldPos(pos);
            // A position off the grid counts as occupied, so callers treat it as unusable.
            if (grid == null)
            {
                return true;
            }
            if (grid.GetContent(layer) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the position is on the grid, not an obstacle, of the requested area type,
        /// and free on the given layer.
        /// </summary>
        public bool IsSameAreaTypeInPosition(Vector3 pos, EnumAreaType areaType, int layer)
        {
            Grid grid = GetGridByWorldPos(pos);
            if (grid == null)
            {
                return false;
            }
            // Passing EnumAreaType.All accepts any area type, but the obstacle check below still
            // applies.
            if (grid.AreaType != areaType && areaType != EnumAreaType.All)
            {
                return false;
            }
            if (grid.AreaType == EnumAreaType.Obstacle)
            {
                return false;
            }
            if (grid.GetContent(layer) != null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取该位置的格子内容对象
        /// </summary>
        public IGridObject GetContentInPosition(Vector3 pos, byte layer = 0)
        {
            Grid grid = GetGridByWorldPos(pos);
            if (grid != null)
            {
                return grid.GetContent(layer);
            }
            return null;
        }

        /// <summary>
        /// Returns an object on any layer of the cell, or null when the cell is missing or empty.
        /// </summary>
        public IGridObject GetExistContentInPosition(Vector3 pos)
        {
            Grid grid = GetGridByWorldPos(pos);
            if (grid != null)
            {
                if (grid.ObjectDic != null)
                {
                    // Returns the first pair the dictionary enumerates; when several layers are
                    // filled, which one comes back follows Dictionary order, not layer number.
                    foreach (KeyValuePair<int, IGridObject> pair in grid.ObjectDic)
                    {
                        return pair.Value;
                    }
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// 查看该坐标是否可放置内容
        /// </summary>
        public bool IsGridCanPutContent(ushort cx, ushort cy, IGridObject obj)
        {
            // Checks only this one cell against obj's area type and layer;
            // IsStartGridCanPutContent is the check that covers the object's whole footprint.
            if (cx < 0 || cx >= GridCntX || cy < 0 || cy >= GridCntY)
            {
                return false;
            }
            Grid grid = globalCells[cx, cy];
            if (grid.AreaType == EnumAreaType.Obstacle)
            {
                return false;
            }
            if (grid.AreaType != obj.AreaType && obj.AreaType != EnumAreaType.All)
            {
                return false;
            }
            if (grid.GetContent(obj.GridLayer) == null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 从初始格子开始，寻找能放置的格子
        /// </summary>
        public Grid AutoGetCanBuildGrid(IGridObject obj, Grid start = null)
        {
            // Without a start cell, the search begins at the middle cell: a 10x8 grid starts at
            // [5,4] and a 9x9 grid at [4,4]. This needs globalCells to exist.
            if (start == null)
            {
                int bornX = GridCntX / 2;
                int bornY = GridCntY / 2;
                start = globalCells[bornX, bornY];
            }
            if (openList == null)
            {
                openList = new List<Grid>();
            }
            if (closeList == null)
            {
                closeList = new HashSet<Grid>();
            }
            // Both lists are fields shared by all calls, so they are emptied first; the start is
            // marked visited as soon as it is queued.
            openList.Clear();
            closeList.Clear();
            openList.Add(start);
            closeList.Add(start);
            // openList grows while being walked, so the loop runs until no new cells are added.
            // Neighbours are one object size away rather than one cell: for a 2x2 object at (5,4),
            // the candidates are (3,4), (7,4), (5,6) and (5,2), in that order. Only lower-left
            // corners on that lattice are ever tested, and the first nearest one that fits is
            // returned.
            for (int i = 0; i < openList.Count; i++)
            {
                Grid tempGrid = openList[i];
                if (IsStartGridCanPutContent(tempGrid, obj))
                {
                    return tempGrid;
                }
                // Candidates outside the grid come back null and are skipped, so the search cannot
                // leave the array.
                Grid leftGrid = GetGridByIndex(tempGrid.X - obj.Size.X, tempGrid.Y);
                if (leftGrid != null && closeList.Add(leftGrid))
                {
                    openList.Add(leftGrid);
                }
                Grid rightGrid = GetGridByIndex(tempGrid.X + obj.Size.X, tempGrid.Y);
                if (rightGrid != null && closeList.Add(rightGrid))
                {
                    openList.Add(rightGrid);
                }
                Grid upGrid = GetGridByIndex(tempGrid.X, tempGrid.Y + obj.Size.Y);
                if (upGrid != null && closeList.Add(upGrid))
                {
                    openList.Add(upGrid);
                }
                Grid downGrid = GetGridByIndex(tempGrid.X, tempGrid.Y - obj.Size.Y);
                if (downGrid != null && closeList.Add(downGrid))
                {
                    openList.Add(downGrid);
                }
                // A cell is closed when it is queued, so it enters openList at most once. The
                // grid is finite, so the search ends.
                closeList.Add(tempGrid);
            }
            return null;
        }
        /// <summary>
        /// 查看格子中的所有结点，能否构成一个内容,以新内容的的startgrid为准
        /// </summary>
        /// <param name="startGrid">左下角格子</param>
        /// <param name="obj">内容</param>
        public bool IsStartGridCanPutContent(Grid startGrid, IGridObject obj)
        {
            // Treats startGrid as the lower-left corner and fails on the first footprint cell that
            // is off the grid, an obstacle, of the wrong area type (unless obj accepts All), or
            // already holding something on obj's layer.
            if (startGrid == null)
            {
                UDebug.Log("StartGrid is null!");
                return false;
            }
            for (int i = 0; i < obj.Size.X; i++)
            {
                for (int j = 0; j < obj.Size.Y; j++)
                {
                    // The bounds test runs before indexing, so a footprint that overhangs an edge
                    // returns false instead of throwing.
                    if (startGrid.X + i < 0 || startGrid.X + i >= GridCntX || startGrid.Y + j < 0 ||
                        startGrid.Y + j >= GridCntY)
                    {
                        return false;
                    }
                    Grid tempGrid = globalCells[startGrid.X + i, startGrid.Y + j];
                    if (tempGrid.AreaType == EnumAreaType.Obstacle)
                    {
                        return false;
                    }
                    if (tempGrid.AreaType != obj.AreaType && obj.AreaType != EnumAreaType.All)
                    {
                        return false;
                    }
                    if (tempGrid.GetContent(obj.GridLayer) != null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #region 工具
        /// <summary>
        /// Snaps a world point to grid units in the footprint's own frame. An odd width centres on
        /// a cell and an even width centres on a cell edge: with CellSize 1 and a local x of 3.7, a
        /// width of 3 gives 3.5 and a width of 2 gives 3.
        /// </summary>
        public Vector2 GetGridPosByWorldPos( Vector3 centerPos, SizeData buildSize)
        {
            Vector3 localPos = centerPos - startPoint;
            float x;
            if (buildSize.X % 2 == 1) {
                x = Mathf.FloorToInt(localPos.x / CellSize) + 0.5f;
            } else {
                x = Mathf.FloorToInt(localPos.x / CellSize);
            }
            float y;
            if (buildSize.Y % 2 == 1) {
                y = Mathf.FloorToInt(localPos.z / CellSize) + 0.5f;
            } else {
                y = Mathf.FloorToInt(localPos.z / CellSize);
            }
            return new Vector2(x, y);
        }
        /// <summary>
        /// 获取到正确的建筑中心点
        /// </summary>
        public Vector3 GetCorrectCenterPos(SizeData buildSize, Vector3 centerPos)
        {
            // Turns the snapped grid units back into world space at height startPoint.y, so a
            // dragged object's centre lands where its footprint will fill whole cells.
            Vector2 ceterGridPos = GetGridPosByWorldPos(centerPos, buildSize);
            return startPoint + new Vector3(CellSize * ceterGridPos.x, 0, CellSize * ceterGridPos.y);
        }

        protected Vector3 GetGridWorldPos(int cx, int cy)
        {
            // The +0.5 gives the cell's centre: cell 3 with CellSize 2 is at local 7.
            float localPosX = CellSize * (cx + 0.5f);
            float localPosZ = CellSize * (cy + 0.5f);
            Vector3 globalPos = new Vector3(localPosX, 0, localPosZ) + startPoint;
            return globalPos;
        }
        /// <summary>
        /// 获取建筑的中心点
        /// </summary>
        public Vector3 GetContentWorldPos(IGridObject obj)
        {
            float sizeX = CellSize;
            float sizeY = CellSize;
            // Centre of the footprint in local units: a 3-wide object at GridPos.X 2 gives 1.5 + 2
            // = 3.5 cells, and a 2-wide one gives 1 + 2 = 3 cells. The result is then passed
            // through GetCorrectCenterPos to snap it.
            float localPosX = sizeX * ((float)obj.Size.X / 2 + obj.GridPos.X);
            float localPosZ = sizeY * ((float)obj.Size.Y / 2 + obj.GridPos.Y);
            Vector3 globalPos = new Vector3(localPosX, 0, localPosZ) + startPoint;
            return GetCorrectCenterPos(obj.Size, globalPos);
        }
        #endregion
        /// <summary>
        /// 初始化格子
        /// </summary>
        protected void InitGridsLayer()
        {
            // Builds a fresh array, so any contents placed earlier are dropped. Each Grid gets its
            // own indices as X and Y, which the search methods rely on when they read tempGrid.X
            // and tempGrid.Y.
            globalCells = new Grid[GridCntX, GridCntY];
            for (int i = 0; i < GridCntX; i++)
            {
                for (int j = 0; j < GridCntY; j++)
                {
                    globalCells[i, j] = new Grid((ushort)i, (ushort)j);
                }
            }
        }

        /// <summary>
        /// After this call, methods that index globalCells need InitGridsLayer to run again;
        /// ClearAllCellContent alone returns early because it checks for null.
        /// </summary>
        public void Clear()
        {
            if (openList != null)
            {
                openList.Clear();
            }
            if (openList != null)
            {
                closeList.Clear();
            }          
            globalCells = null;
        }
    }
}
