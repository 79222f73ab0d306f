using UnityEngine;

namespace Scripts.UI.Slots.Shared.StateMachine
{
    /// <summary>
    /// A state machine over the objects of stateRoots: the object of the current state is active
    /// and the others are not; an IStateMachineState on it is ended and started as the state
    /// changes. State -1 leaves none. The machine starts in state 0.
    /// </summary>
    public class BaseStateMachine : MonoBehaviour, IStateMachine
    {
        [SerializeField]
        protected MonoBehaviour[] stateRoots;

        private IStateMachineState current;

        void Start()
        {
            SetState(0);
        }

        public virtual void SetState(int state, params object[] args)
        {
            if (current != null)
            {
                current.OnEndState();
            }
            for (int i = 0; i < stateRoots.Length; i++)
            {
                stateRoots[i].gameObject.SetActive(i == state);
            }
            current = state >= 0 ? stateRoots[state] as IStateMachineState : null;
            if (current != null)
            {
                current.OnStartState(this, args);
            }
        }
    }
}
