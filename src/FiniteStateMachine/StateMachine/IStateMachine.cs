/*
 * Declares the read-only view of a state machine: the MonoBehaviour exposed as Component, whether
 * a transition is underway, and the current StateMapping.
 */
using UnityEngine;

namespace FiniteStateMachine.StateMachine
{
    public interface IStateMachine
    {
        MonoBehaviour Component
        {
            get;
        }

        bool IsInTransition
        {
            get;
        }

        StateMapping CurrentStateMap
        {
            get;
        }
    }
}
