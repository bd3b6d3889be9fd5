/*
 * Drives a component through the states of the enum T. Initialize maps every state to the
 * component's <State>_Enter, <State>_Update and <State>_Exit methods and enters the start state.
 * ChangeState runs the old state's Exit and then the new state's Enter; the current state's
 * Update runs once a frame through a runner added to the component's object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace FiniteStateMachine.StateMachine
{
    public class StateMachine<T> : IStateMachine where T : struct, IConvertible, IComparable
    {
        private readonly MonoBehaviour mComponent;
        private readonly Dictionary<object, StateMapping> mStates = new Dictionary<object, StateMapping>();
        private StateMapping mCurrent;
        private bool mIsInTransition;

        public MonoBehaviour Component { get { return mComponent; } }
        public bool IsInTransition { get { return mIsInTransition; } }
        public StateMapping CurrentStateMap { get { return mCurrent; } }

        public StateMachine(MonoBehaviour component)
        {
            mComponent = component;
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                mStates.Add(value, new StateMapping(value));
            }
            foreach (MethodInfo m in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                string[] parts = m.Name.Split('_');
                T state;
                if (parts.Length != 2 || m.GetParameters().Length != 0 || !Enum.TryParse(parts[0], out state))
                {
                    continue;
                }
                StateMapping map = mStates[state];
                Action action = (Action)Delegate.CreateDelegate(typeof(Action), component, m);
                if (parts[1] == "Enter") map.Enter = action;
                else if (parts[1] == "Update") map.Update = action;
                else if (parts[1] == "Exit") map.Exit = action;
            }
        }

        public static StateMachine<T> Initialize(MonoBehaviour component, T startState)
        {
            StateMachine<T> fsm = new StateMachine<T>(component);
            StateMachineRunner runner = component.GetComponent<StateMachineRunner>();
            if (runner == null)
            {
                runner = component.gameObject.AddComponent<StateMachineRunner>();
            }
            runner.Add(fsm);
            fsm.ChangeState(startState);
            return fsm;
        }

        /// <summary> Runs the current state's Exit, then the new state's Enter. </summary>
        public void ChangeState(T newState)
        {
            StateMapping next = mStates[newState];
            mIsInTransition = true;
            if (mCurrent != null)
            {
                mCurrent.Exit();
            }
            mCurrent = next;
            mIsInTransition = false;
            next.Enter();
        }

        internal void Update()
        {
            if (mCurrent != null && !mIsInTransition)
            {
                mCurrent.Update();
            }
        }
    }

    /// <summary> Runs the Update of every state machine on its object once a frame. </summary>
    public class StateMachineRunner : MonoBehaviour
    {
        private readonly List<Action> mUpdates = new List<Action>();

        internal void Add<T>(StateMachine<T> fsm) where T : struct, IConvertible, IComparable
        {
            mUpdates.Add(fsm.Update);
        }

        private void Update()
        {
            for (int i = 0; i < mUpdates.Count; ++i)
            {
                mUpdates[i]();
            }
        }
    }
}
