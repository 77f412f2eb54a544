#pragma warning disable 1591 // Disable missing comment warnings globally

using System;
using System.Collections.Generic;
using C5;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;
using Icon = BridaNia.Internal.UI.Icon;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceWebBlockInstance : AbstractReferenceTopLevelWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance, ServiceStudio.Model.Interfaces.IReferenceWebBlockInstance
        {
            /// <summary>
            /// Merge walks the same collections as every other collection pass, so a collection
            /// added to CollectionsMetadata is merged with no change here.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> CollectionsMetadataForMerge {
                get {
                    return CollectionsMetadata;
                }
            }

            /// <summary>
            /// Text resources come first, then arguments, then placeholder arguments. Each call
            /// builds a fresh iterator, so callers may enumerate it more than once.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> CollectionsMetadata {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns the property to be used by the BaseType element selector.
            /// </summary>
            /// <typeparam name="Type">The type to test</typeparam>
            /// <returns>The property</returns>
            protected override IEnumerable<CollectionMetadata> GetPropertyForBaseTypeElementSelector<Type>()
            {
                // Each check compares the exact type, not assignability. A type that only
                // implements one of these interfaces matches no branch and falls through to the
                // check at the end.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                // Default values can sit on the instance's own arguments as well as inside
                // placeholder content, so both collections are searched.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                // Reference elements can be found through arguments as well as placeholder
                // content. Arguments are yielded first, so callers see those matches before the
                // placeholder ones.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                // Matched by concrete class rather than by interface. Custom widgets are found
                // only inside placeholder arguments.
                if (typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched. The method then yields nothing, and the
                // call shown here only checks the type. Despite its name, this check is also the
                // fallback for the BaseType selector.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Returns the property to be used by the eSpace element selector.
            /// </summary>
            /// <typeparam name="Type">The type to test</typeparam>
            /// <returns>The property</returns>
            protected override IEnumerable<CollectionMetadata> GetPropertyForESpaceElementSelector<Type>()
            {
                // This list is shorter than the BaseType list above. Types handled there but not
                // here, such as IIfWidget, reach the fallback check and yield nothing.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                // Unlike the BaseType selector, only arguments are searched here, not placeholder
                // arguments.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched; the method then yields nothing.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }


            #region Merge
            /// <summary>
            /// Yields at most one name, and only when a previous source block is recorded. With
            /// none, the sequence is empty.
            /// </summary>
            protected override IEnumerable<string> ChildEndsNames
            {
                get
                {
                    // Gives the block's previous name rather than its current one, so a merge can
                    // still match the end after the source block was renamed.
                    if (this.PreviousSourceWebBlockValue != null)
                        yield return this.PreviousSourceWebBlockValue.PreviousName;
                }
            }
            #endregion

            #region Relations
            /// <summary>
            /// Returns an enumeration of the AbstractObjects referenced by this object
            /// </summary>
            public override IEnumerable<AbstractObject> ReferencedObjects()
            {
                // Base references come first and the source block is appended last. Callers that
                // stop early still see every inherited reference before it.
                foreach (AbstractObject obj in base.ReferencedObjects())
                {
                    yield return obj;
                }
                // Reads the field directly rather than going through a property. Returns nothing
                // extra when no source block is set.
                if (this._sourceWebBlock != null) yield return this._sourceWebBlock.AsAbstractObject;
            }
            #endregion
        }
    }
}
