/*
 * Serializable empty subclass binding IUnifiedContainer to IStateMachine.
 */
using System;

namespace Scripts.UI.Slots.Shared.StateMachine
{
    [System.Serializable]
    public class IStateMachineContainer : IUnifiedContainer<IStateMachine>
    {

    }
}
