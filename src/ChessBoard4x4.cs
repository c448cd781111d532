using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One of GameMain's three boards (4x4, 6x6 and 9x9 alike): lays a map out as UISelectItem cells
/// and registers each with GameController.
/// </summary>
public class ChessBoard4x4 : MonoBehaviour
{
    /// <summary>
    /// The smear overlay that the online item moves onto a cell; InitBoard hides it again.
    /// </summary>
    public GameObject mask;

    /// <summary>
    /// The cell prefab, with UISelectItem, an Image and its text children.
    /// </summary>
    public GameObject itemPrefab;

    public Transform itemParent;

    private List<UISelectItem> items = new List<UISelectItem>();

    /// <summary>
    /// map is n*n digits row by row with '0' for a blank (a numlevel exam or a GameCore map), and
    /// sets GameController.mode to n. Cells named "Item_row_column" are reused from the last
    /// call, so GameController.Clear must have emptied allItem first, as StartGame does.
    /// </summary>
    public void InitBoard(string map)
    {
        int n = (int)System.Math.Round(System.Math.Sqrt(map.Length));
        int rows = n == 9 ? 3 : 2;
        int cols = n / rows;
        GameController.Instance.mode = n;
        if (mask != null)
        {
            mask.transform.SetParent(transform);
            mask.SetActive(false);
        }
        for (int i = 0; i < n * n; i++)
        {
            if (i == items.Count)
            {
                items.Add(Instantiate(itemPrefab, itemParent).GetComponent<UISelectItem>());
            }
            UISelectItem item = items[i];
            int x = i / n;
            int y = i % n;
            item.gameObject.name = "Item_" + x + "_" + y;
            item.gameObject.SetActive(true);
            item.index = new Position2 { x = x, y = y };
            item.group = x / rows * rows + y / cols;
            item.value = map[i] - '0';
            item.selectType = item.value == 0 ? SelectType.Dynamic : SelectType.Static;
            item.isError = false;
            GameController.Instance.RegistItem(item);
        }
    }
}
