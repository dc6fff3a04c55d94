using System;

namespace buffet
{
    /// <summary>
    /// Runs the current state's update each frame; with no state set, Update does nothing.
    /// </summary>
    public class StateMachine
    {
        private Action<float> _curState;

        public void ChangeState(Action<float> state)
        {
            _curState = state;
        }

        public void Update(float dt)
        {
            if (_curState != null)
            {
                _curState(dt);
            }
        }
    }
}
