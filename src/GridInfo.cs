using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 戰場格子資訊，記錄每一格被哪個單位佔領，並換算格子的世界座標
/// <para>StartPoint 是左上角，欄往右 (x 增加)，列往下 (y 減少)</para>
/// </summary>
public class GridInfo
{
    /// <summary>
    /// 每一格的佔領單位
    /// </summary>
    private Unit_Charactor[,] grids;

    /// <summary>
    /// 起始座標 (戰場左上角)
    /// </summary>
    public Vector3 StartPoint { get; set; }
    /// <summary>
    /// 中心座標
    /// </summary>
    public Vector3 CenterPoint
    {
        get { return StartPoint + new Vector3(Cols * GridSize.x / 2f, -Rows * GridSize.y / 2f, 0); }
    }
    /// <summary>
    /// 欄數
    /// </summary>
    public int Cols { get; private set; }
    /// <summary>
    /// 列數
    /// </summary>
    public int Rows { get; private set; }
    /// <summary>
    /// 一格的寬高
    /// </summary>
    public Vector2 GridSize { get; private set; }

    public GridInfo(float gridWidth, float gridHeight, int cols, int rows)
    {
        GridSize = new Vector2(gridWidth, gridHeight);
        Cols = cols;
        Rows = rows;
        grids = new Unit_Charactor[cols, rows];
    }

    #region 格子
    public bool PosCheck(GridPos pos)
    {
        return PosCheck(pos.x, pos.y);
    }
    /// <summary>
    /// 檢查格子是否在戰場內
    /// </summary>
    public bool PosCheck(int x, int y)
    {
        return x >= 0 && x < Cols && y >= 0 && y < Rows;
    }
    /// <summary>
    /// 取得佔領格子的單位 (戰場外為 null)
    /// </summary>
    public Unit_Charactor Get_GridUnit(int x, int y)
    {
        if (!PosCheck(x, y))
            return null;
        return grids[x, y];
    }
    /// <summary>
    /// 佔領格子 (戰場外的格子不記錄)
    /// </summary>
    public void Occupy(int x, int y, Unit_Charactor unit)
    {
        if (PosCheck(x, y))
            grids[x, y] = unit;
    }
    /// <summary>
    /// 離開格子
    /// </summary>
    public void Left(int x, int y)
    {
        if (PosCheck(x, y))
            grids[x, y] = null;
    }
    /// <summary>
    /// 檢查格子是否為戰場內的空格
    /// </summary>
    public bool CheckEmpty(GridPos pos)
    {
        return PosCheck(pos) && grids[pos.x, pos.y] == null;
    }
    #endregion

    #region 空格
    /// <summary>
    /// 取得所有空格
    /// </summary>
    public List<GridPos> GetEmptyGrid()
    {
        List<GridPos> data = new List<GridPos>();
        for (int x = 0; x < Cols; x++)
        {
            for (int y = 0; y < Rows; y++)
            {
                if (grids[x, y] == null)
                    data.Add(new GridPos(x, y));
            }
        }
        return data;
    }
    /// <summary>
    /// 取得最左欄中放得下指定大小單位的位置
    /// </summary>
    public List<GridPos> GetEmptyGrid_LeftColumn(int size)
    {
        return GetEmptyGrid_Column(0, size);
    }
    /// <summary>
    /// 取得最右欄中放得下指定大小單位的位置
    /// </summary>
    public List<GridPos> GetEmptyGrid_RightColumn(int size)
    {
        return GetEmptyGrid_Column(Cols - Mathf.Max(1, size), size);
    }
    /// <summary>
    /// Bases in column x whose whole size x size block is inside the field and empty.
    /// </summary>
    private List<GridPos> GetEmptyGrid_Column(int x, int size)
    {
        size = Mathf.Max(1, size);
        List<GridPos> data = new List<GridPos>();
        for (int y = 0; y + size <= Rows; y++)
        {
            bool empty = true;
            for (int i = 0; i < size && empty; i++)
            {
                for (int j = 0; j < size && empty; j++)
                {
                    empty = CheckEmpty(new GridPos(x + i, y + j));
                }
            }
            if (empty)
                data.Add(new GridPos(x, y));
        }
        return data;
    }
    #endregion

    #region 世界座標
    /// <summary>
    /// 取得格子中心點世界座標
    /// </summary>
    public Vector3 Get_GridWorldPos(GridPos pos)
    {
        return Get_GridWorldPos(pos, 1);
    }
    public Vector3 Get_GridWorldPos(int x, int y)
    {
        return Get_GridWorldPos(new GridPos(x, y), 1);
    }
    /// <summary>
    /// 取得指定大小單位所佔格子群的中心點世界座標
    /// <para>For example, with 1x1 cells and StartPoint (0,0), base (2,1) and size 2 give (3,-2).</para>
    /// </summary>
    public Vector3 Get_GridWorldPos(GridPos pos, int size)
    {
        size = Mathf.Max(1, size);
        return StartPoint + new Vector3((pos.x + size / 2f) * GridSize.x, -(pos.y + size / 2f) * GridSize.y, 0);
    }
    #endregion

    #region 範圍
    /// <summary>
    /// 取得範圍內所有戰場格子
    /// </summary>
    /// <param name="mode">範圍形狀</param>
    /// <param name="pos">中心點</param>
    /// <param name="dir">指向方向</param>
    /// <param name="range">範圍大小</param>
    public List<GridPos> Get_RangeGridPos(int mode, GridPos pos, eDirection dir, int range)
    {
        List<GridPos> data = new List<GridPos>();
        for (int x = 0; x < Cols; x++)
        {
            for (int y = 0; y < Rows; y++)
            {
                if (InShape(mode, x - pos.x, y - pos.y, dir, range))
                    data.Add(new GridPos(x, y));
            }
        }
        return data;
    }
    /// <summary>
    /// 取得範圍內的空格
    /// </summary>
    public List<GridPos> Get_RangeEmptyGrid(int mode, GridPos pos, eDirection dir, int range)
    {
        List<GridPos> data = Get_RangeGridPos(mode, pos, dir, range);
        data.RemoveAll(gp => grids[gp.x, gp.y] != null);
        return data;
    }
    /// <summary>
    /// 檢查指定位置是否在範圍內
    /// </summary>
    public bool CheckInRange(int mode, GridPos pos, eDirection dir, int range, GridPos targetPos)
    {
        return InShape(mode, targetPos.x - pos.x, targetPos.y - pos.y, dir, range);
    }
    /// <summary>
    /// 檢查指定位置是否在以 pos 為中心的區域內
    /// </summary>
    public bool CheckInArea(int mode, GridPos pos, eDirection dir, int areaSize, GridPos targetPos)
    {
        return InShape(mode, targetPos.x - pos.x, targetPos.y - pos.y, dir, areaSize);
    }

    /// <summary>
    /// Shapes by mode, all holding the centre itself: 1 a square of half-side range, 3 a row line
    /// of range cells each way, 4 a cross (the row line plus a column line), 255 the whole field,
    /// any other mode the centre cell alone. Left keeps only cells at or left of the centre, Right
    /// only cells at or right of it; 255 ignores the direction.
    /// </summary>
    private static bool InShape(int mode, int dx, int dy, eDirection dir, int range)
    {
        if (mode == 255)
            return true;
        if ((dir == eDirection.Left && dx > 0) || (dir == eDirection.Right && dx < 0))
            return false;

        switch (mode)
        {
            case 1:
                return Mathf.Abs(dx) <= range && Mathf.Abs(dy) <= range;
            case 3:
                return dy == 0 && Mathf.Abs(dx) <= range;
            case 4:
                return (dy == 0 && Mathf.Abs(dx) <= range) || (dx == 0 && Mathf.Abs(dy) <= range);
            default:
                return dx == 0 && dy == 0;
        }
    }
    #endregion
}
