/*
 * Describes the kind of a web screen action and how its names are gathered for scope lookups. The
 * Kind class lists the action's editable properties with their metadata, its six child
 * collections, an empty set of runtime properties, and an icon loaded once. The scope cache adds
 * the action's input and output parameters to the entries the base cache adds, unless a collection
 * is set to be skipped. The scope entry type ties an entry to its parent entry, a context object
 * and the owning action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
    
using Constants = ServiceStudio.Properties.Resources;
using C5;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.UI.Web;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using Import = ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        partial class WebScreenAction : BridaNia.Model.UI.Web.IScreenAction
        {
            public sealed partial class Kind : AbstractScreenActionFlowKind<WebScreenAction.Kind>
            {
                /// <summary>
                /// Yields nine descriptor and metadata pairs lazily, in a fixed order, so every
                /// enumeration walks them afresh in that same order; adding a property means adding
                /// a yield here.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsCalledByAjaxPropertyDescriptor, IsCalledByAjaxPropertyMetadata);
                    }
                }

                /// <summary>
                /// Always returns an empty sequence, so this kind has no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<String, bool, String>>();
                    }
                }

                /// <summary>
                /// Yields the six child collections in a fixed order, from the nodes shown in the
                /// tree through to the output parameters.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                        yield return InputParametersCollectionMetadata;
                        yield return OutputParametersCollectionMetadata;
                    }
                }

                /// <summary>
                /// Runs once, before first use of Kind, so _icon is already set whenever any
                /// instance reads it.
                /// </summary>
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/Action.ico".ToIcon();
                }
            }

            /// <summary>
            /// Scope cache for a web screen action, extending the generic screen-action cache with
            /// the action's own parameters.
            /// </summary>
            class WebScreenActionScopeCache : AbstractScreenActionFlowScopeCache
            {
                WebScreenAction Owner
                {
                    // The cast assumes the stored owner is the WebScreenAction given to the
                    // constructor.
                    get { return (WebScreenAction)owner; }
                }

                public WebScreenActionScopeCache(WebScreenAction owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Base entries are added first, so parameters come after them in the cache.
                    base.AddEntries();
                    // Each collection is checked on its own: skipping input parameters still lets
                    // output parameters be added, and the other way round.
                    if (!AvoidEntry(InputParametersCollectionMetadata))
                    {
                        Owner.InputParameters.Apply(obj => Add(obj));
                    }
                    if (!AvoidEntry(OutputParametersCollectionMetadata))
                    {
                        // Each output parameter is added one at a time, in the collection's order.
                        Owner.OutputParameters.Apply(obj => Add(obj));
                    }           
                }
            }
            class WebScreenActionScopeEntry : AbstractScreenActionFlowScopeEntry
            {
                WebScreenAction Owner
                {
                    // Reads OwnerObject from the base entry and casts it back to the action type.
                    get { return (WebScreenAction)OwnerObject; }
                }

                /// <summary>
                /// All three arguments go to the base constructor unchanged; this class adds no
                /// state of its own.
                /// </summary>
                public WebScreenActionScopeEntry(ScopeEntry parent, AbstractObject context, WebScreenAction owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
