/*
 * Models the If widget of a web screen. It is a named widget with a Condition expression, a
 * design-mode setting and a Branches collection whose first two entries are read as the true and
 * false branches. Building it with a name runs OnAfterInit under the write lock, and that adds
 * both branches; an import refresh brings a single branch up to two. Static metadata and property
 * descriptors drive binary undo serialization, XML load and save, merge and property display. The
 * Condition is stored in XML either as an attribute or as a child element, never both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class If : AbstractTopLevelWidget, IIfWidget, IWidgetWithDesignMode, WebWidgetInterfaces.IIf, IObjectWithWritableName, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.UI.IIf, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets
		{
			/// <summary>
			/// Cached descriptor lists, filled lazily by SpecificPropertyCollection and
			/// PropertyCollection on first read and then kept for the object's lifetime.
			/// </summary>
			private List<IPropertyDescriptor> specificProperties;
			private List<IPropertyDescriptor> inheritedProperties;
			private List<IPropertyDescriptor> propertyCollection;

			/// <summary>
			/// Automatic is the default reported both by the design-mode descriptor's default-value
			/// lambda and by InitializeDefaultValues.
			/// </summary>
			public global::BridaNia.Model.Implementation.Enumerations.DesignMode DesignModeDefaultValue => global::BridaNia.Model.Implementation.Enumerations.DesignMode.Automatic;

#pragma warning disable CS0414, CS0169, CS9264

			/// <summary>
			/// Raw accessors that read and write the backing fields directly, with no SetName call
			/// or change notification, unlike NameGetter and NameSetter further down.
			/// </summary>
			private static Func<If, string> _nameGetter = obj => obj._name;

			private static Action<If, string> _nameSetter = (obj, val) => obj._name = val;

			private static Func<If, global::BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeGetter = obj => obj._designMode;

			private static Action<If, global::BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeSetter = (obj, val) => obj._designMode = val;

			[System.Diagnostics.DebuggerNonUserCode]
			public static global::ServiceStudio.Model.PropertyMetadata NamePropertyMetadata { get; } = new global::ServiceStudio.Model.PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);

			[System.Diagnostics.DebuggerNonUserCode]
			public static global::ServiceStudio.Model.PropertyMetadata ConditionPropertyMetadata { get; } = new global::ServiceStudio.Model.PropertyMetadata("Condition", "Condition", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);

			[System.Diagnostics.DebuggerNonUserCode]
			public static global::ServiceStudio.Model.PropertyMetadata DesignModePropertyMetadata { get; } = new global::ServiceStudio.Model.PropertyMetadata("DesignMode", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);

			private static Func<If, ISSSequence<IfBranch>> _branchesGetter = obj => obj._branches;

			private static Action<If, ISSSequence<IfBranch>> _branchesSetter = (obj, val) => obj._branches = val;

			[System.Diagnostics.DebuggerNonUserCode]
			public static global::ServiceStudio.Model.CollectionMetadata BranchesCollectionMetadata { get; } = new global::ServiceStudio.Model.CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Branches, "Branches", false, false, true, false, false, false, false, null, "All", false, typeof(IfBranch.Kind), false, false, false, false, false, false, false, false, false, false);

			private static Func<If, AbstractExpression> _conditionGetter = obj => obj._condition;

			private static Action<If, AbstractExpression> _conditionSetter = (obj, val) => obj._condition = val;

			[System.Diagnostics.DebuggerNonUserCode]
			public static global::ServiceStudio.Model.CollectionMetadata ConditionCollectionMetadata { get; } = new global::ServiceStudio.Model.CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Condition, "Condition", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);

			/// <summary>
			/// The descriptor accessors go through the public Name property and SetName, so edits
			/// made through a descriptor take the normal setter path.
			/// </summary>
			private static readonly Func<If, string> NameGetter = (If @this) => @this.Name;

			private static readonly Action<If, string> NameSetter = (If @this, string val) => @this.SetName(val);

			public static readonly ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<If> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<If>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", (string)null, (string)null, false, false, false, true, true, false, false, (Func<Interfaces.IObject, object>)((Interfaces.IObject obj) => (object)null), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (If o) => NamePropertyMetadata, NameGetter, NameSetter);

			private static readonly Func<If, AbstractExpression> ConditionGetter = (If @this) => @this.Condition;

			/// <summary>
			/// The Condition descriptor gets no setter delegate. It carries
			/// CollectionIndex.Condition, which InnerLoadChildren and SaveChildren use when the
			/// expression is stored as a child element.
			/// </summary>
			public static readonly ExpressionPropertyDescriptor<If> ConditionPropertyDescriptor = new ExpressionPropertyDescriptor<If>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Condition", "Condition", (string)null, (string)null, false, false, false, true, true, false, false, (Func<Interfaces.IObject, object>)((Interfaces.IObject obj) => (object)null), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (If o) => ConditionPropertyMetadata, ConditionGetter, null, null, BridaNia.Model.Implementation.CollectionIndex.Condition, ConditionPropertyMetadata, false);

			private static readonly Func<If, global::BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModeGetter = (If @this) => @this.DesignMode;

			private static readonly Action<If, global::BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModeSetter = (If @this, global::BridaNia.Model.Implementation.Enumerations.DesignMode val) => @this.DesignMode = val;

			/// <summary>
			/// Its default-value lambda casts the object to If to read DesignModeDefaultValue, so
			/// it must only be given If instances.
			/// </summary>
			public static readonly EnumPropertyDescriptor<If, global::BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<If, global::BridaNia.Model.Implementation.Enumerations.DesignMode>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum, "DesignMode", "Design Mode", (string)null, (string)null, false, false, false, false, false, false, false, (Func<Interfaces.IObject, object>)((Interfaces.IObject obj) => (object)((If)obj).DesignModeDefaultValue), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (If o) => DesignModePropertyMetadata, DesignModeGetter, DesignModeSetter);

			/// <summary>
			/// Replaces an Automatic design mode with DesignModeDefaultValue. Both name-taking
			/// constructors call it after SetName and before OnAfterInit.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			private void InitializeDefaultValues()
			{
				if (DesignMode == global::BridaNia.Model.Implementation.Enumerations.DesignMode.Automatic)
				{
					DesignMode = DesignModeDefaultValue;
				}
			}
#pragma warning restore CS0414, CS0169, CS9264

			/// <summary>
			/// One typed overload per accepted parent kind. Each forwards to the IParent
			/// constructor below, which does the real initialization.
			/// </summary>
			public If(Nodes.AbstractWebContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name)
			{

			}

			public If(CustomPlaceholderWidget parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name)
			{

			}

			public If(AbstractCell parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name)
			{

			}

			public If(AbstractContainer parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name)
			{

			}

			public If(IfBranch parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name)
			{

			}

			public If(ListRecords parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name)
			{

			}

			public If(Link parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name)
			{

			}

			public If(EmailLink parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name)
			{

			}

			public If(Placeholder parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name)
			{

			}

			public If(PlaceholderArgument parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name)
			{

			}

			/// <summary>
			/// Starts from an empty branch sequence. Under the write lock it then sets the name,
			/// applies defaults and runs OnAfterInit, which creates the true and false branches.
			/// The finally block releases the lock even when one of these steps throws.
			/// </summary>
			public If(IParent<AbstractTopLevelWidget> parent, string name) : base(parent)
			{
				_branches = Collections.EmptySequence<IfBranch>();
				EnterWriteLock();
				try {
					SetName(name);
					InitializeDefaultValues();
					OnAfterInit();
				} finally {
					ExitWriteLock();
				};

			}

			/// <summary>
			/// Key-only constructor: it leaves Branches empty and does not run OnAfterInit, so no
			/// branches exist until something else supplies them.
			/// </summary>
			private If(ObjectKey key) : base(key)
			{
				_branches = Collections.EmptySequence<IfBranch>();

			}

			[ModelAPIConstructor]
			internal If(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key)
			{
				_branches = Collections.EmptySequence<IfBranch>();
				EnterWriteLock();
				try {
					SetName(name);
					InitializeDefaultValues();
					OnAfterInit();
				} finally {
					ExitWriteLock();
				};

			}

			/// <summary>
			/// Rebuilds the widget from an undo record. The reads must follow the order in which
			/// Serialize writes after its base call: name, condition, design mode, branches. A null
			/// branch sequence from the reader is replaced by an empty one, so Branches is never
			/// left null.
			/// </summary>
			public If(IUndoDeserializer reader) : base(reader)
			{
				_branches = Collections.EmptySequence<IfBranch>();
				reader.Read(out _name);
				reader.Read(out _condition);
				reader.Read(out _designMode);
				reader.Read(out _branches);
				if (_branches == null) {
					_branches = Collections.EmptySequence<IfBranch>();
				}
			}

			/// <summary>
			/// Each member is written only when the writer's ShouldSerialize accepts its metadata.
			/// The order here is the order the undo constructor reads back.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(NamePropertyMetadata)) {
					writer.Write(_name);
				}
				if (writer.ShouldSerialize(ConditionPropertyMetadata)) {
					writer.Write(_condition);
				}
				if (writer.ShouldSerialize(DesignModePropertyMetadata)) {
					writer.Write(_designMode);
				}
				if (writer.ShouldSerialize(BranchesCollectionMetadata)) {
					writer.Write(Branches);
				}
			}

			/// <summary>
			/// Name and design mode come from attributes. The Condition is read here only when the
			/// loader does not treat it as an element; its attribute text is then parsed by
			/// SetCondition inside ExecuteDuringLoadOrImport. Element-form conditions are left to
			/// InnerLoadChildren.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_name = loader.GetString(NamePropertyMetadata);
				_designMode = loader.GetEnum<global::BridaNia.Model.Implementation.Enumerations.DesignMode>(DesignModePropertyMetadata);
				if (!loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata)) {
					ExecuteDuringLoadOrImport(() => {
						SetCondition(loader.GetString(ConditionPropertyMetadata));
					});
				}
			}

			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, NamePropertyMetadata)) {
					saver.AddAttribute(NamePropertyMetadata, _name);
				}
				if (saver.ShouldSave(this, DesignModePropertyMetadata)) {
					saver.AddAttribute(DesignModePropertyMetadata, _designMode);
				}
				// The Condition is written as an attribute only when the saver does not store it
				// as an element. SaveChildren uses the opposite test, so the condition ends up in
				// exactly one of the two forms.
				if ((!saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))) {
					saver.AddAttribute(ConditionPropertyMetadata, _condition);
				}
			}

			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				// Mirrors LoadPropertyAttributes: an element-form condition is loaded as a child
				// into the Condition descriptor's collection index.
				if (loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata)) {
					loader.LoadChildren(this, ConditionPropertyDescriptor.CollectionIndex);
				}
				if (loader.ShouldLoad(BranchesCollectionMetadata)) {
					loader.LoadChildren(this, (BridaNia.Model.Implementation.CollectionIndex)(ushort)114);
				}
			}

			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				// The Condition is saved as a child element only when element form applies and
				// ShouldSave accepts it. The cast to AbstractObject relies on the expression
				// deriving from that type.
				if ((saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))) {
					saver.SaveChild(ConditionPropertyMetadata, ConditionPropertyDescriptor.CollectionIndex, (global::ServiceStudio.Model.AbstractObject)Condition);
				}
				if (saver.ShouldSave(this, BranchesCollectionMetadata)) {
					// Branches are handed to the saver together with their current count.
					saver.SaveChildren(this, BranchesCollectionMetadata, Branches, Branches.Count);
				}
			}
			
			[DebuggerNonUserCode]
			public override sealed void Accept(WidgetVisitor visitor) {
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

			/// <summary>
			/// Changes to the branch collection are forwarded to OnWidgetCollectionUpdated. Other
			/// collection updates reach only the base handler.
			/// </summary>
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.InnerOnAfterCollectionUpdate(collection, reason);
				if (collection == BranchesCollectionMetadata) {
					this.OnWidgetCollectionUpdated(reason);
				}
			}

			/// <summary>
			/// After the base class has handled its own properties, raises a property update for
			/// each of Name, Condition and DesignMode that the merge reports as set.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(NamePropertyMetadata)) {
					OnPropertyUpdate(NamePropertyMetadata);
				}
				if (wasSet(ConditionPropertyMetadata)) {
					OnPropertyUpdate(ConditionPropertyMetadata);
				}
				if (wasSet(DesignModePropertyMetadata)) {
					OnPropertyUpdate(DesignModePropertyMetadata);
				}
			}

			/// <summary>
			/// Copies Name and DesignMode from the matched foreign object with SetReason.Merge.
			/// When the merge says a property should be skipped, its metadata is added to
			/// skippedProperties for the caller instead.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				If original = (If)Match.ForeignObject;
				if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, NamePropertyMetadata)) {
					skippedProperties.Add(NamePropertyMetadata);
				} else {
					SetName(original.Name, SetReason.Merge);
				}
				if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, DesignModePropertyMetadata)) {
					skippedProperties.Add(DesignModePropertyMetadata);
				} else {
					SetDesignMode(original.DesignMode, SetReason.Merge);
				}
			}

			/// <summary>
			/// Unless it is skipped, the foreign condition is set through the descriptor, with
			/// ForeignToLocal mapping each object it refers to. When a foreign condition exists,
			/// the local condition takes over its match, and the match's LocalObject is pointed
			/// back at the local copy so the pair stays linked both ways. A null foreign condition
			/// skips this relinking.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				If original = (If)Match.ForeignObject;
				if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, ConditionPropertyMetadata, original?.Condition)) {
					skippedProperties.Add(ConditionPropertyMetadata);
				} else {
					AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, original.Condition, (obj) => MatchTree.ForeignToLocal(obj));
					if (original.Condition != null) {
						Condition.Match = original.Condition.Match;
						Condition.Match.LocalObject = Condition;
					}
				}
			}

			internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
			{
				base.ApplyToTextResources(action);
				// Text resources inside the condition are visited only when a condition exists and
				// the kind reports translation resources for the Condition property.
				if (Condition != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Condition", Condition)) {
					Condition.ApplyToTextResources(action);
				}
			}

			/// <summary>
			/// An If with an empty name is excluded from scope lookups; a named one stays in scope.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				return StringUtils.IsEmpty(Name);
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new IfScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new IfScopeCache(this);
			}

			/// <summary>
			/// A design-mode change bumps the preview generation of this widget and of its
			/// referers. RefreshState does the same for each branch.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData>? additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(DesignModePropertyMetadata)) {
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}

			/// <summary>
			/// The name may be left empty; InnerExcludeFromScope deals with that case.
			/// </summary>
			bool IObjectWithWritableName.NameIsOptional => true;

			ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

			/// <summary>
			/// Built once per instance on first read. It holds the three property descriptors,
			/// followed by a wrapper that presents the branches as children.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get {
					if (this.specificProperties == null) {
						this.specificProperties = new List<IPropertyDescriptor>() {
						NamePropertyDescriptor, 
						ConditionPropertyDescriptor, 
						DesignModePropertyDescriptor, 
						new ChildrenWrapperPropertyDescriptor((BridaNia.Model.Implementation.CollectionIndex)(ushort)114 , "Branches")};
					}
					return this.specificProperties;
				}

			}

			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get {
					// The lock on the type object covers both lazy initializations. Inherited
					// entries are added first and the specific ones after them, then
					// CustomizePropertiesOrder may reorder the combined list.
					lock (typeof(If)) {
						if (this.inheritedProperties == null) {
							this.inheritedProperties = new List<IPropertyDescriptor>();
						}
						if (this.propertyCollection == null) {
							this.propertyCollection = new List<IPropertyDescriptor>();
							this.propertyCollection.AddRange(this.inheritedProperties);
							this.propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(this.propertyCollection);
						};
						return this.propertyCollection;
					}
					
				}

			}

			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
			{
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
				// A rename invalidates the cached verification of each referring AjaxRefresh whose
				// WidgetOrWebBlock is this widget. Other metadata changes reach only the base.
				if (metadata == NamePropertyMetadata) {
					this.ReferersOfType<AjaxRefresh>().Where((AjaxRefresh e) => e.WidgetOrWebBlock == this).Apply((AjaxRefresh o) => o.InvalidateSelfVerifyCache());
					return;
				}
			}

			/// <summary>
			/// Creates the two branches. Each new IfBranch is discarded right after construction,
			/// so its constructor is what attaches it to this widget. TrueBranch and FalseBranch
			/// read them back by position, 0 and 1.
			/// </summary>
			public override void OnAfterInit()
			{
				base.OnAfterInit();
				new IfBranch(this);
				new IfBranch(this);
			}

			/// <summary>
			/// Positional access: index 0 is the true branch and index 1 the false branch. Both
			/// rely on the two branches created by OnAfterInit or restored by load or import.
			/// </summary>
			public IIfBranchWidget TrueBranch => Branches[0];

			public IIfBranchWidget FalseBranch => Branches[1];

			/// <summary>
			/// An imported If that arrives with exactly one branch gets a second one (1 branch
			/// becomes 2), so FalseBranch has an entry at index 1. A design-mode change also bumps
			/// the preview generation of each branch.
			/// </summary>
			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData>? additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);
				if ((reason == RefreshReason.ImportedObject && Branches.IsSingle())) {
					new IfBranch(this);
				}
				if (wasSet(DesignModePropertyMetadata)) {
					Branches.Apply((b) => {
						b.IncreasePreviewGeneration(ContentObjectChangeType.Self);
					});
				}
			}

			public override bool ShowPermanentHighlight => true;

			/// <summary>
			/// Offers three modes in this order: Automatic, ForceVisible, ForceHidden.
			/// </summary>
			IEnumerable<global::BridaNia.Model.Implementation.Enumerations.DesignMode> IWidgetWithDesignMode.ModesAllowed
			{
				get {
					yield return global::BridaNia.Model.Implementation.Enumerations.DesignMode.Automatic;
					yield return global::BridaNia.Model.Implementation.Enumerations.DesignMode.ForceVisible;
					yield return global::BridaNia.Model.Implementation.Enumerations.DesignMode.ForceHidden;
				}
			}

			string? IWidgetWithDesignMode.TooltipForMode(global::BridaNia.Model.Implementation.Enumerations.DesignMode? mode)
			{
				return this.TooltipForMode(mode);
			}

			/// <summary>
			/// A non-null forcedDesignMode overrides the stored DesignMode. For example, null with
			/// DesignMode ForceHidden gives False.ico, ForceVisible gives True.ico, and Automatic
			/// falls back to the widget's usual Icon.
			/// </summary>
			public override Icon GetDesignModeIcon(global::BridaNia.Model.Implementation.Enumerations.DesignMode? forcedDesignMode)
			{
				global::BridaNia.Model.Implementation.Enumerations.DesignMode mode = forcedDesignMode ?? DesignMode;
				if ((mode == global::BridaNia.Model.Implementation.Enumerations.DesignMode.ForceVisible)) {
					return "ServiceStudio.Framework/Images/True.ico".ToIcon();
				} else if ((mode == global::BridaNia.Model.Implementation.Enumerations.DesignMode.ForceHidden)) {
					return "ServiceStudio.Framework/Images/False.ico".ToIcon();
				} else {
					return Icon;
				}
			}

			/// <summary>
			/// Nothing can be dropped directly into the If itself; its branches are its only
			/// children.
			/// </summary>
			public override bool CanDropInside()
			{
				return false;
			}

			/// <summary>
			/// Plugin code cannot create a custom widget as a direct child; this call throws in
			/// every case.
			/// </summary>
			PluginAPI.Model.UI.ICustomWidget PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
			{
				throw new InvalidOperationException("Unable to a custom widget as a direct children of an If widget");
			}

			/// <summary>
			/// Also throws in every case. IfBranch gets its own message because branches are
			/// created only by the widget itself.
			/// </summary>
			WidgetType PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>()
			{
				if ((typeof(WidgetType) == typeof(IfBranch))) {
					throw new InvalidOperationException("Unable to manually add branches to an If widget: they are managed internally");
				}
				throw new InvalidOperationException(StringUtils.F("Unable to add {0} as a direct children of an If widget", typeof(WidgetType).FullName));
			}

			/// <summary>
			/// The index maps straight onto Branches, so 0 is the true branch and 1 the false
			/// branch.
			/// </summary>
			PluginAPI.Model.UI.IWidget PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index)
			{
				return Branches[index];
			}

			/// <summary>
			/// Assigns through the DesignMode property, taking the same path as the descriptor's
			/// setter.
			/// </summary>
			public void SetDesignMode(global::BridaNia.Model.Implementation.Enumerations.DesignMode mode)
			{
				this.DesignMode = mode;
			}

			IEnumerable<PluginAPI.Model.UI.IWidget> PluginAPI.Model.UI.IObjectWithWidgets.Widgets => this.Branches;

			/// <summary>
			/// The plugin view casts each branch to IIfBranch, which relies on IfBranch
			/// implementing that interface.
			/// </summary>
			PluginAPI.Model.UI.IIfBranch PluginAPI.Model.UI.IIf.TrueBranch => (PluginAPI.Model.UI.IIfBranch)TrueBranch;

			PluginAPI.Model.UI.IIfBranch PluginAPI.Model.UI.IIf.FalseBranch => (PluginAPI.Model.UI.IIfBranch)FalseBranch;

			PluginAPI.Model.IExpression PluginAPI.Model.UI.IIf.Condition => Condition;

			PluginAPI.Model.UI.IBuiltinWidgetKind PluginAPI.Model.UI.IBuiltinWidget.Kind => AbstractTopLevelWidgetKind<If.Kind>.Instance;
		}
	}
}
