/*
 * Holds one fixed four-part version constant shared as a static value.
 */
using System;
namespace BridaNia.MetaModel
{
    public static class LastUpgradeVersion
    {
        public static readonly Version Value = new Version(11, 0, 0, 200);
    }
}
