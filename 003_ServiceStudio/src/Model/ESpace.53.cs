using ServiceStudio;
using ServiceStudio.AccessibilityAPI;
using ServiceStudio.Validators;
using ServiceStudio.PluginAPI;
using ServiceStudio.Utils;
using System.Diagnostics.CodeAnalysis;
using BridaNia.Model.Applications;
using ServiceStudio.Commands;
using ServiceStudio.Model.PropertyGridAPI;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Manager.ExportImportAPI;
using ServiceStudio.Utils.Telemetry;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.PropertyMetadatas;
using ServiceStudio.Model.SideBarTabProviders;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.UserInterface;
using ServiceStudio.Undo;
using ServiceStudio.Utils.ColdStorage;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.GenericElements;
using ServiceStudio.Properties;
using ServiceStudio.SplashAPI;
using ServiceStudio.Utils;
using static ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorsHolder;
using static ServiceStudio.Model.PropertyMetadatas.PropertyMetadatasHolder;
using ServiceStudio.Model.GenericElements.PatternElements;
using ServiceStudio.Model.Patterns;
using static ServiceStudio.Model.Patterns.PatternConstants;
using ServiceStudio.NewUserInterface.Patterns;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.QueryManager.Analysis;
using ServiceStudio.SideBar;
using UserInterfaceResources = ServiceStudio.Properties.Resources;

namespace ServiceStudio.Model {
    /// <summary>
    /// Declared partial in effect: only the type's contracts are visible here, so each listed
    /// interface is a promise the remaining members must satisfy. The class is sealed, so behaviour
    /// tied to these interfaces cannot be extended by subclassing; a new capability has to be added
    /// as another interface on this list.
    /// </summary>
    public sealed class ESpace : AbstractObject, IModule, IEspace, ICustomCommandTarget, IObjectWithDestinationProperty
                               , IObjectWithPropertiesReferedByName
                               , IReferer
                               , IObjectWithClientVariables, IObjectWithCustomizableIcon, IObjectWithEntities
                               , IObjectWithInvisibleWebStyleSheet, IObjectWithJsController, IObjectWithJsModel
                               , IObjectWithJsModule, IObjectWithScriptDependencies, IObjectWithServerSideController
                               , IObjectWithTopLevelJsController, IObjectWithTopLevelJsModel
                               , IObjectWithWritableName, IObjectWithClientEntities, IObjectWithDescription
                               , ITopLevelReferenceableElementParent {
        /// <summary>
        /// Nested kind descriptor for the module, passing itself as the type argument of
        /// AbstractObjectKind. It is sealed and declares no members, so anything it provides comes
        /// from the base kind type.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind> {
        }
    }
}
