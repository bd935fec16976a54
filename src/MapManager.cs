/*
 * Builds and runs a grid of MapTile objects indexed [x, y], where x is the horizontal cell and y
 * the vertical cell, with y growing upward. Explode rounds the summed weights of a chosen tile
 * list onto the last tile, awards coins and score, and then AnimExplode drops the tiles above into
 * the emptied cells. Merging joins a flagged tile with equal orthogonal neighbours, and
 * StartFlyNextFigure drops the queued next figure into a column. Each of these sets the game state
 * to Busy and schedules a return to CheckMoreSteps through Invoke, Timer or a coroutine.
 * CreateBoard must run before CreateNextFigure, because it sets the mapTiles array and
 * offsetForMapTiles, which the rest of the class reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Манагер игрового поля
/// </summary>
public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. ShuffleBoard and CheckBoardAndShuffle reach the board through this reference
    /// instead of through this, so only one MapManager should be active.
    /// </summary>
    public static MapManager instance;

    public float spacing = .3f; //расстоняние между фигурами
    /// <summary>
    /// Each tile's fall time is this value times the number of cells it drops. For example, a drop
    /// of 3 cells takes 3 × .05 = .15 s.
    /// </summary>
    public float flyOneMapTile = .05f; //скорость полета фигуры на 1 ячейку
    public GameObject tile; //шаблон фигуры
    public int xSize; //число ячеек по горизонтали
    public int ySize; //число ячеек по вертикали
    /// <summary>
    /// Allocated in CreateBoard with size [xSize, ySize]. A cell with weight 0 counts as empty in
    /// every check below.
    /// </summary>
    public MapTile[,] mapTiles; //двухмерный массив с фигурами

    /// <summary>
    /// One cell step, equal to the sprite size plus spacing. AnimExplode uses it to lift falling
    /// tiles, and CreateNextFigure uses it to place the queued figure.
    /// </summary>
    private Vector2 offsetForMapTiles;

    public GameObject rubyFly;
    public Transform rubyFlyCanvasTr;

    /// <summary>
    /// Created by CreateNextFigure. Its weight is copied onto the board cell that
    /// StartFlyNextFigure picks.
    /// </summary>
    public MapTile mapTileNextFigure;
    /// <summary>
    /// Records each rounded weight of 64 or more that has already paid the one-time +5 coin bonus
    /// in AddCoins. Nothing shown here clears it.
    /// </summary>
    public List<int> mapWeightReachedList = new List<int>();
    #region MapManager

    private void Awake()
    {
        // When more than one instance exists, the last one to run Awake overwrites this reference.
        instance = this;
    }

    #endregion

    #region ActionForMapTiles

    /// <summary>
    /// Создание карты и размещение на ней фигурок (определяются координаты и погрешность 0,1)
    /// </summary>
    public void CreateBoard()
    {
        // Resets the shared static cap on MapTile for the new board. Merging raises it later
        // through UpdateCURRENT_MAX_INIT_WEIGHT.
        MapTile.CURRENT_MAX_INIT_WEIGHT = 4;

        #region Create_Tile
        //высчитываем размер карты
        var tileSize = tile.transform.Find("FigureSprite").GetComponent<SpriteRenderer>().bounds.size;
        // The step comes from the bounds of the template's "FigureSprite" child, so that child
        // must exist on the tile prefab.
        offsetForMapTiles = new Vector2(tileSize.x + spacing, tileSize.y + spacing);

        //добавляем расстояние между фигурами
        float offsetX = offsetForMapTiles.x;
        float offsetY = offsetForMapTiles.y;

        mapTiles = new MapTile[xSize, ySize];

        //местоположение начала отрисовки карты
        float originX = transform.position.x;
        float originY = transform.position.y;

        //записываем в массив координаты фигурок на карте
        List<Vector3> positions = new List<Vector3>();

        //создаем карту в соответствии с размерностью
        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                // Cell [x, y] sits at the origin plus x steps right and y steps up. For example,
                // with a 1.3 step, cell [2, 1] is placed at (origin.x + 2.6, origin.y + 1.3).
                GameObject t = Instantiate(tile, new Vector3(originX + offsetX * x, originY + offsetY * y, 0), tile.transform.rotation);
                t.transform.parent = this.transform;
                positions.Add(t.transform.position);

                MapTile mT = t.GetComponent<MapTile>();
                mT.row = x;
                mT.column = y;
                // InitDefaultPosition runs after row and column are assigned, so the tile records
                // its final grid slot.
                mT.InitDefaultPosition();
                mapTiles[x, y] = mT;
            }
        }
        #endregion
        // Without a forced first shuffle, the board is still shuffled if it starts with no
        // possible move.
        CheckBoardAndShuffle(false, false);
    }

    /// <summary>
    /// Перемешать содержимое клеток
    /// </summary>
    public void CheckBoardAndShuffle(bool needDoFirstShuffle, bool withExplodeAnimation)
    {
        if (needDoFirstShuffle)
        {
            ShuffleBoard();
        }
        bool needSecondShuffle = false;
        int countSecondShuffle = 10;
        // Shuffles up to ten times until CheckMoreSteps finds a pair. The tenth shuffle is not
        // checked inside the loop, so needSecondShuffle stays true only when all ten attempts ran
        // out.
        while (countSecondShuffle > 0)
        {
            bool isMoreSteps = MapManager.instance.CheckMoreSteps();
            if (!isMoreSteps)
            {
                countSecondShuffle--;
                ShuffleBoard();
                needSecondShuffle = true;
            }
            else
            {
                needSecondShuffle = false;
                break;
            }
        }

        MapTile mapTile;
        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mapTile = mapTiles[x, y];

                // Every cell is redrawn because the shuffles swapped weights without updating
                // visuals. The booster path plays its explode animation instead of a plain
                // refresh.
                if (withExplodeAnimation)
                {
                    mapTile.ExplodeByShuffleBooster();
                }
                else
                {
                    mapTile.UpdateWeightAndColor();
                }
            }
        }
        // Rechecks the board left by the last unchecked shuffle. If it still has no move, the game
        // ends.
        if (needSecondShuffle)
        {
            //проверяем игровое поле на наличие возможных ходов
            bool isMoreSteps = MapManager.instance.CheckMoreSteps();
            if (!isMoreSteps)
            {
                GameManager.Instance.ChangeState(GameState.GameOver);
            }
        }
    }

    private void ShuffleBoard()
    {
        int xSize = MapManager.instance.xSize;
        int ySize = MapManager.instance.ySize;
        MapTile[,] mapTiles = MapManager.instance.mapTiles;

        MapTile mapTileI, mapTileK;
        int tmpWeight;
        List<MapTile> utilizedObjects = new List<MapTile>();

        for (int i = 0; i < xSize; i++)
        {
            for (int k = 0; k < ySize; k++)
            {
                mapTileI = mapTiles[i, k];

                if (!utilizedObjects.Contains(mapTileI))
                {
                    // Only weights are swapped, and tile objects and positions stay put. A cell
                    // may swap with itself, which leaves its weight unchanged.
                    int kNew = Random.Range(0, xSize);
                    int iNew = Random.Range(0, ySize);
                    mapTileK = mapTiles[kNew, iNew];

                    tmpWeight = mapTileI.weight;
                    mapTileI.weight = mapTileK.weight;
                    mapTileK.weight = tmpWeight;

                }
            }
        }
    }

    public MapTile GetMapTileByOneIndex(int index)
    {
        // Splits a flat index by xSize. For example, with xSize 5, index 7 maps to mapTiles[1, 2].
        return mapTiles[index / xSize, index % xSize];
    }


    public void ClearAnimations()
    {
        MapTile mapTile;
        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mapTile = mapTiles[x, y];
                mapTile.SetDefaultPosition();
                mapTile.needFlyColumns = 0;
                // Stopping the tweens keeps a tile that is still falling from the last AnimExplode
                // from moving on after it is snapped back and repositioned.
                iTween.Stop(mapTile.gameObject);
            }
        }
    }

    public void Explode(List<MapTile> mapTileList)
    {
        // Busy blocks player input until AnimExplode hands control to NextTurn.
        GameManager.Instance.ChangeState(GameState.Busy);

        // Coins and score are computed here, before Calc overwrites the last tile's weight, so
        // both use the original weights. The list must not be empty, because its last element is
        // read below.
        AddCoins(mapTileList);
        AddScore(mapTileList);
        ClearAnimations();

        MapTile curMapTile;
        int count = mapTileList.Count;
        // The last tile in the list is the target that every exploding tile is sent toward,
        // including itself.
        GameObject mapTileLast = mapTileList[mapTileList.Count-1].gameObject;
        for (int i = 0; i < count; i++)
        {
            curMapTile = mapTileList[i];
            curMapTile.Explode(mapTileLast); /// Взрываем фигуру
        }

        // Calc stores the rounded sum on the last tile. For example, weights 4 + 4 + 4 give 12,
        // which is rounded down to 8.
        Calc(mapTileList); /// Математическая операция над фигурками

        GameManager.Instance.CheckAndShowCongratWordByCountFigures(mapTileList.Count);

        // The collapse waits for the exploding tiles' flight time before the empty cells are
        // filled.
        Invoke("AnimExplode", MapTile.FLY_TIME_TO_TARGETGO);
    }

    public void HideSubstrateInMapTileList(List<MapTile> mapTileList)
    {
        foreach (var mapTile in mapTileList)
        {
            mapTile.HideSubstrate();
        }
    }

    public void AddCoins(List<MapTile> mapTileList)
    {
        int countMapTileList = mapTileList.Count;
        int bonusQuantity = 0;

        // Coin tiers by tile count: 4–7 tiles give 1, 8–11 give 4, 12–15 give 9, and 16 or more
        // give 16. Fewer than 4 tiles give none.
        if (4 <= countMapTileList && countMapTileList < 8)
        {
            bonusQuantity = 1;
        }
        else if (8 <= countMapTileList && countMapTileList < 12)
        {
            bonusQuantity = 4;
        }
        else if (12 <= countMapTileList && countMapTileList < 16)
        {
            bonusQuantity = 9;
        }
        else if (16 <= countMapTileList)
        {
            bonusQuantity = 16;
        }

        int sum = GetSum(mapTileList);

        int mapWeight = GetWeightFromSequenceBySum(sum);
        // A rounded weight of 64 or more adds 5 coins the first time it is reached. For example, 9
        // tiles summing to 72 round to 64, giving 4 + 5 = 9 coins on the first such merge.
        if (mapWeight >= 64 && !mapWeightReachedList.Contains(mapWeight))
        {
            mapWeightReachedList.Add(mapWeight);
            bonusQuantity += 5;
        }

        if (bonusQuantity > 0)
        {
            // The coin sprite starts from the last tile, which is the merge target.
            ClaimEffect(mapTileList[mapTileList.Count - 1], bonusQuantity);
        }

    }
    public void AddScore(List<MapTile> mapTileList)
    {
        int sum = GetSum(mapTileList);

        // Score is credited with the raw sum, not the rounded weight. For example, 4 + 4 + 4
        // credits 12 points even though the tile becomes 8.
        ScoreController.CreditBalance(sum);

        // если текущий счет > лучшего счета, устанавливаем текущий счет в лучший рекорд
        BestScoreController.CreditBalance(ScoreController.GetBalance());
        
        /// Обновление монет в UI происходит в методе OnMoveCompleteWithCountRuby(GameObject flyGameObj, int bonusQuantity)
        /// т.к. начисление идет по-другому
    }
    private int GetCountReachedNumbersBySum(int weight, int sum)
    {
        int count = 0;
        int weightCulc = weight;
        // Counts the doublings from weight up to sum, and subtracts one when the result
        // overshoots. For example, weight 2 and sum 12 go 4, 8, 16, giving 3 − 1 = 2. Weight 4 and
        // sum 3 give −1.
        while (sum > weightCulc)
        {
            weightCulc *= 2;
            count++;
        }
        if (sum != weightCulc) // недолет
        {
            count--;
        }
        return count;
    }

    /// <summary>
    /// Очистить фигурку "На очереди"
    /// </summary>
    public void ClearMapTileNextFigure()
    {
        // Resets the queued figure and stops its coroutine animation.
        mapTileNextFigure.InitAndClear();
        mapTileNextFigure.StopCoroutine_IAnimNextFigure();
    }

    public void UpdateSkinsMapTiles()
    {
        MapTile mapTile;
        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mapTile = mapTiles[x, y];
                mapTile.UpdateSkin();
            }
        }
        // The queued figure is reskinned too, so CreateNextFigure must have run first.
        mapTileNextFigure.UpdateSkin();
    }

    public void ClearMapTiles()
    {
        MapTile mapTile;
        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mapTile = mapTiles[x, y];
                mapTile.InitAndClear();
            }
        }
    }

    public bool isExistDeadMapTiles()
    {
        MapTile mapTile;
        for (int x = 0; x < xSize; x++ )
        {
            for (int y = 0; y < ySize; y++ )
            {
                mapTile = mapTiles[x, y];
                if (mapTile.dead)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Содержит ли игровое поле фигуру с пометкой - dead (не учитывается бустер Geba)
    /// </summary>
    public bool Explode3()
    {
        MapTile mapTile;
        for (int x = 0; x < xSize; x++ )
        {
            for (int y = 0; y < ySize; y++)
            {
                mapTile = mapTiles[x, y];
                // Starts the collapse at once, with no delay, and reports whether any cell was
                // marked dead. When no cell is dead, the state is left unchanged.
                if (mapTile.dead)
                {
                    GameManager.Instance.ChangeState(GameState.Busy);

                    AnimExplode();

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Молоток - Уничтожить фигурку
    /// </summary>
    public void Explode2()
    {
        GameManager.Instance.ChangeState(GameState.Busy);
        // Waits for the hammer's scale animation to finish before collapsing the column.
        Invoke("AnimExplode", MapTile.SCALE_TIME_FOR_HAMMER_BOOSTER);
    }

    public void AnimExplode()
    {
        // Snaps every tile back and zeroes needFlyColumns, so the fall distances below start from
        // 0.
        ClearAnimations();

        MapTile mapTile, tmpMapTile;
        float flyTime = 0f;
        float longestFlyTime = 0f;
        List<int> deltaColumnList = new List<int>();

        for (int x = 0; x < xSize; x++)
        {
            deltaColumnList.Add(0);
        }

        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++ )
            {
                mapTile = mapTiles[x, y];

                mapTile.SetDefaultPosition();

                if (mapTile.dead)
                {
                    // A dead cell takes the weight of the nearest non-dead cell above it in the
                    // same column, and that cell becomes dead in turn. For example, with a dead
                    // y0, 4 at y1 and 8 at y2, y0 gets 4, y1 gets 8 and y2 is left dead. Each of
                    // those tiles has a fall distance of 1.
                    for (int z = y + 1; z < ySize; z++)
                    {
                        tmpMapTile = mapTiles[x, z];
                        if (!tmpMapTile.dead)
                        {
                            // A live but empty cell above is still consumed and marked dead. The
                            // lower cell stays dead, so the empty slot moves down without carrying
                            // a weight.
                            if (tmpMapTile.weight != 0)
                            {
                                mapTile.weight = tmpMapTile.weight;
                                mapTile.dead = false;
                            }

                            tmpMapTile.weight = 0;
                            tmpMapTile.dead = true;
                            // The fall distance is the column gap to the cell the weight came
                            // from.
                            mapTile.needFlyColumns = mapTile.needFlyColumns + (Mathf.Abs(tmpMapTile.column - mapTile.column));

                            if (deltaColumnList[x] < mapTile.needFlyColumns)
                                deltaColumnList[x] = mapTile.needFlyColumns;

                            break;
                        }
                    }
                }
            }
        }

        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mapTile = mapTiles[x, y];

                if (mapTile.dead)
                {
                    // Cells still dead after the pull-down are reset to empty before every cell is
                    // redrawn.
                    mapTile.InitAndClear();
                    mapTile.needFlyColumns = 0;
                }
                mapTile.UpdateWeightAndColor();
            }
        }

        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mapTile = mapTiles[x, y];

                if(mapTile.needFlyColumns > 0)
                {
                    flyTime = mapTile.needFlyColumns * flyOneMapTile;
                    if (flyTime > longestFlyTime) longestFlyTime = flyTime;

                    Vector3 oldTilePos = mapTile.transform.position;
                    float needFlyColumns = mapTile.needFlyColumns;
                    // The tile is lifted by its fall distance and tweened back to its own slot, so
                    // it appears to fall. For example, a 2-cell fall starts 2 × offset higher and
                    // takes 2 × flyOneMapTile.
                    mapTile.transform.position += Vector3.up * offsetForMapTiles.y * needFlyColumns;

                    iTween.MoveTo(mapTile.gameObject, oldTilePos, flyTime);

                    mapTile.needFlyColumns = 0;
                    // Marks every tile that received a new weight, so Merging can choose one of
                    // them as the merge target.
                    mapTile.isLastChangedWeight = true;
                }
            }
        }

        // NextTurn waits for the longest fall, so no move check runs while a tile is still falling.
        Invoke("NextTurn", longestFlyTime);
    }

    private void NextTurn()
    {
        if (Prefs.firstTutorialPanelRunningState
            && UITutorial.Instance != null)  // при обучение после фигуры == 8, идет подсказка по джокеру (Geba)
        {
            UITutorial.Instance.NextField();
        }

        GameManager.Instance.ChangeState(GameState.CheckMoreSteps);
    }

    #endregion

    #region MethodsForComparingNumbers

    /// <summary>
    /// Перемножить коэффициенты веса фигурки
    /// </summary>
    private void Calc(List<MapTile> mapTileList)
    {
        MapTile mapTileLast = mapTileList[mapTileList.Count - 1];

        int sum = GetSum(mapTileList);

        // Largest power of two not above the sum. For example, a sum of 20 gives 16.
        mapTileLast.weight = GetWeightFromSequenceBySum(sum);

        mapTileLast.UpdateWeightAndColor();
    }

    /// <summary>
    /// Получить сумму веса
    /// </summary>
    private int GetSum(List<MapTile> mapTileList)
    {
        int sum = 0;
        MapTile mapTile;
        int count = mapTileList.Count;
        for (int i = 0; i < count; i++)
        {
            mapTile = mapTileList[i];
            sum += mapTile.weight;
        }
        return sum;
    }

    /// <summary>
    /// получить ближайший степень на к сумме
    /// </summary>
    private int GetWeightFromSequenceBySum(int sum)
    {
        int weight = 0;

        int seqValue = 2;
        // Doubles from 2 until the value reaches the sum. For example, 20 gives 2, 4, 8, 16, 32.
        while (sum > seqValue)
        {
            seqValue *= 2;
        }

        if (sum == seqValue)
        {
            weight = seqValue;
        }
        else
        {
            // Overshooting halves the value, so 32 becomes 16. A sum below 2 yields 1.
            weight = seqValue / 2;
        }

        return weight;
    }
    #endregion

    #region ActionWithGeba
    /// <summary>
    /// Проверка игрового поля на заполненность
    /// </summary>
    public bool CheckGameOver()
    {
        MapTile mapTile;
        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mapTile = mapTiles[x, y];
                // Returns true only when no cell has weight 0, meaning the board is full.
                if (mapTile.weight == 0)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Получить доступные следующие ходы
    /// </summary>
    public bool CheckMoreSteps()
    {
        MapTile tile, tile2;
        // For interior cells, tests the right and upper neighbours. The top row and right column
        // are handled by the next two loops, so every adjacent pair is checked once. Empty cells
        // never count as a match.
        for (int i = 0; i < xSize - 1; i++)
        {
            for (int j = 0; j < ySize - 1; j++)
            {
                tile = mapTiles[i, j];
                tile2 = mapTiles[i + 1, j];
                if (tile.weight != 0 && tile.weight == tile2.weight)
                {
                    return true;
                }

                tile2 = mapTiles[i, j + 1];
                if (tile.weight != 0 && tile.weight == tile2.weight)
                {
                    return true;
                }
            }
        }

        // Adjacent pairs along the top row, y = ySize − 1.
        for (int i = 0; i < xSize - 1; i++)
        {
            tile = mapTiles[i, ySize - 1];
            tile2 = mapTiles[i + 1, ySize - 1];
            if (tile.weight != 0 && tile.weight == tile2.weight)
            {
                return true;
            }
        }

        // Adjacent pairs along the right column, x = xSize − 1.
        for (int j = 0; j < ySize - 1; j++)
        {
            tile = mapTiles[xSize - 1, j];
            tile2 = mapTiles[xSize - 1, j + 1];
            if (tile.weight != 0 && tile.weight == tile2.weight)
            {
                return true;
            }
        }

        return false; //возвращаем конечный результат
    }

    /// <summary>
    /// Получить число с максимальным весом
    /// </summary>
    public int GetMaxWeightOnMap()
    {
        int maxWeight = 0;
        MapTile mapTile;
        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mapTile = mapTiles[x, y];
                // Returns 0 when every cell is empty.
                if (maxWeight < mapTile.weight)
                {
                    maxWeight = mapTile.weight;
                }
            }
        }
        return maxWeight;
    }

    /// <summary>
    /// Лучение рубинов от фигурки в счетчик.
    /// </summary>
    /// <param name="mapTile"></param>
    /// <param name="bonusQuantity">количество возвращаемые рубинов</param>
    private void ClaimEffect(MapTile mapTile, int bonusQuantity)
    {
        Vector3 positionStart = mapTile.transform.position;

        // A GameObject tagged "RubyBalance" must exist in the scene, or the .transform access
        // fails.
        Transform rubyBalanceTr = GameObject.FindWithTag("RubyBalance").transform;

        // The middle point comes from CUtils.GetMiddlePoint with a −.4f offset, which makes the
        // coin flight a three-point path instead of a straight line.
        Vector3 middlePoint = CUtils.GetMiddlePoint(positionStart, rubyBalanceTr.position, -.4f);

        Vector3[] pathForMove = new Vector3[]{
                positionStart,
                middlePoint,
                rubyBalanceTr.position
            };

        GameObject flyGameObj = Instantiate(rubyFly);
        // The scale is reset after reparenting into the canvas, so the coin keeps its normal size
        // there.
        flyGameObj.transform.SetParent(rubyFlyCanvasTr); // установить FlyCanvas
        flyGameObj.transform.position = pathForMove[0];
        flyGameObj.transform.localScale = Vector3.one;
        var titleTxt = flyGameObj.transform.Find("Title").GetComponent<Text>();
        titleTxt.text = "+" + bonusQuantity.ToString();

        // When the path ends, iTween calls OnMoveCompleteWithCountRuby on the flying object and
        // passes it the coin count.
        iTween.MoveTo(flyGameObj, iTween.Hash(
                "path", pathForMove,
                "speed", 300,
                "oncomplete", "OnMoveCompleteWithCountRuby",
                "oncompleteparams",
                bonusQuantity
                ));
    }

    #endregion

    #region Merging

    private bool CompareMapTile(MapTile mapTile, MapTile mapTile0)
    {
        // Two tiles match only when both exist, they are different tiles, and they share a
        // non-zero weight.
        if (mapTile == null || mapTile0 == null)
        {
            return false;
        }

        return mapTile.weight != 0 && mapTile != mapTile0 && mapTile.weight == mapTile0.weight;
    }

    /// <summary>
    /// Объеденить фигурки
    /// </summary>
    public void Merging()
    {
        MapTile tile0 = null, tile, tile1;
        List<MapTile> mapTileList = new List<MapTile>();
        // Scans from the highest x and y downward. This order decides which flagged tile is found
        // first below.
        for (int i = xSize-1; i >= 0; i--)
        {
            for (int k = ySize-1; k >= 0; k--)
            {
                tile = mapTiles[i, k];
                if(i < xSize - 1)
                {
                    tile1 = mapTiles[i + 1, k];
                    // Collects every tile that has at least one equal orthogonal neighbour,
                    // anywhere on the board; only tile0's group is kept below. Contains stops a
                    // tile from being added twice.
                    if (CompareMapTile(tile, tile1) && !mapTileList.Contains(tile))
                    {
                        mapTileList.Add(tile);
                    }
                }

                if(k < ySize - 1)
                {
                    tile1 = mapTiles[i, k + 1];
                    if (CompareMapTile(tile, tile1) && !mapTileList.Contains(tile))
                    {
                        mapTileList.Add(tile);
                    }
                }

                if(i > 0)
                {
                    tile1 = mapTiles[i - 1, k];
                    if (CompareMapTile(tile, tile1) && !mapTileList.Contains(tile))
                    {
                        mapTileList.Add(tile);
                    }
                }

                if(k > 0)
                {
                    tile1 = mapTiles[i, k - 1];
                    if (CompareMapTile(tile, tile1) && !mapTileList.Contains(tile))
                    {
                        mapTileList.Add(tile);
                    }
                }
            }
        }

        // tile0 is the first collected tile that carries isLastChangedWeight. At least one
        // collected tile must be flagged, because tile0 stays null otherwise.
        foreach (var tileCur in mapTileList)
        {
            if (tileCur.isLastChangedWeight)
            {
                tile0 = tileCur;
                break;
            }
        }

        // Only the group joined to tile0 through equal neighbours merges now; another group keeps
        // its flagged tile and merges on the next pass.
        List<MapTile> group = new List<MapTile> { tile0 };
        // Breadth-first growth. Entries added to group are visited later in the same loop. For
        // example, equal tiles at (2,2), (2,3) and (2,4) are all joined when tile0 is (2,2).
        for (int g = 0; g < group.Count; g++)
        {
            foreach (var tileCur in mapTileList)
            {
                if (!group.Contains(tileCur) && CompareMapTile(tileCur, group[g])
                    && Mathf.Abs(tileCur.row - group[g].row) + Mathf.Abs(tileCur.column - group[g].column) == 1)
                {
                    group.Add(tileCur);
                }
            }
        }
        mapTileList = group;

        // Score uses the group's weights before tile0 is raised below.
        AddScore(mapTileList);

        // The group's flags are cleared only after tile0 is chosen, because clearing them first
        // would leave nothing to select.
        foreach (var tileCur in mapTileList)
        {
            tileCur.isLastChangedWeight = false;
        }

        // tile0 is removed so that it is kept and upgraded rather than destroyed with the rest of
        // its group.
        mapTileList.Remove(tile0);
        foreach (var tileCur in mapTileList)
        {
            tileCur.ExplodeByHammerBooster();
        }

        // The kept tile's weight goes up by one, and the shared static cap on MapTile is updated
        // to match.
        tile0.weight = tile0.weight + 1;
        tile0.ExplodeByShuffleBooster();
        tile0.isLastChangedWeight = true;
        MapTile.UpdateCURRENT_MAX_INIT_WEIGHT(tile0.weight);

        float timeForWaitEnd = MapTile.SCALE_TIME_FOR_HAMMER_BOOSTER + .1f;
        // Waits for the hammer animation plus .1 s before the next move check.
        Timer.Schedule(this, timeForWaitEnd, delegate
        {
            GameManager.Instance.ChangeState(GameState.CheckMoreSteps);
            return;
        });
    }

    public void ClearMapTiles_IsLastChangedWeight()
    {
        MapTile mapTile;
        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                mapTile = mapTiles[x, y];
                mapTile.isLastChangedWeight = false;
            }
        }
    }

    #endregion

    #region NextFigure
    /// <summary>
    /// Создание новой фигуры, лежачей "на очереди", в месте кнопок
    /// </summary>
    public void CreateNextFigure()
    {
        //добавляем расстояние между фигурами
        float offsetX = offsetForMapTiles.x;
        // Uses offsetForMapTiles, which CreateBoard sets, so the board must be built first.
        float offsetY = offsetForMapTiles.y;

        //местоположение начала отрисовки
        float originX = transform.position.x;
        float originY = transform.position.y;

        int row = 0;
        // Placed five cell steps above the origin, plus .09, in board column 0.
        int column = 5;
        GameObject t = Instantiate(tile, new Vector3(originX + offsetX * row, originY + offsetY * column + 0.09f, 0), tile.transform.rotation);
        t.transform.parent = this.transform;

        t.name = t.name + "Next";

        mapTileNextFigure = t.GetComponent<MapTile>();
        MapTile mT = mapTileNextFigure;
        mT.row = row;
        mT.column = column;
        mT.InitDefaultPosition();

        // Builds one waypoint per board column at the same height. StartFlyNextFigure reads
        // indexWayPoint as the board column x, so waypoint i sits above column i.
        Vector3[] waypoint = new Vector3[xSize];
        for (int i = 0; i < xSize; i++)
        {
            waypoint[i] = new Vector3(originX + offsetX * i, originY + offsetY * column + 0.09f, 0);
        }
        mT.waypoint = waypoint;

        mT.StartCoroutine_IAnimNextFigure();
    }

    /// <summary>
    /// Опустить фигурку, лежащую "на очереди", в новую позицию на игровом поле
    /// </summary>
    public void StartFlyNextFigure()
    {
        MapTile mapTile = null;

        int i = mapTileNextFigure.indexWayPoint;
        // Scans from the top down for the highest occupied cell and targets the cell just above
        // it. If the column is entirely empty, the loop ends on mapTiles[i, 0], so the figure
        // lands at the bottom.
        for (int j = ySize-1; j >= 0; j--)
        {
            mapTile = mapTiles[i, j];
            if (mapTile.weight != 0)
            {
                if (j < ySize-1)
                {
                    mapTile = mapTiles[i, j+1];
                }
                else
                {
                    mapTile = null;
                }
                break;
            }
        }

        // A full top cell leaves mapTile null, so tapping on a full column does nothing and the
        // state stays unchanged.
        if (mapTile != null)
        {
            GameManager.Instance.ChangeState(GameState.Busy);

            mapTileNextFigure.FlyDownToNewPosition(mapTile.gameObject);

            StartCoroutine(OnCompleteFlyDownToNewPosition(mapTile));
        }
    }

    public IEnumerator OnCompleteFlyDownToNewPosition(MapTile mapTile)
    {
        // Waits for the drop animation's length before the target cell takes the weight.
        yield return new WaitForSeconds(MapTile.FLY_TIME_TO_DOWN);

        mapTile.weight = mapTileNextFigure.weight;
        mapTile.UpdateWeightAndColor();
        mapTile.gameObject.SetActive(true);
        // The flag marks the landed tile as the one that Merging keeps if it joins equal
        // neighbours.
        mapTile.isLastChangedWeight = true;

        yield return new WaitForSeconds(0.1f);

        GameManager.Instance.ChangeState(GameState.CheckMoreSteps);
    }
    #endregion

    #region Action_MapTile
    /// <summary>
    /// Отобразить пользовательские действия в игре
    /// </summary>
    public void OnTapInGamePlay()
    {
        // Taps are handled only during the player's turn and while no dialog is open.
        if (GameManager.Instance.CurrentState == GameState.GamersTurn)
        {
            if (DialogController.instance.IsDialogShowing())
            {
                return;
            }

            StartFlyNextFigure(); //Опустить фигурку, лежащую "на очереди", в новую позицию на игровом поле
        }
    }
    #endregion
}
