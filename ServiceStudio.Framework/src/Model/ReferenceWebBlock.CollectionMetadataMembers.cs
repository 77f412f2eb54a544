/*
 * Maps a model element type to the collection-metadata entries of a web block reference that can
 * hold elements of that type, and also lists every such entry. GetCollectionMetadataMembers<Type>
 * picks a subset by comparing the type argument against a fixed set of types. The static
 * CollectionMetadataMembers property and the nested Kind's instance property both yield the same
 * nine entries in the same order. Each subset keeps the relative order of that full list. All
 * three members are lazy iterators, so no check runs until a caller enumerates them, and each new
 * enumeration runs the checks again.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Serialization;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using ServiceStudio.DragDrop;
using ServiceStudio.CrashAPI;
using ServiceStudio.ExpressionParser;
using global::ServiceStudio.Model.Interfaces;



namespace ServiceStudio.Model {
    /// <summary>Represents a reference to a web block</summary>
    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock, IReferenceWebBlock {

        /// <summary>
        /// Inside this method the type parameter named Type hides System.Type, so every
        /// typeof(Type) reads the generic argument. The result depends only on that argument, never
        /// on an instance. At most one branch can match because each test is exact type equality.
        /// Once a branch matches, its yield break ends the sequence, so the order of the tests does
        /// not change any result.
        /// </summary>
        public static IEnumerable<CollectionMetadata> GetCollectionMetadataMembers<Type>() {
            // The test uses == on Type objects, not assignability. A subclass or implementer that
            // is not itself listed matches no branch, even if its base type or interface is
            // listed. For example, a concrete widget class yields nothing here unless it appears
            // below by name.
            if (typeof(Type) == typeof(AbstractActionSignature)) {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractStyleSheet)) {
                yield return StyleSheetCollectionMetadata;
                yield break;
            }
            // AbstractVariable yields four entries: input parameters, reference parameters, custom
            // runtime properties and valid runtime property. ITreeElementWithTypeHierarchyRoot,
            // IObjectWithTypeProperty and IWatchable share this same group, and IWatchable also
            // adds reference widgets.
            if (typeof(Type) == typeof(AbstractVariable)) {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceParametersCollectionMetadata;
                yield return CustomRuntimePropertiesCollectionMetadata;
                yield return ValidRuntimePropertyCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractWidget)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            // IAction, ICustomEvent, IInputParametersProvider and AbstractActionSignature each map
            // only to the custom-events collection. A type added to that collection's element
            // types needs its own branch like these.
            if (typeof(Type) == typeof(IAction)) {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ICustomEvent)) {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ICustomObject)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IHtmlElementWidget)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIfWidget)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInlineExpressionWidget)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersProvider)) {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // This branch yields three entries in the full list's order, with JavaScript before
            // style sheet and style sheet before on-render JavaScript. IObjectWithMetadata below
            // drops only the style sheet entry from this group.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return JavaScriptCollectionMetadata;
                yield return StyleSheetCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return JavaScriptCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceParametersCollectionMetadata;
                yield return CustomRuntimePropertiesCollectionMetadata;
                yield return ValidRuntimePropertyCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceParametersCollectionMetadata;
                yield return CustomRuntimePropertiesCollectionMetadata;
                yield return ValidRuntimePropertyCollectionMetadata;
                yield break;
            }
            // IObjectWithWritableName and IReferedByName yield the same six entries. Compared with
            // IObjectWithPropertiesReferedByName, they add custom events.
            if (typeof(Type) == typeof(IObjectWithWritableName)) {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceParametersCollectionMetadata;
                yield return CustomRuntimePropertiesCollectionMetadata;
                yield return ValidRuntimePropertyCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IPlaceholderWidget)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName)) {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceParametersCollectionMetadata;
                yield return CustomRuntimePropertiesCollectionMetadata;
                yield return ValidRuntimePropertyCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // IReferenceElement yields the largest subset, with seven of the nine entries. Only
            // the JavaScript and on-render JavaScript collections are missing. Style sheet sits
            // between valid runtime property and reference widgets, as it does in the full list.
            if (typeof(Type) == typeof(IReferenceElement)) {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceParametersCollectionMetadata;
                yield return CustomRuntimePropertiesCollectionMetadata;
                yield return ValidRuntimePropertyCollectionMetadata;
                yield return StyleSheetCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceParameter)) {
                yield return ReferenceParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IServerPlaceholderWidget)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            // ISignatureVisibleReferenceElement and IUserVisibleReferenceElement yield five
            // entries. These match IReferenceElement's set minus valid runtime property and style
            // sheet.
            if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceParametersCollectionMetadata;
                yield return CustomRuntimePropertiesCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceParametersCollectionMetadata;
                yield return CustomRuntimePropertiesCollectionMetadata;
                yield return ValidRuntimePropertyCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IUserVisibleReferenceElement)) {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceParametersCollectionMetadata;
                yield return CustomRuntimePropertiesCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable)) {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceParametersCollectionMetadata;
                yield return CustomRuntimePropertiesCollectionMetadata;
                yield return ValidRuntimePropertyCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWidget)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            // These types come from the Variables and WebWidgets namespaces and need their
            // namespace prefix. Each concrete class is matched by name, because a base-type match
            // would not cover it.
            if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            // Control reaches this call only when no branch matched. The sequence then ends with
            // no items after this call returns. Because the method is an iterator, the call runs
            // only when the caller enumerates to the end, never at the moment
            // GetCollectionMetadataMembers is invoked.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Yields all nine collection-metadata entries in a fixed order. Every subset returned by
        /// GetCollectionMetadataMembers follows this same order. An entry added here should also be
        /// added to Kind.CollectionMetadataMembers and to each relevant branch above.
        /// </summary>
        public static IEnumerable<CollectionMetadata> CollectionMetadataMembers {
            get {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceParametersCollectionMetadata;
                yield return CustomRuntimePropertiesCollectionMetadata;
                yield return ValidRuntimePropertyCollectionMetadata;
                yield return JavaScriptCollectionMetadata;
                yield return StyleSheetCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
            }
        }

        public sealed partial class Kind : AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind> {
            /// <summary>
            /// This instance property yields the same nine entries in the same order as the outer
            /// static property. The unqualified names resolve to the enclosing class's static
            /// members. These members must be static, because the static method above also reads
            /// them. Any change to the list must be made in both places to keep them equal.
            /// </summary>
            public IEnumerable<CollectionMetadata> CollectionMetadataMembers {
                get {
                    yield return InputParametersCollectionMetadata;
                    yield return ReferenceParametersCollectionMetadata;
                    yield return CustomRuntimePropertiesCollectionMetadata;
                    yield return ValidRuntimePropertyCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return ReferenceWidgetsCollectionMetadata;
                    yield return CustomEventsCollectionMetadata;
                    yield return OnRenderJavascriptCollectionMetadata;
                }
            }
        }
    }
}
