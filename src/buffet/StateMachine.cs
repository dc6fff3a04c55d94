namespace buffet
{
    /// <summary>
    /// The game's state machine, updated each frame by GameGlobal; the game adds no states to it,
    /// so an update has nothing to run.
    /// </summary>
    public class StateMachine
    {
        public void Update(float dt)
        {
        }
    }
}
