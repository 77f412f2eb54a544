/*
 * Persists and restores a web external site node in two formats. The first is a binary stream: the
 * constructor reads each field, and Serialize writes the same fields in the same order, each gated
 * by the writer. The second is XML: attributes and the two child collections are loaded and saved
 * separately, each gated by the loader or saver. The class also merges its properties from a
 * matched foreign node and raises update events for the merged ones. It lets callers add input
 * parameters, and builds static property descriptor lists once per type. When its compilation
 * interface or frequent-destination flag changes, it invalidates verify caches or hashes on nodes
 * that refer to it, and verification flags a fixed URL that starts or ends with a quote.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Hashes;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {

        #region WebExternalSite

        public sealed partial class WebExternalSite : AbstractNode,
            BridaNia.Model.IFlowNode,
            BridaNia.Model.IFlowNodeSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.IObject,
            BridaNia.Model.UI.IUIFlowNode,
            BridaNia.Model.UI.IUIFlowNodeSignature,
            BridaNia.Model.UI.Web.IWebFlowNode,
            BridaNia.Model.UI.Web.IWebFlowNodeSignature,
            BridaNia.Model.UI.Web.IExternalSite,
            ServiceStudio.Model.Interfaces.IServerScreenFlowNode,
            ServiceStudio.Model.Interfaces.IScreenFlowNode,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.IWebDestinationWithUrl,
            ServiceStudio.Model.Interfaces.IDestinationWithUrl,
            ServiceStudio.Model.Interfaces.IDestination,
            ServiceStudio.Model.Interfaces.IInputParametersProvider,
            ServiceStudio.Model.Interfaces.IReferedByName,
            ServiceStudio.Model.Interfaces.IWebDestination,
            ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference,
            ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
            ServiceStudio.Model.Interfaces.IObjectWithDescription,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName
        {
            // Descriptors specific to this class, built on first access in
            // SpecificPropertyCollection and then shared by every instance.
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            // Set to an empty list the first time PropertyCollection runs; its entries are copied
            // ahead of the specific descriptors when the combined list is built.
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            // Combined descriptor list, built once inside the type lock in PropertyCollection and
            // returned to every later caller.
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            #region Constructor

            // Rebuilds the node from a binary stream; the base constructor consumes the inherited
            // fields first, so the reads here start where the base stopped.
            public WebExternalSite(IUndoDeserializer reader)
                : base(reader)
            {
                // Seeds both collections with empty sequences so the fields hold a value before
                // the reads below replace them.
                _inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();

                // Reads run in the same order Serialize writes: name, description, fixed URL,
                // frequent flag, created by, last modified by and date, last merged by and date,
                // input parameters, metadata. Moving or adding a field on one side only would
                // shift every later value.
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read(out _fixedURL);
                reader.Read(out _isFrequentDestination);
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                reader.Read(out _inputParameters);

                // A null read is replaced with an empty sequence, so members reading this
                // collection get an empty sequence rather than null.
                if (_inputParameters == null)
                {
                    _inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
                }

                // Metadata is the last item read, after input parameters, matching its last place
                // in Serialize.
                reader.Read(out _metadata);

                // Same null-to-empty rule as for input parameters.
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }

            }
            #endregion Constructor

            #region ISSSerializable Members

            /// <summary>
            /// Serialize the object's content
            /// </summary>
            /// <param name="writer">Binary writer for serialize</param>
            public override void Serialize(IBinarySerializer writer)
            {
                // Base fields go first so they precede this class's fields in the stream, matching
                // the constructor where base(reader) runs before the reads here.
                base.Serialize(writer);

                // Each field is written only when the writer's ShouldSerialize accepts its
                // metadata, so the writer decides which subset of the nine properties and two
                // collections lands in the stream.
                if (writer.ShouldSerialize(WebExternalSite.NamePropertyMetadata))
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(WebExternalSite.DescriptionPropertyMetadata))
                {
                    writer.Write(_description);
                }
                if (writer.ShouldSerialize(WebExternalSite.FixedURLPropertyMetadata))
                {
                    writer.Write(_fixedURL);
                }
                if (writer.ShouldSerialize(WebExternalSite.IsFrequentDestinationPropertyMetadata))
                {
                    writer.Write(_isFrequentDestination);
                }
                if (writer.ShouldSerialize(WebExternalSite.CreatedByPropertyMetadata))
                {
                    writer.Write(_createdBy);
                }
                if (writer.ShouldSerialize(WebExternalSite.LastModifiedByPropertyMetadata))
                {
                    writer.Write(_lastModifiedBy);
                }
                if (writer.ShouldSerialize(WebExternalSite.LastModifiedDatePropertyMetadata))
                {
                    writer.Write(_lastModifiedDate);
                }
                if (writer.ShouldSerialize(WebExternalSite.LastMergedByPropertyMetadata))
                {
                    writer.Write(_lastMergedBy);
                }
                if (writer.ShouldSerialize(WebExternalSite.LastMergedDatePropertyMetadata))
                {
                    writer.Write(_lastMergedDate);
                }
                if (writer.ShouldSerialize(WebExternalSite.InputParametersCollectionMetadata))
                {
                    // The collections are written through the InputParameters and Metadata
                    // properties, not through the backing fields the constructor fills.
                    writer.Write<Variables.ConstantDBInputParameter>(InputParameters);
                }
                if (writer.ShouldSerialize(WebExternalSite.MetadataCollectionMetadata))
                {
                    writer.Write<AbstractMetadata>(Metadata);
                }

            }
            #endregion ISSSerializable Members

            #region XmlSerializer Members

            /// <summary>
            /// Load the Property Attributes of the Object
            /// </summary>
            /// <param name="loader">Loader object reference</param>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                // Load parent attributes
                base.LoadPropertyAttributes(loader);

                // Each attribute is looked up by its property metadata. Strings, the boolean and
                // the two dates use the typed getter that matches the field.
                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _fixedURL = loader.GetString(FixedURLPropertyMetadata);
                _isFrequentDestination = loader.GetBoolean(IsFrequentDestinationPropertyMetadata);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            }

            /// <summary>
            /// Save the Property Attributes of the Object
            /// </summary>
            /// <param name="saver">Save object reference</param>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                // Save parent attributes
                base.SavePropertyAttributes(saver);

                // Every attribute is added only when the saver's ShouldSave accepts this object
                // and that metadata, so the saver chooses which properties appear in the XML.
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }
                if (saver.ShouldSave(this, FixedURLPropertyMetadata))
                {
                    saver.AddAttribute(FixedURLPropertyMetadata, _fixedURL);
                }
                if (saver.ShouldSave(this, IsFrequentDestinationPropertyMetadata))
                {
                    saver.AddAttribute(IsFrequentDestinationPropertyMetadata, _isFrequentDestination);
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
            /// Inner load the Node's childrens
            /// </summary>
            /// <param name="loader">Xml serializer reference</param>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                // Base children load first; then each collection loads only if the loader's
                // ShouldLoad accepts its metadata. The collection index tells LoadChildren which
                // child list of this node to fill.
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(InputParametersCollectionMetadata))
                {
                    // Input parameters are loaded into the InputParameters collection slot.
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.InputParameters);
                }
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    // Metadata children are loaded into the Metadata collection slot.
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
                }
            }

            /// <summary>
            /// Save the node's childrens
            /// </summary>
            /// <param name="saver">Xml serializer reference</param>
            public override void SaveChildren(IXmlSerializer saver)
            {
                // Base children are saved before this class's two collections, the same order
                // InnerLoadChildren reads them in.
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, InputParametersCollectionMetadata))
                {
                    // The current count is passed along with the sequence itself to SaveChildren.
                    saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
                }
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    // Same pattern for the metadata children, gated by their own collection
                    // metadata.
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }
            #endregion XmlSerializer Members

            #region AbstractNode Members
            #region IArgumentParametersProvider<IInputParameter> Members

            /// <summary>
            /// Gets the parameters.
            /// </summary>
            /// <value>The parameters.</value>
            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.IInputParameter> ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.Parameters
            {
                get
                {
                    // Cast is deferred, so each parameter is converted only when the caller
                    // enumerates. An element that is not an IInputParameter would throw at that
                    // moment, not here.
                    return InputParameters.Cast<IInputParameter>();
                }
            }

            #endregion IArgumentParametersProvider<IInputParameter> Members

            #region IInputOrReferenceParametersProvider<IInputParameter> Members

            /// <summary>
            /// Returns true if a call to <see cref="AddNewParameter"/> should succeed 
            /// Returns false otherwise. 
            /// </summary>
            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
            {
                // True only when the node is not read-only and the object kind allows importing a
                // constant DB input parameter into this node. The delegate returning null is
                // passed as the third argument to AllowImportOf.
                get { return !IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>.Instance, delegate { return null; }); }
            }

            /// <summary>
            /// Abstract Kind of the parameters this provider contains.
            /// </summary>
            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
            {
                // Returns the same kind instance that MayAddNewParameter checks, so callers see
                // the kind that the import check is made against.
                get { return Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>.Instance; }
            }

            /// <summary>
            /// Add a new input parameter to the node.
            /// </summary>
            /// <param name="name">The name of the input parameter.</param>
            /// <param name="type">The type of the input parameter.</param>
            /// <returns>
            /// The newly created parameter.
            /// </returns>
            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                // Re-checks MayAddNewParameter through the interface. The message speaks of
                // read-only, but the exception is also thrown when the kind check refuses the
                // import.
                if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter)
                    throw new System.InvalidOperationException("Cannot add parameters because the object is readonly");

                // The new parameter is created with this node as owner. The type is assigned with
                // an as-cast, so a type that is not an AbstractConstantDBType leaves Type as null.
                return new Variables.ConstantDBInputParameter(this, name) { Type = type as AbstractConstantDBType };
            }
            #endregion

            // Runs after one of this node's collections changes, once the base handling is done.
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                // Only a child moved within the input parameters collection triggers a rebind of
                // every ParsedExpression that refers to this node. Moves in Metadata, and other
                // update reasons, get only the base handling.
                if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
                {
                    ReferersOfType<ParsedExpression>().Apply(delegate(ParsedExpression expr)
                    {
                        expr.Rebind();
                    });
                }
            }

            /// <summary>
            /// Refresh node when it is merged. This method is automatically
            /// called on Merge, so it is not supposed to be used explicitly.
            /// </summary>
            /// <param name="wasSet">Function to determine if a propertie was updated</param>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                // Called after a merge with a predicate that reports which properties were set.
                // Each of the nine properties the predicate accepts raises OnPropertyUpdate, in
                // the same order MergeRegularProperties copies them.
                base.CallEventsForMergedProperties(wasSet);

                // For example, if a merge set only the name and fixed URL, just those two
                // OnPropertyUpdate calls run.
                if (wasSet(WebExternalSite.NamePropertyMetadata))
                {
                    OnPropertyUpdate(WebExternalSite.NamePropertyMetadata);
                }
                if (wasSet(WebExternalSite.DescriptionPropertyMetadata))
                {
                    OnPropertyUpdate(WebExternalSite.DescriptionPropertyMetadata);
                }
                if (wasSet(WebExternalSite.FixedURLPropertyMetadata))
                {
                    OnPropertyUpdate(WebExternalSite.FixedURLPropertyMetadata);
                }
                if (wasSet(WebExternalSite.IsFrequentDestinationPropertyMetadata))
                {
                    OnPropertyUpdate(WebExternalSite.IsFrequentDestinationPropertyMetadata);
                }
                if (wasSet(WebExternalSite.CreatedByPropertyMetadata))
                {
                    OnPropertyUpdate(WebExternalSite.CreatedByPropertyMetadata);
                }
                if (wasSet(WebExternalSite.LastModifiedByPropertyMetadata))
                {
                    OnPropertyUpdate(WebExternalSite.LastModifiedByPropertyMetadata);
                }
                if (wasSet(WebExternalSite.LastModifiedDatePropertyMetadata))
                {
                    OnPropertyUpdate(WebExternalSite.LastModifiedDatePropertyMetadata);
                }
                if (wasSet(WebExternalSite.LastMergedByPropertyMetadata))
                {
                    OnPropertyUpdate(WebExternalSite.LastMergedByPropertyMetadata);
                }
                if (wasSet(WebExternalSite.LastMergedDatePropertyMetadata))
                {
                    OnPropertyUpdate(WebExternalSite.LastMergedDatePropertyMetadata);
                }
            }

            /// <summary>
            /// Merge the node's regular properties
            /// </summary>
            /// <param name="skippedProperties">List of the properties not merged);</param>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                // The matched foreign object is cast to WebExternalSite; a match of any other type
                // throws InvalidCastException before any property is copied.
                base.MergeRegularProperties(skippedProperties);
                WebExternalSite match = (WebExternalSite)Match.ForeignObject;
                // For each property, either Match says to skip it and its metadata goes into
                // skippedProperties for the caller, or the foreign value is copied through the
                // setter with SetReason.Merge. No property is both skipped and copied.
                if (Match.SkipProperty(WebExternalSite.NamePropertyMetadata))
                {
                    skippedProperties.Add(WebExternalSite.NamePropertyMetadata);
                }
                else
                {
                    // The name is copied through SetName, like every property here, with the Merge
                    // reason instead of a direct field write.
                    this.SetName(match.Name, SetReason.Merge);
                }
                if (Match.SkipProperty(WebExternalSite.DescriptionPropertyMetadata))
                {
                    skippedProperties.Add(WebExternalSite.DescriptionPropertyMetadata);
                }
                else
                {
                    this.SetDescription(match.Description, SetReason.Merge);
                }
                if (Match.SkipProperty(WebExternalSite.FixedURLPropertyMetadata))
                {
                    skippedProperties.Add(WebExternalSite.FixedURLPropertyMetadata);
                }
                else
                {
                    this.SetFixedURL(match.FixedURL, SetReason.Merge);
                }
                if (Match.SkipProperty(WebExternalSite.IsFrequentDestinationPropertyMetadata))
                {
                    skippedProperties.Add(WebExternalSite.IsFrequentDestinationPropertyMetadata);
                }
                else
                {
                    this.SetIsFrequentDestination(match.IsFrequentDestination, SetReason.Merge);
                }
                if (Match.SkipProperty(WebExternalSite.CreatedByPropertyMetadata))
                {
                    skippedProperties.Add(WebExternalSite.CreatedByPropertyMetadata);
                }
                else
                {
                    this.SetCreatedBy(match.CreatedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(WebExternalSite.LastModifiedByPropertyMetadata))
                {
                    skippedProperties.Add(WebExternalSite.LastModifiedByPropertyMetadata);
                }
                else
                {
                    this.SetLastModifiedBy(match.LastModifiedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(WebExternalSite.LastModifiedDatePropertyMetadata))
                {
                    skippedProperties.Add(WebExternalSite.LastModifiedDatePropertyMetadata);
                }
                else
                {
                    this.SetLastModifiedDate(match.LastModifiedDate, SetReason.Merge);
                }
                if (Match.SkipProperty(WebExternalSite.LastMergedByPropertyMetadata))
                {
                    skippedProperties.Add(WebExternalSite.LastMergedByPropertyMetadata);
                }
                else
                {
                    this.SetLastMergedBy(match.LastMergedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(WebExternalSite.LastMergedDatePropertyMetadata))
                {
                    skippedProperties.Add(WebExternalSite.LastMergedDatePropertyMetadata);
                }
                else
                {
                    // The last merged date is the ninth and final property handled, matching the
                    // order of the other property lists in this class.
                    this.SetLastMergedDate(match.LastMergedDate, SetReason.Merge);
                }
            }

            /// <summary>
            /// Gets a <c>ScopeEntry</c> that represents this <c>AbstractObject</c> inside a given scope
            /// </summary>
            /// <param name="parent">The parent <c>ScopeEntry</c> (the scope that contains the scope this <c>AbstractObject</c> creates)
            /// <param name="context">The <c>AbstractObject</c> from where this object is being referenced
            /// Can be <c>null</c> if not known or this object does not exist in a relative context</param>
            /// <returns A <c>ScopeEntry</c> with the contents of this <c>AbstractObject</c>
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // A new scope entry is created on each call, carrying the parent scope and the
                // referencing context, which may be null, together with this node.
                return new WebExternalSiteScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Creates the top-level scope entries cache for this object.
            /// This method is called lazily once per object, so the cache only needs to be created once
            /// </summary>
            /// <returns></returns>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Returns a cache tied to this node.
                return new WebExternalSiteScopeCache(this);
            }
            #endregion

            #region IObjectWithWritableName

            /// <summary>
            /// Gets a value indicating whether the name is optional.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional
            {
                // The name is always required for this node.
                get { return false; }
            }

            /// <summary>
            /// Gets the name property descriptor.
            /// </summary>
            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
            {
                // Returns the class's shared name descriptor through the interface.
                get { return NamePropertyDescriptor; }
            }

            #endregion

            // Exposes the description metadata through the interface so generic description
            // handling can target this property.
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
            {
                get
                {
                    return WebExternalSite.DescriptionPropertyMetadata;
                }
            }
            // The complete description is exactly the Description property, with nothing appended.
            string IObjectWithDescription.CompleteDescription
            {
                get
                {
                    return this.Description;
                }
            }
            // Built on first access and reused by all instances: the nine property descriptors in
            // declaration order, then two wrappers that present the InputParameters and Metadata
            // child collections under those labels.
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (WebExternalSite.specificProperties == null)
                    {
                        WebExternalSite.specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                        {
                            WebExternalSite.NamePropertyDescriptor,
                            WebExternalSite.DescriptionPropertyDescriptor,
                            WebExternalSite.FixedURLPropertyDescriptor,
                            WebExternalSite.IsFrequentDestinationPropertyDescriptor,
                            WebExternalSite.CreatedByPropertyDescriptor,
                            WebExternalSite.LastModifiedByPropertyDescriptor,
                            WebExternalSite.LastModifiedDatePropertyDescriptor,
                            WebExternalSite.LastMergedByPropertyDescriptor,
                            WebExternalSite.LastMergedDatePropertyDescriptor,
                            new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters"),
                            new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
                        };
                    }
                    return WebExternalSite.specificProperties;
                }
            }
            // Builds the combined descriptor list once per type and returns the same list object
            // on every later call.
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on the type object makes the first build of inheritedProperties and
                    // propertyCollection happen under one lock for all instances.
                    lock (typeof(WebExternalSite))
                    {
                        if (WebExternalSite.inheritedProperties == null)
                        {
                            WebExternalSite.inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if (WebExternalSite.propertyCollection == null)
                        {
                            WebExternalSite.propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            // Inherited descriptors go first, then the specific ones, and
                            // CustomizePropertiesOrder then reorders the list in place. For
                            // example, with inheritedProperties empty, the list holds the 11
                            // specific entries before reordering.
                            WebExternalSite.propertyCollection.AddRange(WebExternalSite.inheritedProperties);
                            WebExternalSite.propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(WebExternalSite.propertyCollection);
                        }
                        return WebExternalSite.propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Invalidates the dependent on compilation interface hash invalidated.
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                // After the base invalidation, two kinds of referrer are refreshed. Custom event
                // handlers whose Handler is this node drop their verify cache. Go-to destination
                // nodes whose destination is this node get their compilation-interface hash
                // invalidated.
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                // The Where filter keeps only handlers pointing at this node, not every handler
                // that merely refers to it.
                this.ReferersOfType<CustomEventHandler>().Where((CustomEventHandler e) => e.Handler == this).Apply(delegate (CustomEventHandler o)
                {
                    o.InvalidateSelfVerifyCache();
                });
                // Only go-to nodes whose GetDestination returns this node are affected; other
                // referrers of that type are left untouched.
                this.ReferersOfType<AbstractGoToDestinationNode>().Where((AbstractGoToDestinationNode e) => e.GetDestination() == this).Apply(delegate (AbstractGoToDestinationNode o)
                {
                    o.InvalidateHashes(HashType.CompilationInterface);
                });
            }

            // Runs when a property or collection of this node changes, after the base handling.
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                // Only a change of IsFrequentDestination reaches here. Web destinations and
                // submit-widget click events whose Destination is this node then drop their verify
                // cache.
                if (metadata == IsFrequentDestinationPropertyMetadata)
                {
                    this.ReferersOfType<WebDestination>().Where((WebDestination e) => e.Destination == this).Apply(delegate (WebDestination o)
                    {
                        o.InvalidateSelfVerifyCache();
                    });
                    this.ReferersOfType<WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>().Where((WebWidgetEvents.AbstractSubmitWidgetOnClickEvent e) => e.Destination == this).Apply(delegate (WebWidgetEvents.AbstractSubmitWidgetOnClickEvent o)
                    {
                        o.InvalidateSelfVerifyCache();
                    });
                    // Nothing follows the if block, so other metadata only gets the base handling.
                    return;
                }
            }
            protected override void InnerAddModelFeaturesUsages(System.Action<ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                // Adds the ElementsMetadata usage once, with a null descriptor, if any metadata
                // child has a null model feature or one other than ElementsMetadata. For example,
                // two children both marked ElementsMetadata add nothing, while one child with a
                // null feature adds the usage; an empty Metadata collection adds nothing.
                if (Metadata.Any(delegate (AbstractMetadata c)
                {
                    return c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata;
                }))
                {
                    addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            public override string GetNameUsedInReference(AbstractObject referer)
            {
                // The reference name is resolved by AbstractScreenFlow's shared helper, given this
                // node and the referrer.
                return Flows.AbstractScreenFlow.GetNameUsedInReference(this, referer);
            }

            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                // This class implements IReferedByName, so the as-cast yields this node itself.
                return Flows.AbstractScreenFlow.GetDisplayNameUsedInReference(this as IReferedByName, referer);
            }
            protected override void InnerVerifyNode(System.Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);
                if (!StringUtils.IsEmpty(FixedURL) && (FixedURL.StartsWith("\"") || FixedURL.EndsWith("\"")))
                {
                    addMessage(new VerifyMessage(this, FixedURLPropertyDescriptor, VerifyMessageId.InvalidProperty_URLQuotes));
                }
            }
            // Refreshes state after the base refresh, using the predicate that reports which
            // properties were set.
            internal override void RefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                // When IsFrequentDestination was set, this goes two levels out. For each go-to
                // destination node referring to this node, the submit-widget click events and
                // destination nodes that refer to that go-to node drop their verify cache.
                if (wasSet(WebExternalSite.IsFrequentDestinationPropertyMetadata))
                {
                    // Unlike InvalidateDependentsOnCompilationInterfaceHashInvalidated, no
                    // destination filter applies here; every go-to destination node that refers to
                    // this node is visited.
                    this.ReferersOfType<AbstractGoToDestinationNode>().Apply(delegate (AbstractGoToDestinationNode r)
                    {
                        r.ReferersOfType<WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>().Apply(delegate (WebWidgetEvents.AbstractSubmitWidgetOnClickEvent sub)
                        {
                            sub.InvalidateSelfVerifyCache();
                        });
                        r.ReferersOfType<AbstractDestinationNode>().Apply(delegate (AbstractDestinationNode sub)
                        {
                            sub.InvalidateSelfVerifyCache();
                        });
                    });
                }
            }
        }

        #endregion
    }
}
