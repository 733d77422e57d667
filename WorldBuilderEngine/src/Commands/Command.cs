namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// A command that is done whole, in one step.
    /// </summary>
    public abstract class Command : CommandBase
    {
    }
}
