/*
 * Declares three named outcomes, Default, Cancel and Timeout, with no behaviour of their own.
 */
using System.Threading;
using System.Windows.Forms;

namespace BridaNia.IntegrationStudio.Interface.Utils.MessageBoxExLib
{
    public enum TimeoutResult
    {
        Default,
        Cancel,
        Timeout
    }
}
