/*
 * Implements IPlaceholder with a name fixed at construction.
 */
using System;

namespace BridaNia.Model.Plugins.UI
{
    public class Placeholder : IPlaceholder
    {
        public Placeholder(string name)
        {
            this.Name = name;
        }

        public String Name { get; private set; }
    }
}
