/*
 * Serializes, loads, merges, verifies and describes a comment node placed in a model flow.
 * SavePropertyAttributes writes seven scalar properties as attributes, and SaveChildren with
 * InnerLoadChildren handle the Metadata child collection in matching form. During a merge,
 * MergeRegularProperties copies each property from the matched foreign comment unless the match
 * says to skip it, and CallEventsForMergedProperties then raises update events for the properties
 * reported as set. The property descriptor lists are static, so they are built once and shared by
 * every Comment instance. Verification and linking rules decide when a reminder is reported and
 * which nodes a comment may point to.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using BridaNia.ObjectKeys;
    using System;
    using System.Linq;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using NRInterfaces = ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Verify;
    using static ServiceStudio.Model.ModelExtensions;
    using BridaNia.MetaModel.ModelFeatures;
    using ServiceStudio.ModelFeatures;
    using System.Runtime.CompilerServices;
    using ServiceStudio.Serialization;

    public static partial class Nodes
    {
        public sealed partial class Comment : AbstractNode, ICommentNodeInternal, IObjectWithChangeTrackingInternal, IObjectWithIdentifierInternal
        {
            /// <summary>
            /// Holds this type's own descriptors; it is filled on the first read of
            /// SpecificPropertyCollection and reused by every instance afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Descriptors contributed by base types. The PropertyCollection getter creates it as
            /// an empty list when it is null, so the combined list starts with no inherited
            /// entries.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The combined, ordered list returned by PropertyCollection; it is built once under
            /// the type lock and the same instance is handed to every caller.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// The base attributes are written first, then each of the seven properties is written
            /// only when saver.ShouldSave accepts it, so the saver decides property by property
            /// what ends up in the output.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, TextPropertyMetadata))
                {
                    saver.AddAttribute(TextPropertyMetadata, _text);
                }
                if (saver.ShouldSave(this, IsReminderPropertyMetadata))
                {
                    saver.AddAttribute(IsReminderPropertyMetadata, _isReminder);
                }
                if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                {
                    saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
                }
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                {
                    saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
                }
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                {
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
                }
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                {
                    saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
                }
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                {
                    saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
                }
            }

            /// <summary>
            /// The base children load first, then the Metadata collection at
            /// CollectionIndex.Metadata if the loader accepts MetadataCollectionMetadata. This
            /// mirrors SaveChildren, so a maintainer who changes one of the two should keep the
            /// collection and its metadata check matching in the other.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    // Passes the node's Metadata list together with its Count read at the time of
                    // the call.
                    saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
                }
            }

            /// <summary>
            /// Runs after a merge. Once the base handles its own properties, OnPropertyUpdate fires
            /// for each of the seven properties that wasSet reports. A property that was not set
            /// raises nothing, so listeners hear only about values the merge actually wrote.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(Nodes.Comment.TextPropertyMetadata))
                {
                    OnPropertyUpdate(Nodes.Comment.TextPropertyMetadata);
                }

                if (wasSet(Nodes.Comment.IsReminderPropertyMetadata))
                {
                    OnPropertyUpdate(Nodes.Comment.IsReminderPropertyMetadata);
                }

                if (wasSet(Nodes.Comment.CreatedByPropertyMetadata))
                {
                    OnPropertyUpdate(Nodes.Comment.CreatedByPropertyMetadata);
                }

                if (wasSet(Nodes.Comment.LastModifiedByPropertyMetadata))
                {
                    OnPropertyUpdate(Nodes.Comment.LastModifiedByPropertyMetadata);
                }

                if (wasSet(Nodes.Comment.LastModifiedDatePropertyMetadata))
                {
                    OnPropertyUpdate(Nodes.Comment.LastModifiedDatePropertyMetadata);
                }

                if (wasSet(Nodes.Comment.LastMergedByPropertyMetadata))
                {
                    OnPropertyUpdate(Nodes.Comment.LastMergedByPropertyMetadata);
                }

                if (wasSet(Nodes.Comment.LastMergedDatePropertyMetadata))
                {
                    OnPropertyUpdate(Nodes.Comment.LastMergedDatePropertyMetadata);
                }
            }

            /// <summary>
            /// For each property, the match either asks to skip it, in which case the property is
            /// added to skippedProperties, or the foreign comment's value is copied through the
            /// matching setter with SetReason.Merge. For example, if only Text is skipped,
            /// skippedProperties ends up holding TextPropertyMetadata and the other six values come
            /// from the foreign comment.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The cast requires the matched foreign object to be a Comment; any other type
                // throws InvalidCastException at this point.
                var mergeWith = (Comment) this.Match.ForeignObject;
                if (Match.SkipProperty(TextPropertyMetadata))
                {
                    skippedProperties.Add(TextPropertyMetadata);
                }
                else
                {
                    this.SetText(mergeWith.Text, SetReason.Merge);
                }

                if (Match.SkipProperty(IsReminderPropertyMetadata))
                {
                    skippedProperties.Add(IsReminderPropertyMetadata);
                }
                else
                {
                    this.SetIsReminder(mergeWith.IsReminder, SetReason.Merge);
                }

                if (Match.SkipProperty(CreatedByPropertyMetadata))
                {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else
                {
                    this.SetCreatedBy(mergeWith.CreatedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else
                {
                    this.SetLastModifiedBy(mergeWith.LastModifiedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else
                {
                    this.SetLastModifiedDate(mergeWith.LastModifiedDate, SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedByPropertyMetadata))
                {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else
                {
                    this.SetLastMergedBy(mergeWith.LastMergedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                }
                else
                {
                    this.SetLastMergedDate(mergeWith.LastMergedDate, SetReason.Merge);
                }
            }

            public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new CommentScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new CommentScopeCache(this);
            }

            /// <summary>
            /// Built on first access through ??= and reused after that. It holds seven scalar
            /// descriptors plus a wrapper that exposes the Metadata child collection under the name
            /// "Metadata".
            /// </summary>
            protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ??=
                new List<IPropertyDescriptor>
                {
                    TextPropertyDescriptor,
                    IsReminderPropertyDescriptor,
                    CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, nameof(Metadata)),
                };

            protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object makes concurrent first reads build
                    // propertyCollection only once.
                    lock(typeof(Nodes.Comment))
                    {
                        if(inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }

                        if(propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            // The ordering is applied a single time, to the cached list as it is
                            // built; later reads return that already ordered list.
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// The ElementsMetadata usage is added when at least one metadata item has a kind whose
            /// ModelFeature is null or is different from ElementsMetadata. With an empty Metadata
            /// list nothing is added. One item whose kind has a null feature is enough to add the
            /// usage. Items whose feature equals ElementsMetadata do not trigger it on their own.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// A comment is treated as its own merge unit exactly when it appears in the diff tree.
            /// </summary>
            public override bool IsMergeUnit => IsShownInESpaceDiffTree;

	        /// <summary>
	        /// The comment is shown in the diff tree only when its direct parent implements
	        /// IWebFlow; comments under any other parent are left out.
	        /// </summary>
	        public override bool IsShownInESpaceDiffTree => this.Parent is NRInterfaces.IWebFlow;

            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);
                // A reminder with empty text produces no message. When the text is present, it is
                // passed as the message argument.
                if(IsReminder && !StringUtils.IsEmpty(Text))
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.Reminder, Text));
                }
            }

            /// <summary>
            /// A new comment link is created whatever kind of node the destination is; whether the
            /// destination is allowed is decided separately by CheckIfValidLinkDestination.
            /// </summary>
            public override AbstractLink LinkTo(AbstractNode destination)
            {
                return new Links.Comment(this, destination);
            }

            /// <summary>
            /// The next link offered from a comment is always a comment link, labelled with the
            /// LinkLabel of its kind.
            /// </summary>
            public override Pair<AbstractLinkKind, String> GetNextLinkKindAndDisplayName()
            {
                return Pair.Create<AbstractLinkKind, String>(
                    AbstractLinkKind<Links.Comment.Kind>.Instance,
                    AbstractLinkKind<Links.Comment.Kind>.Instance.LinkLabel);
            }

            /// <summary>
            /// Neither linkKind nor currentCount is consulted, so this check places no limit on how
            /// many links a comment may have.
            /// </summary>
            protected override bool CheckIfValidLinkDestination(AbstractLinkKind linkKind, AbstractNode destination, Func<int> currentCount)
            {
                //nao permite o link para si próprio, ou para comentários fora do flow (no sub-flow)
                return (destination != this) && (this.Parent == destination.Parent);
            }

            /// <summary>
            /// Requires the text to begin with "#assert" followed by a space. For example, "#assert
            /// x" gives true, while "#assertx" and " #assert x" give false.
            /// </summary>
            public bool HasAsserts => !StringUtils.IsEmpty(Text) && Text.StartsWith("#assert ");
        }
    }
}
