/*
 * Defines two sealed reference widgets: a combo box and a container. The combo box takes its five
 * layout properties and its Mandatory expression from a matched foreign object during a merge. It
 * raises preview generations when any of those properties was set. It builds its property
 * descriptor lists once and keeps them in static fields shared by every instance. The container
 * exposes its own values through explicit signature interfaces, routes visitors to the matching
 * overloads, and reports which child collections can hold a given type. Both widgets create their
 * own scope entries and scope caches, and both take their style property from a base class
 * descriptor.
 */
#pragma warning disable CS0672

using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Merge;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceComboBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IComboBox, ISubmittableWidget, IHtmlElementWidget, IWidget, IContentObject, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, ServiceStudio.DragDrop.IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ILegacyWidgetWithFormatting, IGridChildWidget, IObjectWithSizeProperties, IWidgetWithMandatory, IAbstractTopLevelWidgetWithParentEditRecordAndValidation, IWidgetWithParentEditRecordAndValidation, IWidgetWithParentEditRecord, IAbstractTopLevelWidgetWithParentEditRecord, IWidgetWithVisibility, IObjectWithExtendedProperties, IAbstractTopLevelWidget, IAbstractServerWebWidget, IServerWidget, IAbstractWebWidget
        {
            /// <summary>
            /// Static, so every ReferenceComboBox shares it; it is built on the first read of
            /// SpecificPropertyCollection and never rebuilt afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created as an empty list inside PropertyCollection under the type lock; its items
            /// are copied into propertyCollection before the specific descriptors.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined descriptor list, built once under the type lock from inheritedProperties
            /// and then SpecificPropertyCollection, then reordered by CustomizePropertiesOrder and
            /// cached for all instances.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Handles the layout properties one at a time. Each one either goes into
            /// skippedProperties when Match says to skip it, or is copied from the foreign
            /// counterpart. The caller receives the skipped set through the same HashSet it passed
            /// in.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                // The base merge runs first, so skippedProperties already holds any base
                // properties it skipped before this class adds its own.
                base.MergeRegularProperties(skippedProperties);
                // The direct cast throws InvalidCastException if the matched foreign object is not
                // a ReferenceComboBox.
                ReferenceComboBox match = (ReferenceComboBox)Match.ForeignObject;

                // The same skip-or-copy pattern repeats below for MarginLeft, MarginTop,
                // EffectiveWidth and EffectiveMarginLeft, each checked on its own.
                if (Match.SkipProperty(WidthPropertyMetadata))
                {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else
                {
                    // The foreign value is applied through the setter with SetReason.Merge rather
                    // than assigned to a field directly.
                    SetWidth(match.Width, SetReason.Merge);
                }
            
                if (Match.SkipProperty(MarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                }
                else
                {
                    SetMarginLeft(match.MarginLeft, SetReason.Merge);
                }
            
                // MarginTop has no effective counterpart here, unlike Width and MarginLeft.
                if (Match.SkipProperty(MarginTopPropertyMetadata))
                {
                    skippedProperties.Add(MarginTopPropertyMetadata);
                }
                else
                {
                    SetMarginTop(match.MarginTop, SetReason.Merge);
                }
            
                // Effective values are separate properties from the raw Width and MarginLeft, so
                // skipping one does not skip the other.
                if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                }
                else
                {
                    SetEffectiveWidth(match.EffectiveWidth, SetReason.Merge);
                }
            
                if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else
                {
                     SetEffectiveMarginLeft(match.EffectiveMarginLeft, SetReason.Merge);
                }
            }
            
            /// <summary>
            /// Merges the Mandatory expression only, after the base class has merged its own
            /// expressions into the same skippedProperties set.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                // Same cast as in MergeRegularProperties; a foreign object of another type throws
                // here.
                ReferenceComboBox match = (ReferenceComboBox)Match.ForeignObject;

                // Mandatory
                if (Match.SkipProperty(MandatoryPropertyMetadata, match?.Mandatory))
                {
                    // A skipped Mandatory is reported to the caller and the local expression is
                    // left as it was.
                    skippedProperties.Add(MandatoryPropertyMetadata);
                }
                else
                {
                    // The foreign expression replaces the local Mandatory. The lambda maps each
                    // foreign object the expression refers to onto its local counterpart through
                    // MatchTree.ForeignToLocal.
                    AbstractExpression.SetExpression(this, MandatoryPropertyDescriptor, match.Mandatory, obj => MatchTree.ForeignToLocal(obj));
                        
                    // When the foreign Mandatory is null, no match link is copied and only the
                    // SetExpression call above has run.
                    if (match.Mandatory != null)
                    {
                        // Copies the foreign expression's Match onto the local expression. The
                        // next line points that match's LocalObject back at the local Mandatory,
                        // so the pair links local to foreign.
                        this.Mandatory.Match = match.Mandatory.Match;
                        this.Mandatory.Match.LocalObject = this.Mandatory;
                    }
                }
            }

            #region Scope AST seeds

            /// <summary>
            /// Returns the ScopeEntry that this combo box adds to the scope of its parent.
            /// </summary>
            /// <param name="parent">The parent <see cref="ScopeEntry"/> calling member of this method</param>
            /// <returns>A new <code>ReferenceComboBoxScopeEntry</code> for this object</returns>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                // A new scope entry is built on every call; nothing is cached at this level.
                return new ReferenceComboBoxScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Creates the top level scope cache for this object.
            /// </summary>
            /// <returns>A new instance of <code>ReferenceComboBoxScopeCache(this)</code></returns>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Bound to this instance; it is called through the base class when the top-level
                // scope cache is needed.
                return new ReferenceComboBoxScopeCache(this);
            }
            #endregion

            #region Private functions

            /// <summary>
            /// Concludes operations after the state of the object changes.
            /// </summary>
            /// <param name="reason">The reason that triggered the refresh state.</param>
            /// <param name="wasSet">Function that returns if a property has been set.</param>
            /// <param name="additionalDataGetter">Function that returns the additional data received for an id.</param>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                // Base refresh runs first; the checks below only add preview invalidation for this
                // widget's own properties.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // If any of the six properties was set, both preview generations are raised. For
                // example, a refresh where only MarginTop was set still raises both, while a
                // refresh where none of them was set raises neither.
                if (wasSet(MandatoryPropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata)|| wasSet(EffectiveWidthPropertyMetadata)|| wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    // Marks this widget's own preview as changed, with
                    // ContentObjectChangeType.Self.
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    // Also raises the preview generation of objects that refer to this one, so
                    // their previews pick up the change.
                    IncreaseReferersPreviewGeneration();
                }
            }
            
            /// <summary>
            /// Lazily builds the static list of six descriptors: the five layout properties plus a
            /// children wrapper over CollectionIndex.SpecialList. PropertyCollection reads it
            /// inside the type lock.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        // This list order is the starting order; CustomizePropertiesOrder may
                        // change it once it is merged into propertyCollection.
                        specificProperties = new List<IPropertyDescriptor>(){{(IPropertyDescriptor)WidthPropertyDescriptor}, {(IPropertyDescriptor)MarginLeftPropertyDescriptor}, {(IPropertyDescriptor)MarginTopPropertyDescriptor}, {(IPropertyDescriptor)EffectiveWidthPropertyDescriptor}, {(IPropertyDescriptor)EffectiveMarginLeftPropertyDescriptor}, {(IPropertyDescriptor)new ChildrenWrapperPropertyDescriptor(CollectionIndex.SpecialList, "SpecialList")}};
                    }
                    return specificProperties;
                }
            }
            
            /// <summary>
            /// Returns the cached combined descriptor list, building it the first time; every
            /// instance gets the same list object.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection 
            {
                get 
                {
                    // Locking on the Type object makes threads that arrive together at first use
                    // build the static lists only once.
                    lock(typeof(ReferenceComboBox))
                    {
                        if (inheritedProperties == null )
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // Inherited descriptors go before specific ones, and
                            // CustomizePropertiesOrder then reorders the whole list once.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        // Callers get the shared list itself, not a copy, so changing it would
                        // affect every ReferenceComboBox.
                        return propertyCollection;
                    }
                }
            }
            #endregion

            #region GetStyleProperty
            /// <summary> gets Style Property for combo box element </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                // Returns the static style descriptor declared on
                // AbstractReferenceTopLevelWidgetWithParentEditRecord, not one of this class's
                // own.
                return AbstractReferenceTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
            }
            #endregion
        }



        public sealed partial class ReferenceContainer : AbstractReferenceContainer, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature, IContainer, IAbstractContainer, IHtmlElementWidget, IWidget, IContentObject, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, ServiceStudio.DragDrop.IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ILegacyWidgetWithFormatting, IWidgetWithVisibility, IObjectWithExtendedProperties, IContainerWidget, IGridChildWidgetWithHeight, IGridChildWidget, IObjectWithSizeProperties, IAbstractTopLevelWidget, IAbstractServerWebWidget, IServerWidget, IAbstractWebWidget
        {
            #region IWidgetSignature implementation

            /// <summary>
            /// Never returns null: when TextResources or its Resources is null, callers get an
            /// empty sequence.
            /// </summary>
            IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    IEnumerable<ITextResource> result = TextResources?.Resources;
                    return result ?? Enumerable.Empty<ITextResource>();
                }
            }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // Converts the signature's Culture into a CultureInfo before forwarding to this
                // widget's own translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                // Forwards to CreateOrUpdateTranslationBehavior, which creates or updates the
                // behavior for the given id.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region IContainerWidgetSignature implementation

            /// <summary>
            /// The enum casts convert by underlying numeric value, so this widget's Align,
            /// EffectiveMarginLeft and EffectiveWidth enums must line up numerically with the
            /// BridaNia enums.
            /// </summary>
            Align BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature.Align => (BridaNia.Model.Enumerations.Align)Align;

            IExpression BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature.Display => Display;

            EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature.EffectiveMarginLeft => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;

            EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature.EffectiveWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;

            string BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature.Height => Height;

            string BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature.MarginLeft => MarginLeft;

            string BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature.MarginTop => MarginTop;

            /// <summary>
            /// The signature's StyleClasses is backed by this widget's Style property.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature.StyleClasses => Style;

            string BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature.Width => Width;

            /// <summary>
            /// OfType drops any extended property that does not implement
            /// IExtendedPropertySignature, and it is evaluated lazily on each enumeration.
            /// </summary>
            IEnumerable<IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<IExtendedPropertySignature>();

            /// <summary>
            /// Only child widgets that implement IWebWidgetSignature appear; others are filtered
            /// out on enumeration.
            /// </summary>
            IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.IContainerWidgetSignature.Widgets => ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>();

            #endregion

            /// <summary>
            /// Returns the shared kind instance for this class's Kind type rather than creating one
            /// per object.
            /// </summary>
            public sealed override AbstractReferenceContainerKind AbstractReferenceContainerKind => AbstractReferenceContainerKind<Kind>.Instance;

            #region Public Constructors

            /// <summary>
            /// Empty static constructor; in C#, having one means the type is not marked
            /// beforefieldinit, so static initialization runs at first use of the type.
            /// </summary>
            static ReferenceContainer()
            {

            }

            /// <summary>
            /// Each typed overload casts its parent to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt; and forwards, so these constructors
            /// limit which parent types are accepted at compile time.
            /// </summary>
            public ReferenceContainer(ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceContainer(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceContainer(AbstractReferenceCell parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceContainer(AbstractReferenceContainer parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceContainer(ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceContainer(ReferenceListRecords parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceContainer(ReferenceLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceContainer(ReferenceEmailLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceContainer(ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceContainer(ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            /// <summary>
            /// Runs the base construction and then OnAfterInit under the object's write lock. The
            /// finally block releases the lock even if OnAfterInit throws.
            /// </summary>
            public ReferenceContainer(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent)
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
            /// The key-only constructor only calls the base; it takes no lock and does not run
            /// OnAfterInit.
            /// </summary>
            private ReferenceContainer(ObjectKey key) : base(key)
            {

            }

            /// <summary>
            /// Takes both a parent and a key and, like the public parent constructor, runs
            /// OnAfterInit under the write lock.
            /// </summary>
            [ModelAPIConstructorAttribute]
            internal ReferenceContainer(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key)
                : base(parent, key)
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

            #endregion

            #region Undo Constructor

            /// <summary>
            /// Rebuilds the object from an undo reader through the base class only; OnAfterInit is
            /// not called here.
            /// </summary>
            public ReferenceContainer(IUndoDeserializer reader) : base(reader)
            {
            }

            #endregion


            #region Accept - Visitors

            /// <summary>
            /// Method that is intended to be called in a Visitor Pattern
            /// </summary>
            /// <param name="visitor">Visitor that visits this object</param>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Overload resolution picks the visitor's ReferenceContainer overload, because the
                // static type of this is ReferenceContainer.
                visitor.Visit(this);
            }

            /// <summary>
            /// Method that is intended to be called in a Recursive Visitor Pattern
            /// </summary>
            /// <param name="visitor">Visitor entering this object</param>
            /// <returns>Result of the visit</returns>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Returns the visitor's own result, which the recursive traversal uses when
                // entering this object.
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Method that is intended to be called in a Recursive Visitor Pattern
            /// </summary>
            /// <param name="visitor">Visitor leaving this object</param>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Method that is intended to be called in a Visitor Pattern
            /// </summary>
            /// <param name="visitor">Widget visitor that visits this object</param>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // The cast to IContainer makes the widget visitor use its IContainer overload
                // rather than a ReferenceContainer-specific one.
                visitor.Visit((IContainer)this);
            }

            /// <summary>
            /// Method that is intended to be called in a Recursive Visitor Pattern
            /// </summary>
            /// <param name="visitor">Widget visitor entering this object</param>
            /// <returns>Result of the visit</returns>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // Same IContainer routing as Accept, for the entering step of a recursive widget
                // visit.
                return visitor.OnEnter((IContainer)this);
            }

            /// <summary>
            /// Method that is intended to be called in a Recursive Visitor Pattern
            /// </summary>
            /// <param name="visitor">Widget visitor leaving this object</param>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // Pairs with the entering call above; both use the IContainer overload.
                visitor.OnExit((IContainer)this);
            }

            #endregion

            #region GetCollectionsThatMayHaveChildrenOfType

            /// <summary>
            /// Compares the requested type exactly, not by assignability, so a subtype of
            /// AbstractWidget does not match the AbstractWidget branch. Most listed types yield
            /// only the child widgets collection. Because this is an iterator, nothing runs until
            /// the result is enumerated.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // IIntermediateObject is the one case here that yields two collections with
                // extended properties first, followed by child widgets.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // This branch appears only in the non-direct variant; the direct variant has no
                // IObjectWithDefaultValue case.
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // IReferenceElement yields child widgets first and extended properties second, the
                // opposite order of the IIntermediateObject case.
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // For a type matched by no branch, this check runs and the sequence ends without
                // yielding anything.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same exact-type dispatch as the method above, with two differences.
            /// IIntermediateObject yields only extended properties, and IObjectWithDefaultValue has
            /// no branch, so it falls through to the final check and yields nothing.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // In this direct variant, child widgets are not yielded for IIntermediateObject,
                // only extended properties.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Reached only by types that no branch matched; the returned sequence is empty in
                // that case.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion

            /// <summary>
            /// Lists the four child collections in a fixed order: text resources, child widgets,
            /// extended properties, then display.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return DisplayCollectionMetadata;
                }
            }

            #region Scope AST seeds

            /// <summary>
            /// Returns the ScopeEntry that this container adds to the scope of its parent.
            /// </summary>
            /// <param name="parent">The parent <see cref="ScopeEntry"/> calling member of this method</param>
            /// <returns>A new <code>ReferenceContainerScopeEntry</code> for this object</returns>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                // A new container scope entry is created on every call, with the given parent
                // entry and context.
                return new ReferenceContainerScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Creates the top level scope cache for this object.
            /// </summary>
            /// <returns>A new instance of <code>ReferenceContainerScopeCache(this)</code></returns>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Bound to this container; the base class asks for it when building the top-level
                // scope cache.
                return new ReferenceContainerScopeCache(this);
            }
            #endregion


            #region GetStyleProperty
            /// <summary> gets Style Property for container element </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                // Uses the style descriptor declared on AbstractReferenceContainer rather than one
                // defined on this class.
                return AbstractReferenceContainer.StylePropertyDescriptor;
            }
            #endregion
        }
               
    }
}
