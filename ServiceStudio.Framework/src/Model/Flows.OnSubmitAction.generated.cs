/*
 * Describes the OnSubmitAction flow type to the model. It gives its tag, display and doc names,
 * its icon and its software unit class, and it hides the type from automatic documentation. It
 * also sets which parent kind may hold it, lists the properties and child collections it carries,
 * and creates instances when loading or merging. The icon is loaded once, in the static
 * constructor, and every instance of Kind shares it. Property and child lists are iterators, so
 * each enumeration yields the same fixed sequence again.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.PluginAPI.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using ServiceStudio.Model;

#pragma warning disable 0414
#pragma warning disable 1591
namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <summary>
        /// <para>Action flow associated with the OnSubmitAction event of a Content Node.</para>
        /// </summary>
        public sealed partial class OnSubmitAction : AbstractContentNodeActionFlow, ServiceStudio.Model.Interfaces.IObjectWithDescription
        {
            public sealed partial class Kind : AbstractContentNodeActionFlowKind<Kind>
            {
                /// <summary>
                /// Shared by all Kind instances and assigned only in the static constructor.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName
                {
                    get
                    {
                        // Serialized tag, distinct from DisplayName ("On Submit") and DocName
                        // ("OnSubmitAction") below.
                        return "Flows.OnSubmitAction";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "On Submit";
                    }
                }

                public override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Loader and merge paths build the object the same way, from its key alone.
                    return new OnSubmitAction(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new OnSubmitAction(key);
                }

                /// <param name="parentKind">The parent of this</param>
                /// <returns>True if this object may be the child of an object with the given kind.</returns>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both checks must pass: the base rules and a parent kind equal to the
                    // WebBlock kind instance. A parent of any other kind returns false even when
                    // the base check allows it.
                    return BaseIsAllowedInKind(parentKind) && parentKind == ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNodeKind<ServiceStudio.Model.Nodes.WebBlock.Kind>.Instance;
                }

                public override string DocName
                {
                    get
                    {
                        return "OnSubmitAction";
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.OnSubmitAction;
                    }
                }

                public override System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Seven descriptor/metadata pairs in fixed order. Six come from
                        // AbstractFlow and AbstractActionFlow (read-only sessions, created by,
                        // last modified by and date, last merged by and date). Description is the
                        // only one OnSubmitAction defines itself.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.OnSubmitAction.DescriptionPropertyDescriptor, Flows.OnSubmitAction.DescriptionPropertyMetadata);
                    }
                }

                /// <returns>List of runtime properties for this metamodel entry (ex: true for IsPublic)</returns>
                public override System.Collections.Generic.IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Yields an empty sequence rather than null, so callers can enumerate
                        // without a null check.
                        yield break;
                    }
                }

                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Four child collections: three inherited from AbstractFlow, then the
                        // local variables that the scope cache adds as scope entries.
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return OnSubmitAction.LocalVariablesCollectionMetadata;
                    }
                }

                public Kind()
                {
                }

                static Kind()
                {
                    // Runs before the first use of Kind, so the Icon getter never returns an unset
                    // icon.
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SystemEvent.ico");
                }
            }
        }
    }
}
