// Stand-in for the grid plug-in UnityEngine.UI.DynamicGridLayoutGroup / UnityEngine.UI.Cell:
// setting layoutDatas makes one cell per item from cellPrefab under the grid and calls SetData.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract class Cell : MonoBehaviour
    {
        public virtual void SetData(object data) { }
    }

    public class DynamicGridLayoutGroup : MonoBehaviour
    {
        public GameObject cellPrefab;

        readonly List<GameObject> cells = new List<GameObject>();

        // The cells of the previous items go; each item gets a new cell.
        public List<object> layoutDatas
        {
            set
            {
                foreach (var c in cells)
                {
                    c.SetActive(false);
                    Destroy(c);
                }
                cells.Clear();
                foreach (var item in value)
                {
                    GameObject go = Instantiate(cellPrefab, transform);
                    cells.Add(go);
                    go.GetComponent<Cell>().SetData(item);
                }
            }
        }
    }
}
