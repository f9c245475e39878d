/*
 * Keeps a width by height grid of settled bricks indexed by floored world position, spawns random
 * block prefabs and clears full rows. Blocks query it while moving, then call SettleBlock and
 * SpawnNewBlock when they land. Settling writes each brick into its cell, then scans rows from the
 * bottom. A full row's bricks are destroyed and every higher row is copied down one cell, with its
 * transforms moved down one unit.
 */
using System;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject[] blocks;
    public float dropTimeNormal = 0.9f;
    public float dropTimeFast = 0.05f;
    public int height = 30;
    public int width = 15;

    /// <summary>
    /// Indexed [x, y] with y 0 at the bottom; null means an empty cell.
    /// </summary>
    Transform[,] fieldGrid;

    private void Start()
    {
        fieldGrid = new Transform[width, height];
        SpawnNewBlock();
    }

    void SearchForCompletedRows(int startRow = 0)
    {
        int bricks = 0;
        int row = 0;

        // Cells arrive row by row, and the counter resets whenever y changes, so reaching width
        // means every cell in this row is filled.
        DoActionAcrossRows(delegate (int x, int y)
        {
            if(y != row)
            {
                bricks = 0;
                row = y;
            }
            if (fieldGrid[x, y] != null)
            {
                bricks++;
            }
            if (bricks == width)
            {
                DestroyAndShiftRowsFromRow(y);
                // The rescan starts at the same row index because the row above has just shifted
                // into it.
                SearchForCompletedRows(row);
            }
        }, startRow);
    }

    void DestroyAndShiftRowsFromRow(int row)
    {
        LoopRow(delegate (int x, int y)
        {
            Destroy(fieldGrid[x, y].gameObject);
        }, row);

        DoActionAcrossRows(delegate (int x, int y)
        {
            // The top row has nothing above it to copy and is left as it is.
            if ((y + 1) >= height)
            {
                return;
            }
            fieldGrid[x, y] = fieldGrid[x, y + 1];

            if (fieldGrid[x, y] == null)
            {
                return;
            }
            // Moving the transform as well as the grid entry keeps world position and cell index
            // in step.
            fieldGrid[x, y].position += Vector3.down;
        }, row);
    }

    void DoActionAcrossRows(Action<int, int> action, int startY = 0)
    {
        for (int y = startY; y < height; ++y)
        {
            LoopRow(action, y);
        }
    }

    void LoopRow(Action<int, int> action, int y)
    {
        for (int x = 0; x < width; ++x)
        {
            action.Invoke(x, y);
        }
    }

    void DoActionToBrickInGrid(Transform brick, Action<int, int> action)
    {
        // Flooring maps a world position to its cell, for example x 3.0 to column 3.
        int x = Mathf.FloorToInt(brick.position.x);
        int y = Mathf.FloorToInt(brick.position.y);

        action.Invoke(x, y);
    }

    public void SpawnNewBlock()
    {
        // For 7 prefabs, a roll of 0.5 gives 3.5, which floors to index 3.
        float randomBlock = UnityEngine.Random.Range(0.0f, 1.0f) * blocks.Length;

        Instantiate(blocks[Mathf.FloorToInt(randomBlock)]);
    }

    public bool IsBrickTouchingAnother(Transform brick)
    {
        bool result = false;
        // Only the cell under this one brick is checked.
        DoActionToBrickInGrid(brick, delegate (int x, int y) { result = fieldGrid[x, y] != null; });
        return result;
    }

    public void SettleBlock(Transform block)
    {
        foreach (Transform brick in block)
        {
            DoActionToBrickInGrid(brick, delegate (int x, int y) { fieldGrid[x, y] = brick; });
        }

        SearchForCompletedRows();
    }
}
