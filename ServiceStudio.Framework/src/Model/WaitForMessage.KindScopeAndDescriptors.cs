/*
 * Defines how a wait-for-message flow node is described, stored, merged and looked up by name.
 * Kind lists its scalar properties and eight child collections for the designer. A binary
 * constructor and Serialize, plus XML attribute and child load/save methods, move the node's
 * fields and collections in and out. Merging copies each scalar property from the matched foreign
 * node unless it is skipped. Scope classes expose the input parameters and local variables for
 * name lookup. Static descriptor lists are built once and shared, and changes to parameters,
 * permissions or IsFrequentDestination invalidate dependent objects.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Metadata;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.SOAP.Introspection;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class WaitForMessage : AbstractNode, ISMSDestinationWithUrl, IInputParametersProvider, IObjectWithDescription, IObjectWithWritableName {
            // Kind, scope, descriptors and backing fields (Nodes.WaitForMessage.AddRemoveCommands.cs holds them beside members of another generator:
            // InitAbstractProperties, SSCollections and Add*/Remove*Cmd helpers over Updated*/AddedRemoveUndoRedoFriendly).
            /// <summary>
            /// Describes the node type to the designer: which properties it has, which child
            /// collections it owns, and its icon.
            /// </summary>
            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
                /// <summary>
                /// Yields the designer-visible properties as descriptor/metadata pairs: the three
                /// inherited position and disabled entries first, then this node's eight own
                /// properties. Some pairs give explicit type arguments so that each element is a
                /// Pair&lt;PropertyDescriptor, PropertyMetadata&gt; whatever the descriptor's own
                /// static type is. For example, DescriptionPropertyDescriptor is a
                /// StringPropertyDescriptor&lt;WaitForMessage&gt;.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // X, Y and IsDisabled come from the base node and are listed ahead of the
                        // node-specific properties.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        // The audit fields below (created, modified, merged) are listed like
                        // ordinary properties, so they take part in merge and save like Name does.
                        yield return Pair.Create(IsFrequentDestinationPropertyDescriptor, IsFrequentDestinationPropertyMetadata);
                        yield return Pair.Create(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// This node kind declares no runtime properties, so callers always get an empty
                /// sequence.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Enumerable.Empty returns a shared empty instance, so repeated reads
                        // allocate nothing.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Lists the eight child collections the kind owns. The same set, minus Links, is
                /// handled one by one in Serialize, InnerLoadChildren, SaveChildren and
                /// SpecificPropertyCollection, so adding a collection here means adding it in each
                /// of those places as well.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Links is the only collection listed here that the serialization and
                        // load/save methods of this class do not handle themselves.
                        yield return LinksCollectionMetadata;
                        yield return InputParametersCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                        yield return PreparationCollectionMetadata;
                        yield return ScreenActionsCollectionMetadata;
                        yield return SMSPatternsCollectionMetadata;
                        yield return PermissionsCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
                
                /// <summary>
                /// Runs once per type, so the icon is converted from its resource path a single
                /// time and reused by every Kind instance.
                /// </summary>
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/WaitForMessage.ico".ToIcon();
                }

                public Kind()
                {
                }

            }

            /// <summary>
            /// Builds the top-level scope for a node: the base entries plus every input parameter
            /// and every local variable, so expressions inside the node can resolve them by name.
            /// </summary>
            private class WaitForMessageScopeCache : AbstractNodeScopeCache
            {
                /// <summary>
                /// The cast always succeeds because the only constructor accepts a WaitForMessage.
                /// </summary>
                private WaitForMessage Owner => (WaitForMessage)owner;

                public WaitForMessageScopeCache(WaitForMessage owner) : base(owner)
                {
                }

                /// <summary>
                /// Base entries are added first, then parameters, then variables. Each collection
                /// can be left out when AvoidEntry reports that its metadata should be avoided.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();

                    if (!AvoidEntry(InputParametersCollectionMetadata))
                    {
                        // Adds each parameter as its own scope entry. An empty collection adds
                        // nothing.
                        Owner.InputParameters.Apply(obj => Add(obj));
                    }

                    if (!AvoidEntry(LocalVariablesCollectionMetadata))
                    {
                        Owner.LocalVariables.Apply(obj => Add(obj));
                    }

                }
            }

            /// <summary>
            /// Scope entry used when this node itself appears inside another scope. It adds nothing
            /// beyond the base entry behavior.
            /// </summary>
            private class WaitForMessageScopeEntry : AbstractNodeScopeEntry
            {
                /// <summary>
                /// Casts the generic owner back to the node type; the constructor only accepts a
                /// WaitForMessage.
                /// </summary>
                private WaitForMessage Owner => (WaitForMessage)OwnerObject;

                public WaitForMessageScopeEntry(ScopeEntry parent, AbstractObject context, WaitForMessage owner)
                            : base(parent, context, owner)
                {
                }
            }

                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.Name property.
            /// </summary>
                        public static PropertyDescriptor NamePropertyDescriptor { get; }
#region Name
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.Name property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.Name property.
            /// </summary>
            #endregion
            private string _name;
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.Name property.
            /// </summary>
            #endregion

                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.Description property.
            /// </summary>
                        public static StringPropertyDescriptor<WaitForMessage> DescriptionPropertyDescriptor { get; }
#endregion

#region Description
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.Description property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.Description property.
            /// </summary>
            #endregion
            private string _description;
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.Description property.
            /// </summary>
            #endregion

                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.IsFrequentDestination property.
            /// </summary>
                        public static PropertyDescriptor IsFrequentDestinationPropertyDescriptor { get; }
#endregion

#region IsFrequentDestination
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.IsFrequentDestination property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.IsFrequentDestination property.
            /// </summary>
            #endregion
            private bool _isFrequentDestination;
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.IsFrequentDestination property.
            /// </summary>
            #endregion
#endregion

#region CreatedBy
            private string _createdBy;
                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.CreatedBy property.
            /// </summary>
                        public static PropertyDescriptor CreatedByPropertyDescriptor { get; }
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.CreatedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.CreatedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.CreatedBy property.
            /// </summary>
            #endregion
#endregion

#region LastModifiedBy
            private string _lastModifiedBy;
                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastModifiedBy property.
            /// </summary>
                        public static PropertyDescriptor LastModifiedByPropertyDescriptor { get; }
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastModifiedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.LastModifiedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.LastModifiedBy property.
            /// </summary>
            #endregion
#endregion

#region LastModifiedDate
            private DateTime _lastModifiedDate;
                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastModifiedDate property.
            /// </summary>
                        public static PropertyDescriptor LastModifiedDatePropertyDescriptor { get; }
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastModifiedDate property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.LastModifiedDate property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.LastModifiedDate property.
            /// </summary>
            #endregion
#endregion

#region LastMergedBy
            private string _lastMergedBy;
                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastMergedBy property.
            /// </summary>
                        public static PropertyDescriptor LastMergedByPropertyDescriptor { get; }
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastMergedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.LastMergedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.LastMergedBy property.
            /// </summary>
            #endregion
#endregion

#region LastMergedDate
            private DateTime _lastMergedDate;
                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastMergedDate property.
            /// </summary>
                        public static PropertyDescriptor LastMergedDatePropertyDescriptor { get; }
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastMergedDate property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.LastMergedDate property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.LastMergedDate property.
            /// </summary>
            #endregion
#endregion

#region InputParameters

            public ISSSequence<Variables.SerializableInputParameter> _inputParameters = null;

            
#endregion

#region LocalVariables

            /// <summary>
            /// Starts as null here. The deserializing constructor replaces it with an empty
            /// sequence before reading, and again if the reader returns null.
            /// </summary>
            public ISSSequence<Variables.LocalVariable> _localVariables = null;

            
#endregion

#region Preparation

            /// <summary>
            /// Single child object rather than a collection. Unlike the collections, the
            /// deserializing constructor gives it no empty fallback, so it holds whatever the
            /// reader produced.
            /// </summary>
            public Flows.NonQueueSMSPreparation _preparation = null;

            
#endregion

#region ScreenActions
            public ISSCollection<Flows.SMSScreenAction> _screenActions = null;
#endregion

#region SMSPatterns

            /// <summary>
            /// Unlike the earlier collections, SMS patterns, permissions and metadata start as
            /// empty instances rather than null.
            /// </summary>
            public ISSSequence<SMSPattern> _smsPatterns = Collections.EmptySequence<SMSPattern>();

            /// <summary>
            /// Set by LoadSMSPatterns, or by InnerLoadChildren from the result of the cacheable
            /// load. It stays false when neither path has run or the cacheable load reports false.
            /// </summary>
            private bool _smsPatternsIsLoaded = false;
            /// <summary>
            /// Appends each pattern through the SMSPatterns property, not the backing field, so the
            /// property's own add handling applies. The flag is set only after the loop, so an
            /// exception from Add leaves it false. An empty list still marks the patterns as
            /// loaded.
            /// </summary>
            private void LoadSMSPatterns(List<SMSPattern> tempCollection)
            {
                foreach (SMSPattern obj in tempCollection)
                {
                    SMSPatterns.Add(obj);
                }
                _smsPatternsIsLoaded = true;
            }
#endregion

#region Permissions
            /// <summary>
            /// Unordered collection. SaveChildren sorts it by Key before writing so the saved order
            /// does not depend on iteration order.
            /// </summary>
            public ISSCollection<Permission> _permissions = Collections.EmptyCollection<Permission>();
#endregion

#region Metadata

            public ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            
#endregion

            /// <summary>
            /// Lazily built by SpecificPropertyCollection and shared by every WaitForMessage
            /// instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created empty inside PropertyCollection and never filled in this class, so the
            /// combined list holds only the specific descriptors.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined, reordered descriptor list. It is built once under the type lock and then
            /// returned to all instances, so mutating it affects every node.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Rebuilds a node from the binary stream. Each collection is first set to an empty
            /// instance. Fields are then read in the same sequence Serialize writes them: eight
            /// scalars, then input parameters, local variables, preparation, screen actions, SMS
            /// patterns, permissions and metadata. A field added to either method must go at the
            /// same position in both.
            /// </summary>
            public WaitForMessage(IUndoDeserializer reader) : base(reader) {
                _inputParameters = Collections.EmptySequence<SerializableInputParameter>();
                _localVariables = Collections.EmptySequence<LocalVariable>();
                _screenActions = Collections.EmptyCollection<SMSScreenAction>();
                _smsPatterns = Collections.EmptySequence<SMSPattern>();
                _permissions = Collections.EmptyCollection<Permission>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // Scalars come before collections; swapping any two reads would shift every later
                // value.
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read(out _isFrequentDestination);
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                // A null collection from the reader is replaced with an empty one so later code
                // can iterate and count without null checks. The same pattern repeats for each
                // collection except Preparation.
                reader.Read(out _inputParameters);
                if (_inputParameters == null)
                    _inputParameters = Collections.EmptySequence<SerializableInputParameter>();
                reader.Read(out _localVariables);
                if (_localVariables == null)
                    _localVariables = Collections.EmptySequence<LocalVariable>();
                // No null fallback here: a missing preparation stays null.
                reader.Read(out _preparation);
                reader.Read(out _screenActions);
                if (_screenActions == null)
                    _screenActions = Collections.EmptyCollection<SMSScreenAction>();
                reader.Read(out _smsPatterns);
                if (_smsPatterns == null)
                    _smsPatterns = Collections.EmptySequence<SMSPattern>();
                reader.Read(out _permissions);
                if (_permissions == null)
                    _permissions = Collections.EmptyCollection<Permission>();
                reader.Read(out _metadata);
                if (_metadata == null)
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            
            /// <summary>
            /// Called as the last step of Serialize, after all gated field and collection writes,
            /// and delegates to SerializePermissions with the same writer.
            /// </summary>
            void ExtraSerialize(IBinarySerializer writer) {
                this.SerializePermissions(writer);
            }
            
            #region Serialize / LoadPropertyAttributes / SavePropertyAttributes
            /// <summary>
            /// Writes the base state first, then each field or collection only when the writer's
            /// ShouldSerialize accepts its metadata. For example, a writer rejecting
            /// DescriptionPropertyMetadata writes Name and then IsFrequentDestination with nothing
            /// between them. The casts to ISSCollection or ISSSerializable fix which Write overload
            /// is chosen for each child value.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                    writer.Write(_name);
                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                    writer.Write(_description);
                if (writer.ShouldSerialize(IsFrequentDestinationPropertyMetadata))
                    writer.Write(_isFrequentDestination);
                if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                    writer.Write(_createdBy);
                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                    writer.Write(_lastModifiedBy);
                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                    writer.Write(_lastModifiedDate);
                if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                    writer.Write(_lastMergedBy);
                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                    writer.Write(_lastMergedDate);
                // Collections are written through their properties, not the backing fields, cast
                // to the collection interface the Write overload expects.
                if (writer.ShouldSerialize(InputParametersCollectionMetadata))
                    writer.Write((ISSCollection<SerializableInputParameter>)InputParameters);
                if (writer.ShouldSerialize(LocalVariablesCollectionMetadata))
                    writer.Write((ISSCollection<LocalVariable>)LocalVariables);
                if (writer.ShouldSerialize(PreparationCollectionMetadata))
                    writer.Write((ISSSerializable)Preparation);
                if (writer.ShouldSerialize(ScreenActionsCollectionMetadata))
                    writer.Write(ScreenActions);
                if (writer.ShouldSerialize(SMSPatternsCollectionMetadata))
                    writer.Write((ISSCollection<SMSPattern>)SMSPatterns);
                if (writer.ShouldSerialize(PermissionsCollectionMetadata))
                    writer.Write(Permissions);
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                    writer.Write((ISSCollection<AbstractMetadata>)this.Metadata);
                ExtraSerialize(writer);
            }
            
            /// <summary>
            /// Reads every scalar attribute unconditionally. Unlike saving, there is no
            /// per-property check, and the value for an absent attribute is whatever the loader's
            /// Get method returns. Child collections are handled separately in InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _isFrequentDestination = loader.GetBoolean(IsFrequentDestinationPropertyMetadata);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            }
            
            /// <summary>
            /// Writes each scalar as an XML attribute only when ShouldSave accepts this node and
            /// that property's metadata. The order matches LoadPropertyAttributes.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                    saver.AddAttribute(NamePropertyMetadata, _name);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                if (saver.ShouldSave(this, IsFrequentDestinationPropertyMetadata))
                    saver.AddAttribute(IsFrequentDestinationPropertyMetadata, _isFrequentDestination);
                if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                    saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                    saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                    saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                    saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            #endregion /Serialize / LoadPropertyAttributes / SavePropertyAttributes
            
            #region LoadChildren / SaveChildren
            /// <summary>
            /// Loads each child collection by its CollectionIndex when the loader accepts its
            /// metadata. SMS patterns go through the cacheable path, whose boolean result becomes
            /// _smsPatternsIsLoaded. If that collection is not loaded, the flag keeps its previous
            /// value.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(InputParametersCollectionMetadata))
                    loader.LoadChildren(this, /* "InputParameters" */CollectionIndex.InputParameters);
                if (loader.ShouldLoad(LocalVariablesCollectionMetadata))
                    loader.LoadChildren(this, /* "LocalVariables" */CollectionIndex.LocalVariables);
                if (loader.ShouldLoad(PreparationCollectionMetadata))
                    loader.LoadChildren(this, /* "Preparation" */CollectionIndex.Preparation);
                if (loader.ShouldLoad(ScreenActionsCollectionMetadata))
                    loader.LoadChildren(this, /* "ScreenActions" */CollectionIndex.ScreenActions);
                if (loader.ShouldLoad(SMSPatternsCollectionMetadata))
                    _smsPatternsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.SMSPatterns);
                if (loader.ShouldLoad(PermissionsCollectionMetadata))
                    loader.LoadChildren(this, /* "Permissions" */CollectionIndex.Permissions);
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                    loader.LoadChildren(this, /* "Metadata" */CollectionIndex.Metadata);
            }
            
            /// <summary>
            /// Saves children after the base class. Ordered sequences (parameters, variables, SMS
            /// patterns, metadata) keep their own order. The unordered ScreenActions and
            /// Permissions are sorted by Key, so permissions with keys B then A are written as A,
            /// B. Preparation is a single child and uses SaveChild.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, InputParametersCollectionMetadata))
                    saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
                if (saver.ShouldSave(this, LocalVariablesCollectionMetadata))
                    saver.SaveChildren(this, LocalVariablesCollectionMetadata, LocalVariables, LocalVariables.Count);
                if (saver.ShouldSave(this, PreparationCollectionMetadata))
                    saver.SaveChild(this, PreparationCollectionMetadata, Preparation);
                if (saver.ShouldSave(this, ScreenActionsCollectionMetadata))
                    saver.SaveChildren(this, ScreenActionsCollectionMetadata, from o in ScreenActions orderby o.Key select o, ScreenActions.Count);
                // SMS patterns use the cacheable save, pairing with LoadCacheableChildren on load.
                if (saver.ShouldSave(this, SMSPatternsCollectionMetadata))
                    saver.SaveCacheableChildren(this, SMSPatternsCollectionMetadata, SMSPatterns, SMSPatterns.Count);
                if (saver.ShouldSave(this, PermissionsCollectionMetadata))
                    saver.SaveChildren(this, PermissionsCollectionMetadata, from o in Permissions orderby o.Key select o, Permissions.Count);
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                    saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            }
            #endregion /LoadChildren / SaveChildren
            
            #region IInputParametersProvider members
            /// <summary>
            /// Exposes the input parameters through the generic provider interface, cast element by
            /// element as the sequence is enumerated.
            /// </summary>
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters => InputParameters.Cast<IInputParameter>();
            
            /// <summary>
            /// False when the node is read-only. Otherwise the answer comes from the node's kind,
            /// which decides whether a serializable input parameter may be imported here; the
            /// tag-name callback resolves every name to null.
            /// </summary>
            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter {
                get {
                    if (!IsReadOnly)
                        return (this as AbstractObject).AbstractObjectKind.AllowImportOf(this, AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance, tagName => null);
                    return false;
                }
            }
            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind => AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance;
            /// <summary>
            /// Refuses with InvalidOperationException when MayAddNewParameter is false. Otherwise
            /// it creates a parameter with this node as parent. Because of the as-cast, a type that
            /// is not an AbstractSerializableType leaves Type null instead of throwing.
            /// </summary>
            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type) {
                if (!(this as IInputOrReferenceParametersProvider<IInputParameter>).MayAddNewParameter)
                    throw new InvalidOperationException("Cannot add parameters because the object is readonly");
                return new SerializableInputParameter(this, name) { Type = (type as AbstractSerializableType) };
            }
            #endregion
            
            /// <summary>
            /// Reacts only when an input parameter is moved, that is, reordered. Creations,
            /// deletions and changes to other collections return early. On a move, every
            /// ParsedExpression referring to this node is rebound.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (reason != UpdateReason.ChildMoved)
                    return;
                if (collection != InputParametersCollectionMetadata)
                    return;
                ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
            }
            
            #region OnPropertyUpdated
            /// <summary>
            /// After a merge, raises a property-update event for each of the eight scalar
            /// properties that wasSet reports as changed, after the base class has raised its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                    OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(DescriptionPropertyMetadata))
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                if (wasSet(IsFrequentDestinationPropertyMetadata))
                    OnPropertyUpdate(IsFrequentDestinationPropertyMetadata);
                if (wasSet(CreatedByPropertyMetadata))
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                if (wasSet(LastModifiedByPropertyMetadata))
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                if (wasSet(LastModifiedDatePropertyMetadata))
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                if (wasSet(LastMergedByPropertyMetadata))
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                if (wasSet(LastMergedDatePropertyMetadata))
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
            #endregion /OnPropertyUpdated
            
            #region MergeRegularProperties
            /// <summary>
            /// Copies scalar properties from the matched foreign node. The cast requires the match
            /// to be another WaitForMessage and throws otherwise. For each property, it either
            /// records the metadata in skippedProperties when merge rules say to skip it, or sets
            /// the foreign value with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                WaitForMessage foreignNode = (WaitForMessage)(Match.ForeignObject);
                if (MergeExtensions.SkipProperty(Match, NamePropertyMetadata))
                    skippedProperties.Add(NamePropertyMetadata);
                else
                    SetName(foreignNode.Name, SetReason.Merge);
                if (MergeExtensions.SkipProperty(Match, DescriptionPropertyMetadata))
                    skippedProperties.Add(DescriptionPropertyMetadata);
                else
                    SetDescription(foreignNode.Description, SetReason.Merge);
                if (MergeExtensions.SkipProperty(Match, IsFrequentDestinationPropertyMetadata))
                    skippedProperties.Add(IsFrequentDestinationPropertyMetadata);
                else
                    SetIsFrequentDestination(foreignNode.IsFrequentDestination, SetReason.Merge);
                if (MergeExtensions.SkipProperty(Match, CreatedByPropertyMetadata))
                    skippedProperties.Add(CreatedByPropertyMetadata);
                else
                    SetCreatedBy(foreignNode.CreatedBy, SetReason.Merge);
                if (MergeExtensions.SkipProperty(Match, LastModifiedByPropertyMetadata))
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                else
                    SetLastModifiedBy(foreignNode.LastModifiedBy, SetReason.Merge);
                if (MergeExtensions.SkipProperty(Match, LastModifiedDatePropertyMetadata))
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                else
                    SetLastModifiedDate(foreignNode.LastModifiedDate, SetReason.Merge);
                if (MergeExtensions.SkipProperty(Match, LastMergedByPropertyMetadata))
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                else
                    SetLastMergedBy(foreignNode.LastMergedBy, SetReason.Merge);
                // The early return only skips the last setter, so it behaves like the else
                // branches above.
                if (MergeExtensions.SkipProperty(Match, LastMergedDatePropertyMetadata)) {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                    return;
                }
                SetLastMergedDate(foreignNode.LastMergedDate, SetReason.Merge);
            }
            #endregion /MergeRegularProperties
            
            #region AsScopeEntry
            /// <summary>
            /// Creates a fresh scope entry on each call. The method is sealed, so derived code
            /// cannot change how this node enters a scope.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new WaitForMessageScopeEntry(parent, context, this);
            }
            /// <summary>
            /// Supplies the cache that lists this node's parameters and variables as top-level
            /// scope entries.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new WaitForMessageScopeCache(this);
            }
            #endregion /AsScopeEntry
            
            /// <summary>
            /// A name is always required for this node.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => false;
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
            
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;
            /// <summary>
            /// The complete description is just the Description property, with nothing appended.
            /// </summary>
            string IObjectWithDescription.CompleteDescription => Description;
            
    /// <summary>
    /// When a permission is created or deleted, every ErrorHandler with a link into this node drops
    /// its cached verification result. Moves and updates to other collections do not trigger this.
    /// </summary>
    protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
        base.OnAfterCollectionUpdate(collection, reason);
        if(collection == PermissionsCollectionMetadata) {
            if(reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted) {
                InLinks.Select(link => link.SourceNode).OfType<ErrorHandler>().Apply(errorHandler => errorHandler.InvalidateSelfVerifyCache());
            }
        }
    }
            
            #region Check References and referers to self
            #region Self-referring
            /// <summary>
            /// Built on first read and then reused. It holds the eight scalar descriptors plus
            /// seven wrappers that present child collections, by index and name, as properties. It
            /// has no lock of its own; PropertyCollection calls it while holding the type lock.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if(specificProperties == null)
                        specificProperties = new List<IPropertyDescriptor> {
                                NamePropertyDescriptor,
                                DescriptionPropertyDescriptor,
                                IsFrequentDestinationPropertyDescriptor,
                                CreatedByPropertyDescriptor,
                                LastModifiedByPropertyDescriptor,
                                LastModifiedDatePropertyDescriptor,
                                LastMergedByPropertyDescriptor,
                                LastMergedDatePropertyDescriptor,
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.LocalVariables, "LocalVariables"),
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.Preparation, "Preparation"),
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.ScreenActions, "ScreenActions"),
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.SMSPatterns, "SMSPatterns"),
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.Permissions, "Permissions"),
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                            };
                    return specificProperties;
                }
            }
            
            /// <summary>
            /// Locks on the type object so concurrent first reads build the shared list once.
            /// Inherited descriptors (none here) go first, then the specific ones, and
            /// CustomizePropertiesOrder then reorders the result in place.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock(typeof(WaitForMessage)) {
                        if (inheritedProperties == null)
                            inheritedProperties = new List<IPropertyDescriptor>();
                        if (propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            //Reorganize properties order for this type
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            #endregion /Self-referring
            
            /// <summary>
            /// When this node's compilation interface changes, custom event handlers whose Handler
            /// is this node re-verify. Go-to nodes whose destination is this node invalidate their
            /// own compilation interface hash, which can in turn spread to their dependents.
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated() {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                ReferersOfType<CustomEventHandler>().Where(e => e.Handler == this).Apply(o => o.InvalidateSelfVerifyCache());
                ReferersOfType<AbstractGoToDestinationNode>().Where(e => e.GetDestination() == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }
            /// <summary>
            /// Only IsFrequentDestination has extra dependents here: SMS patterns and SMS
            /// destinations that point at this node drop their verification cache. Any other
            /// property or collection change gets only the base handling.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if(metadata == IsFrequentDestinationPropertyMetadata) {
                    ReferersOfType<SMSPattern>().Where(e => e.Destination == this).Apply(o => o.InvalidateSelfVerifyCache());
                    ReferersOfType<SMSDestination>().Where(e => e.Destination == this).Apply(o => o.InvalidateSelfVerifyCache());
                    return;
                }
            }
            #endregion
        }
    }
}
