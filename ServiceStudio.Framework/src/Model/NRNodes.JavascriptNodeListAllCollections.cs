/*
 * Maps a requested element type to the metadata of the JavascriptNode collections whose items can
 * be of that type. Two iterator methods share the same exact-type dispatch: a static one that
 * hides the inherited AbstractObject version, and a private instance one for the node's own
 * collections. Between them they yield five distinct collection metadata values: JS input
 * parameters, JS output parameters, arguments, metadata and links. The two methods agree for every
 * listed type except IIntermediateObject, where the own-collections list leaves out links and both
 * parameter lists. A type that matches no branch yields nothing and is passed to an AbstractObject
 * check instead.
 */
namespace ServiceStudio.Model
{
    static public partial class NRNodes
    {
        public sealed partial class JavascriptNode : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IJavaScriptNode, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript, ServiceStudio.Model.Interfaces.IObjectWithSyntaxValidation, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName
        {
            #region Code from class AbstractObject
            
            /// <summary>
            /// This is an iterator, so none of the comparisons below run until the result is first
            /// enumerated, and that includes the fallback check. Calling it without enumerating
            /// does nothing. The new modifier hides the AbstractObject static method of the same
            /// name, so which one runs depends on the class named in the call. The class constraint
            /// only limits Type to reference types and plays no part in the matching.
            /// </summary>
            new public static System.Collections.Generic.IEnumerable<CollectionMetadata> ListAllCollections<Type>()
                where Type : class
            {
                // Matching uses exact Type equality, not assignability, so a type is served only
                // if it is named here. A subtype or implementer of a listed type falls through to
                // the final else. The first branch that matches wins and the rest are skipped.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    // For AbstractVariable the input list is yielded before the output list. Many
                    // interface branches below yield the same pair in the same order.
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Argument maps to the arguments collection alone. IObjectWithTypeConversions
                    // and IReferenceableElement get the same single result.
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return JSInputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // For example, ListAllCollections<IIntermediateObject>() yields five entries
                    // in this order: arguments, metadata, links, input parameters and output
                    // parameters. This is the only branch that names all five collections. The
                    // ListOwnCollections branch for the same type yields just the first two.
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // Links come first here, ahead of the parameter lists and arguments, whereas
                    // arguments lead in the IIntermediateObject branch. Because yield order
                    // differs per branch, code that takes the first result gets a different
                    // collection depending on the type asked for.
                    yield return LinksCollectionMetadata;
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // Like Argument, this interface maps to the arguments collection alone and
                    // never to the parameter lists.
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // The abstract and concrete parameter classes split the pair: input types
                    // yield only the input list, and output types only the output list. Asking for
                    // JSOutputParameter therefore never touches the input collection.
                    yield return JSInputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.JSInputParameter))
                {
                    yield return JSInputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.JSOutputParameter))
                {
                    yield return JSOutputParametersCollectionMetadata;
                }
                else
                {
                    // Reached for any type not listed above, including subtypes of listed types.
                    // The branch yields nothing itself and leaves the outcome for such a type to
                    // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, which runs only
                    // once enumeration reaches this point.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            
            /// <summary>
            /// Uses the same exact-type dispatch as ListAllCollections, but as a private instance
            /// iterator without the class constraint, so value types are accepted and fall to the
            /// final check. The body reads no instance state, so its result depends only on Type.
            /// When adding a type, keep the two branch lists in step: outside IIntermediateObject
            /// they yield identical sequences.
            /// </summary>
            private System.Collections.Generic.IEnumerable<CollectionMetadata> ListOwnCollections<Type>()
            {
                // As in the static method, AbstractVariable yields the input list and then the
                // output list.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return JSInputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Unlike ListAllCollections, only arguments and metadata are yielded for
                    // IIntermediateObject; links and the two JS parameter collections are left
                    // out. ListOwnCollections<IIntermediateObject>() thus gives two entries where
                    // the static method gives five.
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // This sequence matches the static method exactly (links, input, output,
                    // arguments), which leaves the IIntermediateObject branch as the only place
                    // the two methods diverge.
                    yield return LinksCollectionMetadata;
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    // IParameter, IReferedByName, IWatchable and the other interface branches
                    // around here yield the same input-then-output pair as their counterparts in
                    // ListAllCollections.
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return JSInputParametersCollectionMetadata;
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Exact matching means only these two parameter classes, and their abstract
                    // bases above, reach the single-list branches. Any further subclass would fall
                    // to the final check.
                    yield return JSInputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return JSOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.JSInputParameter))
                {
                    yield return JSInputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.JSOutputParameter))
                {
                    yield return JSOutputParametersCollectionMetadata;
                }
                else
                {
                    // Unmatched types yield an empty sequence here too, after the same
                    // AbstractObject check runs on the first MoveNext of the enumerator.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            #endregion
        }
    }
}
