/*
 * A press sets Down and records the position; while Down with the button held, any frame where the
 * position moved sends a drag carrying the change since the last recorded position; a release
 * while Down sends OnReleaseUp and leaves Down. The release check is separate from the press
 * branch, so if the button goes down and up in the same frame, the handlers get both events.
 * Escape is checked every frame, whatever the pointer state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace buffet
{
    /// <summary>
    /// Reads Input each frame and forwards press, drag, release and the back key to its handlers.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        public enum EInputState
        {
            Invalid,
            Down,
            Up,
        }

        private List<IInputEventHandler> _handlers = new List<IInputEventHandler>();
        private EInputState _state = EInputState.Invalid;
        private Vector3 _lastPos;

        public void AddEventHandler(IInputEventHandler handler)
        {
            // A handler added twice is kept only once, so it gets each event once.
            if (!_handlers.Contains(handler))
            {
                _handlers.Add(handler);
            }
        }

        void Update()
        {
            Vector3 pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                _state = EInputState.Down;
                _lastPos = pos;
                foreach (var h in _handlers)
                    h.OnPressDown(pos);
            }
            else if (_state == EInputState.Down && Input.GetMouseButton(0) && pos != _lastPos)
            {
                // A drag is a held press that moved since the last frame.
                float axisX = pos.x - _lastPos.x;
                float axisY = pos.y - _lastPos.y;
                // Recording the position here makes each drag's axis the change over one frame: x
                // of 100, 130, 150 gives axis_x 30, then 20.
                _lastPos = pos;
                foreach (var h in _handlers)
                    h.OnDrag(pos, axisX, axisY);
            }

            if (_state == EInputState.Down && Input.GetMouseButtonUp(0))
            {
                _state = EInputState.Up;
                foreach (var h in _handlers)
                    h.OnReleaseUp(pos);
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                foreach (var h in _handlers)
                    h.OnBack();
            }
        }
    }
}
