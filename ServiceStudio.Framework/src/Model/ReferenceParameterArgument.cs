/*
 * Models an argument of a web block instance that binds one reference parameter to a variable
 * expression and keeps the parameter's last known name when that binding is lost. The static
 * constructor wires field accessors, metadata and descriptors that the setters, validation, merge
 * and persistence code all share. Every property change goes through a setter that takes the
 * object's write lock, records the old field value through Operations.CreateChangeField and then
 * raises OnPropertyUpdate. The object is saved in two forms: a binary form for undo and XML
 * attributes or child elements. Merge copies the reference and expression from a matched foreign
 * object, mapping references into the local tree.
 */
#pragma warning disable S2953, S1135, S125, IDE0044, IDE0290, CS0618, IDE0060, IDE0011, SYSLIB0011

using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using IX = ServiceStudio.Model.Interfaces;
using PD = ServiceStudio.Model.PropertyDescriptors;
using WebWidgets = ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Model
{

	public sealed partial class ReferenceParameterArgument : AbstractObject, IX.IReferenceParameterArgument, ServiceStudio.Model.Interfaces.IArgument<IReferenceParameter>, ServiceStudio.Model.Interfaces.IIntermediateObject, IX.IObjectWithPropertiesReferedByName
	{
		/// <summary>
		/// Descriptor for the bound parameter; its getter and setter lambdas route through the
		/// public property, so descriptor writes get undo records and referer bookkeeping.
		/// </summary>
		public static readonly ReferedByNamePropertyDescriptor<ReferenceParameterArgument, IReferenceParameter> ReferenceParameterPropertyDescriptor;
		/// <summary>
		/// Descriptor for the saved previous value; it is built with
		/// ReferenceParameterPropertyDescriptor, so it is tied to the reference it stands in for.
		/// </summary>
		public static readonly PreviousValuePropertyDescriptor<ReferenceParameterArgument> PreviousReferenceParameterValuePropertyDescriptor;
		/// <summary>
		/// Descriptor for the Variable expression, which is stored as the single child of
		/// VariableCollectionMetadata's collection rather than as a plain field value.
		/// </summary>
		public static readonly VariableExpressionPropertyDescriptor<ReferenceParameterArgument> VariablePropertyDescriptor;
		/// <summary>
		/// Per-instance cache of the full descriptor list, filled on the first read of Properties.
		/// </summary>
		private System.Collections.Generic.IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Shared lazily built list holding the parameter and variable descriptors; the
		/// previous-value descriptor is left out.
		/// </summary>
		private static System.Collections.Generic.List<IPropertyDescriptor> specificProperties;
		private static System.Collections.Generic.List<IPropertyDescriptor> inheritedProperties;
		/// <summary>
		/// Combined list built once under a lock on the type and then reused by every instance.
		/// </summary>
		private static System.Collections.Generic.List<IPropertyDescriptor> propertyCollection;
		/// <summary>
		/// Kind metadata for this type: tag and display names, which parents may hold it, how the
		/// loader and merge create instances, and which properties and child collections it
		/// declares.
		/// </summary>
		public sealed class Kind : AbstractObjectKind<Kind>, global::ServiceStudio.Model.IIntermediateObjectKind
		{
			#region IAbstractObjectKind implementation
			public override string TagName { get { return "ReferenceParameterArgument"; } }
			public override string DisplayName { get { return "Argument"; } }
			public override bool ExcludeFromAutoDoc { get { return true; } }
			/// <summary>
			/// Loader and merge both use the key-only constructor, which skips OnAfterInit and the
			/// write lock; field values come in afterwards from loading or merging.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) => new ReferenceParameterArgument(key);
			protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) => new ReferenceParameterArgument(key);
			/// <summary>
			/// Only web block instance kinds may hold this argument; Parent depends on this when it
			/// casts GetParent() to AbstractWebBlockInstance.
			/// </summary>
			public override bool IsAllowedInKind(ServiceStudio.Model.AbstractObjectKind parentKind) =>
				BaseIsAllowedInKind(parentKind) &&
				parentKind is ServiceStudio.Model.WebWidgets.AbstractWebBlockInstanceKind;
			public override string DocName { get { return "Argument"; } }
			public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceParameterArgument;
			/// <summary>
			/// Lists only the parameter and the variable; the previous value is bookkeeping and is
			/// not declared as a kind property here.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>> Properties {
				get {
					yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferenceParameterPropertyDescriptor, ReferenceParameterPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)VariablePropertyDescriptor, VariablePropertyMetadata);
				}
			}
			public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties => System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
			public override System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> Children { get { return System.Linq.Enumerable.Empty<global::ServiceStudio.Model.CollectionMetadata>(); } }
			#endregion
			#region IIntermediateObjectKind implementation
			/// <summary>
			/// Returning null and false puts the argument in no property group and keeps any group
			/// out of its name.
			/// </summary>
			string global::ServiceStudio.Model.IIntermediateObjectKind.GetPropertyGroup(IX.IIntermediateObject obj) => null;
			bool global::ServiceStudio.Model.IIntermediateObjectKind.GroupIsPartOfName => false;
			#endregion
		}
		public sealed override AbstractObjectKind AbstractObjectKind => AbstractObjectKind<Kind>.Instance;
		/// <summary>
		/// The order here matters: each metadata object is created before the descriptor that reads
		/// it. VariablePropertyDescriptor receives VariablePropertyMetadata directly, and the
		/// previous-value descriptor receives ReferenceParameterPropertyDescriptor, so both would
		/// get null if their lines were moved up.
		/// </summary>
		static ReferenceParameterArgument()
		{
			// Static getter and setter pairs let Operations.CreateChangeField read and later
			// restore each raw field without going back through the property setters.
			_referenceParameterGetter = (obj) => obj._referenceParameter;
			_referenceParameterSetter = (obj, val) => obj._referenceParameter = val;
			_previousReferenceParameterValueGetter = (obj) => obj._previousReferenceParameterValue;
			_previousReferenceParameterValueSetter = (obj, val) => obj._previousReferenceParameterValue = val;
			ReferenceParameterPropertyMetadata = new PropertyMetadata("ReferenceParameter", "Parameter", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
			PreviousReferenceParameterValuePropertyMetadata = new PropertyMetadata("PreviousReferenceParameterValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);
			VariablePropertyMetadata = new PropertyMetadata("Variable", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
			_variableGetter = (obj) => obj._variable;
			_variableSetter = (obj, val) => obj._variable = val;
			// The variable collection accepts expression kinds only, matching the check in
			// AcceptsKindInCollection.
			VariableCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Variable, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false);
			ReferenceParameterPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<ReferenceParameterArgument, IReferenceParameter>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ReferenceParameterArgumentReferenceParameter, "ReferenceParameter", "ReferenceParameter", null, null, false, false, false, true, true, false, false, (obj) => null, null), (o) => ReferenceParameterPropertyMetadata, (obj) => obj.ReferenceParameter, (obj, val) => obj.ReferenceParameter = val, (obj) => obj.PreviousReferenceParameterValue, (obj, val) => obj.PreviousReferenceParameterValue = val);
			PreviousReferenceParameterValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ReferenceParameterArgument>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ReferenceParameterArgumentPreviousReferenceParameterValue, "PreviousReferenceParameterValue", "PreviousReferenceParameterValue", null, null, true, false, false, false, false, false, false, (obj) => null, null), (o) => PreviousReferenceParameterValuePropertyMetadata, (obj) => obj.PreviousReferenceParameterValue, ReferenceParameterPropertyDescriptor);
			VariablePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.VariableExpressionPropertyDescriptor<ReferenceParameterArgument>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ReferenceParameterArgumentVariable, "Variable", "Variable", null, null, false, false, false, true, true, false, false, (obj) => null, null), (o) => VariablePropertyMetadata, (obj) => obj.Variable, null, null, BridaNia.Model.Implementation.CollectionIndex.Variable, VariablePropertyMetadata);
			
		}
		#region Property to group other properties
		/// <summary>
		/// Only the bound parameter feeds DisplayName; the previous value is also read there, but
		/// only as a fallback.
		/// </summary>
		public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName => new[] { ReferenceParameterPropertyDescriptor };
		#endregion
		#region IIntermediateObject definitions
		global::ServiceStudio.Model.IIntermediateObjectKind IX.IIntermediateObject.IntermediateObjectKind => AbstractObjectKind<Kind>.Instance;
		#endregion
		#region Constructors
		/// <summary>
		/// Typed convenience overload that forwards to the model API constructor through the
		/// IParent cast.
		/// </summary>
		public ReferenceParameterArgument(Model.WebWidgets.AbstractWebBlockInstance parent) : this((ServiceStudio.Model.Interfaces.IParent<ReferenceParameterArgument>)parent)
		{
		}
		[ModelAPIConstructor]
		public ReferenceParameterArgument(ServiceStudio.Model.Interfaces.IParent<ReferenceParameterArgument> parent) : base(parent.AsAbstractObject)
		{
			EnterWriteLock();
			try
			{
				OnAfterInit();
			}
			finally
			{
				ExitWriteLock();
			}
		}
		private ReferenceParameterArgument(BridaNia.ObjectKeys.ObjectKey key) : base(key)
		{
		}
		/// <summary>
		/// Reads the three fields in the order Serialize writes them; any change to one method has
		/// to be made to the other as well.
		/// </summary>
		public ReferenceParameterArgument(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
		{
			reader.Read(out _referenceParameter);
			reader.Read(out _previousReferenceParameterValue);
			reader.Read(out _variable);
		}
		/// <summary>
		/// Each field is written only when the writer's ShouldSerialize accepts its metadata, after
		/// the base object's data.
		/// </summary>
		public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
		{
			base.Serialize(writer);
			if (writer.ShouldSerialize(ReferenceParameterPropertyMetadata)) writer.Write(_referenceParameter);
			if (writer.ShouldSerialize(PreviousReferenceParameterValuePropertyMetadata)) writer.Write(_previousReferenceParameterValue);
			if (writer.ShouldSerialize(VariablePropertyMetadata)) writer.Write(_variable);
		}
		#endregion
		#region Member variables
		private ServiceStudio.Model.Interfaces.IReferenceParameter _referenceParameter;
		private static System.Func<ReferenceParameterArgument, ServiceStudio.Model.Interfaces.IReferenceParameter> _referenceParameterGetter;
		private static System.Action<ReferenceParameterArgument, ServiceStudio.Model.Interfaces.IReferenceParameter> _referenceParameterSetter;
		private global::ServiceStudio.Model.PreviousValue _previousReferenceParameterValue;
		private static System.Func<ReferenceParameterArgument, global::ServiceStudio.Model.PreviousValue> _previousReferenceParameterValueGetter;
		private static System.Action<ReferenceParameterArgument, global::ServiceStudio.Model.PreviousValue> _previousReferenceParameterValueSetter;
		private ServiceStudio.Expressions.AbstractExpression _variable;
		private static System.Func<ReferenceParameterArgument, ServiceStudio.Expressions.AbstractExpression> _variableGetter;
		private static System.Action<ReferenceParameterArgument, ServiceStudio.Expressions.AbstractExpression> _variableSetter;
		#endregion
		#region Properties
		/// <summary>
		/// Setting through the property uses SetReason.PropertyChanged, so clearing it here keeps
		/// no previous value; only ReplaceReferences passes ReferenceReplaced.
		/// </summary>
		public ServiceStudio.Model.Interfaces.IReferenceParameter ReferenceParameter { get { return _referenceParameter; } set { SetReferenceParameter(value, SetReason.PropertyChanged); } }
		/// <summary>
		/// The reference-equality guard makes a same-object assignment a no-op, with no undo record
		/// and no events.
		/// </summary>
		private void SetReferenceParameter(ServiceStudio.Model.Interfaces.IReferenceParameter value, SetReason reason)
		{
			if (!object.ReferenceEquals(_referenceParameter, value))
			{
				EnterWriteLock();
				try
				{
					var oldValue = _referenceParameter;
					// The undo record is taken before the field changes, so it captures the old
					// reference.
					Operations.CreateChangeField(this, _referenceParameterGetter, _referenceParameterSetter, ReferenceParameterPropertyDescriptor.PropertyCSharpType);
					_referenceParameter = value;
					// Referer links are kept in step with the field: the new target gains this
					// object as a referer before the old target loses it.
					if (value != null)
					{
						value.AsAbstractObject.AddReferer(this);
					}
					if (oldValue != null)
					{
						oldValue.AsAbstractObject.RemoveReferer(this);
					}
					// Example: the bound parameter is deleted and ReplaceReferences calls here
					// with null and ReferenceReplaced. The old parameter is wrapped in a
					// PreviousValue, and DisplayName then shows its previous name. A zombie
					// argument skips this step, and binding any non-null parameter discards the
					// saved value.
					if (value == null)
					{
						if (reason == SetReason.ReferenceReplaced && !IsZombie)
						{
							var lastValidReferredSym = oldValue;
							PreviousReferenceParameterValue = new global::ServiceStudio.Model.PreviousValue(this, lastValidReferredSym);
						}
					}
					else
					{
						PreviousReferenceParameterValue = null;
					}
					OnPropertyUpdate(ReferenceParameterPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		public global::ServiceStudio.Model.PreviousValue PreviousReferenceParameterValue { get { return _previousReferenceParameterValue; } private set { SetPreviousReferenceParameterValue(value, SetReason.PropertyChanged); } }
		/// <summary>
		/// Same guard, undo-record and event pattern as SetReferenceParameter, without referer
		/// bookkeeping; the reason argument is not read.
		/// </summary>
		private void SetPreviousReferenceParameterValue(global::ServiceStudio.Model.PreviousValue value, SetReason reason)
		{
			if (!object.ReferenceEquals(_previousReferenceParameterValue, value))
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _previousReferenceParameterValueGetter, _previousReferenceParameterValueSetter, PreviousReferenceParameterValuePropertyDescriptor.PropertyCSharpType);
					_previousReferenceParameterValue = value;
					OnPropertyUpdate(PreviousReferenceParameterValuePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		/// <summary>
		/// With no bound parameter, child validation is skipped, which covers the variable
		/// expression.
		/// </summary>
		public override bool SkipChildrenValidation => base.SkipChildrenValidation || ReferenceParameter == null;
		public override bool IsUserVisible => false;
		/// <summary>
		/// Name fallback order: the bound parameter's name as used from this argument, then the
		/// saved previous name, then the base display name.
		/// </summary>
		public sealed override string DisplayName => (ReferenceParameter != null) ? ReferenceParameter.AsAbstractObject.GetDisplayNameUsedInReference(this) : (PreviousReferenceParameterValue != null) ? PreviousReferenceParameterValue.PreviousNameUsedInReference : base.DisplayName;
		/// <summary>
		/// The cast throws if the parent is of another type, which the kind's IsAllowedInKind rule
		/// is there to prevent.
		/// </summary>
		public ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance Parent => (WebWidgets.AbstractWebBlockInstance)GetParent();
		#endregion
		#region Methods
		/// <summary>
		/// Parent-dependent actions receive the owning block instance along with this argument.
		/// </summary>
		public sealed override void Execute(ParentDependentAction action) => action.Execute(Parent, this);
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor) => visitor.Visit(this);
		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);
		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);
		#endregion
		#region Member Properties Visible to User
		/// <summary>
		/// The first call concatenates base descriptors with this type's three, the previous value
		/// included, and caches the array on the instance.
		/// </summary>
		public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties { get { if (properties == null) properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { ReferenceParameterPropertyDescriptor, PreviousReferenceParameterValuePropertyDescriptor, VariablePropertyDescriptor }).ToArray(); return properties; } }
		/// <summary>
		/// Name lookups check this type's three descriptors before falling back to the base class.
		/// </summary>
		public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
		{
			if (name == ReferenceParameterPropertyDescriptor.Name) return ReferenceParameterPropertyDescriptor;
			if (name == PreviousReferenceParameterValuePropertyDescriptor.Name) return PreviousReferenceParameterValuePropertyDescriptor;
			if (name == VariablePropertyDescriptor.Name) return VariablePropertyDescriptor;
			return base.GetPropertyByName(name);
		}
		/// <summary>
		/// The parameter is checked only for being present, while the variable gets its
		/// descriptor's full validation.
		/// </summary>
		protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
			ReferenceParameterPropertyDescriptor.ValidateMandatory(this, addMessage);
			VariablePropertyDescriptor.Validate(this, addMessage);
		}
		#endregion
		#region Child Collections
		/// <summary>
		/// Text resources come first, then the one-slot variable collection.
		/// </summary>
		public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections { get { yield return AbstractObject.TextResourcesCollectionMetadata; yield return VariableCollectionMetadata; } }
		/// <summary>
		/// The variable slot accepts an expression kind only if that kind also allows this object
		/// as its owner.
		/// </summary>
		public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, ServiceStudio.Model.AbstractObjectKind childKind)
		{
			if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
			{
				return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
			}
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}
		/// <summary>
		/// The single Variable expression is exposed as a sequence; ChildCollectionIsEmpty treats a
		/// null Variable as an empty collection.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects = false)
		{
			if (collectionIndex == VariablePropertyDescriptor.CollectionIndex) return Variable.ToSSSequence();
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}
		public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
		{
			if (collectionIndex == VariablePropertyDescriptor.CollectionIndex) return Variable == null;
			return base.ChildCollectionIsEmpty(collectionIndex);
		}
		#endregion
		#region Property Variable
		public ServiceStudio.Expressions.AbstractExpression Variable { get { return _variable; } }
		/// <summary>
		/// Public entry point: the text goes to AbstractExpression.SetExpression, which builds the
		/// expression and places it through AddExpression or RemoveExpression.
		/// </summary>
		public void SetVariable(string value) => AbstractExpression.SetExpression(this, VariablePropertyDescriptor, value);
		/// <summary>
		/// Private raw setter used by AddExpression and RemoveExpression; it records undo and
		/// raises the update unless SkipPropertyUpdate says otherwise for this value.
		/// </summary>
		private void SetVariable(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
		{
			if (!object.ReferenceEquals(_variable, value))
			{
				EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _variableGetter, _variableSetter, VariablePropertyDescriptor.PropertyCSharpType);
					_variable = value;
					if (!SkipPropertyUpdate(value)) OnPropertyUpdate(VariablePropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		#endregion
		#region Expressions
		public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions { get { yield return VariableCollectionMetadata; } }
		public sealed override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
		{
			if (expressionIndex == VariablePropertyDescriptor.CollectionIndex) return Variable;
			return base.GetExpression(expressionIndex);
		}
		/// <summary>
		/// For the variable slot, debug code asserts the slot is empty before the child is stored
		/// and OnAfterChildAdded runs; expressions for other descriptors go to the base class.
		/// </summary>
		protected sealed override void AddExpression(AbstractExpression child)
		{
			if (child.AssociatedProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
			{
				DebugExtensions.MustNotBeSet(Variable);
				SetVariable(child, SetReason.PropertyChanged);
				OnAfterChildAdded(child);
				
				return;
			}
			base.AddExpression(child);
		}
		/// <summary>
		/// Removal asserts in debug that a variable exists, then clears it through the
		/// undo-recording setter.
		/// </summary>
		protected sealed override void RemoveExpression(AbstractExpression child)
		{
			if (child.AssociatedProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
			{
				DebugExtensions.MustBeSet(Variable);
				SetVariable(null, SetReason.PropertyChanged);
				return;
			}
			base.RemoveExpression(child);
		}
		protected sealed override global::ServiceStudio.Model.CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
		{
			if (child.AssociatedProperty.AsPropertyDescriptor == VariablePropertyDescriptor) return VariableCollectionMetadata;
			return base.GetExpressionCollectionId(child);
		}
		/// <summary>
		/// Narrows the required type to the bound parameter's Type. When IsUnused is true the
		/// result is left as Any, so no null parameter is dereferenced.
		/// </summary>
		private void GetRequiredExpressionTypesOverride(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, ref ServiceStudio.Expressions.RequiredTypes result)
		{
			if (exprProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
			{
				if (!IsUnused) result = new ServiceStudio.Expressions.RequiredTypes(ReferenceParameter.Type);
			}
		}
		/// <summary>
		/// Starts from Any for the variable, or from the base result for other expressions, and
		/// then applies the parameter-based narrowing.
		/// </summary>
		public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
		{
			ServiceStudio.Expressions.RequiredTypes result;
			if (exprProperty.AsPropertyDescriptor == VariablePropertyDescriptor) result = ServiceStudio.Expressions.RequiredTypes.Any; else
				result = base.GetRequiredExpressionTypes(exprProperty);
			GetRequiredExpressionTypesOverride(exprProperty, ref result);
			return result;
		}
		/// <summary>
		/// Mandatory checks for the variable use the descriptor's own messages instead of the base
		/// handling.
		/// </summary>
		public sealed override void ValidateMandatoryOfExpression(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, System.Action<VerifyMessage> addMessage)
		{
			if (exprProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
			{
				VariablePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
				return;
			}
			base.ValidateMandatoryOfExpression(exprProperty, addMessage);
		}
		#endregion
		#region Property Metadata
		public static readonly PropertyMetadata ReferenceParameterPropertyMetadata;
		public static readonly PropertyMetadata PreviousReferenceParameterValuePropertyMetadata;
		public static readonly PropertyMetadata VariablePropertyMetadata;
		#endregion
		#region Child metadata
		public static readonly CollectionMetadata VariableCollectionMetadata;
		#endregion
		#region Merge
		/// <summary>
		/// The merge identity comes from the shared argument helper rather than from this object's
		/// own fields.
		/// </summary>
		protected override ServiceStudio.Hashes.MergeId InnerGetMergeId() => ArgumentUtils.GetArgumentMergeId(this);
		/// <summary>
		/// The previous value is merged before the reference. When the foreign reference has no
		/// live local match, the foreign object is stored as the previous value so its name
		/// survives. SetReferenceParameter with Merge never creates a previous value itself, and it
		/// clears one only when a different non-null reference is bound.
		/// </summary>
		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<global::ServiceStudio.Model.PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);
			var foreignArgument = (ReferenceParameterArgument)Match.ForeignObject;
			if (MergeExtensions.SkipProperty(Match, PreviousReferenceParameterValuePropertyMetadata))
			{
				skippedProperties.Add(PreviousReferenceParameterValuePropertyMetadata);
			}
			else
			{
				SetPreviousReferenceParameterValue(foreignArgument.PreviousReferenceParameterValue, SetReason.Merge);
			}
			if (MergeExtensions.SkipProperty(Match, ReferenceParameterPropertyMetadata))
			{
				skippedProperties.Add(ReferenceParameterPropertyMetadata);
			}
			else
			{
				var reference = foreignArgument.ReferenceParameter;
				// The foreign parameter is mapped to its local counterpart, and a zombie local
				// match counts as no match.
				IReferenceParameter value = reference != null ? (IReferenceParameter)MatchTree.ForeignToLocal(reference.AsAbstractObject) : null;
				if (value != null && value.AsAbstractObject.IsZombie) value = null;
				if (value == null && reference != null)
				{
					var previousReferenceParameterValue = reference;
					PreviousReferenceParameterValue = new global::ServiceStudio.Model.PreviousValue(this, previousReferenceParameterValue);
				}
				SetReferenceParameter(value, SetReason.Merge);
			}
		}
		/// <summary>
		/// Copies the foreign variable and maps each object it refers to into the local tree.
		/// </summary>
		internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<global::ServiceStudio.Model.PropertyMetadata> skippedProperties)
		{
			base.MergeExpressionsAndSQLExpressions(skippedProperties);
			var foreignExpression = (ReferenceParameterArgument)Match.ForeignObject;
			if (MergeExtensions.SkipProperty(Match, VariablePropertyMetadata, foreignExpression?.Variable))
			{
				skippedProperties.Add(VariablePropertyMetadata);
			}
			else
			{
				AbstractExpression.SetExpression(this, VariablePropertyDescriptor, foreignExpression.Variable, (obj) => MatchTree.ForeignToLocal(obj));
				// The local copy takes over the foreign expression's Match and becomes its
				// LocalObject, so later merge steps resolve to the new local expression.
				if (foreignExpression.Variable != null)
				{
					Variable.Match = foreignExpression.Variable.Match;
					Variable.Match.LocalObject = Variable;
				}
			}
		}
		#endregion
		#region Search
		#endregion
		#region Documentation
		#endregion
		#region Refactoring
		internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
		{
			base.ApplyToTextResources(action);
			// The variable's text resources are visited only when it exists and the kind reports
			// translation resources for the Variable property.
			if (Variable != null && this.AbstractObjectKind.HasTranslationResources(this, default(BridaNia.Model.Implementation.TextResourceType), "Variable", Variable))
				Variable.ApplyToTextResources(action);
		}
		#endregion
		#region Verifications
		/// <summary>
		/// Argument-level refresh goes to ArgumentUtils with flags showing whether the reference or
		/// previous value changed.
		/// </summary>
		internal override void RefreshState(RefreshReason reason, System.Func<global::ServiceStudio.Model.PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.RefreshState(reason, wasSet, additionalDataGetter);
			ArgumentUtils.ArgumentRefreshState(this, reason, wasSet(ReferenceParameterPropertyMetadata), wasSet(PreviousReferenceParameterValuePropertyMetadata));
			// When the variable changed, cached self-verification of parsed variable expressions
			// is cleared on every other widget with variables under the parent's owner, so they
			// are verified again. The parent block instance is excluded.
			if (wasSet(VariablePropertyMetadata))
			{
				foreach (var widget in Parent.Owner.AsAbstractObject.GetAllChildrenOfType<IWidgetWithVariables>().Where(w => w != Parent))
					widget.GetVariables().Where(v => v is ParsedExpression).Apply(v => v.InvalidateSelfVerifyCache());
			}
		}
		internal override void InnerVerify(System.Action<VerifyMessage> addMessage)
		{
			// If ArgumentUtils reports this argument as unused, base verification is skipped. The
			// variable's text is passed as a lambda and is read only by that helper.
			if (!ArgumentUtils.VerifyUnusedArgument(this, addMessage, () => Variable.GetText()))
				base.InnerVerify(addMessage);
		}
		/// <summary>
		/// The message carries the bound parameter's name, so this relies on ReferenceParameter
		/// being set.
		/// </summary>
		internal override System.Collections.Generic.IEnumerable<VerifyMessage> GetMandatoryVerifyMessagesOverride(PD.PropertyDescriptor prop)
		{
			yield return new VerifyMessage(this, VariablePropertyDescriptor, VerifyMessageId.ReferenceParameterArgumentRequiredExpression, ReferenceParameter.AsAbstractObject.Name);
		}
		#endregion
		#region Methods
		/// <summary>
		/// Only a match on the bound parameter is replaced. A replacement that is not an
		/// IReferenceParameter becomes null, and the ReferenceReplaced reason then keeps the old
		/// one as the previous value.
		/// </summary>
		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
		{
			base.ReplaceReferences(previousObject, newObject);
			if ((_referenceParameter != null) && (previousObject  == (_referenceParameter as IObject).AsAbstractObject)) SetReferenceParameter(newObject as IReferenceParameter, SetReason.ReferenceReplaced);
		}
		/// <summary>
		/// Asserts in debug that change tracking is off, then clears the field directly, with no
		/// undo record, no referer update, no previous value and no update event.
		/// </summary>
		public override void CleanupReferences(AbstractObject previousObject)
		{
			base.CleanupReferences(previousObject);
			DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
			if ((_referenceParameter != null) && (previousObject  == (_referenceParameter as IObject).AsAbstractObject)) _referenceParameter = null;
		}
		/// <summary>
		/// Base referred objects, plus the bound parameter when there is one.
		/// </summary>
		public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
		{
			get
			{
				foreach (var s in base.ReferedObjects) yield return s;
				if (_referenceParameter != null) yield return (_referenceParameter as IObject).AsAbstractObject;
			}
		}
		/// <summary>
		/// Always reports success, and the returned flag is never changed.
		/// </summary>
		bool IX.IObjectWithPropertiesReferedByName.Rebind(IX.IReferedByName renamedObj)
		{
			var isOK = true;
			renamedObj.AsAbstractObject.GetNameUsedInReference(this);
			var currentName = renamedObj.AsAbstractObject.Name;
			return isOK;
		}
		System.Collections.Generic.IEnumerable<string> IX.IObjectWithPropertiesReferedByName.UnboundReferencesNames { get { yield break; } }
		#endregion
		#region Merge
		/// <summary>
		/// An argument counts as unused when it has no bound parameter; required-type narrowing and
		/// the IArgument messages depend on this.
		/// </summary>
		public bool IsUnused => ReferenceParameter == null;
		/// <summary>
		/// After a merge, update events are raised only for the properties the merge actually set.
		/// </summary>
		protected override void CallEventsForMergedProperties(System.Func<global::ServiceStudio.Model.PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(ReferenceParameterPropertyMetadata)) OnPropertyUpdate(ReferenceParameterPropertyMetadata);
			if (wasSet(PreviousReferenceParameterValuePropertyMetadata)) OnPropertyUpdate(PreviousReferenceParameterValuePropertyMetadata);
			if (wasSet(VariablePropertyMetadata)) OnPropertyUpdate(VariablePropertyMetadata);
		}
		#endregion
		#region Documentation
		#endregion
		#region Properties
		/// <summary>
		/// Built without a lock, but PropertyCollection calls it only inside its own lock on the
		/// type.
		/// </summary>
		protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection => specificProperties ?? (specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {ReferenceParameterPropertyDescriptor, VariablePropertyDescriptor});
		#pragma warning disable CA2008, MA0052
		#pragma warning restore CA2008, MA0052
		/// <summary>
		/// The inherited list is always empty here, so the combined list holds the specific
		/// descriptors in the order CustomizePropertiesOrder gives them.
		/// </summary>
		protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection { get { lock (typeof(ReferenceParameterArgument)) { if (inheritedProperties == null) inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>(); if (propertyCollection == null) { propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>(); propertyCollection.AddRange(inheritedProperties); propertyCollection.AddRange(SpecificPropertyCollection); CustomizePropertiesOrder(propertyCollection); } return propertyCollection; } } }
		bool ServiceStudio.Model.Interfaces.IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties) => false;
		#endregion
		#region IArgument implementation
		/// <summary>
		/// After the parameter changes, a parsed variable is rebound, because the parameter's Type
		/// sets the variable's required type.
		/// </summary>
		IReferenceParameter ServiceStudio.Model.Interfaces.IArgument<IReferenceParameter>.Parameter { get { return ReferenceParameter; } set { ReferenceParameter = value; if (Variable is ServiceStudio.Expressions.ParsedExpression parsed) parsed.Rebind(); } }
		global::ServiceStudio.Model.PreviousValue ServiceStudio.Model.Interfaces.IArgument<IReferenceParameter>.PreviousParameterValue { get { return PreviousReferenceParameterValue; } set { PreviousReferenceParameterValue = value; } }
		PropertyDescriptor ServiceStudio.Model.Interfaces.IArgument<IReferenceParameter>.ValuePropertyDescriptor => VariablePropertyDescriptor;
		/// <summary>
		/// Dereferences Variable directly, so it expects a variable to be present.
		/// </summary>
		void ServiceStudio.Model.Interfaces.IArgument<IReferenceParameter>.InvalidateValueVerifyCache() => Variable.InvalidateSelfVerifyCache();
		bool ServiceStudio.Model.Interfaces.IArgument<IReferenceParameter>.ValueIsEmpty => Variable == null;
		/// <summary>
		/// The base teardown runs first, then the shared argument helper is notified of the
		/// deletion.
		/// </summary>
		protected override void OnStartingToDelete()
		{
			base.OnStartingToDelete();
			ArgumentUtils.OnArgumentStartingToDelete(this);
		}
		VerifyMessageId ServiceStudio.Model.Interfaces.IArgument<IReferenceParameter>.MessageIdIfUnused => VerifyMessageId.UnusedReferenceParameterArgument;
		#endregion
		#region IScopeEnterResolver implementation
		/// <summary>
		/// Scope entries for this argument add nothing beyond the generic object entry.
		/// </summary>
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new ReferenceParameterArgumentScopeEntry(parent, context, this);
		#region ReferenceParameterArgumentScopeCache
		/// <summary>
		/// Scope cache that adds no entries of its own beyond the base ones.
		/// </summary>
		private sealed class ReferenceParameterArgumentScopeCache : AbstractObjectScopeCache
		{
			#region Helper Properties
			private ReferenceParameterArgument Owner => (ReferenceParameterArgument)owner;
			#endregion
			public ReferenceParameterArgumentScopeCache(ReferenceParameterArgument owner) : base(owner)
			{
			}
			#region Methods
			protected override void AddEntries()
			{
				base.AddEntries();
			}
			#endregion
		}
		#endregion
		protected override ScopeCache CreateTopLevelScopeEntriesCache() => new ReferenceParameterArgumentScopeCache(this);
		#region ReferenceParameterArgumentScopeEntry
		private sealed class ReferenceParameterArgumentScopeEntry : AbstractObjectScopeEntry
		{
			#region Helper Properties
			private ReferenceParameterArgument Owner => (ReferenceParameterArgument)OwnerObject;
			#endregion
			public ReferenceParameterArgumentScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceParameterArgument owner) : base(parent, context, owner)
			{
			}
		}
		#endregion
		#endregion
		#region Refresh
		protected override void InnerRefreshState(global::ServiceStudio.Model.RefreshReason reason, System.Func<global::ServiceStudio.Model.PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			// Only import and merge refreshes coerce the reference, keeping the previous value
			// when the reference cannot be resolved.
			if (RefreshReason.ImportedObject == reason || RefreshReason.MergedObject == reason)
			{
				ReferenceParameterPropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}
		}
		#endregion
		#region Load/Save
		/// <summary>
		/// Fields are assigned directly, without undo or referer bookkeeping. A variable saved as
		/// an attribute is parsed later through ExecuteDuringLoadOrImport; a variable saved as an
		/// element is loaded in InnerLoadChildren.
		/// </summary>
		public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);
			_referenceParameter = loader.LoadReference<IReferenceParameter>(this, ReferenceParameterPropertyMetadata);
			_previousReferenceParameterValue = loader.GetPreviousValue(PreviousReferenceParameterValuePropertyMetadata);
			if (!loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
				ExecuteDuringLoadOrImport(() => SetVariable(loader.GetString(VariablePropertyMetadata)));
		}
		public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);
			// The reference is saved together with its previous-value metadata, so the saver gets
			// both the bound object, which may be null, and the fallback slot.
			if (saver.ShouldSave(this, ReferenceParameterPropertyMetadata)) saver.SaveReference(this, ReferenceParameterPropertyMetadata, PreviousReferenceParameterValuePropertyMetadata, (_referenceParameter == null) ? null : _referenceParameter.AsAbstractObject);
			// The previous value is written only when no parameter is bound, which matches when
			// DisplayName reads it.
			if (saver.ShouldSave(this, PreviousReferenceParameterValuePropertyMetadata) && (_previousReferenceParameterValue != null && _referenceParameter == null)) saver.AddAttribute(PreviousReferenceParameterValuePropertyMetadata, _previousReferenceParameterValue);
			// The variable goes out as an attribute only when the element form is not used;
			// SaveChildren covers the element form, so the two paths do not overlap.
			if (!saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata) && saver.ShouldSave(this, VariablePropertyMetadata)) saver.AddAttribute(VariablePropertyMetadata, _variable);
		}
		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);
			// Loads the variable from its child element only when the element form is in use,
			// matching SaveChildren.
			if (loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata)) loader.LoadChildren(this, VariablePropertyDescriptor.CollectionIndex);
		}
		public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
		{
			base.SaveChildren(saver);
			if (saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata) && saver.ShouldSave(this, VariablePropertyMetadata)) saver.SaveChild(VariablePropertyMetadata, VariablePropertyDescriptor.CollectionIndex, Variable);
		}
		#endregion
	}
}
#pragma warning restore S2953, S1135, S125, IDE0044, IDE0290, CS0618, IDE0060, IDE0011, SYSLIB0011
