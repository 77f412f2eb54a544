/*
 * Describes the Variables.ActivityOutput element kind to the model framework and holds the
 * element's audit fields and its metadata sequence. The nested Kind gives the tag name, a help id,
 * referer counting, the ordered property list with the metadata for each property, and the child
 * collections. It builds a new ActivityOutput from a bare key both when loading and when merging.
 * The ActivityOutput reports its text resource, metadata and default value collections as possibly
 * non-empty. It also nests a scope cache and a scope entry that add nothing beyond their bases.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using C5;
using ServiceStudio.CopyPaste;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.Model.Concurrency;
using ServiceStudio.Common;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.CrashAPI;
using ServiceStudio.ProcessWatcher;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Telemetry;


namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ActivityOutput : AbstractActivityOutput
        {
            #region Constructors

            public partial class Kind : AbstractActivityOutputKind<Variables.ActivityOutput.Kind>
            {
                /// <summary>
                /// Fixed tag string for this kind, returned as a literal, so every element of the
                /// kind carries the same tag.
                /// </summary>
                public override string TagName
                {
                    get { return "Variables.ActivityOutput"; }
                }

                /// <summary>
                /// The loader factory and the merge factory below both build an ActivityOutput from
                /// its key alone, so an element created while loading and one created during a
                /// merge start out the same way.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Variables.ActivityOutput(key);
                }



                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Variables.ActivityOutput(key);
                }

                /// <summary>
                /// Constant help id for this kind.
                /// </summary>
                public override int HelpId
                {
                    get { return 9063; }
                }
                
                /// <summary>
                /// Returns true, so references to elements of this kind are counted.
                /// </summary>
                public override bool CountReferers
                {
                    get { return true; }
                }

                
                /// <summary>
                /// Yields property and metadata pairs in a fixed order. Name, description and type
                /// come from the AbstractVariable, AbstractOutputParameter and
                /// AbstractActivityOutput bases, then the activity input, then the five audit
                /// properties. Because this is an iterator, the pairs are produced afresh on each
                /// enumeration.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Name uses the shared default name metadata from AbstractVariable, not
                        // one specific to this kind.
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractOutputParameter.DescriptionPropertyDescriptor, AbstractOutputParameter.DescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractActivityOutput.TypePropertyDescriptor, AbstractActivityOutput.TypePropertyMetadata);
                        // An output parameter holds no test value; the activity input stands in this place (as in this kind's list in Variables.CopyCloneAndKindProperties.cs).
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractActivityOutput.ActivityInputPropertyDescriptor, AbstractActivityOutput.ActivityInputPropertyMetadata);
                        // The audit properties come last; they correspond to the five private
                        // fields declared under Fields.
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)ActivityOutput.CreatedByPropertyDescriptor, ActivityOutput.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)ActivityOutput.LastModifiedByPropertyDescriptor, ActivityOutput.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)ActivityOutput.LastModifiedDatePropertyDescriptor, ActivityOutput.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)ActivityOutput.LastMergedByPropertyDescriptor, ActivityOutput.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)ActivityOutput.LastMergedDatePropertyDescriptor, ActivityOutput.LastMergedDatePropertyMetadata);
                    }
                }

                #region Properties

                #endregion

                // RuntimeProperties
                #region RuntimeProperties

                public override System.Collections.Generic.IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                      // Returns an empty sequence rather than null, so callers can enumerate it
                      // without a check and get nothing.
                      return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

#endregion
// RuntimeProperties

#region Children

public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children                               
                {
                    get
                    {
                        // Declared child collections in order: metadata, text resources, then the
                        // default value collection taken from
                        // AbstractScopedVariableWithDefaultValue.
                        yield return Variables.ActivityOutput.MetadataCollectionMetadata;
                        yield return AbstractObject.TextResourcesCollectionMetadata;
                        yield return Variables.AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                    }
                }

#endregion
            }
            #endregion

            #region Fields

            /// <summary>
            /// Backing fields for the audit properties. The strings start as null and the dates as
            /// default(DateTime) until they are assigned.
            /// </summary>
            private string _createdBy;            
            private string _lastModifiedBy;            
            private System.DateTime _lastModifiedDate;            
            private string _lastMergedBy;            
            private System.DateTime _lastMergedDate;            

            /// <summary>
            /// Starts as an empty sequence rather than null, so the metadata can be read before any
            /// child has been added.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            #endregion Fields

            #region Properties
            
   #endregion Properties

            #region Metadata

            /// <summary>
            /// Yields the same three collections as the kind's Children list, but with text
            /// resources first. All three are yielded unconditionally; nothing checks whether each
            /// one actually holds items.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<CollectionMetadata> GetNonEmptyCollections()
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return Variables.ActivityOutput.MetadataCollectionMetadata;
                yield return Variables.AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
            }

            #endregion
        #region ScopeSensitiveElement
                private partial class ActivityOutputScopeCache
                {

                    /// <summary>
                    /// Scope cache for this output. It passes the owner to the base, and its
                    /// AddEntries override only calls the base, so it adds no entries of its own.
                    /// </summary>
                    public ActivityOutputScopeCache(ActivityOutput owner): base(owner)
                    {
                    }

                    protected override void AddEntries()
                    {
                        base.AddEntries();
                    }
                }

                private partial class ActivityOutputScopeEntry
                {

                    /// <summary>
                    /// Scope entry that forwards parent, context and owner to its base and adds no
                    /// state of its own.
                    /// </summary>
                    public ActivityOutputScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ActivityOutput owner) : base(parent, context, owner)
                    {
                    }
                }

        #endregion ScopeSensitiveElement
        }
    }
}
