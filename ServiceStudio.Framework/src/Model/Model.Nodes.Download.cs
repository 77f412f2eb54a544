#pragma warning disable 162
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Expressions;

namespace ServiceStudio.Model {
	public static partial class Nodes {
		public sealed partial class Download: AbstractTerminalNode, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IDownloadNode {
			/// <summary>
			/// Holds the file-content expression; null means no expression is attached, which
			/// ChildCollectionIsEmpty reports as an empty collection.
			/// </summary>
			private AbstractExpression _content;
			private AbstractExpression _filename;
			private AbstractExpression _mimeType;
			/// <summary>
			/// Starts false at the CLR level; InitializeDefaultValues turns it true for nodes built
			/// through the parent constructors.
			/// </summary>
			private bool _saveToDisk;
			/// <summary>
			/// These delegates read and write the raw fields with no lock and no notification; each
			/// private setter passes its pair to Operations.CreateChangeField together with the
			/// instance.
			/// </summary>
			private static readonly Func<Download, AbstractExpression> _contentGetter;
			private static readonly Func<Download, AbstractExpression> _filenameGetter;
			private static readonly Func<Download, AbstractExpression> _mimeTypeGetter;
			private static readonly Func<Download, bool> _saveToDiskGetter;
			private static readonly Action<Download, AbstractExpression> _contentSetter;
			private static readonly Action<Download, AbstractExpression> _filenameSetter;
			private static readonly Action<Download, AbstractExpression> _mimeTypeSetter;
			private static readonly Action<Download, bool> _saveToDiskSetter;
			/// <summary>
			/// Property metadata records the model name and the persisted name; Serialize, the XML
			/// methods and OnPropertyUpdate are all keyed by these instances.
			/// </summary>
			public static readonly PropertyMetadata ContentPropertyMetadata;
			public static readonly PropertyMetadata FilenamePropertyMetadata;
			public static readonly PropertyMetadata MimeTypePropertyMetadata;
			public static readonly PropertyMetadata SaveToDiskPropertyMetadata;
			/// <summary>
			/// One collection metadata per expression slot, returned by ChildCollections,
			/// Expressions and GetExpressionCollectionId.
			/// </summary>
			public static readonly CollectionMetadata ContentCollectionMetadata;
			public static readonly CollectionMetadata FilenameCollectionMetadata;
			public static readonly CollectionMetadata MimeTypeCollectionMetadata;
			/// <summary>
			/// Many methods below pick a slot by comparing a descriptor or collection index against
			/// these instances, so every new slot must be added to each of those checks.
			/// </summary>
			public static readonly ExpressionPropertyDescriptor<Download> ContentPropertyDescriptor;
			public static readonly ExpressionPropertyDescriptor<Download> FilenamePropertyDescriptor;
			public static readonly ExpressionPropertyDescriptor<Download> MimeTypePropertyDescriptor;
			public static readonly BooleanPropertyDescriptor<Download> SaveToDiskPropertyDescriptor;
			/// <summary>
			/// Per-instance cache for Properties, filled on first read.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;

			#region [ IDownloadNode ]

			/// <summary>
			/// Exposes outgoing links filtered by OfV1Type to action connectors.
			/// </summary>
			IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors {
				get { return Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
			}
			/// <summary>
			/// Same filter applied to incoming links.
			/// </summary>
			IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors {
				get { return InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
			}
			/// <summary>
			/// The V1 interface getters return the stored expressions, and its setters take
			/// expression text and call the public string overloads.
			/// </summary>
			BridaNia.Model.IExpression BridaNia.Model.Logic.Nodes.IDownloadNode.FileContent { get { return Content; } }
			void BridaNia.Model.Logic.Nodes.IDownloadNode.SetFileContent(string value) { SetContent(value); }
			BridaNia.Model.IExpression BridaNia.Model.Logic.Nodes.IDownloadNode.FileName { get { return Filename; } }
			void BridaNia.Model.Logic.Nodes.IDownloadNode.SetFileName(string value) { SetFilename(value); }
			BridaNia.Model.IExpression BridaNia.Model.Logic.Nodes.IDownloadNode.MimeType { get { return MimeType; } }
			void BridaNia.Model.Logic.Nodes.IDownloadNode.SetMimeType(string value) { SetMimeType(value); }

			#endregion
			
			/// <summary>
			/// Returns the shared kind singleton for Download nodes.
			/// </summary>
			public override sealed AbstractTerminalNodeKind AbstractTerminalNodeKind { get { return AbstractTerminalNodeKind<Nodes.Download.Kind>.Instance; } }
			
			/// <summary>
			/// A reference-equal value returns at once, so assigning the expression already stored
			/// takes no lock and records no change. CreateChangeField runs while the field still
			/// holds the previous expression.
			/// </summary>
			private void SetContent(AbstractExpression value, SetReason reason) {
				if (!Object.ReferenceEquals(_content, value)) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField<Nodes.Download, AbstractExpression>(this, _contentGetter, _contentSetter, ContentPropertyDescriptor.PropertyCSharpType);
						_content = value;
						// The field is written whatever SkipPropertyUpdate returns; only the
						// notification depends on it.
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(ContentPropertyMetadata);
					}
					finally {
						// The lock is released even if recording the change or the notification
						// throws.
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Same steps as SetContent, applied to the file-name slot.
			/// </summary>
			private void SetFilename(AbstractExpression value, SetReason reason) {
				if (!Object.ReferenceEquals(_filename, value)) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField<Nodes.Download, AbstractExpression>(this, _filenameGetter, _filenameSetter, FilenamePropertyDescriptor.PropertyCSharpType);
						_filename = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(FilenamePropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Same steps for the MIME-type slot; RemoveExpression passes null here to empty it.
			/// </summary>
			private void SetMimeType(AbstractExpression value, SetReason reason) {
				if (!Object.ReferenceEquals(_mimeType, value)) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField<Nodes.Download, AbstractExpression>(this, _mimeTypeGetter, _mimeTypeSetter, MimeTypePropertyDescriptor.PropertyCSharpType);
						_mimeType = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(MimeTypePropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Boolean version: compares with Object.Equals and always raises the update when the
			/// value differs, with no SkipPropertyUpdate check.
			/// </summary>
			private void SetSaveToDisk(bool value, SetReason reason) {
				if (!Object.Equals(_saveToDisk, value)) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField<Nodes.Download, bool>(this, _saveToDiskGetter, _saveToDiskSetter, SaveToDiskPropertyDescriptor.PropertyCSharpType);
						_saveToDisk = value;
						OnPropertyUpdate(SaveToDiskPropertyMetadata);
					}
					finally {
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// The setter goes through SetSaveToDisk, so an outside write is locked, recorded and
			/// notified; writing the current value does nothing.
			/// </summary>
			public bool SaveToDisk {
				get { return _saveToDisk; }
				set { SetSaveToDisk(value, SetReason.PropertyChanged); }
			}
			/// <summary>
			/// Double dispatch: the visitor's overload for Download is chosen at compile time here.
			/// </summary>
			[DebuggerNonUserCode]
			public override sealed void Accept(Visitor visitor){
				visitor.Visit(this);
			}
			[DebuggerNonUserCode]
			protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
			[DebuggerNonUserCode]
			protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}
			/// <summary>
			/// Built once per instance: the base descriptors followed by the four of this node.
			/// ToArray stops later reads from running the Concat again.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties {
				get {
					if (properties == null) {
						properties = base.Properties
						.Concat(new PropertyDescriptor[] {
							ContentPropertyDescriptor,
							FilenamePropertyDescriptor,
							MimeTypePropertyDescriptor,
							SaveToDiskPropertyDescriptor
						}).ToArray();
					}
					return properties;
				}
			}
			/// <summary>
			/// The four local descriptors are checked before the base, so a local name wins over a
			/// base property with the same name.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name) {
				if (name == ContentPropertyDescriptor.Name) { return ContentPropertyDescriptor; }
				if (name == FilenamePropertyDescriptor.Name) { return FilenamePropertyDescriptor; }
				if (name == MimeTypePropertyDescriptor.Name) { return MimeTypePropertyDescriptor; }
				if (name == SaveToDiskPropertyDescriptor.Name) { return SaveToDiskPropertyDescriptor; }
				return base.GetPropertyByName(name);
			}
		 
			/// <summary>
			/// Only the three expression descriptors are validated here; SaveToDisk adds no
			/// message.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
				ContentPropertyDescriptor.Validate(this, addMessage);
				FilenamePropertyDescriptor.Validate(this, addMessage);
				MimeTypePropertyDescriptor.Validate(this, addMessage);
			}
			/// <summary>
			/// Asking for IIntermediateObject yields the metadata and links collections; asking for
			/// IObjectWithMetadata yields only links. Any other type calls
			/// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. As an iterator,
			/// none of this runs until the caller enumerates.
			/// </summary>
			[DebuggerNonUserCode]
			public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				var type = typeof(Type);
				if (type == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return AbstractTerminalNode.MetadataCollectionMetadata;
				yield return AbstractNode.LinksCollectionMetadata;
					yield break;
				}
				if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
				yield return AbstractNode.LinksCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Direct-only version: for IIntermediateObject it yields just the metadata collection,
			/// without links.
			/// </summary>
			[DebuggerNonUserCode]
			public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				var type = typeof(Type);
				if (type == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return AbstractTerminalNode.MetadataCollectionMetadata;
					yield break;
				}
				if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
				yield return AbstractNode.LinksCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Yields base collections first (text resources, metadata, links), then the three
			/// expression slots in content, file name, MIME type order.
			/// </summary>
			public override sealed IEnumerable<CollectionMetadata> ChildCollections {
				get {
				yield return TextResourcesCollectionMetadata;
				yield return AbstractTerminalNode.MetadataCollectionMetadata;
				yield return AbstractNode.LinksCollectionMetadata;
					yield return ContentCollectionMetadata;
					yield return FilenameCollectionMetadata;
					yield return MimeTypeCollectionMetadata;
				}
			}
			/// <summary>
			/// Each expression slot accepts any expression kind whose IsAllowedIn returns true for
			/// this node; other indexes are left to the base.
			/// </summary>
			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind){
				if (collectionIndex == ContentPropertyDescriptor.CollectionIndex) {
					return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
				}
				if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex) {
					return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
				}
				if (collectionIndex == MimeTypePropertyDescriptor.CollectionIndex) {
					return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			/// <summary>
			/// Each expression slot is returned as a sequence built by ToSSSequence from the single
			/// stored expression; skipUnloadedObjects only reaches the base call.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				if (collectionIndex == ContentPropertyDescriptor.CollectionIndex) {
					return Content.ToSSSequence();
				}
				if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex) {
					return Filename.ToSSSequence();
				}
				if (collectionIndex == MimeTypePropertyDescriptor.CollectionIndex) {
					return MimeType.ToSSSequence();
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			/// <summary>
			/// An expression slot is empty exactly when its field is null.
			/// </summary>
			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex){
				if (collectionIndex == ContentPropertyDescriptor.CollectionIndex){
					return Content == null;
				}
				if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex){
					return Filename == null;
				}
				if (collectionIndex == MimeTypePropertyDescriptor.CollectionIndex){
					return MimeType == null;
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
			/// <summary>
			/// Property metadata is created before the descriptors because each descriptor
			/// constructor receives the metadata as a value through propertyMetadata:. If the order
			/// changed, those arguments would be null, while the lambda arguments read the fields
			/// later.
			/// </summary>
			static Download() {
				// The persisted name "FileConntent" is the same string given to
				// ContentCollectionMetadata below.
				ContentPropertyMetadata = new PropertyMetadata(
					 name: "Content",
					"FileConntent",
					false,
					defaultValue: "",
					true,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					null
				);
				FilenamePropertyMetadata = new PropertyMetadata(
					 name: "Filename",
					"FileName",
					false,
					defaultValue: "",
					true,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					null
				);
				// The default is text for a string-literal expression, so the MIME type text sits
				// inside escaped quotes.
				MimeTypePropertyMetadata = new PropertyMetadata(
					 name: "MimeType",
					"MimeType",
					false,
					defaultValue: "\\\"application/octet-stream\\\"",
					true,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					null
				);
				// The text "true" matches SaveToDiskDefaultValue.
				SaveToDiskPropertyMetadata = new PropertyMetadata(
					 name: "SaveToDisk",
					"SaveToDisk",
					false,
					defaultValue: "true",
					true,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					null
				);
					// Raw field delegates, the pairs passed to CreateChangeField by the private
					// setters.
					_contentGetter = (Nodes.Download obj) => obj._content;
					_contentSetter = (Nodes.Download obj, AbstractExpression val) => obj._content = val;
					_filenameGetter = (Nodes.Download obj) => obj._filename;
					_filenameSetter = (Nodes.Download obj, AbstractExpression val) => obj._filename = val;
					_mimeTypeGetter = (Nodes.Download obj) => obj._mimeType;
					_mimeTypeSetter = (Nodes.Download obj, AbstractExpression val) => obj._mimeType = val;
					_saveToDiskGetter = (Nodes.Download obj) => obj._saveToDisk;
					_saveToDiskSetter = (Nodes.Download obj, bool val) => obj._saveToDisk = val;

				// Each expression collection is tied to its CollectionIndex and limited to
				// AbstractExpressionKind children, the same test AcceptsKindInCollection applies.
				ContentCollectionMetadata = new CollectionMetadata(
					BridaNia.Model.Implementation.CollectionIndex.Content,
					 "FileConntent",
					false,
					false,
					false,
					true,
					false,
					false,
					false,
					null,
					null,
					false,
					typeof(ServiceStudio.Expressions.AbstractExpressionKind),
					false, false, false, false, false, false, false, false, false, false
				);
				FilenameCollectionMetadata = new CollectionMetadata(
					BridaNia.Model.Implementation.CollectionIndex.Filename,
					 "FileName",
					false,
					false,
					false,
					true,
					false,
					false,
					false,
					null,
					null,
					false,
					typeof(ServiceStudio.Expressions.AbstractExpressionKind),
					false, false, false, false, false, false, false, false, false, false
				);
				MimeTypeCollectionMetadata = new CollectionMetadata(
					BridaNia.Model.Implementation.CollectionIndex.MimeType,
					 "MimeType",
					false,
					false,
					false,
					true,
					false,
					false,
					false,
					null,
					null,
					false,
					typeof(ServiceStudio.Expressions.AbstractExpressionKind),
					false, false, false, false, false, false, false, false, false, false
				);
				// These delegates go through the public members. The only setter, for SaveToDisk,
				// routes descriptor writes through SetSaveToDisk; expression descriptors get no
				// setter because expression text goes through AbstractExpression.SetExpression.
				Func<Nodes.Download, AbstractExpression> contentGetter = (Nodes.Download obj) => obj.Content;
				Func<Nodes.Download, AbstractExpression> filenameGetter = (Nodes.Download obj) => obj.Filename;
				Func<Nodes.Download, AbstractExpression> mimeTypeGetter = (Nodes.Download obj) => obj.MimeType;
				Func<Nodes.Download, bool> saveToDiskGetter = (Nodes.Download obj) => obj.SaveToDisk;
				Action<Nodes.Download, bool> saveToDiskSetter = (Nodes.Download obj, bool val) => obj.SaveToDisk = val;

				// Declared as Text for the property grid, while GetRequiredExpressionTypes asks
				// for a Binary value; the default-value callback returns null, so content has no
				// default.
				ContentPropertyDescriptor = new ExpressionPropertyDescriptor<Nodes.Download>(
					new PropertyDescriptorInfo(
						propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Text,
						name : "Content",
						"File Content"
						, null
						, null
						, false
						, false
						, false
						, true
						, true
						, false
						, false
						, obj => {
							return null;
						}
						, null
					),
					new Func<Nodes.Download, PropertyMetadata>(o => ContentPropertyMetadata),
					contentGetter,
					null,
					null, collectionIndex: 
						BridaNia.Model.Implementation.CollectionIndex.Content
					, propertyMetadata: ContentPropertyMetadata,
					false
				);
				// File-name descriptor; its default-value callback also returns null.
				FilenamePropertyDescriptor = new ExpressionPropertyDescriptor<Nodes.Download>(
					new PropertyDescriptorInfo(
						propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Text,
						name : "Filename",
						"File Name"
						, null
						, null
						, false
						, false
						, false
						, true
						, true
						, false
						, false
						, obj => {
							return null;
						}
						, null
					),
					new Func<Nodes.Download, PropertyMetadata>(o => FilenamePropertyMetadata),
					filenameGetter,
					null,
					null, collectionIndex: 
						BridaNia.Model.Implementation.CollectionIndex.Filename
					, propertyMetadata: FilenamePropertyMetadata,
					false
				);
				// The default-value callback casts to Download and returns MimeTypeDefaultValue.
				MimeTypePropertyDescriptor = new ExpressionPropertyDescriptor<Nodes.Download>(
					new PropertyDescriptorInfo(
						propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Text,
						name : "MimeType",
						"Mime-Type"
						, null
						, null
						, false
						, false
						, false
						, true
						, true
						, false
						, false
						, obj => {
						return ((Nodes.Download)obj).MimeTypeDefaultValue;
						}
						, null
					),
					new Func<Nodes.Download, PropertyMetadata>(o => MimeTypePropertyMetadata),
					mimeTypeGetter,
					null,
					null, collectionIndex: 
						BridaNia.Model.Implementation.CollectionIndex.MimeType
					, propertyMetadata: MimeTypePropertyMetadata,
					false
				);
				// The boolean descriptor gets both getter and setter, and its default callback
				// returns SaveToDiskDefaultValue.
				SaveToDiskPropertyDescriptor = new BooleanPropertyDescriptor<Nodes.Download>(
					new PropertyDescriptorInfo (
						propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Boolean,
						name : "SaveToDisk",
						"Save to Disk"
						, null
						, null
						, false
						, false
						, false
						, true
						, true
						, false
						, false
						, obj => {
							return ((Nodes.Download)obj).SaveToDiskDefaultValue;
						}
						, null
					),
					new Func<Nodes.Download, PropertyMetadata>(o => SaveToDiskPropertyMetadata),
					saveToDiskGetter,
					saveToDiskSetter
				);
			}
			/// <summary>
			/// Runs inside the creating constructors' write lock. The MIME type is set from its
			/// default text through the string overload, and SaveToDisk is set only while it is
			/// false, so a new node ends with SaveToDisk true. Content and file name stay null.
			/// </summary>
			private void InitializeDefaultValues() {
						SetMimeType(MimeTypeDefaultValue);
					if (!SaveToDisk) { SaveToDisk = this.SaveToDiskDefaultValue; }
			}
			/// <summary>
			/// Typed overloads cast the parent and defer to the IParent constructor, so all of them
			/// apply the same defaults.
			/// </summary>
			public Download(AbstractEntity parent)
				: this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
			{
			}

			public Download(AbstractFlow parent)
				: this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
			{
			}

			public Download(NRNodes.AbstractWebInteractiveContentNode parent)
				: this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
			{
			}

			/// <summary>
			/// Defaults are applied before OnAfterInit, both inside one write lock released in
			/// finally.
			/// </summary>
			public Download(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
				: base(parent)
			{
				EnterWriteLock();
				try {
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally {
					ExitWriteLock();
				}
			}
			/// <summary>
			/// Key-only construction applies no defaults and does not call OnAfterInit; fields keep
			/// null and false.
			/// </summary>
			private Download(BridaNia.ObjectKeys.ObjectKey key)
				: base(key)
			{
			}
			/// <summary>
			/// Builds with both parent and key and applies the same defaults and OnAfterInit as the
			/// parent-only constructor.
			/// </summary>
			[ModelAPIConstructor]
			internal Download(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key)
				: base(parent, key)
			{
				EnterWriteLock();
				try {
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally { ExitWriteLock(); }
			}
			/// <summary>
			/// Reads after the base state, in the order content, file name, MIME type,
			/// save-to-disk, which is the order Serialize writes them. Fields are set directly,
			/// with no lock, change record or notification.
			/// </summary>
			public Download(ServiceStudio.Undo.IUndoDeserializer reader)
				: base(reader)
			{
				reader.Read(out this._content);
				reader.Read(out this._filename);
				reader.Read(out this._mimeType);
				reader.Read(out this._saveToDisk);
			}
			/// <summary>
			/// Each field is written only when ShouldSerialize agrees for its metadata, in the same
			/// order the deserializing constructor reads.
			/// </summary>
			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
				base.Serialize(writer);
				if(writer.ShouldSerialize(ContentPropertyMetadata)) {
						writer.Write(_content);
				}
				if(writer.ShouldSerialize(FilenamePropertyMetadata)) {
						writer.Write(_filename);
				}
				if(writer.ShouldSerialize(MimeTypePropertyMetadata)) {
						writer.Write(_mimeType);
				}
				if(writer.ShouldSerialize(SaveToDiskPropertyMetadata)) {
					writer.Write(_saveToDisk);
				}
			}
			/// <summary>
			/// SaveToDisk is read straight into the field with no notification. Each expression is
			/// first tried as an XML element; if that returns false, the attribute text is applied
			/// through the string setter inside ExecuteDuringLoadOrImport.
			/// </summary>
			public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				this._saveToDisk = loader.GetBoolean(SaveToDiskPropertyMetadata);
				if(!loader.LoadExpressionOrSQLExpressionAsElement(ContentPropertyMetadata)){
					ExecuteDuringLoadOrImport(() => {
						SetContent(loader.GetString(ContentPropertyMetadata));
					});
				}
				if(!loader.LoadExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata)){
					ExecuteDuringLoadOrImport(() => {
						SetFilename(loader.GetString(FilenamePropertyMetadata));
					});
				}
				if(!loader.LoadExpressionOrSQLExpressionAsElement(MimeTypePropertyMetadata)){
					ExecuteDuringLoadOrImport(() => {
						SetMimeType(loader.GetString(MimeTypePropertyMetadata));
					});
				}
			}
			/// <summary>
			/// SaveToDisk is written as an attribute when ShouldSave allows. An expression becomes
			/// an attribute only when it was not already saved as an element and ShouldSave allows
			/// it.
			/// </summary>
			public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
{
				if(saver.ShouldSave(this, SaveToDiskPropertyMetadata))
					saver.AddAttribute(SaveToDiskPropertyMetadata, this._saveToDisk);

				if(!saver.SaveExpressionOrSQLExpressionAsElement(ContentPropertyMetadata))
				if(saver.ShouldSave(this, ContentPropertyMetadata))
					saver.AddAttribute(ContentPropertyMetadata, _content);
				if(!saver.SaveExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata))
				if(saver.ShouldSave(this, FilenamePropertyMetadata))
					saver.AddAttribute(FilenamePropertyMetadata, _filename);
				if(!saver.SaveExpressionOrSQLExpressionAsElement(MimeTypePropertyMetadata))
				if(saver.ShouldSave(this, MimeTypePropertyMetadata))
					saver.AddAttribute(MimeTypePropertyMetadata, _mimeType);
			}
			}
			/// <summary>
			/// The three expression collections, in the same order as at the end of
			/// ChildCollections.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> Expressions {
				get {
					yield return ContentCollectionMetadata;
					yield return FilenameCollectionMetadata;
					yield return MimeTypeCollectionMetadata;
				}
			}
			public AbstractExpression Content {
				get { return _content; }
			}
			/// <summary>
			/// Takes expression text and hands it to AbstractExpression.SetExpression with the
			/// content descriptor; the private overload instead stores an expression object that is
			/// already built.
			/// </summary>
			public void SetContent(String value) {
				AbstractExpression.SetExpression(this, ContentPropertyDescriptor, value);
			}
			public AbstractExpression Filename {
				get { return _filename; }
			}
			/// <summary>
			/// Text setter for the file-name slot, through the file-name descriptor.
			/// </summary>
			public void SetFilename(String value) {
				AbstractExpression.SetExpression(this, FilenamePropertyDescriptor, value);
			}
			public AbstractExpression MimeType {
				get { return _mimeType; }
			}
			/// <summary>
			/// Text setter for the MIME-type slot; InitializeDefaultValues calls it with the
			/// default text.
			/// </summary>
			public void SetMimeType(String value) {
				AbstractExpression.SetExpression(this, MimeTypePropertyDescriptor, value);
			}
			/// <summary>
			/// Maps a collection index to the stored expression, which may be null; unknown indexes
			/// go to the base.
			/// </summary>
			public override sealed AbstractExpression GetExpression(CollectionIndex expressionIndex) {
				if (expressionIndex == ContentPropertyDescriptor.CollectionIndex){
					return Content;
				}
				if (expressionIndex == FilenamePropertyDescriptor.CollectionIndex){
					return Filename;
				}
				if (expressionIndex == MimeTypePropertyDescriptor.CollectionIndex){
					return MimeType;
				}
				return base.GetExpression(expressionIndex);
			}
			/// <summary>
			/// Called when an expression child is attached: MustNotBeSet checks that the slot is
			/// empty, the child is stored, then OnAfterChildAdded runs. Descriptors that are not
			/// local go to the base.
			/// </summary>
			protected override sealed void AddExpression(AbstractExpression child){
				var propertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;
				if (propertyDescriptor == ContentPropertyDescriptor) {
					DebugExtensions.MustNotBeSet(Content);
					SetContent(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				if (propertyDescriptor == FilenamePropertyDescriptor) {
					DebugExtensions.MustNotBeSet(Filename);
					SetFilename(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				if (propertyDescriptor == MimeTypePropertyDescriptor) {
					DebugExtensions.MustNotBeSet(MimeType);
					SetMimeType(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				base.AddExpression(child);
			}
			/// <summary>
			/// Detaches an expression by setting its slot to null after MustBeSet checks that it
			/// holds one.
			/// </summary>
			protected override sealed void RemoveExpression(AbstractExpression child){
				var propertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;
				if (propertyDescriptor == ContentPropertyDescriptor) {
					DebugExtensions.MustBeSet(Content);
					SetContent(null, SetReason.PropertyChanged);
					return;
				}
				if (propertyDescriptor == FilenamePropertyDescriptor) {
					DebugExtensions.MustBeSet(Filename);
					SetFilename(null, SetReason.PropertyChanged);
					return;
				}
				if (propertyDescriptor == MimeTypePropertyDescriptor) {
					DebugExtensions.MustBeSet(MimeType);
					SetMimeType(null, SetReason.PropertyChanged);
					return;
				}
				base.RemoveExpression(child);
			}
			/// <summary>
			/// Returns the collection metadata of the slot matching the child's descriptor.
			/// </summary>
			protected override sealed CollectionMetadata GetExpressionCollectionId(AbstractExpression child){
				var propertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;
				if (propertyDescriptor == ContentPropertyDescriptor) {
					return ContentCollectionMetadata;
				}
				if (propertyDescriptor == FilenamePropertyDescriptor) {
					return FilenameCollectionMetadata;
				}
				if (propertyDescriptor == MimeTypePropertyDescriptor) {
					return MimeTypeCollectionMetadata;
				}
				return base.GetExpressionCollectionId(child);
			}

			/// <summary>
			/// Content must evaluate to Binary, while file name and MIME type must evaluate to
			/// Text, all resolved against OwnerESpace.
			/// </summary>
			public override sealed RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
				var propertyDescriptor = exprProperty.AsPropertyDescriptor;
				RequiredTypes required;
				if (propertyDescriptor == ContentPropertyDescriptor) {
					required = new RequiredTypes(OwnerESpace, TypeKind.Binary);
				}
				else if (propertyDescriptor == FilenamePropertyDescriptor) {
					required = new RequiredTypes(OwnerESpace, TypeKind.Text);
				}
				else if (propertyDescriptor == MimeTypePropertyDescriptor) {
					required = new RequiredTypes(OwnerESpace, TypeKind.Text);
				}
				else {
					required = base.GetRequiredExpressionTypes(exprProperty);
				}
				return required;
			}
			/// <summary>
			/// Sends the mandatory check to the matching expression descriptor; other properties go
			/// to the base.
			/// </summary>
			public override sealed void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
				var propertyDescriptor = exprProperty.AsPropertyDescriptor;
				if (propertyDescriptor == ContentPropertyDescriptor) {
					ContentPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return;
				}
				if (propertyDescriptor == FilenamePropertyDescriptor) {
					FilenamePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return;
				}
				if (propertyDescriptor == MimeTypePropertyDescriptor) {
					MimeTypePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return;
				}
				else {
					base.ValidateMandatoryOfExpression(exprProperty, addMessage);
				}
			}
#region [ DefaultVals ]
/// <summary>
/// Defaults read by InitializeDefaultValues and the descriptor callbacks; the MIME value carries
/// its own double quotes, so it is the text of a string-literal expression.
/// </summary>
public String MimeTypeDefaultValue { get { return "\"application/octet-stream\""; }  }		public Boolean SaveToDiskDefaultValue { get { return true; }  }
		#endregion [ DefaultVals ]

		}
	}
}
#pragma warning restore 162
