/*
 * Declares, for a tutorial sub task, which of its child collections can hold children of a given
 * type, and lists every collection it owns. GetChildCollectionsMetadata<Type> checks the type
 * argument against a fixed chain of types and yields the collection metadata that can contain that
 * type. AllCollectionsMetadata yields the full set no matter what type is asked for. Both members
 * are lazy iterators, so none of their code runs until a caller enumerates the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using C5;
using BridaNia.Communication.Identity;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Plugins;
using BridaNia.Model.V1.Internal;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets {
        public sealed partial class SubTask
        {
            /// <summary>
            /// The generic parameter is named Type, so typeof(Type) inside this method is the
            /// caller's type argument, not System.Type. Matching is by exact equality: a type that
            /// only derives from or implements a listed type does not match and falls through to
            /// the final else.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetChildCollectionsMetadata<Type>() {
                // Because this is an iterator, calling the method does not run this chain; it is
                // evaluated on the first MoveNext of the returned sequence.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    // Actions live in two collections, so asking for IAction yields Preparation
                    // first and then TaskValidations, in the order of these statements.
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // This is the only branch that yields a collection declared on
                    // AbstractNonReferenceWidget rather than on this class.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata is the broadest request and yields four collections in
                    // this order: local variables, preparation, task validations, child widgets.
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.HighlightContainer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else
                {
                    // A type that is not listed yields nothing, so if this check returns, the
                    // sequence is empty. Because of deferred execution the check runs only when
                    // the sequence is enumerated.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// Yields six collections, including TextResources from AbstractObject, which no branch
            /// of GetChildCollectionsMetadata returns for any type argument.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> AllCollectionsMetadata
            {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }
        }
    }
}
