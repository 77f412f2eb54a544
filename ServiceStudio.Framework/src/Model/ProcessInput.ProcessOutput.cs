/*
 * Describes the output parameter of a process flow. The nested Kind gives its tag and display name
 * and only lets it sit inside a process flow. Kind also lists its editable properties and its one
 * child collection, and builds new instances when loading, merging or adding a sibling. A
 * conversion maps it onto the reference output kind. A private scope cache adds the parent flow's
 * referable nodes to its scope, and a scope entry reports the output's type and whether it is
 * read-only.
 */
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using C5;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Diagnostics;
using BridaNia.RuntimeCommon;

using BridaNia.Internal.Db;

using ServiceStudio.CopyPaste;

using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Model {
    public static partial class Variables {    
        public sealed partial class ProcessInput : AbstractProcessInput {
        }

        public sealed partial class ProcessOutput : AbstractProcessOutput {
            public sealed partial class Kind : AbstractProcessOutputKind<Kind>, IHasSiblingCreationCommandKind {
                public override string TagName => "Variables.ProcessOutput";
                public override string DisplayName => "Output Parameter";

                /// <summary>
                /// Throws through MustBe unless obj is of this kind. It then builds the new output
                /// under obj's own parent, so the sibling lands in the same flow. It runs the
                /// OnAfterCreateSibling hook before returning it. The cast fails if that parent
                /// does not hold ProcessOutput children.
                /// </summary>
                public AbstractObject CreateSibling(AbstractObject obj) {
                    (obj.AbstractObjectKind).MustBe(this);

                    ProcessOutput o = new ProcessOutput(((IParent<ProcessOutput>) obj.GetParent()), null);
                    OnAfterCreateSibling(o);
                    return o;
                }

                /// <summary>
                /// Builds the object from its key alone, with no parent; it is placed later by the
                /// loader.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key){
                    return new ProcessOutput(key);
                }

                /// <summary>
                /// Same as the loader path: a keyed, parentless instance for the merge to fill in.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new ProcessOutput(key);
                }

                /// <summary>
                /// Both checks must pass. Casting to object makes the second one a reference
                /// comparison against the process flow kind's Instance, so any other flow kind is
                /// rejected even if it is otherwise allowed by the base rule.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return base.BaseIsAllowedInKind(parentKind)
                        && (object) parentKind == Flows.AbstractFlowWithScopeKind<Flows.Process.Kind>.Instance;
                }

                public override bool DocSummary => true;

                public override bool HasSiblingCreationCommand => true;

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ServerAction;

                /// <summary>
                /// Yields nine descriptor and metadata pairs in a fixed order. These cover the
                /// name, default value, description and type, then the created, modified and merged
                /// audit fields. The sequence is rebuilt on each enumeration.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Variables.AbstractOutputParameter.DescriptionPropertyDescriptor, Variables.AbstractOutputParameter.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Variables.AbstractProcessOutput.TypePropertyDescriptor, Variables.AbstractProcessOutput.TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessOutput.CreatedByPropertyDescriptor, ProcessOutput.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessOutput.LastModifiedByPropertyDescriptor, ProcessOutput.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessOutput.LastModifiedDatePropertyDescriptor, ProcessOutput.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessOutput.LastMergedByPropertyDescriptor, ProcessOutput.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessOutput.LastMergedDatePropertyDescriptor, ProcessOutput.LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// An output parameter exposes no runtime properties, so this is always empty.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                /// <summary>
                /// The metadata collection is the only child collection this kind declares.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return ProcessOutput.MetadataCollectionMetadata;
                    }
                    
                }
            }

            /// <summary>
            /// Pairs this kind as source with the reference output kind as target; the base
            /// conversion does the actual work.
            /// </summary>
            public sealed class FromProcessOutputToReferenceProcessOutputConversion: ServiceStudio.Import.FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<ProcessOutput.FromProcessOutputToReferenceProcessOutputConversion> {
                public override AbstractObjectKind SourceKind => Variables.AbstractProcessOutputKind<Variables.ProcessOutput.Kind>.Instance;
    
                public override AbstractObjectKind TargetKind => Variables.AbstractProcessOutputKind<Variables.ReferenceProcessOutput.Kind>.Instance;
            }
    
            private class ProcessOutputScopeCache : Variables.AbstractProcessOutput.AbstractProcessOutputScopeCache {
                /// <summary>
                /// The base stores the owner untyped; the constructor only accepts a ProcessOutput,
                /// so this cast holds.
                /// </summary>
                private ProcessOutput Owner => (ProcessOutput)owner;
    
                public ProcessOutputScopeCache(ProcessOutput owner): base(owner) {
                }
    
                protected override void AddEntries() {
                    base.AddEntries();
                }
    
                protected override void AddExtraEntries() {
                    base.AddExtraEntries();
    
                    // After the base extra entries, adds every node of the owner's parent flow
                    // that implements IReferedInScope, so those nodes resolve in this output's
                    // scope.
                    Owner.Parent.Nodes.OfType<ServiceStudio.Model.Interfaces.IReferedInScope>().Apply(node => Add(node));
                }
            }
    
            private class ProcessOutputScopeEntry : Variables.AbstractProcessOutput.AbstractProcessOutputScopeEntry {
                private ProcessOutput Owner => (ProcessOutput) OwnerObject;
    
                public ProcessOutputScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ProcessOutput owner): base(parent, context, owner) {
                }
    
                /// <summary>
                /// Reads the owner's Type on each access, so the entry follows later type changes.
                /// </summary>
                public override AbstractType Type => Owner.Type;
    
                /// <summary>
                /// Writable only when this entry has a parent which itself has no parent, that is,
                /// one level under a root entry. With no parent, or with a parent that is nested
                /// deeper, the entry is read-only.
                /// </summary>
                public override bool IsReadOnly => Parent == null || Parent.Parent != null;
            }
        }
    }
}
