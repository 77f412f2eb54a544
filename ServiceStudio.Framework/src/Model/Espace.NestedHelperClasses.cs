/*
 * Helpers nested in ESpace for import, XML writing and scope building. The conversion class turns
 * an imported module into an extension Reference. QueryTransitiveClosureSerializer reuses the
 * serializer callbacks only to walk objects: children and referenced objects are followed
 * breadth-first from one entry object, and nothing is written. DocSaver uses the same callbacks to
 * write the module as a document-style XML tree, filtered by its summary, referer, hash and
 * activation-code flags. The remaining types snapshot pending rebind state as text, create missing
 * metadata on model events, fill a script-action scope, count licensed feature usages and limit an
 * import target to the References collection.
 */
namespace ServiceStudio.Model 
{
	using BridaNia.ObjectKeys;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Serialization;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Expressions.ExpressionElements;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Applications;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Internal;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation.Oml;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using sql = ServiceStudio.SQLExpressions;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.ModelEvents;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.Internal.Db;
using BuiltinFunctions = ServiceStudio.Scope.BuiltinFunctions;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;


/// <summary>
/// Represents an eSpace definition.
/// </summary>
	public  sealed partial class ESpace: AbstractObject, IModule, IEspace, ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
	{
		
		/// <summary>
		/// Converts an imported object of the ESpace kind into a Reference of the current module;
		/// IsReferenceConversion reports it as such.
		/// </summary>
		public sealed class FromESpaceToReferenceConversion: AutoRegistryKindConversion<FromESpaceToReferenceConversion>
		{
			public override AbstractObjectKind SourceKind {
				get { return ESpace.Kind.Instance; }
			}	
			public override AbstractObjectKind TargetKind {
				get { return Reference.Kind.Instance; }
			}
		
			public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
			{
	 			// The base conversion runs first, so ReferenceKind is set on the object it has
	 			// already converted.
	 			base.Convert(obj, converter, sourceAdditionalData, warnings);
				((Reference) obj).ReferenceKind = ReferenceKind.Extension;
			}
	
			public override void ConvertCriticalPropertyAttributes(AbstractObject obj, ServiceStudio.Import.IObjectCriticalPropertiesConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData)
			{
				// Both type properties come from the import's ESpaceAdditionalData when it is
				// present, and otherwise from the target module's own ESpaceType; EspaceType gets
				// the value mapped through GetEspaceTypeFromReferenceType, while ReferenceType
				// gets the value unmapped.
				converter.MapProperty(Reference.ReferenceKeyPropertyMetadata, FrameworkConstants.Properties.Key);
				var espaceAdditionalData = Import.ESpaceAdditionalData.Get(sourceAdditionalData);
				converter.ForcePropertyValue(Reference.EspaceTypePropertyMetadata, (espaceAdditionalData?.ESpaceType ?? obj.OwnerESpace.ESpaceType).GetEspaceTypeFromReferenceType());
				converter.ForcePropertyValue(Reference.ReferenceTypePropertyMetadata, espaceAdditionalData?.ESpaceType ?? obj.OwnerESpace.ESpaceType);
				base.ConvertCriticalPropertyAttributes(obj, converter, sourceAdditionalData);
			}

			public override bool IsAllowed(Import.IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
			{
				// The conversion is offered only when the import data carries
				// ReferenceOriginAdditionalData.
				return ReferenceOriginAdditionalData.Get(sourceAdditionalData) != null;
			}

			public override bool IsReferenceConversion
			{
				get { return true; }
			}
		}
		
		private partial class QueryTransitiveClosureSerializer: BaseXmlSerializer
		{
		
			/// <summary>
			/// Every output callback in this serializer does nothing; it exists only to drive
			/// traversal, and the result is read from ObjectsToSave.
			/// </summary>
			public override bool ShouldSerializeHash(HashType hash, AbstractObject owner)
			{
				return false;
			}
		
			protected override void InnerAddAttribute(global::BridaNia.MetaModel.IPropertyMetadata property, string value)
			{
				// Do nothing
			}
		
			public override void AddElement(global::BridaNia.MetaModel.IPropertyMetadata property, string value)
			{
				// Do nothing
			}
			
			protected override void InnerSaveChildren<Type>(string aggregatorTagName, IEnumerable<Type> children, int count)
			{
				// Children are visited directly with no aggregator element, so a parent's whole
				// containment subtree is walked in the same pass.
				children.Apply(child => this.InnerSaveObject(child));
			}

			public override void SaveReference(IReferer referer, global::BridaNia.MetaModel.IPropertyMetadata referenceProperty, global::BridaNia.MetaModel.IPropertyMetadata previousValueProperty, AbstractObject referedObject)
			{
				// A reference is not written; its target is queued, which is how the walk extends
				// past the containment tree.
				EnqueueObject(referedObject);
			}

			/// <summary>
			/// Decides which objects are left out of the closure; a skipped object returns before
			/// its children are visited, so its whole subtree is dropped.
			/// </summary>
			private bool SkipObject(IXmlSerializable obj)
			{
				if (obj is Links.Sequence || 
				    obj is AbstractEntityAction || 
				    obj is AbstractSampleRecord ||
				    obj is NREvents.AbstractClientSideEvent ||
				    obj is NREvents.AbstractLifecycleEvent) {
					return true;
				}

				var expression = obj as ServiceStudio.Expressions.AbstractExpression;
				if (expression != null) {
					// An expression that is the value of a data set implicit parameter, or of an
					// argument whose parent is a query, is skipped.
					var implicitParameter = expression.GetParent() as DataSetImplicitParameter;
					if (implicitParameter?.Value == expression) {
						return true;
					}

					var argument = expression.GetParent() as Argument;
					if (argument?.Value == expression &&
					    argument.GetParent() is Nodes.AbstractQuery) {
						return true;
					}
				}

				var expressionElement = obj as ReferenceExpressionElement;
				// A reference expression element is kept only when it has no implicit parameter.
				if (expressionElement != null) {
					return expressionElement.ImplicitParameter != null;
				}

				// savedObjs is empty only while the first object is being processed, so a
				// ViewEntityDataDataSet is kept only when it is the first object saved and skipped
				// everywhere else.
				if (obj is Nodes.ViewEntityDataDataSet && !savedObjs.IsEmpty()) {
					return true;
				}

				return false;
			}

			public override bool ShouldSave(AbstractObject obj, global::BridaNia.MetaModel.IPropertyMetadata property)
			{
				// MaxRecords is never followed, and the IsUnused flag of a reference element is
				// followed only when its parent reference is not hidden.
				if (property == Nodes.AbstractQuery.MaxRecordsPropertyMetadata) {
					return false;
				}
				var reference = obj as IReferenceElementWithUsage;
				if (reference != null && reference.IsUnusedPropertyMetadata == property) {
					return !reference.Parent.Hidden;
				}
				return base.ShouldSave(obj, property);
			}

			private void InnerSaveObject(IXmlSerializable obj)
			{
				// The object is marked visited before the skip check, so a skipped object is never
				// queued again later through a reference.
				var aobj = obj as AbstractObject;
				if (aobj != null)
					visitedObjs.Add(aobj);
				if (SkipObject(obj))
					return;
				if (aobj != null)
					savedObjs.Add(aobj);
				obj.SavePropertyAttributes(this);
				obj.SavePropertyElements(this);
				obj.SaveChildren(this);

				var entityIdentifierType = obj as EntityIdentifierType;
				if (entityIdentifierType != null) {
					// An entity identifier type also pulls in the identifier of the entity that
					// owns it.
					EnqueueObject(entityIdentifierType.Parent.GetIdentifier());
				}
				
				var parameter = obj as Variables.AdvancedQueryParameter;
				// Only Text parameters that have a test value and ExpandInline set are scanned.
				if (parameter != null && parameter.TestValue != null && parameter.TestValue.RootExpressionElement != null && parameter.ExpandInline && parameter.VariableType is BasicTypes.Text) {
					// Each {Name} placeholder in the test value's text literal names an entity.
					// For "SELECT {Customer}.Id FROM {Customer}", Customer is looked up twice;
					// visitedObjs makes the second enqueue a no-op.
					var expr = parameter.TestValue.RootExpressionElement.AsTextLiteral() ?? string.Empty;
					var pattern = @"({)(\w+)(})";
					var matches = System.Text.RegularExpressions.Regex.Matches(expr, pattern);
					foreach (System.Text.RegularExpressions.Match match in matches) {
						var entityName = match.Groups[2].Value;
						var entity = aobj.OwnerESpace.Entities.FirstOrDefault(a => a.Name == entityName);
						if (entity != null) {
							EnqueueObject(entity);
						} else {
							// If the module has no entity of that name, entities of referenced
							// modules are searched, and the first match is used.
							var referenceEntity = aobj.OwnerESpace.References.SelectMany(r => r.ReferenceEntities).FirstOrDefault(a => a.Name == entityName);
							if (referenceEntity != null) {
								EnqueueObject(referenceEntity);
							}
						}
					}
				}
			}

			private void EnqueueObject(AbstractObject obj)
			{
				// Null objects are ignored. HashSet.Add returns false for an object already seen,
				// so each object is queued at most once. System objects are marked visited but
				// never queued.
				if (obj != null && visitedObjs.Add(obj) && !obj.AbstractObjectKind.IsSystemObject) {
					pendingObjs.Enqueue(obj);
				}
			}

			public override void AddValue(string value)
			{
				// Do nothing.
			}

			public HashSet<AbstractObject> ObjectsToSave {
				get { return objsToSave; }
			}

			/// <summary>
			/// visitedObjs holds every object reached, savedObjs the objects actually walked,
			/// pendingObjs the work queue, and objsToSave the walked objects plus all their
			/// ancestors.
			/// </summary>
			readonly HashSet<AbstractObject> visitedObjs;
			readonly HashSet<AbstractObject> savedObjs;
			readonly Queue<AbstractObject> pendingObjs;
			readonly HashSet<AbstractObject> objsToSave;

			/// <summary>
			/// The whole traversal runs in the constructor: the entry object is dequeued first,
			/// then whatever its walk queued, until the queue is empty.
			/// </summary>
			public  QueryTransitiveClosureSerializer(AbstractObject entryObj)
			{
				visitedObjs = new HashSet<AbstractObject>();
				savedObjs = new HashSet<AbstractObject>();
				pendingObjs = new Queue<AbstractObject>();
				objsToSave = new HashSet<AbstractObject>();

				pendingObjs.Enqueue(entryObj);
				while (!pendingObjs.IsEmpty()) {
					AbstractObject obj = pendingObjs.Dequeue();
					if (!savedObjs.Contains(obj)) {
						InnerSaveObject(obj);
					}
				}

				foreach (var saved in savedObjs) {
					// Walks up the parent chain and stops at the root or at the first ancestor
					// already in the set, since that ancestor's own chain was added earlier.
					for (var s = saved; s != null && objsToSave.Add(s); s = s.GetParent()) {}
				}
			}
		}

		
		private partial class CleanupInfo
		{
			/// <summary>
			/// Builds comma-joined key lists of the pending cleanup state for diagnostic text; a
			/// null objectsBlockingRebind gives an empty string.
			/// </summary>
			public CleanupInfo(ESpace eSpace, IEnumerable<AbstractObject> objectsBlockingRebind = null)
			{
				ObjectsWithOutdatedCacheProperties = eSpace.objectsWithOutdatedCacheProperties.Select(o => o.Key.ToString()).StrCat(", ");
				ExpressionsPendingRebind = eSpace.expressionsPendingRebind.Select(e => e.Key.ToString()).StrCat(", ");
				ObjectsBlockingRebind = objectsBlockingRebind?.Select(e => e.Key.ToString()).StrCat(", ") ?? "";
				PauseRebinds = eSpace.PauseRebinds;
				NeedsGlobalNameClashing = eSpace.Oml.NeedsGlobalNameClashing;
			}

			public override string ToString()
			{
				// Formats every captured field as Name=value pairs separated by semicolons.
				return $"ObjectsWithOutdatedCacheProperties={ObjectsWithOutdatedCacheProperties}; ExpressionsPendingRebind={ExpressionsPendingRebind}; ObjectsBlockingRebind={ObjectsBlockingRebind}; PauseRebinds={PauseRebinds}; NeedsGlobalNameClashing={NeedsGlobalNameClashing}";
			}
		}

		private class ModelEventsHandler : ModelEventsHandler<ESpace.ModelEventsHandler, IObjectWithMetadata>
		{
			/// <summary>
			/// Missing metadata is created after an object is initialized, after it is merged and
			/// after it is fixed on import, each time after the base handling.
			/// </summary>
			protected override void InnerOnAfterObjInit(IObjectWithMetadata obj)
			{
				base.InnerOnAfterObjInit(obj);
				obj.CreateMissingMetadata();
			}

			protected override void InnerMergedObject(IObjectWithMetadata obj)
			{
				base.InnerMergedObject(obj);
				obj.CreateMissingMetadata();
			}

			protected override void InnerFixOnImport(IObjectWithMetadata obj)
			{
				base.InnerFixOnImport(obj);
				obj.CreateMissingMetadata();
			}
		}
		
		private sealed partial class InsideScriptActionFlowsScopeCache: ScopeCache
		{
			protected override void AddEntries()
			{
				// Adds a MetaEntities aggregator, the element action signatures, the user and
				// built-in script actions, and every built-in function; the last argument tells
				// Add whether the module ignores duplicate scope entries.
				base.AddEntries();

				Add("MetaEntities", ScopeLookupKind.NotFunction, AggregatorScopeEntry.MetaEntities(), owner.OwnerESpace.IsIgnoringDuplicateScopeEntries);

				owner.GetAllChildrenOfType<AbstractElementActionSignature>(MetaEntitiesCollectionMetadata).Apply(obj =>  Add(obj));
				owner.UserScriptActions.Apply(obj => Add(obj));
				owner.BuiltinScriptActions.Apply(obj => Add(obj));
				BuiltinFunctions.Functions.Apply(fn => {
					// In the new runtime built-in functions are looked up as invokables, otherwise
					// as functions.
					Add(fn.Name, owner.IsNewRuntime ? ScopeLookupKind.Invokable : ScopeLookupKind.Function, fn.Constructor, owner.OwnerESpace.IsIgnoringDuplicateScopeEntries);
				});
			}
		}
		private sealed partial class DocSaver: BaseXmlSerializer
		{
			/// <summary>
			/// Set only for the duration of Save; the using block disposes it when the write ends.
			/// </summary>
			private Oml.Writer currentWriter;
			public DocSaver(ESpace eSpace, bool addReferers, bool addGeneralHash, bool docSummary, bool includeActivationCode)
			{
				this.eSpace = eSpace;
				this.addReferers = addReferers;
				this.addGeneralHash = addGeneralHash;
				this.docSummary = docSummary;
				this.includeActivationCode = includeActivationCode;
			}
			
			public override bool IsDocSaver
			{
				get { return true; }
			}

			
			public static void WriteTo(ESpace eSpace, TextWriter writer, bool indent, bool addReferers, bool addGeneralHash, bool docSummary, bool includeActivationCode)
			{
				// Entry point that builds a saver with the given flags and writes the module in
				// one call.
				new DocSaver(eSpace, addReferers, addGeneralHash, docSummary, includeActivationCode).Save(writer, indent);
			}
			
			public void Save(TextWriter writer, bool indent)
			{
				// Indentation is applied only when requested.
				var xmlTextWriter = new XmlTextWriter(writer);
				if (indent) {
					xmlTextWriter.Formatting = Formatting.Indented;
				}

				using (currentWriter = new Oml.Writer(xmlTextWriter))
				{
					// The module is the root, so there is no aggregator element to open and the
					// start callback is empty.
					InnerSaveObject(eSpace, () => { /* do nothing */ });
				}
			}

			public override void SaveMessages(string aggregatorTagName, IEnumerable<VerifyMessage> children)
			{
				// Each message becomes a Warning element with Type, Message, Detail and ObjectKey
				// attributes; IsHidden is written only as "Yes", and only for hidden messages.
				currentWriter.StartElement(aggregatorTagName);
				children.Apply(child =>
					{
						currentWriter.StartElement("Warning");
						currentWriter.AddAttribute("Type", child.MessageDefinition.Type.ToString());
						currentWriter.AddAttribute("Message", child.MessageDefinition.Message);
						currentWriter.AddAttribute("Detail", child.MessageDefinition.Detail);
						if (child.IsHidden)
						{
							currentWriter.AddAttribute("IsHidden", "Yes");
						}
						currentWriter.AddAttribute("ObjectKey", child.ObjectIdentifier.GetObjectKey().ToString());
						currentWriter.EndElement();
					});
				currentWriter.EndElement();
			}

			/// <summary>
			/// The aggregator element is opened lazily by the callback on the first child that is
			/// actually written, so a collection whose children are all skipped leaves no empty
			/// wrapper. A null tag writes the children straight into the current element.
			/// </summary>
			protected override void InnerSaveChildren<Type>(string aggregatorTagName, IEnumerable<Type> children, int count)
			{
				var startedElem = false;
				children.Apply(child =>
				{
					InnerSaveObject(child, () =>
					{
						if (aggregatorTagName != null && !startedElem)
						{
							startedElem = true;
							currentWriter.StartElement(aggregatorTagName);
						}
					});
				});

				if (startedElem)
				{
					currentWriter.EndElement();
				}
			}

			public override void SaveReference(IReferer referer, global::BridaNia.MetaModel.IPropertyMetadata referenceProperty, global::BridaNia.MetaModel.IPropertyMetadata previousValueProperty, AbstractObject referedObject)
			{
				// A null reference writes nothing.
				if (referedObject != null) 
				{
					// Built-in and generic types are written by name; anything else is written as
					// DocName:Key with the key in "F" format, for example "Entity:" followed by
					// the key.
					if (referedObject is AbstractConstantDBType 
						|| referedObject is BasicTypes.BinaryData 
						|| referedObject is BasicTypes.Object 
						|| referedObject is AbstractGenericType) {
						InnerAddAttribute(referenceProperty, referedObject.Name);
					} else {
						InnerAddAttribute(referenceProperty, referedObject.AbstractObjectKind.DocName + ":" + referedObject.Key.ToString("F"));	
					}
				}
			}

			public override void AddOwnKey(AbstractObject obj)
			{
				// Expressions and keyless objects get no Key attribute.
				if (!(obj is Expressions.AbstractExpression) && obj.Key != null)
				{
					InnerAddAttribute(FrameworkConstants.Properties.Key, obj.AbstractObjectKind.DocName + ":" + obj.Key);
					if (addReferers) 
					{
						if (obj.AbstractObjectKind.CountReferers) 
						{
							// Referers is written unless the object is read-only and is a hidden
							// top-level reference element. Only referers whose kind has
							// CountAsReferer are counted, and a count of zero is omitted.
							if (!obj.IsReadOnly || (!(obj is ITopLevelReferenceElement) || !((ITopLevelReferenceElement)obj).Hidden)) 
							{
								var references = obj.Referers.Where(refer => refer.AbstractObjectKind.CountAsReferer).Count(); 
								if (references > 0) 
								{
									currentWriter.AddAttribute("Referers", references.ToString());
								} 
							}
						}
					}
				}
			}

			public override void AddAttribute(global::BridaNia.MetaModel.IPropertyMetadata property, ObjectKey value, bool fullFormat)
			{
				// Skips properties with no doc name and null keys; in summary mode only DocSummary
				// properties are written. fullFormat selects the plain ToString form, otherwise
				// the "S" form is used.
				if (!property.DocName.IsEmpty() && value != null)
				{
					if (!docSummary || property.DocSummary) {
						if (fullFormat)
						{
							InnerAddAttribute(property, value.ToString());
						}
						else
						{
							InnerAddAttribute(property, value.ToString("S"));
						}
					}
				}
			}

		
			private void InnerSaveObject(IXmlSerializable obj, Action startCollection)
			{
				// Expressions must reach the writer as attributes, never as elements, so reaching
				// here with one is an error.
				if (obj is Expressions.AbstractExpression || obj is SQLExpressions.AbstractSQLExpression || obj is LightweightExpressions.LightweightExpression || obj is JavascriptExpressions.JavascriptExpression) {
					throw new InvalidOperationException("AddAttribute should be used instead");
				}

				// Arguments without a value, system structures and objects taken from system
				// structures are left out entirely.
				if (obj is Argument && ((Argument)obj).Value == null) {
					return;
				}

				if (obj is SystemStructure) {
					return;
				}
				var aobj = obj as AbstractObject;
				if (aobj != null && aobj.FromSystemStructure) {
					return;
				}

				string tag = obj.TagName;
				bool noSummary = false;
				var aobject =  obj as AbstractObject;
				if (aobject != null) {
					tag = aobject.AbstractObjectKind.DocName;
					noSummary = docSummary && !aobject.AbstractObjectKind.DocSummary;
				}

				// Objects without a doc tag, kinds excluded from the summary, and action
				// signatures that nothing refers to are also left out. All of these checks come
				// before startCollection, so an omitted object never opens its parent's aggregator
				// element.
				if (tag.IsEmpty()) {
					return;
				}
				
				if (noSummary) {
					return;
				}
				
				if (aobject is AbstractElementActionSignature && !aobject.HasReferers) {
					return;
				}

				startCollection();

				currentWriter.StartElement(tag);
				// Custom objects carry their implementation key in lowercase.
				if (aobject is ICustomObject) {
					currentWriter.AddAttribute("CustomObjectImplKey", ((ICustomObject)aobject).CustomObjectImplKey.ToString().ToLowerInvariant());
				}

				obj.SavePropertyAttributes(this);
				
				var espace = obj as ESpace;
				if (espace != null)
				{
					// Only the root module gets ActivationCode, and only when requested and
					// non-empty; ModuleType comes from the Oml header.
					if (includeActivationCode && !espace.ActivationCode.IsEmpty())
					{
						currentWriter.AddAttribute("ActivationCode", espace.ActivationCode);
					}

					currentWriter.AddAttribute("ModuleType", espace.Oml.Header.ESpaceType.ToString());
				}

				obj.SavePropertyElements(this);
				obj.SaveChildren(this);
				
				currentWriter.EndElement();
			}		
							
			public override bool ShouldSerializeHash(HashType hash, AbstractObject owner)
			{
				// Only the General hash is written, and only when addGeneralHash is set.
				return addGeneralHash && (hash == HashType.General);
			}
		
			protected override void InnerAddAttribute(global::BridaNia.MetaModel.IPropertyMetadata property, string value)
			{	
				// User-state properties and those without a doc name are never written; summary
				// mode also requires DocSummary.
				if (!property.IsUserState && !property.DocName.IsEmpty())
				{
					if (!docSummary || property.DocSummary) {
						currentWriter.AddAttribute(property.DocName, value);
					}
				}
			}

			public override void AddElement(global::BridaNia.MetaModel.IPropertyMetadata property, string value)
			{
				// Same filter as InnerAddAttribute, and empty values are dropped as well.
				if (!property.IsUserState && (!property.DocName.IsEmpty()) && (!value.IsEmpty()))
				{
					if (!docSummary || property.DocSummary) {
						currentWriter.AddStringElement(property.DocName, value);
					}
				}
			}

			public override void AddValue(string value)
			{
				// Empty text values add nothing.
				if (!value.IsEmpty()) {
					currentWriter.AddValue(value);
				}
			}

			public override void AddElement(global::BridaNia.MetaModel.IPropertyMetadata property, byte[] value)
			{
				if (!property.DocName.IsEmpty())
				{
					if (!docSummary || property.DocSummary) {
						// Binary content is not written, only its size as an attribute named
						// DocName plus "Length". A 1024-byte value gives "1024", and a null value
						// gives "0".
						currentWriter.AddAttribute(property.DocName + "Length", value == null ? "0" : value.Length.ToString());
					}
				}
			}

			public override bool ShouldConcatTwinCollections
			{
				get { return true; }
			}

			public override void SaveTwinCollections<Type>(AbstractObject parent, CollectionMetadata col1, IEnumerable<Type> children1, CollectionMetadata col2, IEnumerable<Type> children2)
			{
				// ShouldConcatTwinCollections makes both collections arrive here together so they
				// can be merged.
				if (docSummary && parent is global::ServiceStudio.Model.Flows.AbstractActionFlow) {
					// When saving a summary, we don't save the definition of the action's flow.
					return;
				}

				// The merge is only meant for the Nodes and Actions collections.
				DebugExtensions.MustBeTrue(col1.Index == CollectionIndex.Nodes || col1.Index == CollectionIndex.Actions);
				DebugExtensions.MustBeTrue(col2.Index == CollectionIndex.Nodes || col2.Index == CollectionIndex.Actions);

				// Both collections go inside one Nodes element, which is written only when at
				// least one of them has children.
				if (!children1.IsEmpty() || !children2.IsEmpty()) {
					currentWriter.StartElement("Nodes");
					// HACK: Do not pass a singular tag name because we want them to be directly inside the Nodes element.
					InnerSaveChildren(null, children1, -1);
					// The second collection is written with a null tag as well, so its children
					// follow the first collection's children directly inside Nodes.
					InnerSaveChildren(null, children2, -1);
					currentWriter.EndElement();
				} 
			}

			protected override string GetCollectionTagName(CollectionMetadata collection)
			{
				// Collection element names come from the doc names, not from the serialization
				// names.
				return collection.DocName;
			}
		
			protected override string GetCollectionTagName(global::BridaNia.MetaModel.IPropertyMetadata property, CollectionIndex collectionIndex)
			{
				return property.DocName;
			}

			public override bool ShouldSave(AbstractObject parent, CollectionMetadata collection)
			{
				// Collections use the same filter as properties: not user state, a non-empty doc
				// name, and DocSummary when in summary mode.
				return !collection.IsUserState && !collection.DocName.IsEmpty() && (!docSummary || collection.DocSummary);
			}

			public override bool ShouldSave(AbstractObject obj, global::BridaNia.MetaModel.IPropertyMetadata property)
			{
				// The same filter as InnerAddAttribute, applied before any value is produced.
				return !property.IsUserState && !property.DocName.IsEmpty() && (!docSummary || property.DocSummary);
			}

			readonly ESpace eSpace;
			readonly bool addReferers;
			readonly bool addGeneralHash;
			readonly bool docSummary;
			readonly bool includeActivationCode;
						
			public override bool SaveExpressionOrSQLExpressionAsElement(global::BridaNia.MetaModel.IPropertyMetadata property)
			{
				// Returning false sends every expression through the attribute path;
				// InnerSaveObject throws if one arrives as an element.
				return false;
			}
		}

		public sealed partial class LicensedFeaturesManager
		{

			/// <summary>
			/// Maps each licensed feature to the set of object keys that use it; the HashSet keeps
			/// a key from being counted twice.
			/// </summary>
			public LicensedFeaturesManager(ESpace ownerEspace)
			{
				licensedFeaturesObjects = new Dictionary<LicensedFeatureClass, HashSet<ObjectKey>>();
				OwnerEspace = ownerEspace;
			}

			public int GetLicensedFeatureUsageCount(LicensedFeatureClass licensedFeature)
			{
				// A feature that was never recorded counts as 0.
				if (licensedFeaturesObjects.ContainsKey(licensedFeature))
				{
					return licensedFeaturesObjects[licensedFeature].Count;
				}
				else
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// An import target whose only collection is the module's References, so imported objects
		/// can only land there.
		/// </summary>
		private sealed class ImportTargetRestrictedToReferences: IImportTarget
		{
		
			AbstractObject IImportTarget.Object
			{
				get { return eSpace; }
			}
		
			IEnumerable<CollectionMetadata> IImportTarget.Collections
			{
				get { return ESpace.ReferencesCollectionMetadata.ToEnumerable(); }
			}
		
			public ImportTargetRestrictedToReferences(ESpace eSpace)
			{
				this.eSpace = eSpace;
			}

			readonly ESpace eSpace;
		}
	}
}
