// Stands in for NGUI's UIWidgetContainer: the base of the components that hold or drive widgets
// (grid, table, toggle, progress bar).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
