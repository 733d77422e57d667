namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// An undoable change to a map, as the command manager keeps it on its stacks.
    /// </summary>
    public abstract class CommandBase
    {
        internal abstract void Do(Map pmMap);

        internal abstract void Undo();

        protected abstract string GenerateDescription();

        /// <summary>
        /// Worked out on each read, since some texts depend on what Do found.
        /// </summary>
        public string Description
        {
            get { return GenerateDescription(); }
        }
    }
}
