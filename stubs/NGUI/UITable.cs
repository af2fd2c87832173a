// Replacement for the NGUI widget library (stubs/NGUI): a table that stacks its active children downward.
using UnityEngine;

public class UITable : MonoBehaviour
{
    public bool repositionNow;
    public float cellHeight = 100f;

    public void Reposition()
    {
        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                child.localPosition = new Vector3(0f, -index * cellHeight, 0f);
                index++;
            }
        }
    }

    // Not stock NGUI: destroys the rows the table shows; hidden children, such as copies waiting
    // in a pool, stay.
    public void ClearTable()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }

    private void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }
}
