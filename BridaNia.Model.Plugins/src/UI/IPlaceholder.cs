/*
 * A placeholder, identified only by its name.
 */
using System;

namespace BridaNia.Model.Plugins.UI
{
    public interface IPlaceholder
    {
        String Name { get; }
    }
}
