// Replacement for the NGUI widget library (stubs/NGUI): a grid that places its active children one cell apart.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    // As NGUI's grid, it lays out its children when it starts.
    private void Start()
    {
        Reposition();
    }

    public void Reposition()
    {
        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            child.localPosition = new Vector3(index * cellWidth, 0f, 0f);
            index++;
        }
    }

    // Not stock NGUI: empties the grid.
    public void CleanGrid()
    {
        while (transform.childCount > 0)
        {
            Destroy(transform.GetChild(0).gameObject);
        }
    }
}
