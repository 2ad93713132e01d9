using UnityEngine;

/// <summary>
/// One row object of a table; an ITableController fills it for its section and row.
/// </summary>
public class TableRow : MonoBehaviour
{
}
