using System.Collections.Generic;

namespace game_core
{
    /// <summary>
    /// One state of an FSMSys: its transition table, Reason to pick a transition and Act for the
    /// frame's work.
    /// </summary>
    public abstract class State<TTransition, TStateID>
    {
        protected TStateID stateID;

        private Dictionary<TTransition, TStateID> _map = new Dictionary<TTransition, TStateID>();

        public TStateID ID
        {
            get { return stateID; }
        }

        public void AddTransition(TTransition transition, TStateID id)
        {
            _map[transition] = id;
        }

        /// <summary>
        /// False when the table lacks the transition.
        /// </summary>
        public bool GetOutputState(TTransition transition, out TStateID id)
        {
            return _map.TryGetValue(transition, out id);
        }

        public abstract void Reason();

        public abstract void Act();

        public virtual void DoBeforeEntering()
        {
        }

        public virtual void DoBeforeLeaving()
        {
        }
    }
}
