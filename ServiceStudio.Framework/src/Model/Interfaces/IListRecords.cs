/*
 * Describes a list-records widget that can parent top-level widgets. It exposes a line separator,
 * a Style and its design mode.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IListRecords : ILegacyWidgetWithFormatting,
            IHtmlElementWidget,
            IObjectWithExtendedProperties,
            IAbstractTopLevelWidget,
            ITopLevelWidgetParent
        {
            ListRecordsLineSeparator LineSeparator
            {
                get;
            }

            string Style
            {
                get;
            }

            DesignMode DesignMode
            {
                get;
            }
            /// <summary>
            /// Both this method and the DesignMode property return a DesignMode; nothing here ties
            /// their results together.
            /// </summary>
            DesignMode GetDesignMode();
        }
    }
}
