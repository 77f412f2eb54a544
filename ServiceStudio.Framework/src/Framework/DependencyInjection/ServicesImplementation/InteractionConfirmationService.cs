using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Framework.DependencyInjection.ServicesImplementation
{
    /// <summary>
    /// Registered automatically through the Of base as the IInteractionConfirmationService
    /// implementation.
    /// </summary>
    public sealed class InteractionConfirmationService : AutoRegistryDependency.Of<IInteractionConfirmationService, InteractionConfirmationService>, IInteractionConfirmationService
    {
        /// <summary>
        /// Verify if a copying clipboard can be pasted in target
        /// </summary>
        /// <param name="target">The target where to insert the objects</param>
        /// <param name="clipboardManager">The clipboard manager that contains the objects to insert</param>
        /// <returns>A boolean that indicates if the selected objects can be pasted on target</returns>
        public bool CanPasteObjectInTarget(IPasteTarget target, ClipboardManager clipboardManager)
        {
            if (target is WebFlow webFlow)
            {
                // Only pastes into a web flow that include email screens can be cancelled; any
                // other target always accepts the paste.
                return !(clipboardManager.KindsInClipboard.Any(kind => kind is EmailScreen.Kind) &&
                         EmailScreen.ShouldCancelCurrentEmailPaste(webFlow));
            }

            return true;
        }
        /// <summary>
        /// Controls the set of property values when confirmation is needed.
        /// </summary>
        /// <param name="obj">The object that is being changed.</param>
        /// <param name="propertyDescriptor">The property descriptor that is changed.</param>
        /// <param name="propValue">The new value to be set on the property.</param>
        /// <returns>Returns if the property value can be set.</returns>
        public bool CanSetPropertyValue(IObject obj, PropertyDescriptor propertyDescriptor, object propValue)
        {
            if (obj is WebFlow webFlow && propertyDescriptor is ThemeNewRuntimePropertyDescriptor<WebFlow>)
            {
                // Flows without email screens accept any theme without asking; the cancel check
                // runs only when one exists.
                var sucesorNodes = webFlow.NodesShownInESpaceTree.OfType<EmailScreen>();
                // A new value that is not an AbstractTheme is passed on as null.
                return sucesorNodes.IsEmpty() || !EmailScreen.ShouldCancelSetThemeValueOnFlow(webFlow, propValue as ServiceStudio.Model.NewRuntime.AbstractTheme);
            }
            return true;
        }
    }
}
