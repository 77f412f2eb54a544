/*
 * Describes the Decision process node to the model framework and to scope lookup. The nested Kind
 * supplies the node's icon, its ordered editable properties with their metadata, the runtime
 * values it reports and the child collections it holds. DecisionScopeCache adds nothing beyond the
 * inherited entries. DecisionScopeEntry extends the inherited scope children with one runtime
 * value, ClosedInstant, typed as DateTime.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        #region Default Metadata

        #endregion

        #region Interfaces

        #endregion

        #region Derived Classes
        
        public sealed partial class Decision
        {
            #region SubTypes Definition
            
            public sealed partial class Kind : AbstractNamedProcessActivityKind<Decision.Kind>
            {
                /// <summary>
                /// Runs once, before the first use of Kind, so the icon is loaded a single time
                /// rather than once per instance.
                /// </summary>
                static Kind() { 
                    _icon = "ServiceStudio.Framework/Images/If.ico".ToIcon(); 
                }

                public Kind() {
                }

                /// <summary>
                /// This iterator yields the eleven pairs afresh on each enumeration, in this fixed
                /// order, from X and Y through to Name. Any consumer that depends on the order sees
                /// it exactly as written here.
                /// </summary>
                public override IEnumerable<global::BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                        yield return Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
                    }
                }
                
                /// <summary>
                /// Each triplet holds a runtime value name, a flag and a type name, and ActivityId
                /// is listed with an empty type name. Only ClosedInstant also appears among the
                /// scope entry's children below.
                /// </summary>
                public override IEnumerable<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create("ClosedInstant", true, "DateTime");
                        yield return Triplet.Create("ActivityId", true, "");
                    }
                }

                /// <summary>
                /// Three child collections are yielded lazily in this order: links, metadata, then
                /// flow.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return FlowCollectionMetadata;
                    }
                }
            }
            
            private class DecisionScopeCache : AbstractNamedProcessActivity.AbstractNamedProcessActivityScopeCache
            {
                /// <summary>
                /// Casts the inherited owner back to Decision. The constructor accepts only a
                /// Decision, so the cast matches what was passed in.
                /// </summary>
                private Decision Owner { get { return (Decision)owner; } }

                public DecisionScopeCache(Decision owner)
                    : base(owner) {
                }
                
                /// <summary>
                /// Overridden only to call the base, so a Decision gets exactly the inherited scope
                /// entries.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            private partial class DecisionScopeEntry : AbstractNamedProcessActivity.AbstractNamedProcessActivityScopeEntry
            {
                /// <summary>
                /// Reads the owner through OwnerObject and casts it to Decision, which holds
                /// because the constructor takes a Decision.
                /// </summary>
                private Decision Owner { get { return (Decision)OwnerObject; } }

                public DecisionScopeEntry(Scope.ScopeEntry parent, AbstractObject context, Decision owner)
                    : base(parent, context, owner) {
                }

                /// <summary>
                /// Concat is deferred: the base children come first, then the runtime property.
                /// GetRuntimeProperties runs only when the result is enumerated.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren() {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }
                
                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // This name and DateTime type agree with the ClosedInstant triplet in
                    // Kind.RuntimeProperties. Changing one without the other leaves them out of
                    // step.
                    yield return new RuntimeProperty(this, context, "ClosedInstant", true, global::BridaNia.RuntimeCommon.TypeKind.DateTime);
                }
            }
            
            #endregion
        }
        #endregion
    }
}
