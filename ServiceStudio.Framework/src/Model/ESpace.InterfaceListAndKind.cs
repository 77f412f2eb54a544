using ServiceStudio;
using ServiceStudio.PluginAPI;
using System.Diagnostics.CodeAnalysis;
using BridaNia.Model.Applications;
using ServiceStudio.Commands;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Properties;
using ServiceStudio.PluginAPI.Commands;
using UserInterfaceResources = ServiceStudio.Properties.Resources;

namespace ServiceStudio.Model {
    /// <summary>
    /// Declared partial in effect: only the type's contracts are visible here, so each listed
    /// interface is a promise the remaining members must satisfy. The class is sealed, so behaviour
    /// tied to these interfaces cannot be extended by subclassing; a new capability has to be added
    /// as another interface on this list.
    /// </summary>
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, ICustomCommandTarget, IObjectWithDestinationProperty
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
        public sealed partial class Kind : AbstractObjectKind<Kind> {
        }
    }
}
