/*
 * Models an If widget with a Condition expression, a DesignMode enum and an ordered sequence of
 * ReferenceIfBranch children. Static metadata and descriptors name each of these for the
 * serializers, the property grid and merge. Constructors start every instance with an empty branch
 * sequence, and the parent-taking ones then apply defaults and run OnAfterInit under the write
 * lock. Binary undo data, XML attributes and XML child elements each go through a matching pair of
 * read and write methods; Condition travels either as an attribute or as a child element,
 * depending on the serializer. Merge copies DesignMode and Condition from the matched foreign
 * object, and TrueBranch and FalseBranch map the branch list onto the two outcomes according to
 * DesignMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;

using BridaNia.Model.UI;

using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets
	{
		public sealed partial class ReferenceIf : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIf
		{
			/// <summary>
			/// Lazily built caches shared by every ReferenceIf; SpecificPropertyCollection and
			/// PropertyCollection fill them on first access.
			/// </summary>
			private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
			#region PropertyMetadatas / PropertyValueGetters / PropertyValueSetters

			/// <summary>
			/// Condition is flagged as an expression, so a serializer may store it either as an XML
			/// attribute or as a child element; the load and save methods below choose through
			/// LoadExpressionOrSQLExpressionAsElement and SaveExpressionOrSQLExpressionAsElement.
			/// </summary>
			public static readonly PropertyMetadata ConditionPropertyMetadata = new PropertyMetadata(
				"Condition",								// name
				"Condition",								// propertyName
				false,									// persistent
				string.Empty,						// defaultValue
				true,									// isExpressionOrSQLExpression
				false,									// is client
				false,									// is server
				false,									// is event handler
				false,									// is enum value
				false,									// is object reference
				false,									// is client only
				false,									// is item template
				false,
				false,
				false,
				false,
				false,
				false,
				null);

			/// <summary>
			/// DesignMode is flagged as an enum value and has an empty propertyName; it is written
			/// as an attribute and read back with GetEnum.
			/// </summary>
			public static readonly PropertyMetadata DesignModePropertyMetadata = new PropertyMetadata(
				"DesignMode",									// name
				"",									// propertyName
				false,									// persistent
				string.Empty,						// defaultValue
				false,									// isExpressionOrSQLExpression
				false,									// is client
				false,									// is server
				false,									// is event handler
				true,									// is enum value
				false,									// is object reference
				false,									// is client only
				false,									// is item template
				false,
				false,
				false,
				false,
				false,
				false,
				null);

			/// <summary>
			/// These delegates read and write the _designMode field directly rather than going
			/// through the DesignMode property.
			/// </summary>
			private static System.Func<ReferenceIf, DesignMode> _designModeGetter = obj => obj._designMode;
			private static System.Action<ReferenceIf, DesignMode> _designModeSetter = (obj, val) => obj._designMode = val;

			/// <summary>
			/// Metadata for the Branches child collection, whose items are of kind
			/// ReferenceIfBranch.Kind; InnerOnAfterCollectionUpdate and the binary and XML paths
			/// identify the collection by this instance.
			/// </summary>
			public static readonly CollectionMetadata BranchesCollectionMetadata = new CollectionMetadata(
			CollectionIndex.Branches, // collectionIndex
			null, // propertyName
			false,
			false,
			true,
			false, // order
			false,
			false,
			false, // onlyPersistedWhenNotEmpty
			null,
			"All", // usageContext
			false,
			typeof(ReferenceIfBranch.Kind));

			private static System.Func<ReferenceIf, ISSSequence<ReferenceIfBranch>> _branchesGetter = obj => obj._branches;
			private static System.Action<ReferenceIf, ISSSequence<ReferenceIfBranch>> _branchesSetter = (obj, val) => obj._branches = val;

			/// <summary>
			/// Metadata for the ordered collection that holds Condition when it is stored as a
			/// child element, keyed by CollectionIndex.Condition.
			/// </summary>
			public static readonly CollectionMetadata ConditionCollectionMetadata = new CollectionMetadata(
			CollectionIndex.Condition, // collectionIndex
			"Condition", // propertyName
			false,
			false,
			false,
			true, // order
			false,
			false,
			false, // onlyPersistedWhenNotEmpty
			null,
			null, // usageContext
			false,
			typeof(ServiceStudio.Expressions.AbstractExpressionKind));

			private static System.Func<ReferenceIf, ServiceStudio.Expressions.AbstractExpression> _conditionGetter = obj => obj._condition;
			private static System.Action<ReferenceIf, ServiceStudio.Expressions.AbstractExpression> _conditionSetter = (obj, val) => obj._condition = val;

			/// <summary>
			/// Ties Condition to CollectionIndex.Condition and has a getter but no setter.
			/// InnerLoadChildren and SaveChildren use its CollectionIndex, and merge passes it to
			/// AbstractExpression.SetExpression.
			/// </summary>
			public static readonly ExpressionPropertyDescriptor<ReferenceIf> ConditionPropertyDescriptor = new ExpressionPropertyDescriptor<ReferenceIf>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Expression, "Condition", "Condition", null, null, false, false, false, true, false, false, false, obj => null, null),
				 o => ConditionPropertyMetadata, obj=>obj.Condition, null, null, BridaNia.Model.Implementation.CollectionIndex.Condition, ConditionPropertyMetadata, false);

			/// <summary>
			/// The default-value callback returns DesignModeDefaultValue of the instance it is
			/// given.
			/// </summary>
			public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ReferenceIf, DesignMode> DesignModePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ReferenceIf, DesignMode>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.RenderType, "DesignMode", "Design Mode", null, null, false, false, false, false, false, false, false, obj=>((ReferenceIf) obj).DesignModeDefaultValue, null),
				 o => DesignModePropertyMetadata, obj=>obj.DesignMode, (obj, val) => obj.DesignMode = val);
			#endregion

			#region Constructors
			/// <summary>
			/// Only an Undefined DesignMode is replaced, so a value already set before this runs is
			/// kept.
			/// </summary>
			private void InitializeDefaultValues()
			{
				if (this.DesignMode == DesignMode.Undefined)
				{
					DesignMode =  DesignModeDefaultValue;
				}
			}


			/// <summary>
			/// Each typed-parent overload forwards to the IParent constructor, so all of them share
			/// one initialization path.
			/// </summary>
			public ReferenceIf(ServiceStudio.Model.NewRuntime.ReferenceWebBlock parent)
				: this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) parent)
			{
			}

			public ReferenceIf(ReferenceCustomPlaceholderWidget parent)
				: this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) parent)
			{
			}

			public ReferenceIf(ReferencePlaceholder parent)
				: this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) parent)
			{
			}

			public ReferenceIf(ReferencePlaceholderArgument parent)
				: this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) parent)
			{
			}

			public ReferenceIf(ReferenceIfBranch parent)
				: this((ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) parent)
			{
			}

			public ReferenceIf(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent)
				: base(parent)
			{
				// Branches starts as an empty sequence before OnAfterInit runs, so code reading
				// Branches never sees null.
				_branches = Collections.EmptySequence<ReferenceIfBranch>();

				// Defaults and OnAfterInit run under the write lock, and the finally block
				// releases the lock even if either call throws.
				EnterWriteLock();
				try
				{
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Constructor for DataLoading
			/// </summary>
			private ReferenceIf(BridaNia.ObjectKeys.ObjectKey key)
				: base(key)
			{
				// The data-loading path only sets an empty branch sequence. It applies no defaults
				// and does not call OnAfterInit, so DesignMode keeps whatever the loader later
				// supplies.
				_branches = Collections.EmptySequence<ReferenceIfBranch>();

			}

			/// <summary>
			/// Takes an explicit key; apart from the key it initializes exactly like the
			/// parent-only constructor.
			/// </summary>
			[ModelAPIConstructor]
			internal ReferenceIf(Interfaces.IParent<AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key)
				: base(parent, key)
			{
				_branches = Collections.EmptySequence<ReferenceIfBranch>();
				EnterWriteLock();
				try
				{
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}
			#endregion

			#region De-serialization
			/// <summary>
			/// Fields are read in the same order Serialize writes them after the base data:
			/// condition, then design mode, then branches.
			/// </summary>
			public ReferenceIf(Undo.IUndoDeserializer reader)
				: base(reader)
			{
				_branches = Collections.EmptySequence<ReferenceIfBranch>();
				reader.Read<ServiceStudio.Expressions.AbstractExpression>(out _condition);
				reader.Read<DesignMode>(out _designMode);
				reader.Read<ISSSequence<ReferenceIfBranch>>(out _branches);
				// A null branch sequence from the undo stream is replaced with an empty one,
				// keeping Branches non-null.
				if (_branches == null)
					_branches = Collections.EmptySequence<ReferenceIfBranch>();
			}

			#endregion

			#region Serialization
			/// <summary>
			/// Base data is written first; each field after it is written only when ShouldSerialize
			/// accepts its metadata.
			/// </summary>
			public override void Serialize(Serialization.IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(ConditionPropertyMetadata))
				{
					writer.Write(_condition);
				}
				if (writer.ShouldSerialize(DesignModePropertyMetadata))
				{
					writer.Write(_designMode);
				}
				if (writer.ShouldSerialize(BranchesCollectionMetadata))
				{
					writer.Write(Branches);
				}
			}

			#endregion


			#region De-serialization of Extended Properties


			public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				// DesignMode is always read from its attribute. Condition is read here only when
				// the loader keeps expressions as attributes; otherwise InnerLoadChildren loads it
				// as a child element.
				_designMode = loader.GetEnum<DesignMode>(DesignModePropertyMetadata);
				if (!loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
				{
					// The condition string reaches SetCondition inside a lambda handed to
					// ExecuteDuringLoadOrImport, which decides when it runs; the lambda captures
					// loader.
					ExecuteDuringLoadOrImport(()=>SetCondition(loader.GetString(ConditionPropertyMetadata)));
				}
			}

			#endregion

			#region Serialization of Extended Properties


			public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, DesignModePropertyMetadata))
				{
					saver.AddAttribute(DesignModePropertyMetadata, _designMode);
				}
				// This mirrors LoadPropertyAttributes: Condition is written as an attribute only
				// when the saver does not write expressions as elements, and then only if
				// ShouldSave allows it.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
				{
	            	if (saver.ShouldSave(this, ConditionPropertyMetadata))
	            	{
			            saver.AddAttribute(ConditionPropertyMetadata, _condition);
					}
				}
			}


			#endregion

			#region De-serialization of Children


			protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				// Condition is loaded here only in element mode, which is the complement of the
				// attribute path in LoadPropertyAttributes.
				if (loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
				{
					loader.LoadChildren(this, ConditionPropertyDescriptor.CollectionIndex);
				}
				// Branches are loaded as child objects into CollectionIndex.Branches when the
				// loader accepts the collection metadata.
				if (loader.ShouldLoad(BranchesCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.Branches);
				}

			}

			#endregion

			#region Serialization of Children


			public override void SaveChildren(Serialization.IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				// This is the element-mode counterpart of SavePropertyAttributes: Condition is
				// written as a child under CollectionIndex.Condition.
				if (saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
				{
	            	if (saver.ShouldSave(this, ConditionPropertyMetadata))
	            	{
			            saver.SaveChild(ConditionPropertyMetadata, ConditionPropertyDescriptor.CollectionIndex, Condition);
					}
				}
				if (saver.ShouldSave(this, BranchesCollectionMetadata))
				{
           			// The branch count is passed alongside the sequence.
           			saver.SaveChildren(this, BranchesCollectionMetadata, Branches, Branches.Count);
				}
			}


			#endregion

			#region ICanBeVisible members

			#endregion

			#region Visitor pattern

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor)
			{
				visitor.Visit(this);
			}


			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
			{
				return visitor.OnEnter(this);
			}


			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
			{
				visitor.OnExit(this);
			}
			#endregion

			#region HtmlTag/Properties members

			/// <summary>
			/// The widget renders as a span tag and contributes no CSS properties or CSS classes of
			/// its own.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public string HtmlTag
			{
				[System.Diagnostics.DebuggerNonUserCode]
				get
				{
					return "span";
				}
			}

			
			public void GetCssPropertiesFromWidgetProperties(Model.HtmlModel.CssPropertyDictionary dictionary)
			{
				// empty
			}


			public void GetInheritedCssPropertiesFromWidgetProperties(Model.HtmlModel.CssPropertyDictionary dictionary)
			{
				// empty
			}
			#endregion

			#region Updated event

			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.InnerOnAfterCollectionUpdate(collection, reason);

				// The casts to object force a reference comparison and bypass any == overload.
				// Only updates to the Branches collection raise OnWidgetCollectionUpdated; other
				// collections, such as Condition, reach only the base handler.
				if ((object) collection == (object) BranchesCollectionMetadata)
				{
					this.OnWidgetCollectionUpdated(reason);
				}
			}


			#endregion

			#region Merge

			/// <summary>
			/// After the base class has handled its own properties, OnPropertyUpdate is raised for
			/// each property of this type that wasSet reports as changed by the merge.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(ConditionPropertyMetadata))
				{
					OnPropertyUpdate(ConditionPropertyMetadata);
				}

				if (wasSet(DesignModePropertyMetadata))
				{
					OnPropertyUpdate(DesignModePropertyMetadata);
				}

			}


			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				// Match.ForeignObject is the matched object from the other side of the merge; the
				// direct cast throws InvalidCastException if it is not a ReferenceIf.
				var foreignObject = (ReferenceIf) Match.ForeignObject;
				// A property rejected by SkipProperty is recorded in skippedProperties for the
				// caller; otherwise the foreign DesignMode is applied with SetReason.Merge.
				if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, DesignModePropertyMetadata))
				{
					skippedProperties.Add(DesignModePropertyMetadata);
				}
				else
				{
					SetDesignMode(foreignObject.DesignMode, SetReason.Merge);
				}
			}


			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				var foreignObject = (ReferenceIf) Match.ForeignObject;

				// foreignObject?.Condition yields null when foreignObject is null, and that value
				// is what SkipProperty receives.
				if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, ConditionPropertyMetadata, foreignObject?.Condition))
				{
					skippedProperties.Add(ConditionPropertyMetadata);
				}
				else
				{
					// SetExpression copies the foreign Condition into this object through
					// ConditionPropertyDescriptor, mapping each foreign object it refers to onto
					// its local counterpart with MatchTree.ForeignToLocal.
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, foreignObject.Condition, obj => MatchTree.ForeignToLocal(obj));
					if (foreignObject.Condition != null)
					{
						// The local Condition takes over the foreign expression's Match. That
						// Match's LocalObject is then pointed at the local Condition, so the match
						// links both sides.
						Condition.Match = foreignObject.Condition.Match;
						Condition.Match.LocalObject = Condition;
					}

				}
			}

			#endregion

			#region Scope related members

			/// <summary>
			/// Scope lookups for this widget go through a ReferenceIfScopeEntry built for the given
			/// parent entry and context, and its top-level entries are cached in a
			/// ReferenceIfScopeCache.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
			{
				return new ReferenceIfScopeEntry(parent, context, this);
			}


			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ReferenceIfScopeCache(this);
			}

			#endregion

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				// Only changes to Condition or DesignMode bump the preview generation of this
				// widget and of its referrers; changes to Branches are not checked here.
				if (wasSet(ConditionPropertyMetadata) || wasSet(DesignModePropertyMetadata))
				{
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}
			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// The list is built once and reused by every instance. This getter takes no
					// lock itself, but PropertyCollection calls it inside its lock.
					if (specificProperties == null)
					{
						specificProperties =  new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>()
						{
							new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Branches, "Branches"),
						};
					}
					return specificProperties;
				}
			}

			#region Collection of PropertyDescriptors

			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object makes the one-time build happen on one thread at
					// a time. Because inheritedProperties is always empty here, the final list is
					// the Branches wrapper descriptor reordered by CustomizePropertiesOrder.
					lock (typeof(ReferenceIf))
					{
						if(inheritedProperties==null)
						{
							inheritedProperties =  new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
						}
						if (propertyCollection == null)
						{
							propertyCollection =  new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			#endregion

			#region IIf

			public ServiceStudio.Model.Interfaces.IIfBranchWidget TrueBranch
			{
				get
				{
					// With DesignMode.Branch and a single branch, that branch is the false side,
					// so there is no true branch; in every other case the first branch is the true
					// one. For example, two branches give TrueBranch = Branches[0] and FalseBranch
					// = Branches[1].
					if (DesignMode == DesignMode.Branch && Branches.Count == 1)
						return null;
					return Branches[0];
				}
			}

			public ServiceStudio.Model.Interfaces.IIfBranchWidget FalseBranch
			{
				get
				{
					// With one branch, it is the false branch only in DesignMode.Branch and there
					// is no false branch otherwise. With two or more branches, the second one is
					// the false branch.
					if (Branches.Count == 1)
						return DesignMode == DesignMode.Branch ? Branches[0] : null;
					return Branches[1];
				}
			}

			#endregion

			#region IWidgetWithDesignMode
			/// <summary>
			/// No design modes are offered for this widget, and asking for a mode tooltip always
			/// throws InvalidOperationException.
			/// </summary>
			System.Collections.Generic.IEnumerable<DesignMode> Interfaces.IWidgetWithDesignMode.ModesAllowed => System.Linq.Enumerable.Empty<DesignMode>();
			string Interfaces.IWidgetWithDesignMode.TooltipForMode(DesignMode? mode) => throw new InvalidOperationException();
			#endregion

			#region IAbstractWebWidget
			[System.Diagnostics.DebuggerNonUserCode]
			public string[] CssClasses
			{
				[System.Diagnostics.DebuggerNonUserCode]
				get
				{
					// Returns the shared empty array instead of null.
					return EmptyArray<string>.Instance;
				}
			}
			#endregion
		}
	}
}
