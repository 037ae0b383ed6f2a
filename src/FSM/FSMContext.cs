namespace FSM
{
    /// <summary>
    /// A Context within a FSM.
    /// </summary>
    public class FSMContext
    {
        /// <summary>
        /// The context name.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Sets the context's name.
        /// </summary>
        /// <param name="name">Context name.</param>
        public FSMContext(string name = null)
        {
            this.Name = name;
        }
    }
}
