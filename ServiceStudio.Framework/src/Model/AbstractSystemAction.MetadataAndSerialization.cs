/*
 * Holds the metadata, serialization, XML load and save, merge and property-descriptor plumbing for
 * a system action's description, input parameters, output parameters and structures. The static
 * constructor builds field getter and setter delegates and metadata objects once per type. Each
 * instance path (binary write, undo read, XML attributes and children, merge) checks those
 * metadata objects to decide whether a member takes part. The undo constructor reads the
 * description and the three collections in the same order Serialize writes them. Property
 * descriptor lists are static, built lazily and shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Concurrency;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model {
	
	public static partial class Flows {
		public abstract partial class AbstractSystemAction : AbstractStandaloneActionFlow, IObjectWithDescription, IInputParametersProvider, IAction {
			/// <summary>
			/// These delegates read and write the backing fields directly, skipping the public
			/// properties; they are assigned once in the static constructor.
			/// </summary>
			private static readonly Func<AbstractSystemAction, string> _descriptionGetter;
			private static readonly Func<AbstractSystemAction, ISSSequence<Variables.GenericInputParameter>> _inputParametersGetter;
			private static readonly Func<AbstractSystemAction, ISSSequence<Variables.GenericOutputParameter>> _outputParametersGetter;
			private static readonly Func<AbstractSystemAction, ISSCollection<SystemActionStructure>> _structuresGetter;
			private static readonly Action<AbstractSystemAction, string> _descriptionSetter;
			private static readonly Action<AbstractSystemAction, ISSSequence<Variables.GenericInputParameter>> _inputParametersSetter;
			private static readonly Action<AbstractSystemAction, ISSSequence<Variables.GenericOutputParameter>> _outputParametersSetter;
			private static readonly Action<AbstractSystemAction, ISSCollection<SystemActionStructure>> _structuresSetter;
			/// <summary>
			/// The metadata objects identify each member to serializers, loaders, savers and merge
			/// code, which gate their work on them through ShouldSerialize, ShouldLoad, ShouldSave
			/// and SkipProperty.
			/// </summary>
			public static readonly PropertyMetadata DescriptionPropertyMetadata;
			public static readonly CollectionMetadata InputParametersCollectionMetadata;
			public static readonly CollectionMetadata OutputParametersCollectionMetadata;
			public static readonly CollectionMetadata StructuresCollectionMetadata;
			public static readonly DescriptionPropertyDescriptor<AbstractSystemAction> DescriptionPropertyDescriptor;
			/// <summary>
			/// Built lazily on first access; propertyCollection is filled under a lock on the type,
			/// and inheritedProperties stays an empty list in this class.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			#region Metadata

			/// <summary>
			/// Runs once before the type is first used. DescriptionPropertyMetadata is assigned
			/// before DescriptionPropertyDescriptor, whose metadata lambda returns it.
			/// </summary>
			static AbstractSystemAction() {
				_descriptionGetter = obj => obj._description;
				_descriptionSetter = (obj, val) => obj._description = val;
				DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
				_inputParametersGetter = obj => obj._inputParameters;
				_inputParametersSetter = (obj, val) => obj._inputParameters = val;
				_outputParametersGetter = obj => obj._outputParameters;
				_outputParametersSetter = (obj, val) => obj._outputParameters = val;
				_structuresGetter = obj => obj._structures;
				_structuresSetter = (obj, val) => obj._structures = val;
				// The three collection metadata differ in their CollectionIndex, element kind type
				// and several flags; only Structures passes the name "Structures" and the category
				// "Data" instead of null and "All".
				InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.GenericInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
				OutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.OutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.GenericOutputParameter.Kind), true, false, false, true, false, true, false, false, false, false);
				StructuresCollectionMetadata = new CollectionMetadata(CollectionIndex.Structures, "Structures", false, true, false, false, true, true, false, "Structures", "Data", false, typeof(SystemActionStructure.Kind), false, false, false, false, false, false, false, false, false, false);
				DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractSystemAction>(
					new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", (string)null, (string)null, false, false, false, true, true, true, false, (IObject obj) => null, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null),
					o => DescriptionPropertyMetadata,
					obj => obj.Description,
					(obj, val) => obj.Description = val);
			}

			#endregion

			#region Constructors & Destructors

			/// <summary>
			/// Every constructor starts the three collections as empty instances, so later code
			/// never sees them null. The empty try still takes and releases the object's write
			/// lock, and the finally guarantees the release.
			/// </summary>
			protected AbstractSystemAction(AbstractObject parent) : base(parent) {
				this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
				this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
				this._structures = Collections.EmptyCollection<SystemActionStructure>();
				EnterWriteLock();
				try { } finally { ExitWriteLock(); }
			}

			/// <summary>
			/// The key-only constructor sets the same empty defaults but does not take the write
			/// lock.
			/// </summary>
			protected AbstractSystemAction(ObjectKey key) : base(key) {
				this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
				this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
				this._structures = Collections.EmptyCollection<SystemActionStructure>();
			}

			protected internal AbstractSystemAction(AbstractObject parent, ObjectKey key) : base(parent, key) {
				this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
				this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
				this._structures = Collections.EmptyCollection<SystemActionStructure>();
				EnterWriteLock();
				try { } finally { ExitWriteLock(); }
			}

			#endregion

			#region Serialization Methods

			/// <summary>
			/// Reads the description and then the three collections in the same order Serialize
			/// writes them, after the base class has read its own data.
			/// </summary>
			protected AbstractSystemAction(IUndoDeserializer reader) : base(reader) {
				// Inline Properties
				this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
				this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
				this._structures = Collections.EmptyCollection<SystemActionStructure>();
				reader.Read(out this._description);
				
				// Inline Collections
				reader.Read(out this._inputParameters);
				// A null read result is replaced by an empty collection, keeping the never-null
				// rule the other constructors set up.
				if (this._inputParameters == null) {
					this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
				}
				reader.Read(out this._outputParameters);
				if (this._outputParameters == null) {
					this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
				}
				reader.Read(out this._structures);
				if (this._structures == null) {
					this._structures = Collections.EmptyCollection<SystemActionStructure>();
				}
			}

			/// <summary>
			/// The base data is written first, matching the undo constructor, which calls
			/// base(reader) before reading this class's fields. The description is written from the
			/// field and the collections through their public properties.
			/// </summary>
			public override void Serialize(IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
					writer.Write(this._description);
				}
				if (writer.ShouldSerialize(InputParametersCollectionMetadata)) {
					writer.Write<Variables.GenericInputParameter>(InputParameters);
				}
				if (writer.ShouldSerialize(OutputParametersCollectionMetadata)) {
					writer.Write<Variables.GenericOutputParameter>(OutputParameters);
				}
				if (writer.ShouldSerialize(StructuresCollectionMetadata)) {
					writer.Write<SystemActionStructure>(Structures);
				}
			}

			
			/// <summary>
			/// Method used to load Attributes (Metadata and Properties).
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				// Overwrites the current description with the value the loader returns for this
				// metadata.
				this._description = loader.GetString(DescriptionPropertyMetadata);
			}

			/// <summary>
			/// Method used to save Attributes (Metadata and Properties).
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				// The attribute is written only when the saver accepts this object and metadata.
				if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
					saver.AddAttribute(DescriptionPropertyMetadata, this._description);
				}
			}
			
			/// <summary>
			/// Inner Method used to load children objects. Child objects are not retrieved and their values are not setted. 
			/// Just objects are created and getter/setter information is saved to be loaded only when needed (LazyLoad).
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader) {
				// Input and output parameters are loaded as ordinary children. Structures go
				// through LoadCacheableChildren, and its result is stored in _structuresIsLoaded.
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(InputParametersCollectionMetadata)) {
					loader.LoadChildren(this, (CollectionIndex)InputParametersCollectionMetadata.Index);
				}
				if (loader.ShouldLoad(OutputParametersCollectionMetadata)) {
					loader.LoadChildren(this, (CollectionIndex)OutputParametersCollectionMetadata.Index);
				}
				if (loader.ShouldLoad(StructuresCollectionMetadata)) {
					this._structuresIsLoaded = loader.LoadCacheableChildren(this, (CollectionIndex)StructuresCollectionMetadata.Index);
				}
			}

			/// <summary>
			/// Save children.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver) {
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, InputParametersCollectionMetadata)) {
					saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
				}
				if (saver.ShouldSave(this, OutputParametersCollectionMetadata)) {
					saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
				}
				if (saver.ShouldSave(this, StructuresCollectionMetadata)) {
					// Structures are sorted by Key before saving, so the written order does not
					// depend on the collection's iteration order; the count is passed separately
					// from the sorted sequence.
					saver.SaveCacheableChildren(this, StructuresCollectionMetadata, Structures.OrderBy(o => o.Key), this.Structures.Count);
				}
			}
			#endregion
			
			#region IInputParametersProvider

			/// <summary>
			/// Exposes the input parameters through the interface, casting each element to
			/// IInputParameter.
			/// </summary>
			IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters {
				get { return this.InputParameters.Cast<IInputParameter>(); }
			}

			bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter {
				// True only when the action is not read-only and the input parameter kind may be
				// imported into this object.
				get { return !this.IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance, _ => null); }
			}

			AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind {
				get { return Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance; }
			}

			IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type) {
				// Checks the same MayAddNewParameter rule and throws InvalidOperationException
				// when it fails. The new parameter is created with this action as parent and its
				// Type set in the initializer.
				if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter) {
					throw new InvalidOperationException("Cannot add parameters because the object is readonly");
				}
				return new Variables.GenericInputParameter(this, name) { Type = type };
			}
			#endregion

			#region Events

			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
				base.InnerOnAfterCollectionUpdate(collection, reason);
				// Only a moved child of the input parameters collection triggers this step: every
				// ParsedExpression that refers to this action is rebound. Other reasons and
				// collections get only the base handling.
				if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata) {
					this.ReferersOfType<ServiceStudio.Expressions.ParsedExpression>().Apply(delegate(ServiceStudio.Expressions.ParsedExpression expr) {
						expr.Rebind();
					});
				}
			}

			#endregion

			#region Merge

			/// <summary>
			/// After a merge, a property update is raised for the description only when the merge
			/// set it.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(DescriptionPropertyMetadata)) {
					OnPropertyUpdate(DescriptionPropertyMetadata);
				}
			}

			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				// Match must be non-null here; the foreign object is cast to AbstractSystemAction,
				// so a foreign object of another type throws InvalidCastException.
				AbstractSystemAction foreignActionFlow = (AbstractSystemAction) Match!.ForeignObject;

				// MERGE PROPERTY 'DESCRIPTION'
				if (MergeExtensions.SkipProperty(Match, DescriptionPropertyMetadata)) {
					// A skipped description is recorded so the caller can see which properties the
					// merge left alone. Otherwise the foreign value is copied with
					// SetReason.Merge.
					skippedProperties.Add(DescriptionPropertyMetadata);
				}
				else {
					SetDescription(foreignActionFlow.Description, SetReason.Merge);
				}
			}

			#endregion

			#region Shared

			PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
				get { return DescriptionPropertyMetadata; }
			}

			/// <summary>
			/// The complete description is just the Description property, with nothing added.
			/// </summary>
			string IObjectWithDescription.CompleteDescription {
				get { return this.Description; }
			}

			#endregion

			protected override List<IPropertyDescriptor> SpecificPropertyCollection {
				get {
					// The list is built once and reused. It has no lock of its own;
					// PropertyCollection calls it while holding the type lock.
					if (specificProperties == null) {
						specificProperties = new List<IPropertyDescriptor>() 
						{ 
							DescriptionPropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor((CollectionIndex)InputParametersCollectionMetadata.Index, "InputParameters"),
							new ChildrenWrapperPropertyDescriptor((CollectionIndex)OutputParametersCollectionMetadata.Index, "OutputParameters"),
							new ChildrenWrapperPropertyDescriptor((CollectionIndex)StructuresCollectionMetadata.Index, "Structures")
						};
					}
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection {
				get {
					// PropertyCollection properties are shared among objects of the same type, 
					// so changes to this collection must be synchronized
					lock (typeof(AbstractSystemAction)) {
						if (inheritedProperties == null) {
							inheritedProperties = new List<IPropertyDescriptor>();
						}
						// Because inheritedProperties is empty, the first build holds the four
						// specific descriptors (Description, InputParameters, OutputParameters,
						// Structures), and CustomizePropertiesOrder then reorders them in place.
						// Later calls return the same list.
						if (propertyCollection == null) {
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}

						return propertyCollection;
					}
				}
			} //PropertyCollection



			/// <summary>
			/// Explicit IAction implementation that forwards to the class's own LocalVariables.
			/// </summary>
			ISSSequence<Variables.LocalVariable> IAction.LocalVariables {
				get { return this.LocalVariables; }
			}

			/// <summary>
			/// These proxies return the structures field typed as the non-generic ISSCollection or
			/// as an enumerable of SystemActionStructure.
			/// </summary>
			private ISSCollection _structuresGetSetProxy() { return this._structures; }

	private ISSCollection _structuresGetProxy() { return this._structures; }

	private System.Collections.Generic.IEnumerable<SystemActionStructure> _structuresForeachProxy() { return this._structures; }
		}
	}
}
