/*
 * Holds the generated part of the service API method model type: its three stored properties
 * (name, description and the public flag) and the static metadata and descriptors through which
 * the framework reads, writes, saves, merges and edits them. The static constructor builds one
 * PropertyMetadata per property, then wraps getter and setter lambdas in typed descriptors that
 * other code uses to edit properties without knowing the concrete type. Instance constructors hold
 * the object's write lock while setting the name and running OnAfterInit. Binary undo data, XML
 * attributes and merge all handle the properties in the same order: name, description, public. Two
 * iterator members describe which child collections the method owns and which of them can hold a
 * given child type.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Internal.Db;
using ServiceStudio.ExpressionParser;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Communication;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.CrashAPI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.IO.Compression;
using System.Linq;
using System.Reactive.Disposables;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Schema;
using Flows = ServiceStudio.Model.Flows;


namespace ServiceStudio.Model
{
public static partial class Flows
{
	public sealed partial class ServiceAPIMethod : Flows.AbstractServiceAPIMethod,
		BridaNia.Model.IFlow,
		BridaNia.Model.IFlowSignature,
		BridaNia.Model.IObjectSignature,
		BridaNia.Model.IObject,
		BridaNia.Model.Logic.IAction,
		BridaNia.Model.Logic.IActionSignature,
		BridaNia.Model.Logic.IServiceAction,
		BridaNia.Model.Logic.IServiceActionSignature,
		BridaNia.Model.IShareable<BridaNia.Model.Logic.IServiceAction, BridaNia.Model.Logic.IServiceActionSignature>,
		BridaNia.Model.IShareable,
		ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement,
		ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement,
		ServiceStudio.Model.Interfaces.IReferenceableElement,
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
		ServiceStudio.Model.Interfaces.IObjectWithWritableName,
		ServiceStudio.Model.Interfaces.IObjectWithDescription,
		ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget,
		ServiceStudio.Model.Interfaces.IObjectWithChangeTracking
	{
		/// <summary>
		/// These static accessors read and assign the backing fields directly, so they skip
		/// SetName, the property setters and any change handling those perform; the descriptors
		/// below use the property-based accessors built in the static constructor instead.
		/// </summary>
		private static readonly Func<ServiceAPIMethod, string> _nameGetter = (obj) => obj._name;
		private static readonly Action<ServiceAPIMethod, string> _nameSetter = (obj, val) => obj._name = val;
		private static readonly Func<ServiceAPIMethod, string> _descriptionGetter = (obj) => obj._description;
		private static readonly Action<ServiceAPIMethod, string> _descriptionSetter = (obj, val) => obj._description = val;
		private static readonly Func<ServiceAPIMethod, bool> _publicGetter = (obj) => obj._public;
		private static readonly Action<ServiceAPIMethod, bool> _publicSetter = (obj, val) => obj._public = val;

		/// <summary>
		/// The PropertyMetadata of the Name property
		/// </summary>
		public static readonly PropertyMetadata NamePropertyMetadata;
		/// <summary>
		/// The PropertyMetadata of the Description property
		/// </summary>
		public static readonly PropertyMetadata DescriptionPropertyMetadata;
		/// <summary>
		/// The PropertyMetadata of the Public property
		/// </summary>
		public static readonly PropertyMetadata PublicPropertyMetadata;

		/// <summary>
		/// Descriptor for the <c>Name</c> property of the object kind <c>ServiceAPIMethod</c>.
		/// </summary>
		/// <value>
		/// A property descriptor that provides various features for the reflective manipulation of the referenced property. You can use this
		/// instance wherever a descriptor for that property is required.
		/// </value>
		/// <example>
		/// This object provides the most general way to manipulate a property. The code below, for instance, defines a function to
		/// copy the <c>Name</c> property between two instances of <c>ServiceStudio.Model.Flows.ServiceAPIMethod</c>, irrespective of their concrete type.
		/// <code>
		/// public void CopyProperty(ServiceStudio.Model.Flows.ServiceAPIMethod from, ServiceStudio.Model.Flows.ServiceAPIMethod to)
		/// {
		///   to.Name = from.Name;
		/// }
		/// </code>
		/// </example>
		public static readonly NamePropertyDescriptor<ServiceAPIMethod> NamePropertyDescriptor;

		/// <summary>
		/// Descriptor for the <c>Description</c> property of the object kind <c>ServiceAPIMethod</c>.
		/// </summary>
		/// <value>
		/// A property descriptor that provides various features for the reflective manipulation of the referenced property. You can use this
		/// instance wherever a descriptor for that property is required.
		/// </value>
		/// <example>
		/// This object provides the most general way to manipulate a property. The code below, for instance, defines a function to
		/// copy the <c>Description</c> property between two instances of <c>ServiceStudio.Model.Flows.ServiceAPIMethod</c>, irrespective of their concrete type.
		/// <code>
		/// public void CopyProperty(ServiceStudio.Model.Flows.ServiceAPIMethod from, ServiceStudio.Model.Flows.ServiceAPIMethod to)
		/// {
		///   to.Description = from.Description;
		/// }
		/// </code>
		/// </example>
		public static readonly DescriptionPropertyDescriptor<ServiceAPIMethod> DescriptionPropertyDescriptor;

		/// <summary>
		/// Exposes the static description metadata through the interface, so code that holds only
		/// an IObjectWithDescription can find the metadata without knowing this type.
		/// </summary>
		PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
		{
			get { return ServiceAPIMethod.DescriptionPropertyMetadata; }
		}

		/// <summary>
		/// The complete description is just the Description value; nothing is added to it here.
		/// </summary>
		string IObjectWithDescription.CompleteDescription
		{
			get { return Description; }
		}



		/// <summary>
		/// Descriptor for the <c>Public</c> property of the object kind <c>ServiceAPIMethod</c>.
		/// </summary>
		/// <value>
		/// A property descriptor that provides various features for the reflective manipulation of the referenced property. You can use this
		/// instance wherever a descriptor for that property is required.
		/// </value>
		/// <example>
		/// This object provides the most general way to manipulate a property. The code below, for instance, defines a function to
		/// copy the <c>Public</c> property between two instances of <c>ServiceStudio.Model.Flows.ServiceAPIMethod</c>, irrespective of their concrete type.
		/// <code>
		/// public void CopyProperty(ServiceStudio.Model.Flows.ServiceAPIMethod from, ServiceStudio.Model.Flows.ServiceAPIMethod to)
		/// {
		///   to.Public = from.Public;
		/// }
		/// </code>
		/// </example>
		public static readonly BooleanPropertyDescriptor<ServiceAPIMethod> PublicPropertyDescriptor;





		/// <summary>
		/// The descriptors look up their metadata through lambdas that read the static fields when
		/// called, not when built, so they keep working even though the metadata and descriptors
		/// are assigned in separate statements.
		/// </summary>
		static ServiceAPIMethod() {


			// Property key and display name are both "Name", and the default value is an empty
			// string; the remaining booleans are positional flags whose meaning comes from the
			// PropertyMetadata constructor. Several of these flags differ between the three
			// properties, so copying one block to add a property needs each flag checked.
			NamePropertyMetadata = new PropertyMetadata(
				"Name",
				"Name",
				true,
				String.Empty,
				false,
				false,
				false,
				false,
				false,
				true,
				false,
				true,
				false,
				false,
				false,
				true,
				false,
				false,
				null
			);
			// Built in the same way as the name metadata, with the same key, display name and
			// empty-string default pattern, but with a different set of flags enabled.
			DescriptionPropertyMetadata = new PropertyMetadata(
				"Description",
				"Description",
				true,
				String.Empty,
				true,
				false,
				false,
				false,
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
				null
			);
			// The public flag's metadata also uses an empty-string default even though the field
			// is a bool; the descriptor below supplies false as its default value.
			PublicPropertyMetadata = new PropertyMetadata(
				"Public",
				"Public",
				true,
				String.Empty,
				true,
				false,
				false,
				false,
				false,
				false,
				true,
				false,
				false,
				false,
				false,
				false,
				false,
				false,
				null
			);

			// Unlike the static field accessors at the top of the class, these lambdas go through
			// Name, SetName, Description and Public, so an edit made through a descriptor runs
			// whatever those members do.
			Func<ServiceAPIMethod, string> nameGetter = (obj) => obj.Name;
			Action<ServiceAPIMethod, string> nameSetter = (obj, val) => obj.SetName(val);
			Func<ServiceAPIMethod, string> descriptionGetter = (obj) => obj.Description;
			Action<ServiceAPIMethod, string> descriptionSetter = (obj, val) => obj.Description = val;
			Func<ServiceAPIMethod, bool> publicGetter = (obj) => obj.Public;
			Action<ServiceAPIMethod, bool> publicSetter = (obj, val) => obj.Public = val;

			// The name descriptor reports null as its default value; the last argument is the
			// lambda that returns the matching metadata to the descriptor.
			NamePropertyDescriptor = new NamePropertyDescriptor<ServiceAPIMethod>(
				new PropertyDescriptorInfo(
				  PropertyType.NameProperty,
				  "Name",
				  "Name",
				  null,
				  null,
				  false,
				  false,
				  false,
				  true,
				  true,
				  false,
				  false,
				  defaultValue: obj => null,
				  null
				),
				__pd => NamePropertyMetadata, //the routine for retrieving the property metadata,
				nameGetter,
				nameSetter
			);
			// Same shape as the name descriptor, but one of the positional booleans is true here,
			// and its default value is also null.
			DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<ServiceAPIMethod>(
				new PropertyDescriptorInfo(
				  PropertyType.Description,
				  "Description",
				  "Description",
				  null,
				  null,
				  false,
				  false,
				  false,
				  true,
				  true,
				  true,
				  false,
				  defaultValue: obj => null,
				  null
				),
				__pd => DescriptionPropertyMetadata, //the routine for retrieving the property metadata,
				descriptionGetter,
				descriptionSetter
			);
			// The Boolean descriptor for the public flag defaults to false, which matches the
			// default value of an unset bool field.
			PublicPropertyDescriptor = new BooleanPropertyDescriptor<ServiceAPIMethod>(
				new PropertyDescriptorInfo(
				  PropertyType.Boolean,
				  "Public",
				  "Public",
				  null,
				  null,
				  false,
				  false,
				  false,
				  true,
				  true,
				  false,
				  false,
				  defaultValue: obj => false,
				  null
				),
				__pd => PublicPropertyMetadata, //the routine for retrieving the property metadata,
				publicGetter,
				publicSetter
			);


		}


			/// <summary>
			/// Passes an ESpace on as an IParent of this type by casting it, so the cast fails at
			/// run time if the given object does not implement that interface.
			/// </summary>
			public ServiceAPIMethod(ESpace parent, string name) : this((IParent<ServiceAPIMethod>) parent, name) {
			}

			/// <summary>
			/// The base constructor reads parent.AsAbstractObject, so a null parent fails before
			/// the body runs. The write lock covers both SetName and OnAfterInit and is released in
			/// the finally block even if either one throws.
			/// </summary>
			public ServiceAPIMethod(IParent<ServiceAPIMethod> parent, string name) : base(parent.AsAbstractObject) {
				EnterWriteLock();
				try {
					SetName(name);
					OnAfterInit();
				}
				finally {
					ExitWriteLock();
				}
			}


			/// <summary>
			/// Only passes the key to the base; the name and description stay null and the public
			/// flag stays false until something else fills them.
			/// </summary>
			private ServiceAPIMethod(ObjectKey key) : base(key) {
			}
			/// <summary>
			/// Same locking and initialisation steps as the public constructor, but the caller also
			/// supplies the object key, which goes to the base along with the parent.
			/// </summary>
			[ModelAPIConstructorAttribute()]
			internal ServiceAPIMethod(IParent<ServiceAPIMethod> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key) {
				EnterWriteLock();
				try {
					SetName(name);
					OnAfterInit();
				}
				finally {
					ExitWriteLock();
				}
			}


			/// <summary>
			/// Reads the fields straight into the backing store, skipping SetName, after the base
			/// constructor has read its own part. The order (name, description, public) must match
			/// the order in which Serialize writes them, or each value lands in the wrong field.
			/// </summary>
			public ServiceAPIMethod(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
			reader.Read(out _name);
			reader.Read(out _description);
			reader.Read(out _public);
			}


		/// <summary>
		/// Writes the base data first, then each field only when the writer says its metadata
		/// should be serialized. The order matches the reading constructor above.
		/// </summary>
		public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
			base.Serialize(writer);
			if (writer.ShouldSerialize(NamePropertyMetadata)) {
				writer.Write(_name);
			}
			if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
				writer.Write(_description);
			}
			if (writer.ShouldSerialize(PublicPropertyMetadata)) {
				writer.Write(_public);
			}
		}


		/// <summary>
		/// Assigns the backing fields directly from the loader, using the metadata as key, so
		/// loading does not pass through the property setters. The base properties are loaded
		/// first.
		/// </summary>
		public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);
			_name = loader.GetString(NamePropertyMetadata);
			_description = loader.GetString(DescriptionPropertyMetadata);
			_public = loader.GetBoolean(PublicPropertyMetadata);
		}


		/// <summary>
		/// Each attribute is added only when the saver decides that this object's property should
		/// be saved; properties it skips leave no attribute at all.
		/// </summary>
		public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, NamePropertyMetadata)) {
				saver.AddAttribute(NamePropertyMetadata, _name);
			}
			if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
				saver.AddAttribute(DescriptionPropertyMetadata, _description);
			}
			if (saver.ShouldSave(this, PublicPropertyMetadata)) {
				saver.AddAttribute(PublicPropertyMetadata, _public);
			}
		}







		/// <summary>
		/// Always false for this type, whatever the context of the reference.
		/// </summary>
		public bool HiddenWhenIndirectlyReferenced
		{
			get { return false; }
		}




	/// <summary>
	/// Runs after a merge with a predicate that reports which properties the merge set. For each of
	/// the three properties that was set, it raises OnPropertyUpdate, after the base class has done
	/// the same for its own properties.
	/// </summary>
	protected override void CallEventsForMergedProperties (Func<PropertyMetadata, Boolean> wasSet)
	{
		base.CallEventsForMergedProperties(wasSet);



		if (wasSet(NamePropertyMetadata))
		{
		
						OnPropertyUpdate(NamePropertyMetadata);
		
		}
		if (wasSet(DescriptionPropertyMetadata))
		{
		
						OnPropertyUpdate(DescriptionPropertyMetadata);
		
		}
		if (wasSet(PublicPropertyMetadata))
		{
		
						OnPropertyUpdate(PublicPropertyMetadata);
		
		}
	}


		/// <summary>
		/// Treats the matched foreign object as a ServiceAPIMethod, so a match of another type
		/// throws InvalidCastException here. For each property, it either records the metadata in
		/// skippedProperties or copies the foreign value with SetReason.Merge. For example, if only
		/// Description is skipped, the set gains DescriptionPropertyMetadata while the name and
		/// public flag are copied from the foreign object.
		/// </summary>
		internal override void MergeRegularProperties (HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			var matchObject = (ServiceAPIMethod)Match.ForeignObject;
			if (Match.SkipProperty(NamePropertyMetadata)) {
				skippedProperties.Add(NamePropertyMetadata);
			} else {
				SetName(matchObject.Name, SetReason.Merge);
			}
			if (Match.SkipProperty(DescriptionPropertyMetadata)) {
				skippedProperties.Add(DescriptionPropertyMetadata);
			} else {
				SetDescription(matchObject.Description, SetReason.Merge);
			}
			if (Match.SkipProperty(PublicPropertyMetadata)) {
				skippedProperties.Add(PublicPropertyMetadata);
			} else {
				SetPublic(matchObject.Public, SetReason.Merge);
			}
		}

		//Scoping
		protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
		{
			// Never excluded from a scope, whatever the context or the property being edited.
			return false;
		}


		#region Scoping implementation
		/// <summary>
		/// Every scope lookup gets a new entry that wraps this method together with the given
		/// parent and context.
		/// </summary>
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			return new ServiceAPIMethodScopeEntry(parent, context, this);
		}

/// <summary>
/// Supplies the type-specific cache that the base class uses for this method's top-level scope
/// entries.
/// </summary>
protected override ScopeCache CreateTopLevelScopeEntriesCache() {
	return new ServiceAPIMethodScopeCache(this);
}
		#endregion Scoping implementation
		
	/// <summary>
	/// A service API method must always have a name.
	/// </summary>
	bool IObjectWithWritableName.NameIsOptional { get { return false; } }
	
	/// <summary>
	/// Returns the same static descriptor as the public field, for code that only sees the
	/// interface.
	/// </summary>
	PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

		/// <summary>
		/// Cache for SpecificPropertyCollection; it stays null until that property is first read.
		/// </summary>
		private List<IPropertyDescriptor> specificProperties;

		/// <summary>
		/// Built once on first read, in the order Name, Description, Image (from the base class),
		/// Public. Later reads return the same list instance, so a caller that changes the list
		/// changes it for every later caller.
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
						DescriptionPropertyDescriptor,
						Flows.AbstractServiceAPIMethod.ImagePropertyDescriptor,
						PublicPropertyDescriptor
					};
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// Matches the type argument by exact equality, not by assignability, so a subtype that is
		/// not listed falls through to the final branch. For example, Nodes.If yields only the
		/// not-shown-nodes collection, while AbstractVariable yields the local variables and both
		/// parameter collections. Because this is an iterator, no branch runs until the result is
		/// enumerated.
		/// </summary>
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{ 
			if (typeof(Type) == typeof(AbstractNode)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractVariable)) {
				// Variables may live as local variables or as input or output parameters, so all
				// three collections are returned.
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IDestination)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter)) {
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IInputParameter)) {
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IInputParametersProvider)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
				// Intermediate objects map only to the metadata collection; it appears in no other
				// branch.
				yield return AbstractFlow.MetadataCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue)) {
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IParameter)) {
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IReferedByName)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IReferenceableElement)) {
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.ITestableObject)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Interfaces.IWatchable)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.Assign)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.Comment)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.DataSet)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.End)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.ForEach)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.If)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.RaiseError)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.Start)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.Switch)) {
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
			} else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
			} else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
			} else {
				// Yields nothing for an unlisted type. The type check here runs only when the
				// sequence is enumerated, not when the method is called.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}

		/// <summary>
		/// Lists every child collection of the method in a fixed order: text resources, input
		/// parameters, output parameters, local variables, shown nodes, not-shown nodes, metadata.
		/// Each read produces a new iterator.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			get { 
				// The text resources collection is listed here but is not returned for any type by
				// the method above, so lookups by child type never reach it.
				yield return TextResourcesCollectionMetadata;
				yield return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
				yield return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.MetadataCollectionMetadata;
			}
		}

	}
}
}
