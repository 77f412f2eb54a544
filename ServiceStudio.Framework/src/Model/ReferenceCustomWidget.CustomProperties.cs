/*
 * Implements, as part of ReferenceCustomWidget, the custom-object, HTML-element and plugin
 * interface members for a referenced custom widget. The widget cannot be changed through these
 * interfaces: the Name setter, CustomPropertyChanged, GetEventHandlers, Visible and SetVisible all
 * throw InvalidOperationException. Other getters return fixed null or false values, or forward to
 * CommonBehaviors, CustomProperties, ExtendedProperties and MatchTree. BehavesAs extends the base
 * type test so that the widget also counts as any type its CustomWidgetDescriptor has.
 */
#nullable disable
#pragma warning disable CS1591
#pragma warning disable CS0108
using System;
using System.Collections.Generic;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
#nullable restore


namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        
        /// <summary>
        /// Reference for CustomWidget.
        /// </summary>
        public partial class ReferenceCustomWidget : NRWebWidgets.AbstractReferenceTopLevelWidget,
            BridaNia.Model.UI.IWidgetSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature,
            ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget,
            ServiceStudio.Model.Interfaces.IHtmlElementWidget,
            ServiceStudio.Model.Interfaces.IWidget,
            ServiceStudio.Model.Interfaces.IContentObject,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.HtmlModel.IHtmlElement,
            ServiceStudio.Model.Interfaces.IGridChildWidget,
            ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
            ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
            ServiceStudio.Model.Interfaces.IWebCustomWidget,
            ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget,
            ServiceStudio.Model.Interfaces.IAbstractNRWebWidget,
            ServiceStudio.Model.Interfaces.IAbstractWebWidget,
            ServiceStudio.Model.Interfaces.ICustomObject,
            ServiceStudio.PluginAPI.Model.ICustomObject,
            ServiceStudio.PluginAPI.Model.IModelObjectWithName,
            ServiceStudio.Model.Interfaces.IReferenceCustomObject,
            ServiceStudio.PluginAPI.Model.IReferenceableObject,
            ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders,
            ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers,
            CustomWidgetCommonBehaviors.ICustomWidgetCommon
        {
            /// <summary>
            /// Name property, which cannot be set in reference custom widgets.
            /// </summary>
            string ServiceStudio.PluginAPI.Model.IModelObjectWithName.Name
            {
                // This explicit implementation is not reachable through this, so this.Name below
                // resolves to the class's own Name member and does not recurse into this getter.
                get
                {
                    return this.Name;
                }
                set
                {
                    // Any write through the plugin interface fails, so callers can read the name
                    // but must not assign it.
                    throw new InvalidOperationException("Cannot set name on reference custom widget");
                }
            }
            
            // Returning false marks the name as required for this widget.
            public bool NameIsOptional()
            {
                return false;
            }
            
            void ServiceStudio.Model.Interfaces.ICustomObject.CustomPropertyChanged(ServiceStudio.Model.Interfaces.ICustomProperty cp)
            {
                // Every call throws, whatever property is passed.
                throw new InvalidOperationException();
            }
            
            PropertyDescriptor ServiceStudio.Model.Interfaces.ICustomObject.PropertyForCustomEditor
            {
                // Always null: no property is offered for a custom editor.
                get { return null; }
            }
            
            IEnumerable<Action> ServiceStudio.Model.Interfaces.ICustomObject.OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType, AbstractType newType)
            {
                // Returns null rather than an empty sequence, so a caller that enumerates the
                // result without a null check will throw.
                return null;
            }
            
            IEnumerable<ServiceStudio.PluginAPI.Model.UI.IEventHandler> ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers.GetEventHandlers()
            {
                // Always throws; event handlers cannot be listed for this widget.
                throw new InvalidOperationException();
            }
            
            string[] ServiceStudio.Model.HtmlModel.IHtmlElement.CssClasses
            {
                // Forwards to CommonBehaviors, so the classes come from the shared custom-widget
                // behaviour.
                get { return CommonBehaviors.CssClasses; }
            }
            
            ServiceStudio.PluginAPI.Model.IExpression ServiceStudio.PluginAPI.Model.UI.ICustomWidget.Visible
            {
                get
                {
                    // Reading Visible through this interface always throws, as does SetVisible
                    // below.
                    throw new InvalidOperationException();
                }
            }
            
            
            void ServiceStudio.PluginAPI.Model.UI.ICustomWidget.SetVisible(bool value)
            {
                throw new InvalidOperationException();
            }
            
            public bool HasFillParentWidth
            {
                // Forwards to CommonBehaviors, like HasGridColsWidth below.
                get { return CommonBehaviors.HasFillParentWidth; }
            }
            public bool HasGridColsWidth
            {
                get { return CommonBehaviors.HasGridColsWidth; }
            }
           bool ServiceStudio.Model.Interfaces.ICustomObject.ShouldAutoOpenOnDrop
            {
                // Always false, so dropping this widget never asks for it to open automatically.
                get { return false; }
            }

            // The base type test is tried first; only if it fails is the descriptor tested. For
            // example, BehavesAs<IWidget>() returns true at once if the base accepts it, and
            // otherwise returns true only when CustomWidgetDescriptor implements IWidget.
            public override bool BehavesAs<T>()
            {
                if (base.BehavesAs<T>())
                {
                    return true;
                }

                // The is test yields false when CustomWidgetDescriptor is null, so a widget
                // without a descriptor behaves only as its base allows.
                return CustomWidgetDescriptor is T;
            }

            // Exposes the class's CustomProperties under the IWebCustomWidget interface.
            IEnumerable<ICustomProperty> IWebCustomWidget.CustomProperties => this.CustomProperties;

            private IEnumerable<ReferenceExtendedProperty> GetReferenceExtendedProperties()
            {
                // Returns ExtendedProperties typed as a sequence of ReferenceExtendedProperty.
                return ExtendedProperties;
            }

            private AbstractObject MatchForeignToLocal(AbstractObject obj)
            {
                // Maps an object from the foreign side of a match to its local counterpart by way
                // of MatchTree.ForeignToLocal.
                return MatchTree.ForeignToLocal(obj);
            }
        }
    }
}
