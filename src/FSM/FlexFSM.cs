namespace FSM
{
    /// <summary>
    /// A finite state machine over a context type; its states reach it through FlexState.ChangeState.
    /// It keeps the id of the state it is in.
    /// </summary>
    public class FlexFSM<T> where T : FSMContext
    {
        private System.Enum currentStateId;

        /// <summary>
        /// Change current state.
        /// </summary>
        /// <param name="stateId">The state num id.</param>
        public void ChangeState(System.Enum stateId)
        {
            currentStateId = stateId;
        }
    }
}
