/*
 * Holds one state's methods, found by name on the driven component: <State>_Enter, <State>_Update
 * and <State>_Exit. A state that lacks one of them does nothing at that point.
 */
using System;

namespace FiniteStateMachine.StateMachine
{
    public class StateMapping
    {
        public object state;

        public Action Enter = DoNothing;
        public Action Update = DoNothing;
        public Action Exit = DoNothing;

        public StateMapping(object state)
        {
            this.state = state;
        }

        public static void DoNothing()
        {
        }
    }
}
