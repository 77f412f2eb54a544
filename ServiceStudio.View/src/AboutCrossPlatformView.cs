/*
 * Declares one parameterless void callback signature for a licenses click.
 */
using System.Runtime.CompilerServices;


using ServiceStudio.Properties;

namespace ServiceStudio.View
{
    public delegate void AboutCrossPlatformViewLicensesClickEventHandler();
}
