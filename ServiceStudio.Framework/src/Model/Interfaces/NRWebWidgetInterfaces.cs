/*
 * Groups a family of web widget interfaces as nested types of one static partial class; the using
 * static line lets WebWidgetInterfaces' nested types be named without qualification. ICustomWidget
 * and IIf are partial, so more members can be declared in other parts of the class. Custom widgets
 * and placeholders expose read-only layout strings such as width and margins, next to
 * EffectiveWidthType and EffectiveMarginLeftType values.
 */
using static global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class NRWebWidgetInterfaces
    {
        /// <summary>
        /// Exposes a template name and a flag for iterator placeholders.
        /// </summary>
        public interface ICustomPlaceholderWidget : IAbstractNRWebWidget
        {
            string TemplateName { get; }
            bool IsIteratorPlaceholder { get; }
        }

        public partial interface ICustomWidget : IHtmlElementWidget, IGridChildWidget, IObjectWithSizeProperties, IObjectWithExtendedProperties, IWebCustomWidget, IAbstractTopLevelWidget, IModelObjectWithName
        {
            string Width { get; }
            string MarginLeft { get; }
            string MarginTop { get; }
            EffectiveWidthType EffectiveWidth { get; }
            EffectiveMarginLeftType EffectiveMarginLeft { get; }
            ICustomWidgetDescriptor CustomWidgetDescriptor { get; }
        }

        public partial interface IIf : IIfWidget, IWidgetWithDesignMode, IHtmlElementWidget, IAbstractTopLevelWidget
        {
            /// <summary>
            /// The new modifier hides the settable DesignMode inherited from IWidgetWithDesignMode,
            /// so code that holds an IIf can only read it.
            /// </summary>
            new DesignMode DesignMode { get; }
        }

        public interface IPlaceholder : IClientPlaceholderWidget, IWidgetWithFormatting, IHtmlElementWidget, IGridChildWidgetWithHeight, IObjectWithSizeProperties, IObjectWithExtendedProperties, IAbstractTopLevelWidget
        {
            Align Align { get; }
            string Width { get; }
            string MarginLeft { get; }
            string MarginTop { get; }
            EffectiveWidthType EffectiveWidth { get; }
            EffectiveMarginLeftType EffectiveMarginLeft { get; }
            string Height { get; }
        }

        public interface IPlaceholderArgument : IClientPlaceholderArgumentWidget, IHtmlElementWidget, ITopLevelWebWidgetParent
        {
            /// <summary>
            /// Exposes the client placeholder widget tied to this argument.
            /// </summary>
            IClientPlaceholderWidget Placeholder { get; }
        }

        public interface IText : ITextWidget, IHtmlElementWidget, IWidgetWithFormatting, IObjectWithExtendedProperties, IAbstractTopLevelWidget
        {
            string Value { get; }
        }

        public interface IWebBlockInstance : IClientWebBlockInstanceWidget, IClientPlaceholdersConsumer, IHtmlElementWidget, IAbstractTopLevelWidget
        {
            IClientWebBlock SourceWebBlock { get; }
            /// <summary>
            /// The new modifier hides an inherited DesignMode with a member that can only be read.
            /// </summary>
            new DesignMode DesignMode { get; }
        }
    }
}
