/*
 * Which clipboard implementation is in use; Unknown is 0, so default values read as Unknown.
 */
using BridaNia.Internal.Db;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Framework.DependencyInjection;

namespace ServiceStudio.CopyPaste
{
    public enum ClipboardImplementation
    {
        Unknown,
        Legacy,
        SystemTracked
    }
}
