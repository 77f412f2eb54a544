namespace ServiceStudio.PluginAPI.Commands
{
    /// <summary>
    /// An icon the host can show next to a command, a suggestion or a predefined value; the host's
    /// own icon type implements it.
    /// </summary>
    public interface IIcon
    {
    }
}
