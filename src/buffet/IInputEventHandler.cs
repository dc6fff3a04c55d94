using UnityEngine;

namespace buffet
{
    /// <summary>
    /// Receives the pointer and back-key events InputManager reads each frame.
    /// </summary>
    public interface IInputEventHandler
    {
        // 鼠标 手指按下
        void OnPressDown(Vector3 pos);

        // 鼠标 手指拖动, axis 是这一帧移动的距离
        void OnDrag(Vector3 pos, float axis_x, float axis_y);

        // 鼠标 手指松开
        void OnReleaseUp(Vector3 pos);

        // 返回键
        void OnBack();
    }
}
