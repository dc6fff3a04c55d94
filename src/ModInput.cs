/*
 * Module that holds the latest input snapshot, which GameGlobal writes from its input callbacks:
 * the press state, the screen position and the two virtual stick axes. OnInit resets the state to
 * Invalid at the origin. PushBackButton raises OnBackButton only when it has subscribers.
 */
using UnityEngine;
using buffet;


public class ModInput : Module
{
    public delegate void BackButtonCall();
    public event BackButtonCall OnBackButton;
    public InputManager.EInputState PCurState { get; set; }
    public Vector3 PCurPos { get; set; } // 屏幕坐标
    public float PAxisX { get; set; } // 虚拟手柄 左右
    public float PAxisY { get; set; } // 虚拟手柄 上下

    protected override void OnInit()
    {
        base.OnInit();
        PCurState = InputManager.EInputState.Invalid;
        PCurPos = Vector3.zero;
    }

    public void PushBackButton()
    {
        if (OnBackButton != null)
        {
            OnBackButton();
        }
    }

}
