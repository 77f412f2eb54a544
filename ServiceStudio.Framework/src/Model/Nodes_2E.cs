/*
 * Defines two flow-node model classes as nested partials of a static container. The first carries
 * a required name, three expression-valued properties (filename, content, MIME type) and a
 * metadata child collection. The second is a comment node whose text and audit fields are
 * reachable through many interface views. For the first class, persistence runs in two passes. The
 * attribute pass reads or writes a property as a plain string, and the child pass handles the same
 * property when the serializer says it is stored as an expression element, so each property lives
 * in exactly one place. Merging copies the foreign node's name and expressions and re-links their
 * match records. The comment setters normalize input, record an undo step under the write lock,
 * and then raise a property update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using ServiceStudio;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using GoldParser;
using System.Drawing.Printing;
using BridaNia.Communication;
using BridaNia.Model.Implementation;
using BridaNia.Model.Enumerations;
using ServiceStudio.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.CopyPaste;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
namespace ServiceStudio.Model 
{
    /// <summary>
    /// Contains definitions of all Nodes in all Flows.</summary>
    public static partial class Nodes
    {
        partial class AttachEmailContent : AbstractNode, IAttachFileNode, IActionNode, IObjectWithWritableName
        {
            /// <summary>
            /// Descriptor lists built on first use and kept in static fields, so one copy is shared
            /// by every instance of this node type and returned by reference to callers.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Load / Save

            /// <summary>
            /// Runs base loading first, then the name, then each expression property in its
            /// plain-string form; the element form is left to InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // Written straight to the backing field, so loading creates no undo record and
                // raises no property update, unlike the SetName call used by merge.
                _name = loader.GetString(NamePropertyMetadata);

                // The same check appears un-negated in InnerLoadChildren, so a property is read
                // here only when it is not stored as an element; the two passes split the work as
                // long as the check answers the same way in both. The attribute string is read
                // inside the action handed to ExecuteDuringLoadOrImport, so it is read whenever
                // that action runs rather than at this point.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata)) {
		            ExecuteDuringLoadOrImport(() => SetFilename(loader.GetString(FilenamePropertyMetadata)));
	            }

                // Same attribute-or-element split as for Filename, applied to Content.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(ContentPropertyMetadata)) {
		            ExecuteDuringLoadOrImport(() => SetContent(loader.GetString(ContentPropertyMetadata)));
	            }

                // Same split again for MimeType; the loader's string goes through SetMimeType
                // instead of being stored raw.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(MimeTypePropertyMetadata)) {
		            ExecuteDuringLoadOrImport(() => SetMimeType(loader.GetString(MimeTypePropertyMetadata)));
	            }
            }

            /// <summary>
            /// Mirror of LoadPropertyAttributes: the name and any expression property not saved as
            /// an element become attributes, and the rest are written by SaveChildren.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                // ShouldSave gates every write, so a property the serializer declines is neither
                // written as an attribute nor as a child.
                if (saver.ShouldSave(this, NamePropertyMetadata)) {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }

                // Example: if Filename is to be saved as an element, the first test fails and
                // nothing is written here; SaveChildren then passes the same test and writes it
                // via SaveChild.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata) && saver.ShouldSave(this, FilenamePropertyMetadata))
                {
                    saver.AddAttribute(FilenamePropertyMetadata, _filename);
                }

                if (!saver.SaveExpressionOrSQLExpressionAsElement(ContentPropertyMetadata) && saver.ShouldSave(this, ContentPropertyMetadata))
                {
                    saver.AddAttribute(ContentPropertyMetadata, _content);
                }

                if (!saver.SaveExpressionOrSQLExpressionAsElement(MimeTypePropertyMetadata) && saver.ShouldSave(this, MimeTypePropertyMetadata))
                {
                    saver.AddAttribute(MimeTypePropertyMetadata, _mimeType);
                }
            }

            /// <summary>
            /// Child pass of loading. Expression properties stored as elements are read into their
            /// descriptors' collection slots, and the metadata children are read last.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.LoadExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata)) {
		            loader.LoadChildren(this, FilenamePropertyDescriptor.CollectionIndex);
	            }

                if (loader.LoadExpressionOrSQLExpressionAsElement(ContentPropertyMetadata)) {
		            loader.LoadChildren(this, ContentPropertyDescriptor.CollectionIndex);
	            }

                if (loader.LoadExpressionOrSQLExpressionAsElement(MimeTypePropertyMetadata)) {
		            loader.LoadChildren(this, MimeTypePropertyDescriptor.CollectionIndex);
	            }

                // Metadata has no attribute form, so it is loaded only here, under the loader's
                // ShouldLoad check rather than the expression-element check.
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }

            /// <summary>
            /// Child pass of saving. It writes each expression property as a child element when
            /// both the element check and ShouldSave agree, then writes the metadata collection.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata) && saver.ShouldSave(this, FilenamePropertyMetadata))
                {
                    saver.SaveChild(FilenamePropertyMetadata, FilenamePropertyDescriptor.CollectionIndex, this.Filename);
                }

                if (saver.SaveExpressionOrSQLExpressionAsElement(ContentPropertyMetadata) && saver.ShouldSave(this, ContentPropertyMetadata))
                {
                    saver.SaveChild(ContentPropertyMetadata, ContentPropertyDescriptor.CollectionIndex, this.Content);
                }

                if (saver.SaveExpressionOrSQLExpressionAsElement(MimeTypePropertyMetadata) && saver.ShouldSave(this, MimeTypePropertyMetadata))
                {
                    saver.SaveChild(MimeTypePropertyMetadata, MimeTypePropertyDescriptor.CollectionIndex, this.MimeType);
                }

                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    // The collection is passed together with its current Count; an empty metadata
                    // list is still handed to SaveChildren with a count of 0.
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            #endregion

            #region Event calls

            /// <summary>
            /// After a merge, raises OnPropertyUpdate only for this class's own properties that the
            /// wasSet predicate reports as changed; inherited properties are handled by the base
            /// call made first.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }

                if (wasSet(FilenamePropertyMetadata))
                {
                    OnPropertyUpdate(FilenamePropertyMetadata);
                }

                if (wasSet(ContentPropertyMetadata))
                {
                    OnPropertyUpdate(ContentPropertyMetadata);
                }

                if (wasSet(MimeTypePropertyMetadata))
                {
                    OnPropertyUpdate(MimeTypePropertyMetadata);
                }
            }

            #endregion

            #region Aux Functions

            #region Merge

            /// <summary>
            /// Merges the plain (non-expression) properties from the matched foreign node into this
            /// one. The foreign object is cast directly, so the match is expected to pair this node
            /// with another node of the same class.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var other = (AttachEmailContent)Match.ForeignObject;

                // A skipped property is recorded in the caller's set instead of being copied.
                // Otherwise the foreign name is applied through SetName with SetReason.Merge, so
                // the change goes through the normal setter.
                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(other.Name, SetReason.Merge);
                }
            }

            /// <summary>
            /// Merges the three expression properties. For each, the match decides whether to skip,
            /// and is given the foreign expression so it can judge that value. When the property is
            /// not skipped, the foreign expression is set here with references mapped from foreign
            /// to local objects. The local copy then takes over the foreign expression's match
            /// record.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                var other = (AttachEmailContent)Match.ForeignObject;

                // The null-conditional keeps the skip test from failing when there is no foreign
                // object, but the else branch dereferences other, so reaching it requires a
                // non-null foreign node.
                if (Match.SkipProperty(FilenamePropertyMetadata, other?.Filename))
                {
                    skippedProperties.Add(FilenamePropertyMetadata);
                }
                else
                {
                    // SetExpression applies the foreign expression to this node through the
                    // Filename descriptor, mapping each object it refers to through
                    // MatchTree.ForeignToLocal so the result points at local objects.
                    AbstractExpression.SetExpression(this, FilenamePropertyDescriptor, other.Filename, obj => MatchTree.ForeignToLocal(obj));

                    // When the foreign Filename is null there is no match record to carry over, so
                    // the local property is left without one.
                    if (other.Filename != null)
                    {
                        // Order matters here. First, the local expression takes the foreign
                        // expression's match object. Then that same object's LocalObject is
                        // pointed at the local expression, so the match pairs the foreign
                        // expression with the copy just set.
                        Filename.Match = other.Filename.Match;
                        Filename.Match.LocalObject = Filename;
                    }
                }

                // Same skip-or-copy sequence as for Filename, applied to Content.
                if (Match.SkipProperty(ContentPropertyMetadata, other?.Content))
                {
                    skippedProperties.Add(ContentPropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, ContentPropertyDescriptor, other.Content, obj => MatchTree.ForeignToLocal(obj));

                    if (other.Content != null)
                    {
                        Content.Match = other.Content.Match;
                        Content.Match.LocalObject = Content;
                    }
                }

                // Same skip-or-copy sequence again, applied to MimeType.
                if (Match.SkipProperty(MimeTypePropertyMetadata, other?.MimeType))
                {
                    skippedProperties.Add(MimeTypePropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, MimeTypePropertyDescriptor, other.MimeType, obj => MatchTree.ForeignToLocal(obj));

                    if (other.MimeType != null)
                    {
                        MimeType.Match = other.MimeType.Match;
                        MimeType.Match.LocalObject = MimeType;
                    }
                }
            }

            #endregion

            #region Translation

            /// <summary>
            /// Visits text resources for translation, starting with the base object's and then
            /// visiting each expression property that exists and reports resources.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                // The property name is passed as a literal string, so it must keep matching the
                // property name that HasTranslationResources looks up. Null expressions are
                // skipped before the check.
                if (Filename != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Filename", Filename))
                {
                    Filename.ApplyToTextResources(action);
                }

                if (Content != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Content", Content))
                {
                    Content.ApplyToTextResources(action);
                }

                if (MimeType != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "MimeType", MimeType))
                {
                    MimeType.ApplyToTextResources(action);
                }
            }

            #endregion
            #region Feature Usage

            /// <summary>
            /// Reports model-feature usage for this node on top of what the base reports.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                // The elements-metadata feature is reported at most once. It is reported when any
                // metadata child's kind has no feature or has a different one. Examples: with no
                // metadata children, Any is false and nothing is reported; with one child whose
                // kind's feature is ElementsMetadata, nothing is reported; with one child whose
                // kind's feature is null, the usage is added with a null descriptor.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
		            addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
	            }
            }

            #endregion
            #endregion

            /// <summary>
            /// Sealed, so subclasses cannot change how this node appears in scope. Each call builds
            /// a new entry that wraps the parent entry, the context and this node.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new AttachEmailContentScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Each call builds a new cache bound to this node, which supplies its top-level scope
            /// entries.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new AttachEmailContentScopeCache(this);
            }

            /// <summary>
            /// Tells consumers of IObjectWithWritableName that this node's name is required and may
            /// not be left empty.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Gives name-editing code the descriptor to write through, so renames go through the
            /// same property as the rest of the model.
            /// </summary>
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
            {
                get
                {
                    return NamePropertyDescriptor;
                }
            }

            /// <summary>
            /// Built once on first read and then reused. The order of this list is the starting
            /// order of this class's own properties before CustomizePropertiesOrder runs. Metadata
            /// is exposed through a wrapper descriptor that points at its children collection
            /// index.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            FilenamePropertyDescriptor,
                            ContentPropertyDescriptor,
                            MimeTypePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Combines the inherited and specific descriptors into one list, built once per type
            /// and held under a lock on the type object, so concurrent first calls do not build it
            /// twice.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AttachEmailContent))
                    {
                        // inheritedProperties is created empty here. While it stays empty, the
                        // combined list holds just the five specific descriptors, in whatever
                        // order CustomizePropertiesOrder leaves them.
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // Reorders the shared list in place, once, before it is published;
                            // every later caller gets the already ordered list.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
        }

        partial class Comment : AbstractNode, BridaNia.Model.Logic.Nodes.ICommentNode, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IComment, BridaNia.Model.UI.Mobile.IMobileFlowNode, BridaNia.Model.UI.Mobile.IComment, BridaNia.Model.Processes.Nodes.IProcessNode, BridaNia.Model.Processes.Nodes.ICommentNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature, BridaNia.Model.Processes.Nodes.IProcessNodeSignature, IObjectWithChangeTracking
        {
            /// <summary>
            /// Backing field for Text, holding the value after SetText has normalized it.
            /// </summary>
            private string _text;
            /// <summary>
            /// Each read returns a new sequence that reaches the Metadata collection through a
            /// delegate and converts elements with an identity projection, so it reflects the
            /// collection as it is when enumerated.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            /// <summary>
            /// Yields an empty sequence instead of null when the node has no text resources object.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// Delegates creation to ModelFactory with this node as the owner, a null second
            /// argument, and the given name and managing identifier.
            /// </summary>
            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// Converts the interface's culture enumeration to a CultureInfo before calling the
            /// node's own translation method.
            /// </summary>
            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// OfV1Type keeps only the outgoing links that implement the action-connector
            /// interface; IncomingConnectors below applies the same filter to incoming links.
            /// </summary>
            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors
            {
                get
                {
                    return Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>();
                }
            }

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors
            {
                get
                {
                    return InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>();
                }
            }

            /// <summary>
            /// The explicit implementations below map each interface's copy of CreatedBy,
            /// IsReminder, LastMergedBy, LastMergedDate, LastModifiedBy, LastModifiedDate and Text
            /// onto one class property. Reads and writes through any interface therefore hit the
            /// same state.
            /// </summary>
            string BridaNia.Model.Logic.Nodes.ICommentNode.CreatedBy
            {
                get
                {
                    return CreatedBy;
                }
                set
                {
                    CreatedBy = value;
                }
            }

            bool BridaNia.Model.Logic.Nodes.ICommentNode.IsReminder
            {
                get
                {
                    return IsReminder;
                }
                set
                {
                    IsReminder = value;
                }
            }

            string BridaNia.Model.Logic.Nodes.ICommentNode.LastMergedBy
            {
                get
                {
                    return LastMergedBy;
                }
                set
                {
                    LastMergedBy = value;
                }
            }

            System.DateTime BridaNia.Model.Logic.Nodes.ICommentNode.LastMergedDate
            {
                get
                {
                    return LastMergedDate;
                }
                set
                {
                    LastMergedDate = value;
                }
            }

            string BridaNia.Model.Logic.Nodes.ICommentNode.LastModifiedBy
            {
                get
                {
                    return LastModifiedBy;
                }
                set
                {
                    LastModifiedBy = value;
                }
            }

            System.DateTime BridaNia.Model.Logic.Nodes.ICommentNode.LastModifiedDate
            {
                get
                {
                    return LastModifiedDate;
                }
                set
                {
                    LastModifiedDate = value;
                }
            }

            string BridaNia.Model.Logic.Nodes.ICommentNode.Text
            {
                get
                {
                    return Text;
                }
                set
                {
                    Text = value;
                }
            }

            /// <summary>
            /// Same mapping for the web comment interface; a write here is visible through the
            /// logic, mobile and process views.
            /// </summary>
            string BridaNia.Model.UI.Web.IComment.CreatedBy
            {
                get
                {
                    return CreatedBy;
                }
                set
                {
                    CreatedBy = value;
                }
            }

            bool BridaNia.Model.UI.Web.IComment.IsReminder
            {
                get
                {
                    return IsReminder;
                }
                set
                {
                    IsReminder = value;
                }
            }

            string BridaNia.Model.UI.Web.IComment.LastMergedBy
            {
                get
                {
                    return LastMergedBy;
                }
                set
                {
                    LastMergedBy = value;
                }
            }

            System.DateTime BridaNia.Model.UI.Web.IComment.LastMergedDate
            {
                get
                {
                    return LastMergedDate;
                }
                set
                {
                    LastMergedDate = value;
                }
            }

            string BridaNia.Model.UI.Web.IComment.LastModifiedBy
            {
                get
                {
                    return LastModifiedBy;
                }
                set
                {
                    LastModifiedBy = value;
                }
            }

            System.DateTime BridaNia.Model.UI.Web.IComment.LastModifiedDate
            {
                get
                {
                    return LastModifiedDate;
                }
                set
                {
                    LastModifiedDate = value;
                }
            }

            string BridaNia.Model.UI.Web.IComment.Text
            {
                get
                {
                    return Text;
                }
                set
                {
                    Text = value;
                }
            }

            /// <summary>
            /// Same mapping for the mobile comment interface.
            /// </summary>
            string BridaNia.Model.UI.Mobile.IComment.CreatedBy
            {
                get
                {
                    return CreatedBy;
                }
                set
                {
                    CreatedBy = value;
                }
            }

            bool BridaNia.Model.UI.Mobile.IComment.IsReminder
            {
                get
                {
                    return IsReminder;
                }
                set
                {
                    IsReminder = value;
                }
            }

            string BridaNia.Model.UI.Mobile.IComment.LastMergedBy
            {
                get
                {
                    return LastMergedBy;
                }
                set
                {
                    LastMergedBy = value;
                }
            }

            System.DateTime BridaNia.Model.UI.Mobile.IComment.LastMergedDate
            {
                get
                {
                    return LastMergedDate;
                }
                set
                {
                    LastMergedDate = value;
                }
            }

            string BridaNia.Model.UI.Mobile.IComment.LastModifiedBy
            {
                get
                {
                    return LastModifiedBy;
                }
                set
                {
                    LastModifiedBy = value;
                }
            }

            System.DateTime BridaNia.Model.UI.Mobile.IComment.LastModifiedDate
            {
                get
                {
                    return LastModifiedDate;
                }
                set
                {
                    LastModifiedDate = value;
                }
            }

            string BridaNia.Model.UI.Mobile.IComment.Text
            {
                get
                {
                    return Text;
                }
                set
                {
                    Text = value;
                }
            }

            /// <summary>
            /// Process view of the node. Outgoing and incoming links are filtered by type, while
            /// the audit fields map onto the shared properties.
            /// </summary>
            IEnumerable<BridaNia.Model.Processes.IProcessConnector> BridaNia.Model.Processes.Nodes.IProcessNode.Connectors
            {
                get
                {
                    return Links.OfV1Type<BridaNia.Model.Processes.IProcessConnector>();
                }
            }

            string BridaNia.Model.Processes.Nodes.IProcessNode.CreatedBy
            {
                get
                {
                    return CreatedBy;
                }
                set
                {
                    CreatedBy = value;
                }
            }

            IEnumerable<BridaNia.Model.Processes.IProcessConnector> BridaNia.Model.Processes.Nodes.IProcessNode.IncomingConnectors
            {
                get
                {
                    return InLinks.OfV1Type<BridaNia.Model.Processes.IProcessConnector>();
                }
            }

            string BridaNia.Model.Processes.Nodes.IProcessNode.LastMergedBy
            {
                get
                {
                    return LastMergedBy;
                }
                set
                {
                    LastMergedBy = value;
                }
            }

            System.DateTime BridaNia.Model.Processes.Nodes.IProcessNode.LastMergedDate
            {
                get
                {
                    return LastMergedDate;
                }
                set
                {
                    LastMergedDate = value;
                }
            }

            string BridaNia.Model.Processes.Nodes.IProcessNode.LastModifiedBy
            {
                get
                {
                    return LastModifiedBy;
                }
                set
                {
                    LastModifiedBy = value;
                }
            }

            System.DateTime BridaNia.Model.Processes.Nodes.IProcessNode.LastModifiedDate
            {
                get
                {
                    return LastModifiedDate;
                }
                set
                {
                    LastModifiedDate = value;
                }
            }

            bool BridaNia.Model.Processes.Nodes.ICommentNode.IsReminder
            {
                get
                {
                    return IsReminder;
                }
                set
                {
                    IsReminder = value;
                }
            }

            string BridaNia.Model.Processes.Nodes.ICommentNode.Text
            {
                get
                {
                    return Text;
                }
                set
                {
                    Text = value;
                }
            }

            /// <summary>
            /// The signature interfaces expose the audit fields read-only, with getters only, over
            /// the same properties.
            /// </summary>
            string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.CreatedBy
            {
                get
                {
                    return CreatedBy;
                }
            }

            string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedBy
            {
                get
                {
                    return LastMergedBy;
                }
            }

            System.DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedDate
            {
                get
                {
                    return LastMergedDate;
                }
            }

            string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedBy
            {
                get
                {
                    return LastModifiedBy;
                }
            }

            System.DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedDate
            {
                get
                {
                    return LastModifiedDate;
                }
            }

            /// <summary>
            /// Cast, unlike the OfV1Type filter used for the other connector lists, expects every
            /// link to implement the comment-connector interface and throws on enumeration when one
            /// does not.
            /// </summary>
            IEnumerable<BridaNia.Model.Processes.Nodes.ICommentConnector> BridaNia.Model.Processes.Nodes.ICommentNode.Connectors
            {
                get
                {
                    return Links.Cast<BridaNia.Model.Processes.Nodes.ICommentConnector>();
                }
            }

            /// <summary>
            /// Same Cast-based view for the logic comment interface, with the same expectation
            /// about the links.
            /// </summary>
            IEnumerable<BridaNia.Model.Logic.Nodes.ICommentConnector> BridaNia.Model.Logic.Nodes.ICommentNode.Connectors
            {
                get
                {
                    return Links.Cast<BridaNia.Model.Logic.Nodes.ICommentConnector>();
                }
            }

            /// <summary>
            /// Builds a new comment link from this node to the target. The target is cast to
            /// AbstractNode, so it must be one for the call to succeed.
            /// </summary>
            BridaNia.Model.Processes.Nodes.ICommentConnector BridaNia.Model.Processes.Nodes.ICommentNode.CreateConnector(BridaNia.Model.Processes.Nodes.IProcessNode target)
            {
                return new Links.Comment(this, (AbstractNode)target);
            }

            BridaNia.Model.Logic.Nodes.ICommentConnector BridaNia.Model.Logic.Nodes.ICommentNode.CreateConnector(BridaNia.Model.Logic.Nodes.IActionNode target)
            {
                // Same link creation for a logic-flow target, with the same AbstractNode
                // expectation.
                return new Links.Comment(this, (AbstractNode)target);
            }

            /// <summary>
            /// Every instance reports the single shared kind object for this class's nested Kind
            /// type.
            /// </summary>
            public sealed override AbstractNodeKind AbstractNodeKind => AbstractNodeKind<Kind>.Instance;

            #region Set functions

            /// <summary>
            /// Normalizes first and compares afterwards. A value that normalizes to the current
            /// text is a no-op, with no lock taken, no undo step and no event. Otherwise the undo
            /// change is created before the field is overwritten, while the getter still reads the
            /// old value. The update event is raised inside the write lock, and the finally block
            /// releases the lock even if recording or notification throws.
            /// </summary>
            void SetText(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndNormalizeNewLines(value);

                if (_text != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _textGetter, _textSetter, TextPropertyDescriptor.PropertyCSharpType);
                        _text = value;
                        OnPropertyUpdate(TextPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// No normalization for a boolean. An unchanged value returns without locking,
            /// recording undo or raising an update.
            /// </summary>
            void SetIsReminder(bool value, SetReason reason)
            {
                if (_isReminder != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _isReminderGetter, _isReminderSetter, IsReminderPropertyDescriptor.PropertyCSharpType);
                        _isReminder = value;
                        OnPropertyUpdate(IsReminderPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            void SetCreatedBy(string value, SetReason reason)
            {
                // Uses the remove-newlines variant, unlike the normalize-newlines variant used for
                // Text, because author names are single-line. The comparison runs on the
                // normalized value.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_createdBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        _createdBy = value;
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same normalize, compare, record, assign, notify sequence as SetCreatedBy, for the
            /// last-modified author.
            /// </summary>
            void SetLastModifiedBy(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        _lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// DateTime inequality compares ticks only and ignores Kind. A local and a UTC value
            /// with equal ticks therefore count as unchanged and are not stored.
            /// </summary>
            void SetLastModifiedDate(System.DateTime value, SetReason reason)
            {
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        _lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same single-line normalization and change sequence, for the last-merged author.
            /// </summary>
            void SetLastMergedBy(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same tick-based comparison as SetLastModifiedDate, for the last-merged date.
            /// </summary>
            void SetLastMergedDate(System.DateTime value, SetReason reason)
            {
                if (_lastMergedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Properties

            /// <summary>
            /// The comment text.</summary>
            public string Text
            {
                // Returns the stored text, already normalized by SetText, rather than the raw
                // assigned value.
                get
                {
                    return _text;
                }
                // Assignments through the property go through SetText with
                // SetReason.PropertyChanged, so they get normalization, undo recording and the
                // update event.
                set
                {
                    SetText(value, SetReason.PropertyChanged);
                }
            }

            #endregion
        }
    }
}
