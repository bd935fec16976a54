/*
 * Builds a chain of tiles from a held mouse or touch drag and draws it with a LineRenderer.
 * UpdateLineDrawer polls input rather than running in Update, so its caller decides when it runs.
 * While the button is held, the pointer snaps to the nearest tile centre within RADIUS and the
 * chain grows onto an adjacent, unoccupied tile of the first tile's weight, or shrinks when the
 * pointer steps back onto the previous tile. BuildPoints turns the chain into line points plus a
 * tail at the pointer. On release, a chain of two or more tiles is passed to MapManager.Explode
 * and every highlight is cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LineDrawer : MonoBehaviour
{
    LineRenderer lineRenderer;

    /// <summary>
    /// Tile centres in world space; an index into this list is also passed to
    /// MapManager.GetMapTileByOneIndex, so both must use the same ordering.
    /// </summary>
    public List<Vector3> mapTilePositions = new List<Vector3>();
    /// <summary>
    /// Chain of indexes in drag order, kept in step with mapTileList, which holds the matching
    /// tiles.
    /// </summary>
    public List<int> currentIndexes = new List<int>();
    public List<Vector3> points = new List<Vector3>();
    public List<Vector3> positions = new List<Vector3>();
    Vector3 mousePoint;

    public static LineDrawer instance;
    private float RADIUS = 0.5f; // Bán kính của vùng cho phép tạo vector
    private bool isDragging = false;
    private int weightFirst = 0;//xác định weight của tile đầu tiên
    /// <summary>
    /// Last tile of the chain, used for the adjacency test; null once the chain has been backed out
    /// to empty.
    /// </summary>
    private MapTile mapTilePrevious;
    List<MapTile> mapTileList = new List<MapTile>();

    void Awake()
    {
        // A single shared reference; if more than one LineDrawer wakes, the last one to run Awake
        // is kept.
        instance = this;
    }

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    void SetColorLineRenderer(Color color)
    {
        lineRenderer.material.color = color;
    }

    public void UpdateLineDrawer()
    {
        // No input is read while a dialog is open, so neither drag nor release is handled then.
        if (DialogController.instance.IsDialogShowing())
        {
            return;
        }
        if (Input.GetMouseButton(0))
        {
            isDragging = true;
            mousePoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Z is flattened to 0 so distances are measured in the plane of the tile centres.
            mousePoint.z = 0;
            int index = GetNearestPosition(mousePoint, mapTilePositions);

            Vector3 firstPos = mapTilePositions[index];
            // Only a pointer within 0.5 of a tile centre changes the chain; between tiles the
            // chain holds, though the line tail still follows.
            if (Vector3.Distance(firstPos, mousePoint) < RADIUS)
            {
                // Backtracking: with chain [3,4,5] and the pointer back on tile 4, tile 5 is
                // unhighlighted and removed, leaving [3,4].
                if (currentIndexes.Count >= 2 && currentIndexes[currentIndexes.Count - 2] == index)
                {
                    //trường hợp chạm lại trên tile trước đó
                    MapTile mapTile = MapManager.instance.GetMapTileByOneIndex(currentIndexes[currentIndexes.Count - 1]);
                    mapTile.HideSubstrate(); //hiệu ứng khi nhấn qua
                    mapTileList.Remove(mapTile);
                    currentIndexes.RemoveAt(currentIndexes.Count - 1);
                    if (mapTileList.Count > 0)
                    {
                        mapTilePrevious = mapTileList[mapTileList.Count - 1];
                    }
                    else
                    {
                        mapTilePrevious = null;
                    }
                }
                else if (!currentIndexes.Contains(index))
                {
                    MapTile mapTile = MapManager.instance.GetMapTileByOneIndex(index);
                    if (currentIndexes.Count != 0)
                    {
                        // A later tile must match the first tile's weight, be unoccupied and share
                        // a row or column with the previous tile at distance 1, so diagonal steps
                        // are rejected.
                        if (weightFirst == mapTile.weight && !mapTile.Occupied)
                        {
                            if ((mapTilePrevious.row == mapTile.row && Mathf.Abs(mapTilePrevious.column - mapTile.column) == 1) ||
                            Mathf.Abs(mapTilePrevious.row - mapTile.row) == 1 && mapTilePrevious.column == mapTile.column)
                            {
                                mapTilePrevious = mapTile;
                                currentIndexes.Add(index);
                                mapTile.ShowSubstrate(); //hiệu ứng khi nhấn qua
                                mapTileList.Add(mapTile);
                            }
                        }
                    }
                    else if (!mapTile.Occupied)
                    {
                        // The first tile fixes the weight every later tile must match and sets the
                        // line colour.
                        weightFirst = mapTile.weight;
                        mapTilePrevious = mapTile;
                        currentIndexes.Add(index);
                        SetColorLineRenderer(mapTile.color);
                        mapTile.ShowSubstrate(); //hiệu ứng khi nhấn qua
                        mapTileList.Add(mapTile);
                    }
                }
            }
            // Runs on every held frame even when the chain is unchanged, so the tail keeps
            // following the pointer.
            BuildPoints();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;
            currentIndexes.Clear();
            lineRenderer.positionCount = 0;
            // A single tile is not exploded; it is only unhighlighted below.
            if (mapTileList.Count > 1)
            {
                MapManager.instance.Explode(mapTileList);
            }
            if (mapTileList.Count > 0)
            {
                MapManager.instance.HideSubstrateInMapTileList(mapTileList);
            }
            if (Prefs.firstTutorialPanelRunningState && UITutorial.Instance != null && UITutorial.Instance.animationRunningState)
            {
                UITutorial.Instance.HideHand();
            }
            mapTileList.Clear();
        }
        // Release sets isDragging false and the position count to 0, so the stale points are not
        // drawn again.
        if (points.Count >= 2 && isDragging)
        {
            lineRenderer.positionCount = points.Count;
            lineRenderer.SetPositions(points.ToArray());
        }
    }

    /// <summary>
    /// Linear scan; the strict comparison keeps the first of equally near tiles, and -1 comes back
    /// when the list is empty.
    /// </summary>
    int GetNearestPosition(Vector3 point, List<Vector3> tilePositions)
    {
        float nearestDistance = float.MaxValue;
        int nearestIndex = -1;

        for (int i = 0; i < tilePositions.Count; i++)
        {
            float distance = Vector3.Distance(point, tilePositions[i]);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearestIndex = i;
            }
        }

        return nearestIndex;
    }

    void BuildPoints()
    {
        points.Clear();
        foreach (var index in currentIndexes)
        {
            points.Add(mapTilePositions[index]);
        }
        // With one tile the tail is always added, giving the line two points; otherwise it is
        // dropped while the pointer is closer than RADIUS to the last tile.
        if (currentIndexes.Count == 1 || (points.Count >= 1 && Vector3.Distance(mousePoint, points[points.Count - 1]) >= RADIUS))
        {
            points.Add(mousePoint);
        }
    }
    /// <summary>
    /// Resets like a release but never explodes; weightFirst and mapTilePrevious are left as they
    /// are and get overwritten when the next chain starts.
    /// </summary>
    public void CancelChainConnection()
    {
        isDragging = false;
        lineRenderer.positionCount = 0;
        if (mapTileList != null && mapTileList.Count > 0)
        {
            if (MapManager.instance != null)
            {
                MapManager.instance.HideSubstrateInMapTileList(mapTileList);
            }
            mapTileList.Clear();
        }
        if (currentIndexes != null)
        {
            currentIndexes.Clear();
        }
        if (points != null)
        {
            points.Clear();
        }
    }
}
