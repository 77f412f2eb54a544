using System;
using System.Collections.Generic;

using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;

using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using GoldParser;
using BridaNia.RuntimeCommon;
using ServiceStudio.UserSettings;
using ServiceStudio.Telemetry;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using BridaNia.Model.UI;

namespace ServiceStudio.Model
{
  public static partial class WebWidgets
  {
  #region InputFilename

  public sealed partial class InputFilename : WebWidgets.AbstractTopLevelWidgetWithParentEditRecord,
    BridaNia.Model.UI.IWidget,
    BridaNia.Model.IObject,
    BridaNia.Model.IObjectSignature,
    BridaNia.Model.UI.IWidgetSignature,
    BridaNia.Model.UI.Web.Widgets.IWebWidget,
    BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
    BridaNia.Model.UI.Web.Widgets.IInputFilenameWidget,
    BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature,
    ServiceStudio.Model.Interfaces.ISubmittableWidget,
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
    ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
    ServiceStudio.Model.Interfaces.IGridChildWidget,
    ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
    ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputFilename,
    ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord,
    ServiceStudio.Model.Interfaces.IWidgetWithVisibility,
    ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
    ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord,
    ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
    ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
    ServiceStudio.Model.Interfaces.IServerWidget,
    ServiceStudio.Model.Interfaces.IAbstractWebWidget,
    ServiceStudio.Model.Interfaces.IObjectWithWritableName
  {

    #region class InputFilenameScopeEntry
    // Scope entry that offers the uploaded file's Content, Type and Filename to expressions. Each
    // of the three is yielded on its own, so a screen can hide any one of them without hiding the
    // others.
    private partial class InputFilenameScopeEntry : AbstractTopLevelWidgetWithParentEditRecordScopeEntry
    {
    }
    #endregion

    // Kind metadata for InputFilename. It lists the editable properties, the owned collections and
    // the serialized runtime fields in the order they are yielded.
    new public sealed partial class Kind : WebWidgets.AbstractTopLevelWidgetWithParentEditRecordKind<WebWidgets.InputFilename.Kind>
    {

    }
  }
  #endregion


  #region InputPassword

  public sealed partial class InputPassword : WebWidgets.AbstractInput,
    BridaNia.Model.UI.IWidget,
    BridaNia.Model.IObject,
    BridaNia.Model.IObjectSignature,
    BridaNia.Model.UI.IWidgetSignature,
    BridaNia.Model.UI.Web.Widgets.IWebWidget,
    BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
    BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget,
    BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature,
    ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword,
    ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractInput,
    ServiceStudio.Model.Interfaces.ISubmittableWidget,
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
    ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
    ServiceStudio.Model.Interfaces.IGridChildWidget,
    ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
    ServiceStudio.Model.Interfaces.IWidgetWithMandatory,
    ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation,
    ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation,
    ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord,
    ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord,
    ServiceStudio.Model.Interfaces.IWidgetWithVisibility,
    ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
    ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
    ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
    ServiceStudio.Model.Interfaces.IServerWidget,
    ServiceStudio.Model.Interfaces.IAbstractWebWidget,
    ServiceStudio.PluginAPI.Model.UI.Legacy.IGenericInput,
    ServiceStudio.PluginAPI.Model.IReferenceableObject,
    ServiceStudio.PluginAPI.Model.IModelObjectWithName
  {

    // Kind metadata for InputPassword. It only overrides the collection list. Properties and
    // serialized fields come unchanged from AbstractInputKind.
    new public sealed partial class Kind : WebWidgets.AbstractInputKind<WebWidgets.InputPassword.Kind>
    {
    }
  }
  #endregion
  }
}
