using System.Collections.Generic;

namespace game_core
{
    /// <summary>
    /// Finite state machine. The first state added is the current one.
    /// </summary>
    public class FSMSys<TTransition, TStateID>
    {
        private List<State<TTransition, TStateID>> _states = new List<State<TTransition, TStateID>>();
        private State<TTransition, TStateID> _currentState;

        public void AddState(State<TTransition, TStateID> state)
        {
            _states.Add(state);
            if (_currentState == null)
                _currentState = state;
        }

        /// <summary>
        /// Leaves the current state for the one its table names. A transition that the table lacks
        /// leaves the state as it is.
        /// </summary>
        public void PerformTransition(TTransition transition)
        {
            TStateID id;
            if (!_currentState.GetOutputState(transition, out id))
                return;
            _currentState.DoBeforeLeaving();
            _currentState = _states.Find(s => EqualityComparer<TStateID>.Default.Equals(s.ID, id));
            _currentState.DoBeforeEntering();
        }

        public State<TTransition, TStateID> CurrentState
        {
            get { return _currentState; }
        }
    }
}
