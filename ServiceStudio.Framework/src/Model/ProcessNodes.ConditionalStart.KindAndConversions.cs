/*
 * Describes the conditional start process node to the model framework. The nested Kind supplies
 * its fixed metadata, creates ConditionalStart instances for loading, merging and adding to a
 * parent, resolves references during import, and lists its runtime properties and child
 * collections. Three conversion classes map this kind to reference kinds. The scope cache and
 * scope entry expose the node's output parameters and its runtime properties to scope lookups,
 * with the entry computing the StartedBy type from the current context.
 */
#pragma warning disable 1591

namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Serialization;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Scope;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    
    using BridaNia.RuntimeCommon;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Plugins;
    using BridaNia.Internal.Db;
    using TypeKind = BridaNia.RuntimeCommon.TypeKind;

    public static partial class ProcessNodes
    {
        /// <summary>
        /// Represents a conditional start of a process
        /// </summary>
        public sealed partial class ConditionalStart : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IConditionalStartNode, IEventConsumer
        {
            public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind>
            {
                /// <summary>
                /// Loaded once in the static constructor, so every use of this kind shares a single
                /// icon object.
                /// </summary>
                private static readonly Icon _icon;
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ProcessConditionalStart.ico");
                }

                public override string TagName
                {
                    get { return "ProcessNodes.ConditionalStart"; }
                }

                #region public overrides

                public override string DisplayName
                { get { return "Conditional Start"; } }

                public override Icon Icon
                { get { return _icon; } }

                /// <summary>
                /// Loading and merging both build the node from an existing key and give it no
                /// parent; creation inside a parent goes through CreateInstanceInParent instead.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                { return new ConditionalStart(key); }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                { return new ConditionalStart(key); }

                /// <summary>
                /// Passes the parent and null as the second constructor argument.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                { return new ConditionalStart(parent, null); }

                /// <summary>
                /// The base resolution is tried first; only when it returns null does the import
                /// fall back to a top-level reference lookup using the referer, the originally
                /// referred identifier and the importer.
                /// </summary>
                public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
                { return base.CreateReferenceOnImport(args) ?? ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer); }

                /// <summary>
                /// Base data is set first, then the element's own data through its
                /// ITopLevelReferenceableElement interface; the cast throws InvalidCastException if
                /// self does not implement it.
                /// </summary>
                protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
                }

                public override int AllowedNonCommentInLinks
                { get { return -2; } }

                public override bool IsShownInESpaceTree { get { return true; } }

                /// <summary>
                /// Default help ID for this kind of node.
                /// </summary>
                /// <value>The help id.</value>
                public override int HelpId
                { get { return 17011; } }

                #region Documentation
                public override bool IsSoftwareUnit { get { return true; } }

                public override string DocName
                { get { return "ConditionalStart"; } }

                public override bool DocSummary { get { return true; } }

                public override SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.ProcessElement; } }
                #endregion

                /// <summary>
                /// Each triplet gives a property name, a flag and a type name. StartedInstant names
                /// DateTime, while StartedBy and ActivityId pass an empty string. Being an
                /// iterator, the list is rebuilt on every enumeration.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create("StartedBy", true, "");
                        yield return Triplet.Create("StartedInstant", true, "DateTime");
                        yield return Triplet.Create("ActivityId", true, "");
                    }
                }

                /// <summary>
                /// Yields six collection metadata entries in this fixed order on each enumeration:
                /// links, metadata, output parameters, callbacks, actions and event filters.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;

                        yield return MetadataCollectionMetadata;
                        yield return ActivityOutputParametersCollectionMetadata;
                        yield return ActivityCallbacksCollectionMetadata;
                        yield return ActivityActionsCollectionMetadata;
                        yield return EventFiltersCollectionMetadata;
                    }
                }
                #endregion
            }

            public sealed partial class FromConditionalStartToReferenceConditionalStartConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromConditionalStartToReferenceConditionalStartConversion>
            {
                /// <summary>
                /// Source is this node's kind; the conversion targets the reference conditional
                /// start kind directly.
                /// </summary>
                public override AbstractObjectKind SourceKind
                { get { return AbstractNamedProcessActivityKind<Kind>.Instance; } }
                public override AbstractObjectKind TargetKind
                { get { return AbstractReferenceActivityKind<ReferenceConditionalStart.Kind>.Instance; } }
            }

            public sealed partial class FromConditionalStartToReferenceProcessConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<FromConditionalStartToReferenceProcessConversion>
            {
                /// <summary>
                /// Converts to the parent reference process kind while presenting the result as a
                /// reference conditional start through PerceivedTargetKind.
                /// </summary>
                public override AbstractObjectKind SourceKind
                { get { return AbstractNamedProcessActivityKind<Kind>.Instance; } }
                public override AbstractObjectKind TargetKind
                { get { return ServiceStudio.Model.AbstractObjectKind<ReferenceProcess.Kind>.Instance; } }
                public override AbstractObjectKind PerceivedTargetKind
                { get { return AbstractReferenceActivityKind<ReferenceConditionalStart.Kind>.Instance; } }
            }

            public sealed partial class FromConditionalStartToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromConditionalStartToReferenceConversion>
            {
                /// <summary>
                /// Same pattern as the process conversion, but the actual target is the generic
                /// Reference kind.
                /// </summary>
                public override AbstractObjectKind SourceKind
                { get { return AbstractNamedProcessActivityKind<Kind>.Instance; } }
                public override AbstractObjectKind TargetKind
                { get { return ServiceStudio.Model.AbstractObjectKind<Reference.Kind>.Instance; } }
                public override AbstractObjectKind PerceivedTargetKind
                { get { return AbstractReferenceActivityKind<ReferenceConditionalStart.Kind>.Instance; } }
            }

            /// <summary>
            /// Adds the node's output parameters to the scope entries collected by the base
            /// activity cache.
            /// </summary>
            private class ConditionalStartScopeCache : AbstractNamedProcessActivityScopeCache
            {
                /// <summary>
                /// Casts the base owner field; valid because the constructor only accepts a
                /// ConditionalStart.
                /// </summary>
                private ConditionalStart Owner { get { return (ConditionalStart)owner; } }

                public ConditionalStartScopeCache (ConditionalStart owner)
                    : base (owner)
                { }

                /// <summary>
                /// Base entries are added before the output parameters, so the parameters follow
                /// the inherited entries. The parameters are skipped as a whole when AvoidEntry
                /// rejects their collection metadata.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();

                    if (!AvoidEntry(ConditionalStart.ActivityOutputParametersCollectionMetadata))
                        Owner.ActivityOutputParameters.Apply(obj => Add(obj));
                }
            }

            /// <summary>
            /// Represents a ConditionalStart in the scope, including its runtime properties.
            /// </summary>
            private partial class ConditionalStartScopeEntry : AbstractNamedProcessActivityScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject; an owner that is not a ConditionalStart throws
                /// InvalidCastException.
                /// </summary>
                private ConditionalStart Owner { get { return (ConditionalStart)OwnerObject; } }

                public ConditionalStartScopeEntry (ScopeEntry parent, AbstractObject context, ProcessNodes.ConditionalStart owner)
                    : base (parent, context, owner)
                { }

                /// <summary>
                /// Extra children are the output parameters visible from this entry in the current
                /// context.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetExtraChildren() => Owner.ActivityOutputParameters.VisibleScopeEntries(this, context);

                /// <summary>
                /// Recomputed on each access from the owner and the entry's context rather than
                /// cached.
                /// </summary>
                private AbstractType StartedByType {
                    get => Owner.GetStartedByType(context);
                }

                /// <summary>
                /// Inherited children come first, followed by the runtime properties. Concat is
                /// lazy, so the runtime property entries are only built when the result is
                /// enumerated.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // StartedBy receives its type through a lambda, so GetStartedByType runs
                    // against this entry's context only when the type is needed. StartedInstant
                    // uses the fixed DateTime kind. The ActivityId runtime property listed by Kind
                    // has no entry here.
                    yield return new RuntimeProperty(this, this.context, "StartedBy",                   true, () => Owner.GetStartedByType (this.context));
                    yield return new RuntimeProperty(this, this.context, "StartedInstant",              true, TypeKind.DateTime);
                }
            }
        }
    }
}
#pragma warning restore 1591
