/*
 * A stack of states in which the top entry is the current state, and only that state receives
 * Update. Push makes the new state current before calling its OnEntered and raising EnteredState.
 * Pop calls OnExited while `current` still returns the popped state, then moves `current` to the
 * state below and raises ExitedState.
 */
using System.Collections.Generic;
using BridaFen;

namespace CoreGameScene.States
{
    public class State
    {
        public virtual void OnEntered () {
        }
        public virtual void OnExited () {
        }
        public virtual void Update () {
        }
    }

    public class StateMachine
    {
        public delegate void EnteredDelegate(StateMachine sender, State state);
        public delegate void ExitedDelegate(StateMachine sender, State state);

        #region Fields

        private Stack<State> _states;
        /// <summary>
        /// Holds a cached copy of the stack top. It is refreshed after every push and pop and is
        /// null when the stack is empty.
        /// </summary>
        private State _current;

        #endregion Fields

        #region Constructor

        public StateMachine ()
        {
            _states = new Stack<State> ();
        }

        #endregion Constructor

        #region Events

        public event EnteredDelegate EnteredState;
        public event ExitedDelegate ExitedState;

        #endregion Events

        #region Properties

        public State current {
            get { return _current; }
        }

        #endregion Properties

        #region Methods

        private void AssignCurrentState ()
        {
            _current = _states.Count > 0 ? _states.Peek () : null;
        }

        public void Push (State state)
        {
            // The if below guards the push on its own, so a null state is never put on the stack
            // whatever the assertion does.
            Assert.NotNull (state, "Cannot push a null state");
            if (state != null) {
                _states.Push (state);
                // The state becomes current before OnEntered runs, so the entering state and the
                // EnteredState handlers already see it as current.
                AssignCurrentState ();
                state.OnEntered ();
                SendEnteredState (state);
            }
        }

        public void Pop ()
        {
            if (_states.Count > 0) {
                State state = _states.Pop ();
                state.OnExited ();
                // This runs after OnExited, so ExitedState handlers see the state below, or null
                // once the stack is empty.
                AssignCurrentState ();
                SendExitedState (state);
            }
        }

        public void Update ()
        {
            // On an empty stack this does nothing, which keeps the null `_current` from being
            // called.
            if (_states.Count > 0) {
                _current.Update ();
            }
        }

        private void SendEnteredState(State state)
        {
            if (EnteredState != null) {
                EnteredState(this, state);
            }
        }

        private void SendExitedState(State state)
        {
            if (ExitedState != null) {
                ExitedState(this, state);
            }
        }
        #endregion Methods
    }
}
