using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Shell;
using Avalon.Windows.Automation.Peers;
using Avalon.Windows.Interop;
using Avalon.Windows.Localization;
using Avalon.Windows.Utility;

namespace Avalon.Windows.Controls
{
}
