/*
 * Maps a requested element type to the metadata of the child collections of a reference web block
 * that can hold elements of that type. The method is an iterator: nothing runs until the caller
 * enumerates it. The generic argument is compared with each listed type in turn by exact type
 * equality, not by assignability. The first match yields one to four static metadata members and
 * ends the sequence. A type that matches no branch yields nothing and is handed to an
 * AbstractObject helper instead.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.NewRuntime
{
    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock
                                            , IClientWebBlock
                                            , IObjectWithJsModule
                                            , IObjectWithJsModel
                                            , IObjectWithCustomizableIcon
                                            , IObjectWithServerSideController
                                            , BridaNia.Model.UI.IBlockSignature
    {
        public sealed partial class Kind : AbstractReferenceWebBlockKind<Kind>
	    {
        }

        /// <summary>
        /// The generic parameter is named Type, so inside this method typeof(Type) is the caller's
        /// argument and not System.Type. Each check is an exact match, so a subclass or a narrower
        /// interface of a listed type matches no branch. For example,
        /// GetCollectionMetadataForCollect&lt;IWatchable&gt;() yields
        /// InputParametersCollectionMetadata and then ReferenceWidgetsCollectionMetadata, and
        /// stops.
        /// </summary>
        public static IEnumerable<CollectionMetadata> GetCollectionMetadataForCollect<Type>()
        {
            // Action signatures live only in the custom events collection, so a single metadata
            // object is yielded.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return CustomEventsCollectionMetadata;
                // Every branch ends with yield break so that a matched type never reaches the
                // fallback call at the end of the method. Without it, execution would fall through
                // the remaining checks to that call.
                yield break;
            }

            if (typeof(Type) == typeof(AbstractStyleSheet))
            {
                yield return StyleSheetCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }

            // IAction, ICustomEvent and IInputParametersProvider are answered with the same custom
            // events collection as AbstractActionSignature.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }

            // Widget-like interfaces each resolve to the single reference widgets collection.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent))
            {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }

            // Parameter-related types all resolve to the input parameters collection alone.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
            {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }

            // IIntermediateObject is the only branch that returns the stylesheet and both
            // JavaScript collections together. Callers receive them in this order: stylesheet,
            // JavaScript, then on-render JavaScript.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return StyleSheetCollectionMetadata;
                yield return JavaScriptCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
                yield break;
            }

            // IObjectThatMayContainJavaScript and IObjectWithChangeTracking resolve only to the
            // plain JavaScript collection, not the on-render one.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
            {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }

            // Unlike the two branches above, this branch also includes the on-render JavaScript
            // collection.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return JavaScriptCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
                yield break;
            }

            // Types looked up by name span two collections, so both are yielded, input parameters
            // first.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }

            // Writable names occur in three collections: input parameters, reference widgets and
            // custom events, in that order. This is the same set that IReferedByName,
            // ISignatureVisibleReferenceElement and IUserVisibleReferenceElement return further
            // down.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }

            // IReferenceElement returns the widest set, four collections. It is the only branch
            // besides IIntermediateObject and AbstractStyleSheet that includes the stylesheet
            // collection.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return StyleSheetCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }

            // IWatchable returns input parameters and reference widgets, but not custom events.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }

            // This branch matches a concrete class, so only ReferenceCustomWidget itself is
            // matched, never a type derived from it.
            if (typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }

            // The last two branches match concrete input parameter classes. An input parameter
            // class not named here gets no metadata from this method.
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }

            // This line is reached only when no branch above matched, so the enumeration yields no
            // items for such a type. The unmatched type is passed to this helper as the final step
            // before the sequence ends.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }
}
