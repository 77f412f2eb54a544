/*
 * Defines the input parameter kind used by web and SMS screen actions, along with its scope types
 * and its child-collection lookup. The nested scope cache and scope entry leave all behaviour to
 * their abstract bases. Kind gives the tag, display and documentation names, decides which parent
 * kinds may hold the parameter, and lists its properties in order. It also creates instances by
 * key when loading or merging, or next to an existing parameter when adding a sibling. The only
 * child collection it reports is metadata, both through Kind.Children and through
 * EnumerateChildCollectionMetadata.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;

using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;
using ServiceStudio.Properties;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Hashes;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {

        public sealed partial class URLSerializableInputParameter : AbstractURLSerializableInputParameter, IObjectWithChangeTracking
        {
            /// <summary>
            /// Scope cache whose AddEntries only calls the base, so it holds exactly the base
            /// entries.
            /// </summary>
            private class URLSerializableInputParameterScopeCache : AbstractURLSerializableInputParameterScopeCache
            {
                private URLSerializableInputParameter Owner
                {
                    get { return (URLSerializableInputParameter)owner; }
                }

                public URLSerializableInputParameterScopeCache(URLSerializableInputParameter owner) : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry that passes its parent, context and owner to the base. Owner casts
            /// OwnerObject to this type.
            /// </summary>
            private class URLSerializableInputParameterScopeEntry : AbstractURLSerializableInputParameterScopeEntry
            {
                private URLSerializableInputParameter Owner
                {
                    get { return (URLSerializableInputParameter)OwnerObject; }
                }

                public URLSerializableInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, URLSerializableInputParameter owner) :
                    base(parent, context, owner)
                {
                }
            }

            public sealed partial class Kind : AbstractURLSerializableInputParameterKind<Kind>, IHasSiblingCreationCommandKind
            {
                public override string TagName
                {
                    get { return "Variables.URLSerializableInputParameter"; }
                }

                public override string DisplayName
                {
                    get { return "Input Parameter"; }
                }

                /// <summary>
                /// Uses MustBe to require that obj is of this kind. It then builds the new
                /// parameter under the same parent, with null as the second constructor argument,
                /// and runs OnAfterCreateSibling before returning it.
                /// </summary>
                public AbstractObject CreateSibling(AbstractObject obj)
                {
                    obj.AbstractObjectKind.MustBe(this);
                    // The parent is cast to IParent<URLSerializableInputParameter>, so a parent
                    // that does not implement that interface fails here with an invalid cast.
                    var sibling = new URLSerializableInputParameter((IParent<URLSerializableInputParameter>)obj.GetParent(), null);
                    OnAfterCreateSibling(sibling);
                    return sibling;
                }

                /// <summary>
                /// Loading and merging build the object the same way, from its key alone.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new URLSerializableInputParameter(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new URLSerializableInputParameter(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both conditions must hold. For example, a parent kind that passes
                    // BaseIsAllowedInKind but is neither WebScreenAction nor SMSScreenAction gives
                    // false.
                    return BaseIsAllowedInKind(parentKind) &&
                        (parentKind == Flows.WebScreenAction.Kind.Instance || parentKind == Flows.SMSScreenAction.Kind.Instance);
                }

                public override string DocName
                {
                    get { return "InputParameter"; }
                }

                public override bool CountReferers
                {
                    get { return true; }
                }

                public override bool DocSummary
                {
                    get { return true; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.InputParameter; }
                }

                /// <summary>
                /// The yield order fixes the order in which these properties are enumerated. Name,
                /// default value, lambda parameter type, description, type and mandatory come
                /// first, followed by the created, modified and merged audit fields.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractURLSerializableInputParameter.DescriptionPropertyDescriptor, AbstractURLSerializableInputParameter.DescriptionPropertyMetadata); // the parameter description 
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata); // the parameter type
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties are exposed, so callers get an empty sequence rather than
                /// null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Metadata is the single child collection declared for this kind.
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Lazy like any iterator. Only IIntermediateObject yields the metadata collection
            /// declared on AbstractURLSerializableInputParameter. Any other type yields nothing
            /// once it has been passed to CheckIfTypeIsInTypesForESpaceElementSelector.
            /// </summary>
            public IEnumerable<CollectionMetadata> EnumerateChildCollectionMetadata<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractURLSerializableInputParameter.MetadataCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
