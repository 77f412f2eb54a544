/*
 * Loads a custom runtime property from serialized metadata and tells generic tree-walking code
 * which child collections the property exposes. LoadFromMetadata restores the variable from a
 * stored string, and LoadMetadataCollectionFromMetadata builds the metadata collection one loaded
 * child at a time, creating it on first use. RemoveMetadataCollectionItem takes an entry out again
 * by position. The Children and LocalChildren overloads report collection metadata: the generic
 * forms filter by a type argument, and the plain forms list fixed sets.
 */
#pragma warning disable 1591
namespace ServiceStudio.Model {
    using ServiceStudio.Properties;
    using BridaNia.Internal.Db;
    using System;
    using ServiceStudio.Model.Interfaces;
    using System.Collections.Generic;
    using ServiceStudio.Undo;
    using use = ServiceStudio.Properties.Resources;
    using ServiceStudio.Import;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Scope;
    using straight = BridaNia.Model.Implementation;
    using ObjectKeys = BridaNia.ObjectKeys;
    using RuntimeCommon = BridaNia.RuntimeCommon;
    using System.Collections.Concurrent;
    using System.Collections;
    using System.Linq.Expressions;
    using System.Text;
    using GoldParser;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Serialization;
    using System.IO;
    using BridaNia.ObjectKeys;
    using Range = System.Range;
    using ServiceStudio.Properties;
    using Action = System.Action;
    using Timer = System.Timers.Timer;
    using Type = System.Type;

    public static partial class Variables {

        /// <summary>
        /// Represents a custom Runtime Property.
        /// </summary>
        public sealed partial class CustomRuntimeProperty : ServiceStudio.Model.Variables.AbstractCustomRuntimeProperty, IUserVisibleReferenceableElement, IObjectWithChangeTracking {

            #region Serialization support
    		private void LoadFromMetadata(ISSLoader loader) {
                // The variable is kept in metadata as a string under VariablePropertyMetadata, and
                // SetVariable turns it back into the property's variable.
                this.SetVariable(loader.GetString(Variables.CustomRuntimeProperty.VariablePropertyMetadata));
            }

			private void LoadMetadataCollectionFromMetadata(AbstractMetadata child) {
                // This runs once per loaded child, so Collections.Initialize is handed the current
                // collection on every call and its result is stored back before the child is
                // added.
                this.Metadata = Collections.Initialize<AbstractMetadata>(this.Metadata, this, Variables.CustomRuntimeProperty.MetadataCollectionMetadata);
                // The result of Add goes to AndCheckResult instead of being dropped.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.Metadata.Add(child));
            }

            public override void RemoveMetadataCollectionItem(int indexInParent) {
                // indexInParent is a position inside the Metadata collection and must be a valid
                // index there.
                this.Metadata.RemoveAt(indexInParent);
            }

			/// <summary>
			/// The type parameter named Type hides the System.Type alias, so typeof(Type) is the
			/// caller's type argument: Children&lt;IIntermediateObject&gt;() yields the metadata
			/// collection once, and any other argument yields nothing and only runs the selector
			/// check.
			/// </summary>
			public new IEnumerable<CollectionMetadata> Children<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return Variables.CustomRuntimeProperty.MetadataCollectionMetadata;
                }
                #pragma warning disable 162
                else {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
                #pragma warning restore 162
            }

            /// <summary>
            /// The filter is the same as in Children&lt;Type&gt;, restricted to local children:
            /// only IIntermediateObject yields the metadata collection.
            /// </summary>
            public new IEnumerable<CollectionMetadata> LocalChildren<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return Variables.CustomRuntimeProperty.MetadataCollectionMetadata;
                }
                #pragma warning disable 162
                else {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
                #pragma warning restore 162
            }

            public new IEnumerable<CollectionMetadata> LocalChildren() {
                // Three collections are yielded in this fixed order: text resources, metadata,
                // then variable.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return Variables.CustomRuntimeProperty.MetadataCollectionMetadata;
                yield return Variables.CustomRuntimeProperty.VariableCollectionMetadata;
            }

            public new IEnumerable<CollectionMetadata> VarScriptingChildren() {
                // For var scripting only the variable collection is exposed, not text resources or
                // metadata.
                yield return Variables.CustomRuntimeProperty.VariableCollectionMetadata;
            }
  
            #endregion
        }

    }
}
#pragma warning restore 1591
