/*
 * Two modes, Safe at 0 and Overwrite at 1, in declaration order.
 */
namespace FiniteStateMachine.StateMachine
{
    public enum StateTransition
    {
        Safe,
        Overwrite,
    }
}
