using System.Numerics;

/// <summary>
/// Makes the hourly, searched and online puzzles. The same seed and type always give the same map,
/// because every random draw goes through GameUtils after GameUtils.SetSeed(seed).
/// </summary>
public class GameCore
{
    private static GameCore instance;

    /// <summary>
    /// The seed of the last map made; GameOver sends it with the hourly result.
    /// </summary>
    public static int zhengdiaoCode;

    public static GameCore Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameCore();
            }
            return instance;
        }
    }

    /// <summary>
    /// Type 0 gives 4x4, 1 gives 6x6, 2 and up give 9x9 with more blanks as the type rises. The map
    /// is n*n digits row by row with '0' for a blank, the same format as a numlevel exam, and has
    /// exactly one solution.
    /// </summary>
    public string CreateRandomMap(int seed, int type)
    {
        zhengdiaoCode = seed;
        GameUtils.SetSeed(seed);
        int n = type <= 0 ? 4 : (type == 1 ? 6 : 9);
        int rows = n == 9 ? 3 : 2;
        int cols = n / rows;
        int blanks = n == 4 ? 10 : (n == 6 ? 20 : 26 + type * 7);

        // A full grid: a valid base pattern with its bands, stacks, rows in a band, columns in a
        // stack and digits shuffled, which all keep it valid.
        int[] rowOrder = Order(n, rows);
        int[] colOrder = Order(n, cols);
        int[] digits = Shuffle(n);
        int[] cells = new int[n * n];
        for (int i = 0; i < cells.Length; i++)
        {
            int x = rowOrder[i / n];
            int y = colOrder[i % n];
            cells[i] = digits[(cols * (x % rows) + x / rows + y) % n] + 1;
        }

        // Blanks cells in random order, keeping a cell given when blanking it would allow a
        // second solution.
        int[] blankOrder = Shuffle(n * n);
        for (int i = 0, count = 0; i < blankOrder.Length && count < blanks; i++)
        {
            int value = cells[blankOrder[i]];
            cells[blankOrder[i]] = 0;
            if (CountSolutions(cells, n, rows, cols, 2) == 1)
            {
                count++;
            }
            else
            {
                cells[blankOrder[i]] = value;
            }
        }
        return string.Concat(cells);
    }

    /// <summary>
    /// A permutation of 0..n-1 that keeps blocks of size lines together: the blocks are shuffled,
    /// and the lines inside each block.
    /// </summary>
    private int[] Order(int n, int size)
    {
        int[] blocks = Shuffle(n / size);
        int[] order = new int[n];
        for (int b = 0; b < blocks.Length; b++)
        {
            int[] inner = Shuffle(size);
            for (int i = 0; i < size; i++)
            {
                order[b * size + i] = blocks[b] * size + inner[i];
            }
        }
        return order;
    }

    private int[] Shuffle(int n)
    {
        int[] a = new int[n];
        for (int i = 0; i < n; i++)
        {
            a[i] = i;
        }
        for (int i = n - 1; i > 0; i--)
        {
            int j = GameUtils.Random(0, i + 1);
            int t = a[i];
            a[i] = a[j];
            a[j] = t;
        }
        return a;
    }

    /// <summary>
    /// Counts the ways to fill the blanks (0) of cells, stopping at limit. Cells are left as given.
    /// </summary>
    private int CountSolutions(int[] cells, int n, int rows, int cols, int limit)
    {
        int best = -1;
        int bestFree = 0;
        int bestCount = n + 1;
        for (int i = 0; i < cells.Length; i++)
        {
            if (cells[i] != 0)
            {
                continue;
            }
            int x = i / n;
            int y = i % n;
            int used = 0;
            for (int k = 0; k < n; k++)
            {
                used |= 1 << cells[x * n + k];
                used |= 1 << cells[k * n + y];
                used |= 1 << cells[(x / rows * rows + k / cols) * n + y / cols * cols + k % cols];
            }
            int free = ~used & ((1 << (n + 1)) - 2);
            int freeCount = BitOperations.PopCount((uint)free);
            if (freeCount < bestCount)
            {
                best = i;
                bestFree = free;
                bestCount = freeCount;
                if (freeCount == 0)
                {
                    return 0;
                }
            }
        }
        if (best == -1)
        {
            return 1;
        }
        int found = 0;
        for (int v = 1; v <= n && found < limit; v++)
        {
            if ((bestFree & (1 << v)) != 0)
            {
                cells[best] = v;
                found += CountSolutions(cells, n, rows, cols, limit - found);
            }
        }
        cells[best] = 0;
        return found;
    }
}
