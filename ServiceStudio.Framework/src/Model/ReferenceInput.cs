/*
 * Models two web widgets with undo, change events, XML persistence, merge and scope support: an
 * input that adds an optional line count (Height) and an optional Prompt expression to
 * AbstractReferenceInput, and ReferenceInputFilename, which keeps width and margin values for grid
 * layout. Each property change goes through a private Set method that compares with the stored
 * value, takes the write lock, registers the change with Operations.CreateChangeField, stores the
 * value and then raises OnPropertyUpdate, which SetPrompt can skip. Prompt lives as a one-element
 * child collection: the collection, expression, save, load and merge overrides check for the
 * Prompt index or descriptor and pass everything else to the base class. The nested Kind describes
 * the input type and creates instances through the constructors. The merge methods copy values
 * from Match.ForeignObject, and CallEventsForMergedProperties and InnerRefreshState react to which
 * properties were set.
 */
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Reactive;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Properties;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using static ServiceStudio.Undo.Operations;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {

		public sealed partial class ReferenceInput : AbstractReferenceInput, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInput {

			/// <summary>
			/// Builds a new input under a parent widget. OnAfterInit runs inside the write lock,
			/// and the finally block releases the lock even if initialization throws. The key and
			/// undo constructors below do not take this step.
			/// </summary>
			public ReferenceInput(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent)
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

			/// <summary>
			/// Builds an instance for an existing key. It is private and is reached only through
			/// the Kind factory methods for loading and merging.
			/// </summary>
			private ReferenceInput(BridaNia.ObjectKeys.ObjectKey key) : base(key)
			{
			}

			/// <summary>
			/// Rebuilds an instance from undo data. No OnAfterInit call is made here.
			/// </summary>
			public ReferenceInput(IUndoDeserializer reader) : base(reader)
			{
			}

			#region Height and Prompt

			/// <summary>
			/// Static accessors for the raw field, handed to Operations.CreateChangeField. They
			/// read and write _height directly, bypassing SetHeight and its change event.
			/// </summary>
			private static readonly Func<ReferenceInput, int?> _heightGetter = (ReferenceInput obj) => obj._height;
			private static readonly Action<ReferenceInput, int?> _heightSetter = (ReferenceInput obj, int? val) => { obj._height = val; };
			/// <summary>
			/// Metadata for Height, used below for change events, ShouldSave checks, merge skip
			/// checks and refresh checks.
			/// </summary>
			public static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			/// <summary>
			/// Descriptor shown with the label Text Lines. Its getter reads Height, and its setter
			/// goes through SetHeight with SetReason.PropertyChanged, so edits through the
			/// descriptor get an undo record and a change event.
			/// </summary>
			public static readonly NullableIntegerPropertyDescriptor<ReferenceInput> HeightPropertyDescriptor = new NullableIntegerPropertyDescriptor<ReferenceInput>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "Height", "Text Lines", null, null, false, false, false, true, false, true, false, (Interfaces.IObject obj) => null, null), (ReferenceInput o) => HeightPropertyMetadata, (ReferenceInput obj) => obj.Height, (ReferenceInput obj, int? val) => obj.SetHeight(val, SetReason.PropertyChanged));

			/// <summary>
			/// Raw accessors for the Prompt expression field, passed to the undo registration in
			/// SetPrompt.
			/// </summary>
			private static readonly Func<ReferenceInput, AbstractExpression> _promptGetter = (ReferenceInput obj) => obj._prompt;
			private static readonly Action<ReferenceInput, AbstractExpression> _promptSetter = (ReferenceInput obj, AbstractExpression val) => { obj._prompt = val; };
			public static readonly PropertyMetadata PromptPropertyMetadata = new PropertyMetadata("Prompt", "Prompt", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			/// <summary>
			/// Describes Prompt as a child collection at CollectionIndex.Prompt that holds
			/// AbstractExpressionKind children. Expressions and GetExpressionCollectionId hand this
			/// object out.
			/// </summary>
			public static readonly CollectionMetadata PromptCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Prompt, "Prompt", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			/// <summary>
			/// The descriptor carries the Prompt collection index. The overrides below compare
			/// against PromptPropertyDescriptor.CollectionIndex to route that index here and send
			/// every other index to the base class.
			/// </summary>
			public static readonly ExpressionPropertyDescriptor<ReferenceInput> PromptPropertyDescriptor = new ExpressionPropertyDescriptor<ReferenceInput>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ShortText, "Prompt", "Prompt", null, null, false, false, false, true, false, true, false, (Interfaces.IObject obj) => null, null), (ReferenceInput o) => PromptPropertyMetadata, (ReferenceInput obj) => obj.Prompt, null, null, BridaNia.Model.Implementation.CollectionIndex.Prompt, PromptPropertyMetadata, true);

			/// <summary>
			/// Does nothing when the new value equals the current one (null and null, or 2 and 2),
			/// so no undo record or event is made. Otherwise the change is registered inside the
			/// write lock before the field is overwritten, so the getter passed in still sees the
			/// old value at that point. The event is raised after the store.
			/// </summary>
			private void SetHeight(int? value, SetReason reason) {
				if (_height != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
						_height = value;
						OnPropertyUpdate(HeightPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}

			/// <summary>
			/// Uses reference equality, so a different expression object with the same content
			/// still counts as a change. Undo registration and assignment happen on every change.
			/// The event is raised only when SkipPropertyUpdate(value) returns false.
			/// </summary>
			private void SetPrompt(AbstractExpression value, SetReason reason) {
				if (!object.ReferenceEquals(_prompt, value)) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _promptGetter, _promptSetter, PromptPropertyDescriptor.PropertyCSharpType);
						_prompt = value;
						if (!SkipPropertyUpdate(value)) OnPropertyUpdate(PromptPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}

			// Prompt is a single optional expression, held and handed on like Mandatory in AbstractReferenceInput.
			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
				// A Prompt child is accepted only if its kind is an expression kind and
				// IsAllowedIn accepts this widget as its owner.
				if (collectionIndex == PromptPropertyDescriptor.CollectionIndex)
					return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				// The Prompt collection is built from the single _prompt field on each call, not
				// kept as a stored list.
				if (collectionIndex == PromptPropertyDescriptor.CollectionIndex)
					return _prompt.ToSSSequence();
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
				// The Prompt collection is empty exactly when no prompt is set.
				if (collectionIndex == PromptPropertyDescriptor.CollectionIndex)
					return _prompt == null;
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			/// <summary>
			/// Lists Prompt first, then whatever expression collections the base class reports.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Expressions {
				get {
					yield return PromptCollectionMetadata;
					foreach (var expression in base.Expressions) yield return expression;
				}
			}

			/// <summary>
			/// For the Prompt index this returns the Prompt expression, which may be null. Other
			/// indexes go to the base class.
			/// </summary>
			public override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
				if (expressionIndex == PromptPropertyDescriptor.CollectionIndex)
					return Prompt;
				return base.GetExpression(expressionIndex);
			}

			protected override void AddExpression(AbstractExpression child) {
				// A child is routed by the descriptor of its associated property. Prompt holds one
				// expression, so the debug check asserts none is set yet. SetPrompt then records
				// undo and raises the event, and OnAfterChildAdded runs last for the new child.
				if (child.AssociatedProperty.AsPropertyDescriptor == PromptPropertyDescriptor) {
					global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(Prompt);
					SetPrompt(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				base.AddExpression(child);
			}

			protected override void RemoveExpression(AbstractExpression child) {
				// Mirror of AddExpression. It asserts a prompt is present, then clears the field
				// to null through SetPrompt so the removal is undoable as well. No child-added or
				// child-removed hook runs on this path.
				if (child.AssociatedProperty.AsPropertyDescriptor == PromptPropertyDescriptor) {
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(Prompt);
					SetPrompt((AbstractExpression)null, SetReason.PropertyChanged);
					return;
				}
				base.RemoveExpression(child);
			}

			/// <summary>
			/// Maps a prompt child to PromptCollectionMetadata so callers can find the collection
			/// that owns it.
			/// </summary>
			protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
				if (child.AssociatedProperty.AsPropertyDescriptor == PromptPropertyDescriptor)
					return PromptCollectionMetadata;
				return base.GetExpressionCollectionId(child);
			}

			#endregion

			// moved from ReferenceInput.HeightAndPromptMetadata.cs (its other-design metadata and Set/Unset(ObjectSetOptions) stay there, left out)
            public sealed override WebWidgets.AbstractReferenceInputKind AbstractReferenceInputKind => WebWidgets.AbstractReferenceInputKind<WebWidgets.ReferenceInput.Kind>.Instance;
            /// <summary>
            /// It's a nullable int.
            ///
            /// </summary>
            private global::System.Nullable<int> _height;

            /// <summary>
            /// It's a expression.
            ///
            /// </summary>
            private ServiceStudio.Expressions.AbstractExpression _prompt;
            #region Kind

            /// <summary>
            /// The expandable kinds
            /// </summary>
            public sealed partial class Kind : AbstractReferenceInputKind<ReferenceInput.Kind>
            {
                /// <summary>
                /// Set once by the static constructor and returned by Icon for every use of the
                /// kind.
                /// </summary>
                private static readonly Icon _icon;

                /// <summary>
                /// Tag name of the kind. DisplayName and DocName below both give Input.
                /// </summary>
                public override string TagName
                {
                    get { return "WebWidgets.ReferenceInput"; }
                }

                public override string DisplayName
                {
                    get { return "Input"; }
                }

                public override Icon Icon
                {
                    get { return _icon; }
                }

                static Kind()
                {
                    // A static constructor runs once, before Kind is first used, so the icon
                    // resource is converted a single time.
                    _icon = "ServiceStudio.Framework/Images/Input.ico".ToIcon();
                }

                /// <summary>
                /// Loading and merging both create an instance from an existing key through the
                /// private key constructor. Neither runs OnAfterInit, unlike
                /// CreateInstanceInParent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ReferenceInput(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ReferenceInput(key);
                }

                /// <summary>
                /// Creates a fresh widget under a parent, through the constructor that runs
                /// OnAfterInit under the write lock.
                /// </summary>
                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
                {
                    return new ReferenceInput(parent);
                }

                /// <summary>
                /// Retrieves a value indicating whether this object can change the html tag on model.
                /// </summary>
                public override bool CanChangeTagName
                {
                    get { return true; }
                }

                /// <summary>
                /// Retrieves a value indicating whether this instance is a software unit
                /// </summary>
                public override bool IsSoftwareUnit
                {
                    get { return true; }
                }

                /// <summary>
                /// Retrieves the help identifier for the widget.
                /// </summary>
                public override int HelpId
                {
                    get
                    {
                        return 17072;
                    }
                }

                /// <summary>
                /// Retrieves the document name for this object in the help viewer
                /// </summary>
                public override string DocName
                {
                    get { return "Input"; }
                }

                /// <summary>
                /// Retrieves the keywords for the help documentation for this object.
                /// </summary>
                public override string Keywords
                {
                    get
                    {
                        // Help keywords are given as one comma-separated string.
                        return "textarea, text area";
                    }
                }

                /// <summary>
                /// Retrieves the software unit class for this object
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.WebWidget;
                    }
                }

                public override int PropertyHelpId => 4024;

                /// <summary>
                /// Yields six descriptor and metadata pairs in a fixed order: the custom style from
                /// AbstractWidget, then width, left and top margins, and the two effective layout
                /// settings from AbstractReferenceInput.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.WidthPropertyDescriptor, AbstractReferenceInput.WidthPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.MarginLeftPropertyDescriptor, AbstractReferenceInput.MarginLeftPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.MarginTopPropertyDescriptor, AbstractReferenceInput.MarginTopPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.EffectiveWidthPropertyDescriptor, AbstractReferenceInput.EffectiveWidthPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.EffectiveMarginLeftPropertyDescriptor, AbstractReferenceInput.EffectiveMarginLeftPropertyMetadata);
                    }
                }

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // This kind reports no runtime properties. The sequence is empty rather
                        // than null.
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The extended properties collection is the only child collection listed
                        // for the kind.
                        yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    }
                }

            }
            #endregion
            #region get_Height

            /// <summary>
            /// Gets the value for the @Height property, Height
            /// </summary>
            public global::System.Nullable<int> Height
            {
                get
                {
                    return _height;
                }
            }

            #endregion
            #region HasHeight

            /// <summary>
            /// Indicates if the property @Height is set.
            /// </summary>
            public bool HasHeight
            {
                // True whenever a line count is stored. A value of 0 or 1 still counts as set,
                // even though HtmlTag treats it like no value.
                get { return _height != null; }
            }

            #endregion
            #region get_Prompt

            /// <summary>
            /// Gets the expression for the @Prompt property, a StringExpression
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression Prompt
            {
                get
                {
                    return _prompt;
                }
            }

            #endregion
            #region HasPrompt

            /// <summary>
            /// Indicates if the property @Prompt is set.
            /// </summary>
            public bool HasPrompt
            {
                // True whenever a prompt expression object exists, whatever its content.
                get { return _prompt != null; }
            }

            #endregion
            #region CollectionMetadatas

            /// <summary>
            /// The metadata collection for the given element type, on load from source.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionMetadatasOnLoadSource<T>()
            {
                // This is an iterator, so nothing runs until it is enumerated. IIntermediateObject
                // and IReferenceElement each yield only the extended properties metadata. Any
                // other T yields nothing and is passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector instead.
                if (typeof(T) == typeof(IIntermediateObject))
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                else if (typeof(T) == typeof(IReferenceElement))
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                else
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
            }

            /// <summary>
            /// The metadata collection for the given element type, on merge from source.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionMetadatasOnMergeSource<T>()
            {
                // Gives the same answer as the load-source version for every T.
                if (typeof(T) == typeof(IIntermediateObject))
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                else if (typeof(T) == typeof(IReferenceElement))
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                else
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
            }

            #endregion
            #region ScopeCaches

            /// <summary>
            /// The scope cache for this custom view.
            /// </summary>
            private class ReferenceInputScopeCache : AbstractReferenceInputScopeCache
            {
                /// <summary>
                /// Typed view of the base owner field. The cast holds because the constructor
                /// accepts only a ReferenceInput.
                /// </summary>
                private ReferenceInput Owner
                {
                    get { return (ReferenceInput)owner; }
                }

                public ReferenceInputScopeCache(ReferenceInput owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Adds only the entries the base cache adds and nothing beyond them.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// The scope entry for this custom view type.
            /// </summary>
            private class ReferenceInputScopeEntry : AbstractReferenceInputScopeEntry
            {
                /// <summary>
                /// The typed owner object.
                /// </summary>
                private ReferenceInput Owner
                {
                    // Typed view of OwnerObject, which AsScopeEntry fills with this widget.
                    get { return (ReferenceInput)OwnerObject; }
                }

                /// <summary>
                /// Constructor of Scope entry
                /// </summary>
                /// <param name="parent">Parent ScopeEntry</param>
                /// <param name="context">Context of entry</param>
                /// <param name="owner">Object Owner of this entry</param>
                public ReferenceInputScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceInput owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion

			/// <summary>
			/// The signature's style classes are taken from the Style property.
			/// </summary>
			string BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.StyleClasses { get { return Style; } }

			// The line count is stored in Height, as in Input.
			global::System.Nullable<int> BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.TextLines { get { return Height; } }

			// The layout enumerations and expressions are handed on as their signature types, as in Input.
			global::BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.EffectiveMarginLeft { get { return (global::BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; } }

			/// <summary>
			/// C# enum casts go by underlying value, so each member of EffectiveWidth must keep the
			/// same numeric value as its counterpart in the signature's EffectiveWidthType.
			/// </summary>
			global::BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.EffectiveWidth { get { return (global::BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; } }

			/// <summary>
			/// Expressions are handed out as IExpression. Prompt comes through as null when none is
			/// set.
			/// </summary>
			global::BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.Mandatory { get { return Mandatory; } }

			global::BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.Prompt { get { return Prompt; } }

			global::BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.Visible { get { return Visible; } }

			/// <summary>
			/// OfType keeps only extended properties that implement IExtendedPropertySignature and
			/// drops the rest, so the result can be shorter than ExtendedProperties.
			/// </summary>
			global::System.Collections.Generic.IEnumerable<global::BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.ExtendedProperties { get { return global::System.Linq.Enumerable.OfType<global::BridaNia.Model.IExtendedPropertySignature>(ExtendedProperties); } }

			/// <summary>
			/// Writes the base attributes first, then Height when the saver asks for it. Prompt is
			/// written as an attribute only when the saver does not put expressions in elements. In
			/// the other mode SaveChildren writes it, so each save mode writes Prompt in one place
			/// only.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, HeightPropertyMetadata)) saver.AddAttribute(HeightPropertyMetadata, _height);
				if (!saver.SaveExpressionOrSQLExpressionAsElement(PromptPropertyMetadata))
					if (saver.ShouldSave(this, PromptPropertyMetadata)) saver.AddAttribute(PromptPropertyMetadata, _prompt);
			}

			/// <summary>
			/// In element mode the Prompt element is read into the Prompt collection index, after
			/// the base children have loaded.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				if (loader.LoadExpressionOrSQLExpressionAsElement(PromptPropertyMetadata)) loader.LoadChildren(this, PromptPropertyDescriptor.CollectionIndex);
			}

			/// <summary>
			/// Counterpart to SavePropertyAttributes. Prompt is written as a child element only in
			/// element mode, and only when ShouldSave agrees.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver) {
				base.SaveChildren(saver);
				if (saver.SaveExpressionOrSQLExpressionAsElement(PromptPropertyMetadata))
					if (saver.ShouldSave(this, PromptPropertyMetadata)) saver.SaveChild(PromptPropertyMetadata, PromptPropertyDescriptor.CollectionIndex, Prompt);
			}

			/// <summary>
			/// Double dispatch: visitor.Visit(this) picks the overload for ReferenceInput by the
			/// static type of this.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override void Accept(WidgetVisitor visitor) { visitor.Visit(this); }

			/// <summary>
			/// Recursive visitors receive this type in their OnEnter and OnExit calls.
			/// </summary>
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) { return visitor.OnEnter(this); }

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) { visitor.OnExit(this); }

			[System.Diagnostics.DebuggerNonUserCode()]
			public override string HtmlTag { get {
				// Chooses textarea when more than one line is set. Height 3 gives textarea, while
				// Height 1 or no Height falls back to the base tag, or to an empty string if the
				// base tag is null. The conditional binds looser than ??, so ?? applies only to
				// the base tag.
				return (Height.HasValue && Height.Value > 1) ? "textarea" : base.HtmlTag ?? "";
			} }

			/// <summary>
			/// After a merge, raises one change event for each of Height and Prompt that the merge
			/// set. The base class raises its own events first.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(HeightPropertyMetadata)) { OnPropertyUpdate(HeightPropertyMetadata); }
				if (wasSet(PromptPropertyMetadata)) { OnPropertyUpdate(PromptPropertyMetadata); }
			}

			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);

				// The foreign side of the merge match, read as a ReferenceInput.
				var x = Match.ForeignObject as ServiceStudio.Model.WebWidgets.ReferenceInput;

				// A skipped Height is added to skippedProperties and left untouched. Otherwise the
				// foreign value is copied through SetHeight, which records undo and raises an
				// event only if the value differs.
				if (Match.SkipProperty(HeightPropertyMetadata)) { skippedProperties.Add(HeightPropertyMetadata); } else { SetHeight(x.Height, SetReason.Merge); }
			}

			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeExpressionsAndSQLExpressions(skippedProperties);

				var x = Match.ForeignObject as ServiceStudio.Model.WebWidgets.ReferenceInput;

				// Prompt is skipped when the match says so for the foreign prompt. Otherwise the
				// foreign expression is set here, with foreign objects mapped to local ones
				// through MatchTree.ForeignToLocal. When the foreign prompt is not null, the local
				// Prompt takes over its Match, and that match's LocalObject is pointed back at the
				// local Prompt so both sides refer to each other.
				if (Match.SkipProperty(PromptPropertyMetadata, x?.Prompt)) { skippedProperties.Add(PromptPropertyMetadata); } else { AbstractExpression.SetExpression(this, PromptPropertyDescriptor, x.Prompt, (obj) => MatchTree.ForeignToLocal(obj)); if (x.Prompt != null) { Prompt.Match = x.Prompt.Match; Prompt.Match.LocalObject = Prompt; } }
			}

			/// <summary>
			/// Each call builds a new scope entry object. Nothing is cached here.
			/// </summary>
			public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context) { return new ReferenceInputScopeEntry(parent, context, this); }

			/// <summary>
			/// The top-level scope entries for this widget are held in a ReferenceInputScopeCache.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new ReferenceInputScopeCache(this); }

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				// A change to Height or Prompt advances the preview generation of this widget and
				// of the widgets that refer to it. Height decides the tag chosen in HtmlTag, so
				// previews built from it are out of date.
				if (wasSet(HeightPropertyMetadata) || wasSet(PromptPropertyMetadata)) { IncreasePreviewGeneration(ContentObjectChangeType.Self); IncreaseReferersPreviewGeneration(); }
			}

			/// <summary>
			/// Style is read through the descriptor declared on
			/// AbstractReferenceTopLevelWidgetWithParentEditRecord.
			/// </summary>
			public override PropertyDescriptor GetStyleProperty() {
				return ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
			}
			/// <summary>
			/// Answers through this object's IInput interface view.
			/// </summary>
			public override string GetHtmlAttributeValue(string attribute) { return ((IInput)this).GetHtmlAttributeValue(attribute); }
		}

		public sealed partial class ReferenceInputFilename : AbstractReferenceTopLevelWidgetWithParentEditRecord, BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputFilename {
			/// <summary>
			/// Grid layout helper, created on the first read of GridLayout and dropped by
			/// InvalidateGridLayout.
			/// </summary>
			private AbstractGridLayoutHelper gridLayout;
			/// <summary>
			/// Layout strings kept in the form their setters normalize them to, with new lines
			/// removed.
			/// </summary>
			private string _width;
			private string _marginLeft;
			private string _marginTop;
			private EffectiveWidthType _effectiveWidth;
			private EffectiveMarginLeftType _effectiveMarginLeft;
			/// <summary>
			/// Result of Properties, built on the first read and reused afterwards for this
			/// instance.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;

			/// <summary>
			/// Yields no resources, rather than null, when either TextResources or its Resources is
			/// null.
			/// </summary>
			IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }

			/// <summary>
			/// Converts the signature's culture enum to a CultureInfo before creating or updating
			/// the translation.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value); }
			/// <summary>
			/// Forwards to CreateOrUpdateTranslationBehavior with the same id and behavior.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }

			/// <summary>
			/// Same value cast as in ReferenceInput, so the two enum types must agree member by
			/// member on their numeric values.
			/// </summary>
			BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.EffectiveMarginLeft { get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; } }

			BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.EffectiveWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; } }

			string BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.MarginLeft { get { return MarginLeft; } }

			string BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.MarginTop { get { return MarginTop; } }

			string BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.StyleClasses { get { return Style; } }

			BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.Visible { get { return Visible; } }

			string BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.Width { get { return Width; } }

			/// <summary>
			/// Only entries implementing IExtendedPropertySignature are passed on.
			/// </summary>
			IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.ExtendedProperties { get { return ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>(); } }

			/// <summary>
			/// Returns the shared Instance of the generic kind for this type's Kind.
			/// </summary>
			public sealed override AbstractReferenceTopLevelWidgetWithParentEditRecordKind AbstractReferenceTopLevelWidgetWithParentEditRecordKind { get {
				return AbstractReferenceTopLevelWidgetWithParentEditRecordKind<Kind>.Instance;
			} }


			#region Width

			/// <summary>
			/// The value is normalized by FixEmptyStringAndRemoveNewLines before the comparison, so
			/// a value that normalizes to the current one makes no undo record or event. Otherwise,
			/// under the write lock, the change is registered, stored and then announced, in that
			/// order.
			/// </summary>
			private void SetWidth(string value, SetReason reason) {
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_width != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
						_width = value;
						OnPropertyUpdate(WidthPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}


			#endregion

			#region MarginLeft

			/// <summary>
			/// Same normalize, compare, register, store and announce steps as SetWidth, applied to
			/// the left margin.
			/// </summary>
			private void SetMarginLeft(string value, SetReason reason) {
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_marginLeft != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
						_marginLeft = value;
						OnPropertyUpdate(MarginLeftPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}


			#endregion

			#region MarginTop

			/// <summary>
			/// Same steps as SetWidth, applied to the top margin.
			/// </summary>
			private void SetMarginTop(string value, SetReason reason) {
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_marginTop != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
						_marginTop = value;
						OnPropertyUpdate(MarginTopPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}


			#endregion

			#region EffectiveWidth

			/// <summary>
			/// Enum values need no normalization. An equal value is ignored, and a new one is
			/// registered, stored and announced under the write lock.
			/// </summary>
			private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason) {
				if (_effectiveWidth != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
						_effectiveWidth = value;
						OnPropertyUpdate(EffectiveWidthPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}

			#endregion

			#region EffectiveMarginLeft

			/// <summary>
			/// Same compare, register, store and announce steps as SetEffectiveWidth, applied to
			/// the effective left margin.
			/// </summary>
			private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason) {
				if (_effectiveMarginLeft != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
						_effectiveMarginLeft = value;
						OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}

			#endregion

 			#region Width

			/// <summary>
			/// The public setters go through the Set methods with SetReason.PropertyChanged. Every
			/// outside write is normalized, and it is recorded and announced only when it changes
			/// the value.
			/// </summary>
			public string Width {
				get { return _width; }
				set { SetWidth(value, SetReason.PropertyChanged); }
			}

			#endregion
 			#region MarginLeft

			public string MarginLeft {
				get { return _marginLeft; }
				set { SetMarginLeft(value, SetReason.PropertyChanged); }
			}

			#endregion
 			#region MarginTop

			public string MarginTop {
				get { return _marginTop; }
				set { SetMarginTop(value, SetReason.PropertyChanged); }
			}

			#endregion
 			#region EffectiveWidth

			public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth {
				get { return _effectiveWidth; }
				set { SetEffectiveWidth(value, SetReason.PropertyChanged); }
			}

			#endregion
 			#region EffectiveMarginLeft

			public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft {
				get { return _effectiveMarginLeft; }
				set { SetEffectiveMarginLeft(value, SetReason.PropertyChanged); }
			}

			#endregion



			/// <summary>
			/// Visitor double dispatch as in ReferenceInput, but over the general Visitor and
			/// RecursiveVisitor types.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

			/// <summary>
			/// The base properties come first, then the five layout descriptors. The array is built
			/// on the first read, and the same array is returned on every later read.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties {
				get {
					if (properties == null) properties = base.Properties
						.Concat(
							WidthPropertyDescriptor,
							MarginLeftPropertyDescriptor,
							MarginTopPropertyDescriptor,
							EffectiveWidthPropertyDescriptor,
							EffectiveMarginLeftPropertyDescriptor
						)
						.ToArray();
					return properties;
				}
			}

			/// <summary>
			/// Own names are checked first, so these five descriptors win over any base descriptor
			/// with the same name. Unknown names go to the base class.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name) {
				if (name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;
				if (name == MarginLeftPropertyDescriptor.Name) return MarginLeftPropertyDescriptor;
				if (name == MarginTopPropertyDescriptor.Name) return MarginTopPropertyDescriptor;
				if (name == EffectiveWidthPropertyDescriptor.Name) return EffectiveWidthPropertyDescriptor;
				if (name == EffectiveMarginLeftPropertyDescriptor.Name) return EffectiveMarginLeftPropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			/// <summary>
			/// Base checks run first. Width is also checked against a minimum of 0, while the
			/// margins get only their general value checks.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
				WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
				WidthPropertyDescriptor.ValidateValue(this, addMessage);
				MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
				MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
			}

			/// <summary>
			/// Flag combination of the three dimensions this widget takes part in for grid layout.
			/// </summary>
			public ServiceStudio.Model.Interfaces.Dimension SupportedGridDimensions { get { return ServiceStudio.Model.Interfaces.Dimension.Width | ServiceStudio.Model.Interfaces.Dimension.MarginLeft | ServiceStudio.Model.Interfaces.Dimension.MarginTop; } }

			/// <summary>
			/// Reading this throws InvalidOperationException, so no default width value is offered
			/// for this widget.
			/// </summary>
			public string WidthDefaultValue { get { throw new System.InvalidOperationException(); } }

			/// <summary>
			/// Created on demand from this widget and kept until InvalidateGridLayout clears it.
			/// </summary>
			public AbstractGridLayoutHelper GridLayout { get {
				if (gridLayout == null) gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
				return gridLayout;
			} }

			/// <summary>
			/// Only clears the cached helper. The next GridLayout read builds a new one.
			/// </summary>
			public void InvalidateGridLayout() { gridLayout = null; }

			/// <summary>
			/// The generic parameter named Type hides System.Type inside this method, so
			/// typeof(Type) is the requested element type. Each of the two known types yields the
			/// extended properties collection and stops. Any other type yields nothing and is
			/// passed to CheckIfTypeIsInTypesForESpaceElementSelector once enumeration starts.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() { if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return ExtendedPropertiesCollectionMetadata;
				yield break; } if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
				yield return ExtendedPropertiesCollectionMetadata;
				yield break; }
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Gives the same answer for direct children as the method above does for all children.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() { if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return ExtendedPropertiesCollectionMetadata;
				yield break; } if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
				yield return ExtendedPropertiesCollectionMetadata;
				yield break; }
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Child collections in a fixed order: text resources, extended properties, then
			/// Visible.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					yield return TextResourcesCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return VisibleCollectionMetadata;
				}
			}

			/// <summary>
			/// Both effective layout defaults are the Default member of their enum.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue { get {
				return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Default;
			} }

			public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get {
				return BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Default;
			} }
		}

	}
}
