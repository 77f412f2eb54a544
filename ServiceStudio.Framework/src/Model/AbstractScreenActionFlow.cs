/*
 * Defines the name, description and local-variable storage of an abstract screen action flow,
 * along with the static metadata and property descriptors that describe them. A static constructor
 * wires the getter/setter delegates and descriptors once. Instance constructors start local
 * variables as an empty sequence and set the name under the write lock. Binary undo serialization
 * and XML load/save handle the same three members in a fixed order, merge copies them from a
 * matched foreign object, and a name change invalidates compilation-related hashes on direct child
 * nodes.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public abstract partial class AbstractScreenActionFlow : AbstractContentNodeActionFlow, IObjectWithDescription, IObjectWithWritableName
		{
			/// <summary>
			/// Field accessor delegates built once in the static constructor; the setters write the
			/// fields directly, with no normalization, locking or update events.
			/// </summary>
			private static readonly Func<AbstractScreenActionFlow, string> _nameGetter;
			private static readonly Func<AbstractScreenActionFlow, string> _descriptionGetter;
			private static readonly Func<AbstractScreenActionFlow, ISSSequence<Variables.LocalVariable>> _localVariablesGetter;
			private static readonly Action<AbstractScreenActionFlow, string> _nameSetter;
			private static readonly Action<AbstractScreenActionFlow, string> _descriptionSetter;
			private static readonly Action<AbstractScreenActionFlow, ISSSequence<Variables.LocalVariable>> _localVariablesSetter;
			/// <summary>
			/// Metadata keys for each member. Serialization, XML saving, merge and the dependents
			/// cache all compare against these same instances, which the static constructor creates
			/// before any of those paths can run.
			/// </summary>
			public static readonly PropertyMetadata NamePropertyMetadata;
			public static readonly PropertyMetadata DescriptionPropertyMetadata;
			public static readonly CollectionMetadata LocalVariablesCollectionMetadata;
			public static readonly NamePropertyDescriptor<AbstractScreenActionFlow> NamePropertyDescriptor;
			public static readonly DescriptionPropertyDescriptor<AbstractScreenActionFlow> DescriptionPropertyDescriptor;
			/// <summary>
			/// Lazily built descriptor lists shared by every instance of this type;
			/// PropertyCollection guards the last two with a lock on the type object.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Runs once, before the type is first used. The descriptors read through Name and
			/// Description and write through SetName and the Description setter. Edits made through
			/// a descriptor therefore go through the setters, unlike the raw field delegates above.
			/// </summary>
			static AbstractScreenActionFlow()
			{
				_nameGetter = (AbstractScreenActionFlow obj) => obj._name;
				_nameSetter = (AbstractScreenActionFlow obj, string val) => obj._name = val;
				_descriptionGetter = (AbstractScreenActionFlow obj) => obj._description;
				_descriptionSetter = (AbstractScreenActionFlow obj, string val) => obj._description = val;
				NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
				DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
				_localVariablesGetter = (AbstractScreenActionFlow obj) => obj._localVariables;
				_localVariablesSetter = (AbstractScreenActionFlow obj, ISSSequence<Variables.LocalVariable> val) => obj._localVariables = val;
				LocalVariablesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.LocalVariables, "LocalVariables", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.LocalVariable.Kind), false, false, false, false, false, false, false, false, false, false);
				NamePropertyDescriptor = new NamePropertyDescriptor<AbstractScreenActionFlow>(new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, (IObject obj) => null, null), (AbstractScreenActionFlow o) => NamePropertyMetadata, (AbstractScreenActionFlow obj) => obj.Name, (AbstractScreenActionFlow obj, string val) => obj.SetName(val));
				DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractScreenActionFlow>(new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, (IObject obj) => null, null), (AbstractScreenActionFlow o) => DescriptionPropertyMetadata, (AbstractScreenActionFlow obj) => obj.Description, (AbstractScreenActionFlow obj, string val) => obj.Description = val);
			}

			/// <summary>
			/// Local variables start as the empty sequence so the collection is never null. The
			/// name is then set inside the write lock, and the finally block releases the lock even
			/// if SetName throws.
			/// </summary>
			protected AbstractScreenActionFlow(AbstractObject parent, string name) : base(parent) {
				_localVariables = Collections.EmptySequence<Variables.LocalVariable>();
				EnterWriteLock();
				try {
					SetName(name);
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Key-only construction leaves the name unset; only the local-variable collection is
			/// initialized.
			/// </summary>
			protected AbstractScreenActionFlow(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
				_localVariables = Collections.EmptySequence<Variables.LocalVariable>();
			}

			protected internal AbstractScreenActionFlow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key) {
				_localVariables = Collections.EmptySequence<Variables.LocalVariable>();
				EnterWriteLock();
				try {
					SetName(name);
				} finally {
					ExitWriteLock();
				}
			}

			#region Serialization

			/// <summary>
			/// Reads name, description and local variables in the same order Serialize writes them
			/// after the base data; changing one order without the other misaligns every later
			/// read. A null sequence read back is replaced with the empty sequence to keep the
			/// collection non-null.
			/// </summary>
			protected AbstractScreenActionFlow(IUndoDeserializer reader) : base(reader) {
				_localVariables = Collections.EmptySequence<Variables.LocalVariable>();
				reader.Read(out _name);
				reader.Read(out _description);
				reader.Read<ISSSequence<Variables.LocalVariable>>(out _localVariables);
				if (_localVariables == null) {
					_localVariables = Collections.EmptySequence<Variables.LocalVariable>();
				}
			}

			/// <summary>
			/// Writes the base data first, then writes each member only if the writer's
			/// ShouldSerialize accepts its metadata.
			/// </summary>
			public override void Serialize(IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(NamePropertyMetadata)) {
					writer.Write(_name);
				}
				if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
					writer.Write(_description);
				}
				if (writer.ShouldSerialize(LocalVariablesCollectionMetadata)) {
					writer.Write<Variables.LocalVariable>(LocalVariables);
				}
			}

			/// <summary>
			/// Assigns the fields directly rather than through the setters, so loading attributes
			/// runs no setter logic and raises no property-update event.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_name = loader.GetString(NamePropertyMetadata);
				_description = loader.GetString(DescriptionPropertyMetadata);
			}

			public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, NamePropertyMetadata)) {
					saver.AddAttribute(NamePropertyMetadata, _name);
				}
				if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
					saver.AddAttribute(DescriptionPropertyMetadata, _description);
				}
			}

			/// <summary>
			/// Local variables are loaded as child objects under their collection index, not as
			/// attributes; SaveChildren is the matching writer.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(LocalVariablesCollectionMetadata)) {
					loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.LocalVariables);
				}
			}

			public override void SaveChildren(IXmlSerializer saver) {
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, LocalVariablesCollectionMetadata)) {
					saver.SaveChildren(this, LocalVariablesCollectionMetadata, LocalVariables, LocalVariables.Count);
				}
			}

			/// <summary>
			/// Performs the callback to update the name and/or description UI
			/// after the properties have been modified (by clone, merge, etc).
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				// Base events fire first. Only the properties the predicate reports as set raise
				// an update, so untouched properties stay silent.
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(NamePropertyMetadata)) {
					OnPropertyUpdate(NamePropertyMetadata);
				}
				if (wasSet(DescriptionPropertyMetadata)) {
					OnPropertyUpdate(DescriptionPropertyMetadata);
				}
			}

			/// <summary>
			/// Match.ForeignObject is cast to this type, so the matched object must be an
			/// AbstractScreenActionFlow or the cast throws. For name and description, a property
			/// the match says to skip is added to skippedProperties and left unchanged; otherwise
			/// the foreign value is copied with SetReason.Merge.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				AbstractScreenActionFlow foreignObj = (AbstractScreenActionFlow)Match.ForeignObject;
				if (Match.SkipProperty(NamePropertyMetadata)) {
					skippedProperties.Add(NamePropertyMetadata);
				}
				else {
					SetName(foreignObj.Name, SetReason.Merge);
				}
				if (Match.SkipProperty(DescriptionPropertyMetadata)) {
					skippedProperties.Add(DescriptionPropertyMetadata);
				}
				else {
					SetDescription(foreignObj.Description, SetReason.Merge);
				}
			}
			#endregion

			#region Properties

			/// <summary>
			/// Built on first access and cached in a static field shared by all instances; unlike
			/// PropertyCollection, this getter takes no lock.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ?? (specificProperties = new List<IPropertyDescriptor> {
				NamePropertyDescriptor,
				DescriptionPropertyDescriptor,
				new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.LocalVariables, "LocalVariables")
			});

			/// <summary>
			/// Combines inherited and specific descriptors once, under a lock on the type object,
			/// then lets CustomizePropertiesOrder rearrange the list in place. In this class
			/// inheritedProperties is only ever set to an empty list. The result therefore holds
			/// just Name, Description and the LocalVariables wrapper, in whatever order the
			/// customization leaves them.
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection {
				get {
					#region Property lock
					lock (typeof(AbstractScreenActionFlow)) {
						if (inheritedProperties == null) {
							inheritedProperties = new List<IPropertyDescriptor>();
						}
						if (propertyCollection == null) {
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}

						return propertyCollection;
					}
					#endregion
				}
			}
			#endregion

			#region NameAndDescription
		#region Name

			/// <summary>
			/// The name is required for this type.
			/// </summary>
			bool IObjectWithWritableName.NameIsOptional => false;

			PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
		#endregion

		#region Description

			PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;

			/// <summary>
			/// The complete description is the Description value alone, with nothing appended.
			/// </summary>
			string IObjectWithDescription.CompleteDescription => Description;
		#endregion
			#endregion

			#region Dependents cache

		/// <summary>
		/// Acts only on a name change. Direct child content nodes of both node families lose their
		/// Compilation, Debugger and CompilationInterface hashes. WebScreen and WebBlock children
		/// lose Compilation and Debugger hashes, and process activities lose only
		/// CompilationInterface. Other changes are left entirely to the base class, and deeper
		/// descendants are not visited.
		/// </summary>
		protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
			base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
			if (metadata == NamePropertyMetadata) {
				this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
				this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface));
				this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
				this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface));
				this.GetDirectChildrenOfType<NRNodes.WebScreen>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
				this.GetDirectChildrenOfType<NRNodes.WebBlock>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger));
				this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface));
			}
		}

		/// <summary>
		/// Adding or removing a referer drops this object's cached self-verification result, after
		/// the base invalidation.
		/// </summary>
		protected override void InvalidateDependentsOnRefererAddedOrRemoved() {
			base.InvalidateDependentsOnRefererAddedOrRemoved();
			InvalidateSelfVerifyCache();
		}
			#endregion

		}
	}
}
