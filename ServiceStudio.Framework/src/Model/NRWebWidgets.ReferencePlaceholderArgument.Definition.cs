/*
 * Models a placeholder argument inside a referenced web block instance. It holds a by-name
 * reference to a placeholder widget and an ordered sequence of top-level child widgets. When the
 * placeholder reference is cleared because the reference was replaced, a PreviousValue is stored
 * and registered with the owning eSpace, so the argument keeps reporting the old name. The static
 * constructor builds delegates over the backing fields, the property and collection metadata, and
 * the property descriptors; the setters, undo recording, the property system and merge all use
 * these shared statics. Changes to the placeholder and previous value run under the write lock:
 * record undo, update the field and its bookkeeping, then raise a property update. Child changes
 * go through the IParent methods, which mutate the sequence inside
 * DoModelChangeAffectingScopeCaches and then raise collection updates. The load path swaps in a
 * real sequence before any children are loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.Interfaces;
using WidgetInterfaces = ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {
    public static partial class NRWebWidgets {
		public sealed partial class ReferencePlaceholderArgument: AbstractReferenceNRWebWidget, 
				WidgetInterfaces.NRWebWidgetInterfaces.IPlaceholderArgument, 
				IClientPlaceholderArgumentWidget, 
				BridaNia.Model.UI.IWidgetSignature, 
				BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature, IParent<AbstractReferenceTopLevelWidget> {
			/// <summary>
			/// These delegates read and write the backing fields directly, bypassing SetPlaceholder
			/// and SetPreviousPlaceholderValue. They are the pair handed to
			/// Undo.Operations.CreateChangeField, so a restore through them sets the field without
			/// the referer, registration or event logic of the setters.
			/// </summary>
			private static readonly Func<ReferencePlaceholderArgument, IClientPlaceholderWidget> _placeholderGetter;
			private static readonly Func<ReferencePlaceholderArgument, PreviousValue> _previousPlaceholderValueGetter;
			private static readonly Func<ReferencePlaceholderArgument, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsGetter;
			private static readonly Action<ReferencePlaceholderArgument, IClientPlaceholderWidget> _placeholderSetter;
			private static readonly Action<ReferencePlaceholderArgument, PreviousValue> _previousPlaceholderValueSetter;
			private static readonly Action<ReferencePlaceholderArgument, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsSetter;
			public static readonly PropertyMetadata PlaceholderPropertyMetadata;
			public static readonly PropertyMetadata PreviousPlaceholderValuePropertyMetadata;
			public static readonly CollectionMetadata ChildWidgetsCollectionMetadata;
			public static readonly PropertyDescriptors.ReferedByNamePropertyDescriptor<ReferencePlaceholderArgument, IClientPlaceholderWidget> PlaceholderPropertyDescriptor;
			public static readonly PropertyDescriptors.PreviousValuePropertyDescriptor<ReferencePlaceholderArgument> PreviousPlaceholderValuePropertyDescriptor;
			/// <summary>
			/// Lazily built cache of the property descriptor list, filled on the first read of
			/// Properties and reused after that.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			/// <summary>
			/// Order matters here. PreviousPlaceholderValuePropertyDescriptor is constructed with
			/// PlaceholderPropertyDescriptor as an argument, so the Placeholder descriptor must be
			/// assigned first; otherwise it would receive null. The metadata lambdas (o =&gt;
			/// ...Metadata) read the static fields only when invoked.
			/// </summary>
			static ReferencePlaceholderArgument() {
				_placeholderGetter = obj => obj._placeholder;
				_placeholderSetter = (obj, val) => obj._placeholder = val;
				_previousPlaceholderValueGetter = obj => obj._previousPlaceholderValue;
				_previousPlaceholderValueSetter = (obj, val) => obj._previousPlaceholderValue = val;

				PlaceholderPropertyMetadata = new PropertyMetadata("Placeholder", "Placeholder", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				PreviousPlaceholderValuePropertyMetadata = new PropertyMetadata("PreviousPlaceholderValue", "", false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, true, null);

				_childWidgetsGetter = obj => obj._childWidgets;
				_childWidgetsSetter = (obj, val) => obj._childWidgets = val;

				// Binds the ChildWidgets collection index to AbstractReferenceTopLevelWidgetKind.
				// The Index of this metadata is the key compared in AcceptsKindInCollection,
				// TryGetChildCollection, InitializeCollectionDuringLoad and
				// ChildCollectionIsEmpty.
				ChildWidgetsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractReferenceTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);

				// Unlike the raw field delegates above, these go through the public properties, so
				// a write via the descriptor runs SetPlaceholder with SetReason.PropertyChanged.
				// The private PreviousPlaceholderValue setter is reachable because the lambda is
				// declared inside the class.
				Func<ReferencePlaceholderArgument, IClientPlaceholderWidget> placeholderGetter = obj => obj.Placeholder;
				Action<ReferencePlaceholderArgument, IClientPlaceholderWidget> placeholderSetter = (obj, val) => obj.Placeholder = val;
				Func<ReferencePlaceholderArgument, PreviousValue> previousPlaceholderValueGetter = obj => obj.PreviousPlaceholderValue;
				Action<ReferencePlaceholderArgument, PreviousValue> previousPlaceholderValueSetter = (obj, val) => obj.PreviousPlaceholderValue = val;

				// The Placeholder descriptor gets the previous-value getter and setter alongside
				// its own, so it can reach both halves of the by-name reference through one
				// object.
				PlaceholderPropertyDescriptor = new Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<ReferencePlaceholderArgument, IClientPlaceholderWidget>(
					new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Placeholder, "Placeholder", "Placeholder", null, null, false, false, false, true, false, false, false, obj => null, null),
					o => PlaceholderPropertyMetadata,
					placeholderGetter, placeholderSetter, previousPlaceholderValueGetter, previousPlaceholderValueSetter);

				// Receives only a getter for the previous value plus the already-built Placeholder
				// descriptor.
				PreviousPlaceholderValuePropertyDescriptor = new Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ReferencePlaceholderArgument>(
					new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousPlaceholderValue", "PreviousPlaceholderValue", null, null, true, false, false, false, false, false, false, obj => null, null),
					o => PreviousPlaceholderValuePropertyMetadata,
					previousPlaceholderValueGetter, PlaceholderPropertyDescriptor);
			}

			/// <summary>
			/// Casts the block instance to IParent&lt;ReferencePlaceholderArgument&gt;; if it does
			/// not implement that interface, the cast throws InvalidCastException before the base
			/// constructor runs.
			/// </summary>
			public ReferencePlaceholderArgument(ReferenceWebBlockInstance parent)
				: this((IParent<ReferencePlaceholderArgument>)parent) {
			}

			/// <summary>
			/// Children start as a shared empty sequence, which AddChild or
			/// InitializeCollectionDuringLoad replaces with a real sequence later. OnAfterInit runs
			/// under the write lock, and the finally block releases the lock even if OnAfterInit
			/// throws.
			/// </summary>
			public ReferencePlaceholderArgument(IParent<ReferencePlaceholderArgument> parent) : base(parent.AsAbstractObject)
			{
			    this._childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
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

			/// <summary>
			/// Sets only the empty child sequence. Unlike the public constructor, it takes no write
			/// lock and does not call OnAfterInit.
			/// </summary>
			private ReferencePlaceholderArgument(BridaNia.ObjectKeys.ObjectKey key)
				: base(key) {
				this._childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
			}

			/// <summary>
			/// Converts the Culture enumeration to a CultureInfo before delegating to the shared
			/// translation method.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
				this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}
			
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}

			/// <summary>
			/// An explicit cast: a null Placeholder yields null, but a non-null placeholder that
			/// does not implement IPlaceholderWidgetSignature throws InvalidCastException.
			/// </summary>
			BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature.Placeholder
				=> (BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature)this.Placeholder;

			/// <summary>
			/// OfType silently drops children that do not implement IMobileWidgetSignature, and it
			/// is re-evaluated on every enumeration.
			/// </summary>
			IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature.Widgets
				=> this.ChildWidgets.OfType<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature>();

			public sealed override AbstractReferenceNRWebWidgetKind AbstractReferenceNRWebWidgetKind
				=> AbstractReferenceNRWebWidgetKind<NRWebWidgets.ReferencePlaceholderArgument.Kind>.Instance;

			/// <summary>
			/// Updates the placeholder reference and the bookkeeping that depends on it. It records
			/// undo, moves referer registration from the old target to the new one, keeps
			/// PreviousPlaceholderValue consistent with the new value and finally raises a property
			/// update. All of this runs under the write lock.
			/// </summary>
			private void SetPlaceholder(WidgetInterfaces.IClientPlaceholderWidget value, SetReason reason) {
				// Assigning the same instance, including null to null, returns before any lock,
				// undo record or event.
				if (object.ReferenceEquals(this._placeholder, value)) return;

				EnterWriteLock();
				try {
					// The old value is captured before the field is overwritten so its referer
					// entry can be removed and, if needed, turned into a PreviousValue.
					IClientPlaceholderWidget oldValue = this._placeholder;

					// The undo record is created before the write, so the getter captures the
					// value being replaced.
					Undo.Operations.CreateChangeField<ReferencePlaceholderArgument, IClientPlaceholderWidget>(this, NRWebWidgets.ReferencePlaceholderArgument._placeholderGetter, NRWebWidgets.ReferencePlaceholderArgument._placeholderSetter, PlaceholderPropertyDescriptor.PropertyCSharpType);
					this._placeholder = value;

					if (this._placeholder != null)
						this._placeholder.AsAbstractObject.AddReferer(this);
					if (oldValue != null)
						oldValue.AsAbstractObject.RemoveReferer(this);

					// A non-null target clears any stored previous value. A null target stores the
					// old reference as a PreviousValue only when the reason is ReferenceReplaced
					// and the object is not a zombie. For example, replacing a reference to
					// placeholder "Main" with null under ReferenceReplaced keeps Name returning
					// the name used for "Main"; clearing it through the Placeholder setter
					// (PropertyChanged) stores nothing.
					if (value != null) {
						this.PreviousPlaceholderValue = null;
					} else {
						if (reason == SetReason.ReferenceReplaced && !this.IsZombie) {
							IReferedByName oldReferedByName = oldValue;
							this.PreviousPlaceholderValue = new PreviousValue(this, oldReferedByName);
						}
					}
					// Raised after both the placeholder and the previous value are updated, so
					// listeners see a consistent pair.
					this.OnPropertyUpdate(NRWebWidgets.ReferencePlaceholderArgument.PlaceholderPropertyMetadata);
				}
				finally {
					this.ExitWriteLock();
				}
			}

			/// <summary>
			/// Replaces the stored previous value under the write lock. The old value is
			/// unregistered from the owning eSpace before the swap and the new one is registered
			/// after it, so at most one PreviousValue of this object is registered at a time.
			/// </summary>
			private void SetPreviousPlaceholderValue(PreviousValue value, SetReason reason) {
				if (object.ReferenceEquals(this._previousPlaceholderValue, value)) return;

				this.EnterWriteLock();
				try {
					if (this._previousPlaceholderValue != null)
						this.OwnerESpace.UnregisterNamedReference(this, this._previousPlaceholderValue);

					// Recorded after the old registration is dropped but before the field changes,
					// so the getter captures the outgoing value.
					Undo.Operations.CreateChangeField<ReferencePlaceholderArgument, PreviousValue>(this, NRWebWidgets.ReferencePlaceholderArgument._previousPlaceholderValueGetter, NRWebWidgets.ReferencePlaceholderArgument._previousPlaceholderValueSetter, NRWebWidgets.ReferencePlaceholderArgument.PreviousPlaceholderValuePropertyDescriptor.PropertyCSharpType);
					this._previousPlaceholderValue = value;

					if (this._previousPlaceholderValue != null)
						this.OwnerESpace.RegisterNamedReference(this, this._previousPlaceholderValue);

					this.OnPropertyUpdate(NRWebWidgets.ReferencePlaceholderArgument.PreviousPlaceholderValuePropertyMetadata);
				}
				finally {
					this.ExitWriteLock();
				}
			}

			/// <summary>
			/// The public setter always passes PropertyChanged, so assigning null through it drops
			/// the reference without recording a PreviousValue.
			/// </summary>
			public WidgetInterfaces.IClientPlaceholderWidget Placeholder {
				get {
					return this._placeholder;
				}
				set {
					this.SetPlaceholder(value, SetReason.PropertyChanged);
				}
			}

			/// <summary>
			/// The setter is private, so outside code can only read the value. Inside this class it
			/// is set only as a side effect of SetPlaceholder.
			/// </summary>
			public PreviousValue PreviousPlaceholderValue {
				get {
					return this._previousPlaceholderValue;
				}
				private set {
					this.SetPreviousPlaceholderValue(value, SetReason.PropertyChanged);
				}
			}

			/// <summary>
			/// Resolves in priority order. A live placeholder gives the name it is referenced by
			/// from this object; otherwise a stored previous value gives the name last used;
			/// otherwise the base name is returned.
			/// </summary>
			public sealed override string Name {
				get {
					if (this.Placeholder != null)
						return this.Placeholder.AsAbstractObject.GetNameUsedInReference(this);
					else if (this.PreviousPlaceholderValue != null)
						return this.PreviousPlaceholderValue.PreviousNameUsedInReference;

					return base.Name;
				}
			}

			/// <summary>
			/// Cast on every read; it throws if the parent is not a ReferenceWebBlockInstance.
			/// </summary>
			public ReferenceWebBlockInstance Parent
				=> (ReferenceWebBlockInstance)this.GetParent();

			/// <summary>
			/// Passes both the parent and this object so the action can dispatch on the concrete
			/// type.
			/// </summary>
			public sealed override void Execute(Model.ParentDependentAction action) {
				action.Execute<ReferencePlaceholderArgument>(this.Parent, this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Model.Visitor visitor) {
				visitor.Visit(this);
			}
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override Model.VisitorResult CallOnEnterOfVisitor(Model.RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(Model.RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}

			/// <summary>
			/// Built once: the base descriptors followed by Placeholder and
			/// PreviousPlaceholderValue. ToArray materialises the Concat so later reads do not
			/// re-enumerate base.Properties.
			/// </summary>
			public override IEnumerable<Model.PropertyDescriptors.PropertyDescriptor> Properties {
				get {
					if (this.properties == null)
						this.properties = base.Properties.Concat(new Model.PropertyDescriptors.PropertyDescriptor[] { 
							NRWebWidgets.ReferencePlaceholderArgument.PlaceholderPropertyDescriptor, 
							NRWebWidgets.ReferencePlaceholderArgument.PreviousPlaceholderValuePropertyDescriptor}).ToArray();

					return this.properties;
				}
			}

			/// <summary>
			/// Uses string ==, an ordinal, case-sensitive comparison. Names that match neither
			/// descriptor fall through to the base lookup.
			/// </summary>
			public override Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
				if (name == NRWebWidgets.ReferencePlaceholderArgument.PlaceholderPropertyDescriptor.Name)
					return NRWebWidgets.ReferencePlaceholderArgument.PlaceholderPropertyDescriptor;

				if (name == NRWebWidgets.ReferencePlaceholderArgument.PreviousPlaceholderValuePropertyDescriptor.Name)
					return NRWebWidgets.ReferencePlaceholderArgument.PreviousPlaceholderValuePropertyDescriptor;

				return base.GetPropertyByName(name);
			}

			/// <summary>
			/// Only Placeholder is checked as mandatory. The previous value has no validation of
			/// its own here.
			/// </summary>
			protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);

				NRWebWidgets.ReferencePlaceholderArgument.PlaceholderPropertyDescriptor.ValidateMandatory(this, addMessage);
			}

			/// <summary>
			/// Created on first access of GridLayout and discarded by InvalidateGridLayout; the
			/// next read then rebuilds it through AbstractGridLayoutHelper.CreateInstance.
			/// </summary>
			private AbstractGridLayoutHelper gridLayout;

			public AbstractGridLayoutHelper GridLayout {
				get {
					if (this.gridLayout == null)
						this.gridLayout = AbstractGridLayoutHelper.CreateInstance(this);

					return this.gridLayout;
				}
			}
			
			public void InvalidateGridLayout() {
				this.gridLayout = null;
			}

			/// <summary>
			/// Each listed type yields the ChildWidgets metadata exactly once and stops; an
			/// unlisted type yields nothing and is passed to
			/// CheckIfTypeIsInTypesForESpaceElementSelector. Types are compared by exact equality,
			/// so a subclass that is not listed falls to the check. Being an iterator, none of this
			/// runs until the result is enumerated.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				if (typeof(Type) == typeof(AbstractWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IClientPlaceholderWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.ICustomObject)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IHtmlElementWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IIfWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IIntermediateObject)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IObjectWithDefaultValue)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IObjectWithPropertiesReferedByName)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IObjectWithWritableName)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IPlaceholderWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IReferedByName)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IReferenceElement)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.ISignatureVisibleReferenceElement)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IUserVisibleReferenceElement)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IWatchable)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IWebBlockInstanceWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ReferenceCustomWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}

				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			
			/// <summary>
			/// Same exact-type list as GetCollectionsThatMayHaveChildrenOfType except that
			/// IIntermediateObject and IObjectWithDefaultValue are absent, so those two types yield
			/// nothing here and go to CheckIfTypeIsInTypesForESpaceElementSelector.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				if (typeof(Type) == typeof(AbstractWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IClientPlaceholderWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.ICustomObject)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IHtmlElementWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IIfWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IObjectWithPropertiesReferedByName)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IObjectWithWritableName)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IPlaceholderWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IReferedByName)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IReferenceElement)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.ISignatureVisibleReferenceElement)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IUserVisibleReferenceElement)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IWatchable)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IWebBlockInstanceWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) ==
						typeof(WidgetInterfaces.IWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ReferenceCustomWidget)) {
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
					yield break;
				}

				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// The private setter records undo before swapping the sequence and skips when given
			/// the same instance. It raises no collection event itself; callers such as AddChild
			/// raise one afterwards.
			/// </summary>
			public ISSSequence<AbstractReferenceTopLevelWidget> ChildWidgets {
				get {
					return this._childWidgets;
				}
				private set {
					if (object.ReferenceEquals(this._childWidgets, value)) return;
					Undo.Operations.CreateChangeField<ReferencePlaceholderArgument, ISSSequence<AbstractReferenceTopLevelWidget>>(this, ReferencePlaceholderArgument._childWidgetsGetter, ReferencePlaceholderArgument._childWidgetsSetter);
					this._childWidgets = value;
				}
			}
			/// <summary>
			/// Reorders ChildWidgets to follow the matched foreign object after the base merge has
			/// run.
			/// </summary>
			internal override void MergeSequencesOrder() {
				base.MergeSequencesOrder();
				// Throws InvalidCastException if the matched foreign object is not a
				// ReferencePlaceholderArgument.
				ReferencePlaceholderArgument foreignConcreteObject = (ReferencePlaceholderArgument)this.Match.ForeignObject;
				if (!this.Match.SkipProperty(ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata.Index)) {
					if (this.ChildWidgets != null) {
						// A ChildMoved update is raised only when MergeOrderWith reports that the
						// order actually changed.
						if (this.ChildWidgets.MergeOrderWith(foreignConcreteObject.ChildWidgets)) {
							this.OnCollectionUpdate(ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, null/*no original changeMetaData*/, null/*no original owner*/, false);
						}
					}
				}
			}
			
			/// <summary>
			/// Exactly two collections, in this order: the text resources inherited from
			/// AbstractObject, then ChildWidgets.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
				}
			}

			/// <summary>
			/// For ChildWidgets, a kind must be a top-level widget kind and must also pass its own
			/// IsAllowedIn check for this object. Other indices defer to the base.
			/// </summary>
			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
				if (collectionIndex == NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata.Index) {
					return childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			/// <summary>
			/// Returns the backing field directly, which may still be the shared empty sequence if
			/// nothing has been added or loaded.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				if (collectionIndex == NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata.Index) {
					return this._childWidgets;
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			/// <summary>
			/// Prepares ChildWidgets to receive loaded items. Before any load the field should
			/// still be the read-only empty sequence; with the feature flag set, a writable one is
			/// also accepted when the index may contain system objects.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
				if (collectionIndex == NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata.Index) {
					if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
					else
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._childWidgets.IsReadOnly);
					
					// Empty: replace the sequence with a real one sized for the incoming capacity.
					if (this._childWidgets.IsEmpty()) {
						this._childWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata, capacity);
					} else {
						// Non-empty: every existing item must come from the system structure. They
						// are copied first into a sequence sized capacity plus their count. For
						// example, 2 system widgets and capacity 5 give capacity 7, and loaded
						// widgets follow the 2.
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._childWidgets.All(x => x.FromSystemStructure));
						var oldValue = this._childWidgets;
						this._childWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata, capacity + oldValue.Count);
						this._childWidgets.AddAll(oldValue);
					}
				} else {
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
				}
			}

			/// <summary>
			/// Reads through the property, which returns the same backing field.
			/// </summary>
			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
				if (collectionIndex == NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata.Index) {
					return this.ChildWidgets.IsEmpty();
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			/// <summary>
			/// Inside DoModelChangeAffectingScopeCaches, Collections.Initialize swaps the empty
			/// placeholder sequence for a real one through the undo-recording setter, then the
			/// child is added and the result checked. OnAfterChildAdded runs before the
			/// ChildCreated collection update.
			/// </summary>
			void IParent<AbstractReferenceTopLevelWidget>.AddChild(AbstractReferenceTopLevelWidget child, bool isLazyLoading) {
				this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					this.ChildWidgets = Collections.Initialize(this.ChildWidgets, this, NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata);
					this.ChildWidgets.Add(child).AndCheckResult();
				});
				this.OnAfterChildAdded(child);
				this.OnCollectionUpdate(NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated, null/*no original changeMetaData*/, null/*no original owner*/, false);
			}

			/// <summary>
			/// The index is found and checked before removal, so a child that is not present fails
			/// there. Removal is by index inside the scope-cache change, always with isLazyLoading
			/// false. The ChildDeleted update runs before OnAfterChildRemoved, the reverse of
			/// AddChild's order, and the former index is passed on.
			/// </summary>
			void IParent<AbstractReferenceTopLevelWidget>.RemoveChild(AbstractReferenceTopLevelWidget child) {
				int indexInParent = this.ChildWidgets.IndexOf(child).AndCheckResult();
				this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => this.ChildWidgets.RemoveAt(indexInParent));
				this.OnCollectionUpdate(NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted, null/*no original changeMetaData*/, null/*no original owner*/, false);
				this.OnAfterChildRemoved(child, indexInParent);
			}

			/// <summary>
			/// Forwards the child's change as a ChildUpdated update on ChildWidgets, keeping the
			/// original metadata, owner and change-tracking flag.
			/// </summary>
			void IParent<AbstractReferenceTopLevelWidget>.OnChildUpdate(AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
				this.OnCollectionUpdate(NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				this.OnAfterChildUpdated(child);
			}

			/// <summary>
			/// There is only one child collection, so the answer does not depend on which child is
			/// passed.
			/// </summary>
			CollectionMetadata IParent<AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(AbstractReferenceTopLevelWidget child) {
				return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
			}

			ISSCollection<AbstractReferenceTopLevelWidget> IParent<AbstractReferenceTopLevelWidget>.GetChildCollection(AbstractReferenceTopLevelWidget child) {
				return this.ChildWidgets;
			}

			/// <summary>
			/// The is test also matches kinds derived from AbstractReferenceTopLevelWidgetKind; any
			/// other kind goes to the base.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
				if (kind is AbstractReferenceTopLevelWidgetKind) {
					return NRWebWidgets.ReferencePlaceholderArgument.ChildWidgetsCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}
		}
	}
}

// The members of ReferencePlaceholderArgument.PreviousNamesAndScopeCreators.cs that build here (that file is left out: the rest of it belongs to another generator design).
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Xml.XPath;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using static ServiceStudio.Model.ExtendedProperties;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Telemetry;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;

    public static partial class NRWebWidgets
    {
        public sealed partial class ReferencePlaceholderArgument : AbstractReferenceNRWebWidget, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholderArgument
        {
            public sealed partial class Kind : AbstractReferenceNRWebWidgetKind<Kind>
            {
                /// <summary>
                /// Loads the kind's icon once, when the Kind type is first used.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/PlaceholderArgument.ico");
                }

                /// <summary>
                /// Yields exactly one pair: the CustomStyle descriptor with its metadata from
                /// AbstractWidget.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return new Pair<PropertyDescriptor, PropertyMetadata>(
                            AbstractWidget.CustomStylePropertyDescriptor,
                            AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                /// <summary>
                /// This kind declares no runtime properties, so it returns an empty sequence.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// The only child collection this kind declares is ChildWidgets.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }
            }

            //-------------------------------------------
            // Scope Cache
            //-------------------------------------------
            private class ReferencePlaceholderArgumentScopeCache : AbstractReferenceNRWebWidgetScopeCache
            {
                /// <summary>
                /// Casts the base owner field; the constructor only accepts a
                /// ReferencePlaceholderArgument, so the cast holds.
                /// </summary>
                private ReferencePlaceholderArgument Owner { get { return (ReferencePlaceholderArgument)owner; } }

                public ReferencePlaceholderArgumentScopeCache(ReferencePlaceholderArgument owner) : base(owner)
                {
                }

                /// <summary>
                /// Adds nothing beyond the entries added by the base.
                /// </summary>
                protected override void AddEntries()
                {
                    // Hasn't any entries
                    base.AddEntries();
                }
            }

            //-------------------------------------------
            // Scope Entry
            //-------------------------------------------
            private class ReferencePlaceholderArgumentScopeEntry : AbstractReferenceNRWebWidgetScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject, which the constructor receives as a
                /// ReferencePlaceholderArgument.
                /// </summary>
                private ReferencePlaceholderArgument Owner { get { return (ReferencePlaceholderArgument)OwnerObject; } }

                public ReferencePlaceholderArgumentScopeEntry(ScopeEntry parent, AbstractObject context, ReferencePlaceholderArgument owner) : base(parent, context, owner)
                {
                }
            }

            /// <summary>
            /// Same type list and outcome as GetCollectionsThatMayHaveChildrenOfType, written as an
            /// else-if chain. CheckIfTypeIsInTypesForESpaceElementSelector runs only when no type
            /// matches, and only once the result is enumerated.
            /// </summary>
            public IEnumerable<CollectionMetadata> ChildCollectionsOfType<Type>()
            {
                if(typeof(Type) == typeof(AbstractWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IClientPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ICustomObject)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IHtmlElementWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IIfWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IIntermediateObject)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IObjectWithWritableName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IReferedByName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IUserVisibleReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWatchable)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ReferenceCustomWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Mirrors GetCollectionsThatMayHaveChildrenOfTypeDirectly, including the absence of
            /// IIntermediateObject and IObjectWithDefaultValue, which fall through to the check.
            /// </summary>
            public IEnumerable<CollectionMetadata> DirectChildCollectionsOfType<Type>()
            {
                if(typeof(Type) == typeof(AbstractWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IClientPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ICustomObject)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IHtmlElementWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IIfWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IObjectWithWritableName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IReferedByName)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IUserVisibleReferenceElement)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWatchable)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(IWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else if(typeof(Type) == typeof(ReferenceCustomWidget)) { yield return ChildWidgetsCollectionMetadata; }
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
