/*
 * Options for a task dialog: which buttons it shows, where its expandable section sits, and which
 * standard icon appears.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Security;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Shell;
using Avalon.Windows.Automation.Peers;
using Avalon.Windows.Converters;
using Avalon.Windows.Interop;
using Avalon.Windows.Localization;
using Avalon.Windows.Utility;

namespace Avalon.Windows.Controls
{
    /// <summary>
    /// Flag values are distinct powers of two, so buttons combine with bitwise OR, e.g. OK | Cancel
    /// is 3 and None is 0.
    /// </summary>
    [TypeConverter(typeof(EnumResourceTypeConverter<SR>))]
    [Flags]
    public enum TaskDialogButtons
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 4,
        No = 8,
        Retry = 16,
        Close = 32,
    }

    public enum TaskDialogExpansionPosition
    {
        None,
        Header,
        Footer,
    }

    public enum TaskDialogIcon
    {
        None,
        Warning,
        Error,
        Information,
        Question,
        Shield,
    }
}
