/*
 * Draws a two-point line from player to hook. It adds the LineRenderer in Start and moves both
 * ends every frame, so both transforms must be assigned.
 */
using UnityEngine;

public class ComLineReader : MonoBehaviour
{
    private LineRenderer line;

    //线颜色
    private Color paintColor = Color.red;

    //绘制大小
    private readonly float paintSize = 0.1f;
    //渔民
    public Transform player;
    //鱼钩
    public Transform hook;
    void Start()
    {
        line = gameObject.AddComponent<LineRenderer>();
        line.startWidth = paintSize;
        line.endWidth = paintSize;
    }
    void Update()
    {
        line.SetPosition(0, player.position);
        line.SetPosition(1, hook.position);
    }
}
