/*
 * Exposes an email screen's compiled content (metadata, input parameters, local variables, widgets
 * and extended properties) to compilation code as read-only sequences. It also supplies the
 * factory for its input parameters and maps a matched foreign object back to its local
 * counterpart. The accessors are expression-bodied and hold no state of their own, so each call
 * reads the current collection property. The widget collection is reachable under two names, both
 * returning Widgets.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using IType = ServiceStudio.PluginAPI.Model.IType;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using C5;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using System;
using System.Collections.Generic;
using NRNodes = ServiceStudio.Model.NRNodes;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Commands;
using IBreakpointable = ServiceStudio.Model.Interfaces.IBreakpointable;
using ServiceStudio.CopyPaste;
using Variables = ServiceStudio.Model.Variables;
using BridaNia.Communication.Identity;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model {
  public static partial class Nodes {
  
    #pragma warning disable 660, 661
    public sealed partial class EmailScreen : Nodes.AbstractWebContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IEmail, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Web.IWebEmail, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithPreparation, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithDescription {
    #pragma warning restore
	  
      // Returns the emailExtendedProperties field as it is. Callers see exactly what that sequence
      // yields, with no filtering here.
      public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues() {
        return emailExtendedProperties;
      }
      
      // Builds a constant-database input parameter owned by this screen. The explicit cast means a
      // non-null type that is not an AbstractConstantDBType throws InvalidCastException here,
      // while a null type passes the cast. isMandatory is stored without change.
      public override ServiceStudio.PluginAPI.Model.IInputParameter CreateInputParameter(string name, IType type, bool isMandatory) {
        return new Variables.ConstantDBInputParameter(this, name) { Type = (AbstractConstantDBType) type, IsMandatory = isMandatory };
      }

      // Each ...ForCompilation accessor returns the live collection property, typed as IEnumerable
      // so compilation code can only enumerate it.
      private IEnumerable<AbstractMetadata> MetadataForCompilation() => Metadata;
    
      private IEnumerable<Variables.ConstantDBInputParameter> InputParametersForCompilation() => InputParameters;
    
      private IEnumerable<Variables.LocalVariable> LocalVariablesForCompilation() => LocalVariables;
    
      private IEnumerable<WebWidgets.AbstractTopLevelWidget> WidgetsForCompilation() => Widgets;
    
      private IEnumerable<ExtendedProperty> ExtendedPropertiesForCompilation() => ExtendedProperties;
    
      // Returns the same Widgets collection as WidgetsForCompilation.
      private IEnumerable<WebWidgets.AbstractTopLevelWidget> TopLevelWidgetsForCompilation() => Widgets;

      // Delegates to MatchTree to translate an object from the matched foreign model into the
      // corresponding object of this model.
      private AbstractObject ForeignObjectToLocal(AbstractObject obj) => MatchTree.ForeignToLocal(obj);
    }
  }
}
