/*
 * A single shared custom-widget descriptor that places no limits and supplies no content. Callers
 * get it through Instance, which builds it on first access and returns that same object
 * afterwards. Every placement and child check answers true, and every list of properties, runtime
 * properties, placeholders and events is empty. Every typed drop handler returns null feedback for
 * both CanHandleDrop and HandleDrop, while AllowsMultipleObjectsDrop answers true. The object also
 * serves as its own rendering definition, and that definition reports null for module, script,
 * stylesheet and component names and for both property customizations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors
{

    public class DummyCustomWidgetDescriptor : ICustomWidgetDescriptor,
        IUIDropHandler, IUIDropHandler<IStructureType>, IUIDropHandler<IStructureField>,
        IUIDropHandler<IScreenDataElement>, IUIDropHandler<IContentNode>, IUIDropHandler<IExternalURL>,
        IUIDropHandler<IScreenClientSideAction>, IUIDropHandler<IGlobalClientSideAction>,
        IUIDropHandler<BridaNia.Model.UI.IImageSignature>, IUIDropHandler<IDraggedFiles>, IUIDropHandler<IReferenceAction>,
        IWidgetRenderingDefinition
    {
        /// <summary>
        /// Holds the shared descriptor once Instance has been read; it stays null until then.
        /// </summary>
        private static DummyCustomWidgetDescriptor instance;

        /// <summary>
        /// Checks for null and creates the descriptor on the first read, so two reads return the
        /// same reference.
        /// </summary>
        public static DummyCustomWidgetDescriptor Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DummyCustomWidgetDescriptor();
                }
                return instance;
            }
        }
        /// <summary>
        /// Private, so Instance is the only way code outside the class can get a descriptor.
        /// </summary>
        private DummyCustomWidgetDescriptor() { }

        #region ICustomObjectDescriptor implementation

        /// <summary>
        /// Empty: the widget passed in is neither read nor changed.
        /// </summary>
        void ICustomObjectDescriptor.Initialize(ICustomObject widget)
        {
        }

        /// <summary>
        /// Each of these members builds a fresh empty sequence, so callers that loop over them do
        /// nothing and find no match.
        /// </summary>
        IEnumerable<AbstractProperty> ICustomWidgetDescriptor.Properties { get { return Enumerable.Empty<AbstractProperty>(); } }

        IEnumerable<RuntimeProperty> ICustomWidgetDescriptor.RuntimeProperties { get { return Enumerable.Empty<RuntimeProperty>(); } }

        IEnumerable<Placeholder> ICustomWidgetDescriptor.Placeholders { get { return Enumerable.Empty<Placeholder>(); } }

        IEnumerable<Event> ICustomWidgetDescriptor.Events { get { return Enumerable.Empty<Event>(); } }

        /// <summary>
        /// Returns null, so this descriptor names no property for an editor to open.
        /// </summary>
        ServiceStudio.PluginAPI.Descriptors.Properties.Property ICustomObjectDescriptor.PropertyForEditor { get { return null; } }

        #endregion

        #region ICustomObjectDescriptor optional (but useful) overrides

        /// <summary>
        /// Both overloads answer true for any target or descriptor without reading their arguments,
        /// so this widget may be placed anywhere these checks are asked.
        /// </summary>
        bool ICustomWidgetDescriptor.IsAllowedIn(IModelObject target, bool canReadTargetProperties)
        {
            return true;
        }
        bool ICustomWidgetDescriptor.IsAllowedIn(ICustomWidgetDescriptor descriptor)
        {
            return true;
        }

        /// <summary>
        /// Accepts any child widget, custom descriptor or built-in kind, whatever the original
        /// target.
        /// </summary>
        bool ICustomWidgetDescriptor.AllowsChild(IWidget child, IWidget originalTarget)
        {
            return true;
        }

        bool ICustomWidgetDescriptor.AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget)
        {
            return true;
        }

        bool ICustomWidgetDescriptor.AllowsChildBuiltinWidgetKind(IBuiltinWidgetKind kind, IWidget originalTarget)
        {
            return true;
        }

        /// <summary>
        /// Each layout flag answers true, so width, left margin, top margin and visibility are all
        /// reported as supported.
        /// </summary>
        bool ICustomWidgetDescriptor.SupportsWidth
        {
            get { return true; }
        }

        bool ICustomWidgetDescriptor.SupportsMarginLeft
        {
            get { return true; }
        }

        bool ICustomWidgetDescriptor.SupportsMarginTop
        {
            get { return true; }
        }

        bool ICustomWidgetDescriptor.SupportsVisible
        {
            get { return true; }
        }

        /// <summary>
        /// Returns null, so this descriptor exposes no design-mode switch.
        /// </summary>
        public BooleanProperty DesignModeProperty { get { return null; } }

        public bool SelectWidgetOnEnterKeyPressed { get { return false; } }

        bool ICustomWidgetDescriptor.ShouldAutoOpenOnDrop
        {
            get { return false; }
        }

        /// <summary>
        /// Answers false for any widget, and GetWidthDefaultValue gives an empty string, so neither
        /// a default name nor a default width is offered.
        /// </summary>
        bool ICustomWidgetDescriptor.HasDefaultName(ICustomWidget widget)
        {
            return false;
        }

        string ICustomWidgetDescriptor.GetWidthDefaultValue(ICustomWidget widget)
        {
            return string.Empty;
        }

        /// <summary>
        /// The name is reported as optional, and the descriptor is reported as not shown in tools.
        /// </summary>
        bool ICustomWidgetDescriptor.IsNameOptional()
        {
            return true;
        }

        bool ICustomWidgetDescriptor.IsShownInTools()
        {
            return false;
        }

        /// <summary>
        /// Gives back the placeholder name unchanged, for example "Content" stays "Content"; the
        /// icon for any placeholder is an empty string.
        /// </summary>
        string ICustomWidgetDescriptor.GetPlaceholderDisplayName(string placeholderName)
        {
            return placeholderName;
        }

        string ICustomWidgetDescriptor.GetPlaceholderIcon(string placeholderName)
        {
            return string.Empty;
        }



        #endregion

        /// <summary>
        /// Every drop handler in this class, for each model type listed on the class, returns null
        /// from both CanHandleDrop and HandleDrop and ignores the drop parameters.
        /// </summary>
        DropFeedback IUIDropHandler<IReferenceAction>.CanHandleDrop(UIDropParameters<IReferenceAction> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IReferenceAction>.HandleDrop(UIDropParameters<IReferenceAction> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IStructureType>.CanHandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IStructureType>.HandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IStructureField>.CanHandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IStructureField>.HandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IScreenDataElement>.CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IScreenDataElement>.HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IContentNode>.CanHandleDrop(UIDropParameters<IContentNode> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IContentNode>.HandleDrop(UIDropParameters<IContentNode> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IExternalURL>.CanHandleDrop(UIDropParameters<IExternalURL> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IExternalURL>.HandleDrop(UIDropParameters<IExternalURL> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IScreenClientSideAction>.CanHandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IScreenClientSideAction>.HandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IGlobalClientSideAction>.CanHandleDrop(UIDropParameters<IGlobalClientSideAction> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IGlobalClientSideAction>.HandleDrop(UIDropParameters<IGlobalClientSideAction> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<BridaNia.Model.UI.IImageSignature>.CanHandleDrop(UIDropParameters<BridaNia.Model.UI.IImageSignature> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<BridaNia.Model.UI.IImageSignature>.HandleDrop(UIDropParameters<BridaNia.Model.UI.IImageSignature> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IDraggedFiles>.CanHandleDrop(UIDropParameters<IDraggedFiles> dropParameters)
        {
            return null;
        }

        DropFeedback IUIDropHandler<IDraggedFiles>.HandleDrop(UIDropParameters<IDraggedFiles> dropParameters)
        {
            return null;
        }

        /// <summary>
        /// Answers true for any item type T and does not read the parameters.
        /// </summary>
        bool IUIBaseDropHandler.AllowsMultipleObjectsDrop<T>(UIDropParameters<T> dropParameters)
        {
            return true;
        }

        /// <summary>
        /// Returns the descriptor itself, which is why the class also implements
        /// IWidgetRenderingDefinition.
        /// </summary>
        IWidgetRenderingDefinition ICustomWidgetDescriptor.WidgetRenderingDefinition
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The add, remove and import hooks have empty bodies, so child changes and imported
        /// widgets are left as they are.
        /// </summary>
        void ICustomWidgetDescriptor.OnAfterChildWidgetAdded(IPlaceholderWidget placeholder)
        {

        }

        void ICustomWidgetDescriptor.OnAfterChildWidgetRemoved(IPlaceholderWidget placeholder)
        {
            
        }

        void ICustomWidgetDescriptor.FixOnImport(ICustomWidget widget)
        {
            
        }

        /// <summary>
        /// Reports no validation properties and no validation aggregation.
        /// </summary>
        bool ICustomWidgetDescriptor.HasValidationProperties
        {
            get { return false; }
        }

        bool ICustomWidgetDescriptor.IsValidationAggregator
        {
            get { return false; }
        }

        /// <summary>
        /// Returns null for both the default event-handler name and the default property name, but
        /// an empty string for the display name and the icon.
        /// </summary>
        string ICustomWidgetDescriptor.GetDefaultNameForEventHandler(ICustomWidget widget, Event @event, bool forNewScreen)
        {
            return null;
        }

        string ICustomWidgetDescriptor.GetDisplayName()
        {
            return "";
        }

        string ICustomWidgetDescriptor.GetIcon()
        {
            return "";
        }

        string ICustomWidgetDescriptor.GetDefaultPropertyName(ICustomWidget widget)
        {
            return null;
        }

        /// <summary>
        /// Guid.Empty is the all-zero GUID, so this descriptor has no distinct identifier of its
        /// own.
        /// </summary>
        Guid ICustomWidgetDescriptor.GetGuid()
        {
            return Guid.Empty;
        }

        /// <summary>
        /// The rendering members all return null, so no module, script files, stylesheet, component
        /// or customized properties come from this descriptor.
        /// </summary>
        string IWidgetRenderingDefinition.ModuleName => null;

        string[] IWidgetRenderingDefinition.JavascriptFileNames => null;

        string IWidgetRenderingDefinition.CssFileName => null;

        string IWidgetRenderingDefinition.ComponentName => null;

        IDictionary<string, object> IWidgetRenderingDefinition.CustomizeProperties(BridaNia.Model.UI.IWidgetSignature widget)
        {
            return null;
        }

        IDictionary<string, string> IWidgetRenderingDefinition.CustomizeExtendedProperties(BridaNia.Model.UI.IWidgetSignature widget)
        {
            return null;
        }
    }

}
