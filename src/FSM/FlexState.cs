namespace FSM
{
    /// <summary>
    /// Has a num id.
    /// </summary>
    public abstract class FlexState<T> : System.IDisposable where T : FSMContext
    {
        /// <summary>
        /// Belong to FSM.
        /// </summary>
        protected FlexFSM<T> fsm;

        /// <summary>
        /// The num id.
        /// </summary>
        public System.Enum StateId { get; protected set; }

        /// <summary>
        /// Set the FSM instance.
        /// </summary>
        /// <param name="value">FSM instance.</param>
        public void SetFSM(FlexFSM<T> value)
        {
            fsm = value;
        }

        /// <summary>
        /// Change current state.
        /// </summary>
        /// <param name="stateId">The state num id.</param>
        public void ChangeState(System.Enum stateId)
        {
            fsm.ChangeState(stateId);
        }

        /// <summary>
        /// Set the num id.
        /// </summary>
        /// <param name="stateId">State id.</param>
        public virtual void Configure(System.Enum stateId)
        {
            this.StateId = stateId;
        }

        /// <summary>
        /// Called when state becomes current state.
        /// </summary>
        public virtual void OnEnter()
        {
        }

        /// <summary>
        /// Called when change state.
        /// </summary>
        public virtual void OnExit()
        {

        }

        /// <summary>
        /// Called every update cycle.
        /// </summary>
        /// <param name="passeTime">The time passed since last update cycle.</param>
        public virtual void OnUpdate(float passeTime)
        {

        }

        /// <summary>
        /// Called when state remove from state dictionary.
        /// </summary>
        public virtual void Dispose()
        {
            this.fsm = null;
        }
    }
}
