namespace ServiceStudio.Presenter.Commands
{
    public static partial class FindCommands
    {
    }
}
