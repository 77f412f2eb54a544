/*
 * Describes the Send Email flow node to the designer and hooks it into the scope system. The
 * nested Kind class makes SendEmail instances through three factory overrides: load, merge, and
 * new in a parent. It also limits where the node may be placed and lists its properties and child
 * collections in a fixed order. It maps the node to its runtime kind, software-unit class and
 * model feature. Two private classes link the node to scope lookup. Both narrow the generic owner
 * they inherit to SendEmail.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Subjects;
using GoldParser;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class SendEmail : AbstractNode,	ServiceStudio.Model.Interfaces.IReferer	{
            public sealed partial class Kind : AbstractNodeKind<Kind>	{
                /// <summary>
                /// Built once, when the type is first initialized, and shared by every SendEmail
                /// node, since the Icon getter returns this same instance.
                /// </summary>
                private static readonly Icon _icon;

                static Kind()
                {
                    // Resolves the embedded image path into an Icon before any Kind member can be
                    // used, so Icon never returns an unset field.
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SendEmail.ico");
                }

                /// <summary>
                /// Fixed tag string for this kind; unlike DisplayName, it is namespaced with the
                /// NRNodes prefix.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        return "NRNodes.SendEmail";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "Send Email";
                    }
                }

                public override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                /// <summary>
                /// Flags the kind as advanced; always true, with no per-instance variation.
                /// </summary>
                public override bool IsAdvanced
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Creates a node around an existing key, as the merge factory below does; neither
                /// passes a parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new SendEmail(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new SendEmail(key);
                }

                /// <summary>
                /// A brand-new node is attached to the given parent; the second constructor
                /// argument is passed as null.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new SendEmail(parent, null);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both checks must hold: the base rules and a parent kind deriving from
                    // Flows.AbstractUserActionKind. A parent that passes the base rules but is any
                    // other kind is rejected.
                    return BaseIsAllowedInKind(parentKind) && parentKind is Flows.AbstractUserActionKind;
                }

                public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind
                {
                    get { return BridaNia.MetaModel.Enumerations.RuntimeKind.SendEmail; }
                }
                
                public override bool IsSoftwareUnit
                {
                    get
                    {
                        return true;
                    }
                }

                public override string DocName
                {
                    get { return "SendEmail"; }
                }
                
                /// <summary>
                /// Links the kind to the ReactiveEmail model feature rather than to a generic one.
                /// </summary>
                public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature
                {
                    get { return ServiceStudio.ModelFeatures.ModelFeatures.ReactiveEmail; }
                }

                /// <summary>
                /// Default and navigation properties both resolve to the email screen descriptor,
                /// so changing one without the other makes them disagree.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind
                {
                    get { return EmailScreenPropertyDescriptor; }
                }

                public sealed override PropertyDescriptor NavigationProperty
                {
                    get
                    {
                        return EmailScreenPropertyDescriptor;
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.SendEmail;
                    }
                }

                /// <summary>
                /// Yields descriptor and metadata pairs lazily in a fixed order. The three
                /// AbstractNode properties X, Y and IsDisabled come first, then this node's ten own
                /// properties, thirteen pairs in total. A new property has to be added here as a
                /// pair, and its position sets where callers see it.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor			  , AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor			  , AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor	  , AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor		                  , NamePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FromPropertyDescriptor		                  , FromPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ToPropertyDescriptor		                  , ToPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CCPropertyDescriptor		                  , CCPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(BCCPropertyDescriptor		                  , BCCPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(StoreContentPropertyDescriptor		          , StoreContentPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EmailScreenPropertyDescriptor		          , EmailScreenPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AttachmentsPropertyDescriptor		          , AttachmentsPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNamePropertyDescriptor		          , CustomNamePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNameIsSuffixPropertyDescriptor         , CustomNameIsSuffixPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Returns an empty sequence rather than null, so callers can enumerate it
                        // without a null check.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Four child collections, in order: links, arguments, attachment type conversions
                /// and metadata; the order is whatever the yields produce.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                        yield return AttachmentsTypeConversionCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }

            }

            /// <summary>
            /// Scope cache bound to one SendEmail; the cast in Owner holds because the constructor
            /// only accepts a SendEmail.
            /// </summary>
            private class SendEmailScopeCache : AbstractNodeScopeCache
            {
                private SendEmail Owner { get { return (SendEmail)owner; } }

                public SendEmailScopeCache(SendEmail owner) : base(owner)
                {
                }

                /// <summary>
                /// Adds nothing beyond the base call, so the scope of a SendEmail holds only the
                /// entries the node base registers.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry whose owner is narrowed to SendEmail; the parent entry, context and
            /// owner are handed straight to the base constructor.
            /// </summary>
            private class SendEmailScopeEntry : AbstractNodeScopeEntry
            {
                /// <summary>
                /// The cast is valid because the constructor only takes a SendEmail owner, which
                /// the base exposes as OwnerObject.
                /// </summary>
                private SendEmail Owner { get { return (SendEmail)OwnerObject; } }

                public SendEmailScopeEntry(ScopeEntry parent, AbstractObject context, SendEmail owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
