/*
 * Maps a requested model type to the child collections of an email screen that may hold objects of
 * that type. The type argument is compared by exact identity against a fixed list. Each match
 * yields one or more shared collection metadata values and then stops. Types that are not listed
 * fall through to a single check call and yield nothing. Because the method is an iterator, none
 * of this runs until the result is enumerated.
 */
namespace ServiceStudio.Model;

using static ServiceStudio.Model.NRNodes.EmailScreen;

using System.Collections;
using System.Collections.Generic;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.Model.UI;
using BridaNia.Model;

public static partial class NRNodes
{
    public sealed partial class EmailScreen : AbstractWebContentNode, IEmailScreen, IEmail
    {
        #region CollectionMetadata

        /// <summary>
        /// Hides the inherited static method of the same name, so which version runs depends on the
        /// class named at the call site. The generic parameter is named Type, so every typeof(Type)
        /// below means the caller's type argument, not System.Type.
        /// </summary>
        public static new IEnumerable<CollectionMetadata> GetChildCollectionsMetadata<Type>()
        {
            // Each test is exact equality, not assignability: a subclass or implementer of a
            // listed type that is not itself listed matches nothing here. At most one test can
            // succeed, and its yield break keeps the later tests from running.
            if (typeof(Type) == typeof(AbstractStyleSheet)) { yield return StyleSheetCollectionMetadata; yield break; }

            // Variables live in two collections, and callers see them in this order: local
            // variables first, then input parameters.
            if (typeof(Type) == typeof(AbstractVariable)) { yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield break; }

            if (typeof(Type) == typeof(AbstractWidget)) { yield return WidgetsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget)) { yield return WidgetsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer)) { yield return WidgetsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) { yield return WidgetsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) { yield return WidgetsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) { yield return WidgetsCollectionMetadata; yield break; }
            // These parameter interfaces map only to input parameters and never to local
            // variables, unlike the general variable and name-related interfaces further down.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) { yield return WidgetsCollectionMetadata; yield break; }
            // This is the only test that yields the metadata collection, and it is followed here
            // by style sheets.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return StyleSheetCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) { yield return WidgetsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) { yield return LocalVariablesCollectionMetadata; yield return StyleSheetCollectionMetadata; yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) { yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield break; }
            // This is the widest case. GetChildCollectionsMetadata<IObjectWithMetadata>() yields
            // five entries: links first (taken from AbstractNode rather than this class), then
            // local variables, style sheets, widgets and input parameters.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return AbstractNode.LinksCollectionMetadata; yield return LocalVariablesCollectionMetadata; yield return StyleSheetCollectionMetadata; yield return WidgetsCollectionMetadata; yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) { yield return LocalVariablesCollectionMetadata; yield return WidgetsCollectionMetadata; yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) { yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return LocalVariablesCollectionMetadata; yield return WidgetsCollectionMetadata; yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) { yield return WidgetsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget)) { yield return WidgetsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return LocalVariablesCollectionMetadata; yield return WidgetsCollectionMetadata; yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) { yield return StyleSheetCollectionMetadata; yield return WidgetsCollectionMetadata; yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) { yield return LocalVariablesCollectionMetadata; yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return LocalVariablesCollectionMetadata; yield return WidgetsCollectionMetadata; yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) { yield return WidgetsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return WidgetsCollectionMetadata; yield break; }

            // Concrete classes are tested after the interfaces. Navigation links map to the links
            // collection from AbstractNode, which is otherwise reached only through
            // IObjectWithMetadata.
            if (typeof(Type) == typeof(Links.Navigation)) { yield return AbstractNode.LinksCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(NRWebWidgets.CustomWidget)) { yield return WidgetsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(Variables.AbstractInputParameter)) { yield return InputParametersCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(WebStyleSheet)) { yield return StyleSheetCollectionMetadata; yield break; }

            // This is reached only when no test above matched. Whatever this call does with the
            // type, the enumeration then ends without yielding anything.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #endregion CollectionMetadata
    }
}
