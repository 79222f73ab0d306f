namespace Scripts.UI.Slots.Shared.StateMachine
{
    /// <summary>
    /// A machine of states chosen by index; args go to the state that starts.
    /// </summary>
    public interface IStateMachine
    {
        void SetState(int state, params object[] args);
    }
}
