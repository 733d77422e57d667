namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// A command that takes its changes between Begin and End, such as a paint stroke.
    /// </summary>
    public abstract class ContinuousCommand : CommandBase
    {
        internal abstract void Begin(Map pmMap);

        internal abstract void End();
    }
}
