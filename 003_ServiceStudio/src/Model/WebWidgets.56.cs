#pragma warning disable CS8019 // ignore unnecessary using directives
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ExternalLibraries.Sdk;
using ServiceStudio.Expressions;
using ServiceStudio.Identifiers;
using ServiceStudio.Interfaces;
using ServiceStudio.Interfaces.Attributes;
using ServiceStudio.Interfaces.BusinessComponentModel;
using ServiceStudio.Interfaces.DataInterfaces;
using ServiceStudio.Interfaces.eSpaceModel;
using ServiceStudio.Interfaces.ExtensionMethods;
using ServiceStudio.Interfaces.ScreensModuleModel;
using ServiceStudio.Interfaces.ServicesModuleModel;
using ServiceStudio.Interfaces.TreeDiff;
using ServiceStudio.Interfaces.WebScreenEditor;
using ServiceStudio.Interfaces.WebScreenEditor.HtmlModel;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.ServiceStudio.Core.DiffTool;
using BridaNia.ObjectKeys;
using BridaNia.Model.Common;
using BridaNia.Model.Repositories;
using BridaNia.ModelExplorer;
using BridaNia.ModelExplorer.Telemetry;
using BridaNia.ObjectKeys;
using BridaNia.SourceControl;
using ServiceStudio.CrashHandling;
using ServiceStudio.MenuAccess;
using ServiceStudio.MenuAccess.Menu;
using ServiceStudio.MenuAccess.Model;
using ServiceStudio.Model.AttributeArbitrator;
using ServiceStudio.Model.BusinessComponentModel;
using ServiceStudio.Model.ContentProvider;
using ServiceStudio.Model.DataNavigation;
using ServiceStudio.Model.EntityBrowser;
using ServiceStudio.Model.eSpaceModel;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.ScreensModuleModel;
using ServiceStudio.Model.ServicesModuleModel;
using ServiceStudio.Model.TreeDiff;
using ServiceStudio.Model.WebScreenEditor;
using BridaNia.HubEdition.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using OutStartUpPlugin.Common;
using BridaNia.ServiceStudio.Core;
using BridaNia.ServiceStudio.Core.Activation;
using BridaNia.ServiceStudio.Core.BigDataExtension;
using BridaNia.ServiceStudio.Core.Branching;
using BridaNia.ServiceStudio.Core.Compiler;
using BridaNia.ServiceStudio.Core.EmbeddedConnectors;
using BridaNia.ServiceStudio.Core.Expressions;
using BridaNia.ServiceStudio.Core.Git;
using BridaNia.ServiceStudio.Core.Import;
using BridaNia.ServiceStudio.Core.ImportExport;
using BridaNia.ServiceStudio.Core.Repository;
using BridaNia.ServiceStudio.Core.ServerCommunications;
using BridaNia.ServiceStudio.Core.SourceControl;
using BridaNia.ServiceStudio.Core.TrueChange;
using BridaNia.ServiceStudio.Core.UnitTests.API;
using ServiceStudio.CrashHandling;
using ServiceStudio.MenuAccess.Menu;
using ServiceStudio.MenuAccess.Model;
using ServiceStudio.Model;
using ServiceStudio.Model.BusinessComponentModel;
using ServiceStudio.Model.ContentProvider;
using ServiceStudio.Model.DataInterfaces;
using ServiceStudio.Model.DataNavigation;
using ServiceStudio.Model.DocFlow;
using ServiceStudio.Model.eSpaceModel;
using ServiceStudio.Model.ScreensModuleModel;
using ServiceStudio.Model.ServicesModuleModel;
using ServiceStudio.Model.TreeDiff;
using ServiceStudio.Model.WebScreenEditor;
using Nodes = ServiceStudio.Model.ScreensModuleModel.Nodes;
using BridaNia.ObjectKeys;
using ServiceStudio.Identifiers;
using ServiceStudio.Interfaces;
using ServiceStudio.Interfaces.WebScreenEditor;
using ServiceStudio.Interfaces.WebScreenEditor.HtmlModel;
using BridaNia.Model.Common;
using BridaNia.ModelExplorer;
using BridaNia.ModelExplorer.Telemetry;
using ServiceStudio.CrashHandling;
using ServiceStudio.Model.BusinessComponentModel;
using ServiceStudio.Model.EntityBrowser;
using ServiceStudio.Model.ScreensModuleModel;
using ServiceStudio.Model.WebScreenEditor;
using OutStartUpPlugin.Common;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.HubEdition.RuntimeCommon;
using OutStartUpPlugin.Common;
using BridaNia.ExternalLibraries.SdkDotNet;
using BridaNia.Internal.Db;


namespace ServiceStudio.Model {
    // ====================================================================================================
    // WORKAROUND!!! Created artificial partial because of a compiler error in C# when building big expressions
    // ====================================================================================================
    public static partial class WebWidgets {
        public abstract partial class AbstractWebBlockInstance : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IServerPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IWidgetWithVariables, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractWebBlockInstance, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer {
        }
    }
}
