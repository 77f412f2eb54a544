using System;
using System.Linq;
using System.Reflection.Emit;

using Action = System.Action;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Model;

public sealed partial class ESpace :
    AbstractObject,
    BridaNia.Model.Applications.IModule,
    System.IDisposable,
    BridaNia.Model.IObject,
    BridaNia.Model.IObjectSignature,
    ServiceStudio.PluginAPI.Model.IEspace,
    ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
    ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty,
    ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
    ServiceStudio.Model.Interfaces.IReferer,
    ServiceStudio.Model.Interfaces.IObject,
    ServiceStudio.Undo.ITrackableObject,
    ServiceStudio.Serialization.ISSSerializable,
    IObjectWithIdentifier,
    IXmlSerializable,
    ICommandTarget,
    IImportTarget,
    IPasteTarget,
    IDropTarget,
    IDraggableObject,
    IDraggableType,
    ICompoundDataTypeProvider,
    ITopLevelReferenceableElementParent,
    IObjectWithDescription,
    IObjectWithInvisibleWebStyleSheet,
    IObjectWithCustomizableIcon,
    IObjectWithTopLevelJsController,
    IObjectWithJsController,
    IObjectWithJsModule,
    IObjectWithTopLevelJsModel,
    IObjectWithJsModel,
    IObjectWithServerSideController,
    IObjectWithScriptDependencies,
    IObjectWithClientEntities,
    IObjectWithClientVariables,
    IObjectWithWritableName,
    IObjectWithEntities
{
    /// <summary>
    /// Class defining all the methods needed to upgrade an eSpace.
    /// </summary>
    private static partial class Upgrader
    {
        /// <summary>
        /// Online version of the upgrader of the Custom Global Error Handler.
        /// </summary>
        /// The idea of this upgrader is that it determines if all usages only use the same handler. Meaning if no specific handler are used.
        /// If all themes (direct and indirect ones) use the same handler and that handler is one, no specific theme handler is created. The global one is used instead.
        /// If no handlers are used and no reference themes are involved, the global error handler is cleared; otherwise the theme handlers are used.
        /// In all cases the themes' error handling flows are migrated to the themes' exception handlers.
        private static partial class SetGlobalErrorHandlerOldRuntime
        {
            /// <summary>
            /// Old-runtime modules only; new-runtime modules are returned unchanged, matching
            /// the guard in SessionVariableExceptionMessage.
            /// </summary>
            public static void Upgrade(ESpace eSpace)
            {
                if (eSpace.IsNewRuntime)
                    return;

                InnerUpgrade(eSpace);
            }

            private static void InnerUpgrade(ESpace eSpace)
            {
                var defaultTheme = eSpace.DefaultTheme as Theme;

                var eSpaceFlowExceptionHandlers = eSpace.WebFlows
                    .Select(flow => flow.Theme ?? defaultTheme)
                    .OfType<Theme>()
                    .Select(theme => theme.ErrorHandlingFlow)
                    .Where(flow => flow?.FlowExceptionHandler is not null)
                    .Select(flow => flow.FlowExceptionHandler);

                // The query is lazy, so every Count, Distinct and First re-walks WebFlows. Flows
                // whose theme has no error handling flow or handler drop out, so equal counts mean
                // every web flow resolves to some handler. Two flows on one theme count twice, so
                // three flows on one theme give three, which equals the flow count.
                var eSpaceCoversAllFlows = eSpaceFlowExceptionHandlers.Count() == eSpace.WebFlows.Count;
                // A flow with no theme of its own falls back to the default theme, so a reference
                // default theme counts here too. Flows with a reference theme are not skipped when
                // counting handlers; they only add to the count if cast to Theme.
                var includesReferenceThemes = eSpace.WebFlows.Any(flow => flow.Theme is ReferenceTheme || (flow.Theme is null && eSpace.DefaultTheme is ReferenceTheme));

                //All themes use same exception handling flow
                if (eSpaceCoversAllFlows && CollectionsExtensions.CountEquals(eSpaceFlowExceptionHandlers.Distinct(), 1))
                {
                    // Every flow resolves to the one handler, so it becomes the module-wide
                    // handler and UseThemeErrorHandler is left as it was.
                    eSpace.GlobalErrorHandler = eSpaceFlowExceptionHandlers.First();
                }
                else if (eSpaceFlowExceptionHandlers.Count() == 0 && !includesReferenceThemes)
                {
                    // No flow reaches a handler and no reference theme could bring one, so the
                    // module keeps neither a global nor a theme handler. With zero web flows, the
                    // counts match but the set of distinct handlers is empty, so that case lands
                    // here.
                    eSpace.GlobalErrorHandler = null;
                    eSpace.UseThemeErrorHandler = false;
                }
                else
                {
                    // Flows use different handlers, only some flows have one, or a reference theme
                    // is involved, so each theme keeps its own.
                    eSpace.UseThemeErrorHandler = true;
                }

                // This runs after the decision above, which reads ErrorHandlingFlow. It moves
                // every theme's flow handler, even when a global handler was chosen.
                eSpace.Themes.Apply(t =>
                {
                    if (t.ErrorHandlingFlow is not null)
                    {
                        // Read the handler before clearing the flow; clearing it first would drop
                        // the handler.
                        t.OnExceptionHandler = t.ErrorHandlingFlow.FlowExceptionHandler;
                        t.ErrorHandlingFlow = null;
                    }
                });
            }
        }
    }
}
