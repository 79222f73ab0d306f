namespace Scripts.UI.Slots.Shared.StateMachine
{
    /// <summary>
    /// One state of an IStateMachine: started with the machine's arguments, ended when another
    /// state starts.
    /// </summary>
    public interface IStateMachineState
    {
        void OnStartState(IStateMachine stateMachine, params object[] args);

        void OnEndState();
    }
}
