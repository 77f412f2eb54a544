using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using System.Diagnostics;
using ServiceStudio.Hashes;
using ServiceStudio.Undo;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model.PropertyDescriptors;
using System.Text;
using ServiceStudio.Verify;
using System.Globalization;
using ServiceStudio.Common.Observability;
using ServiceStudio.Merge;
using ServiceStudio.Framework.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Telemetry.Data;
using System.Collections;
using ServiceStudio.Import;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Telemetry;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using IObject = BridaNia.Model.IObject;
using BridaNia.Model.Implementation;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.Model;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using ServiceStudio.PluginAPI.Model;


#nullable disable
namespace ServiceStudio.Model {
	public abstract partial class AbstractObject :
			IObject,
			IObjectSignature,
			ServiceStudio.Model.Interfaces.IObject,
			ITrackableObject,
			ISSSerializable,
			IObjectWithIdentifier,
			IXmlSerializable,
			ICommandTarget,
			IImportTarget,
			IPasteTarget,
			IDropTarget,
			IDraggableObject,
			IDraggableType,
			ICustomCommandTarget,
			IComparable,
			IRecordable,
			ILoggable,
			IObjectWithProxyForTelemetry,
			IObjectCommandTarget, IParent<AbstractExpression>, IParent<TextResources>
	{
		private ScopeEntryRoot scope;
		private bool insideGetMergeId;
		private ScopeCache topLevelScopeEntriesCache;
		private bool _isZombie;

		#region ISSSerializable Region
		public ISSCollection GetChildCollectionIfLoaded(CollectionIndex collectionIndex) {
			return GetChildCollection(collectionIndex, true);
		}
		
		public ISSCollection TryGetChildCollection(CollectionIndex collectionIndex) {
			return TryGetChildCollection(collectionIndex, false);
		}
		
		public ISSCollection TryGetChildCollectionIfLoaded(CollectionIndex collectionIndex) {
			return TryGetChildCollection(collectionIndex, true);
		}
		protected ISSCollection GetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			ISSCollection result = TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			if (result == null)
				throw new InvalidOperationException("Invalid Collection Index: " + collectionIndex);
			return result;
		}
		protected virtual ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			// The text-resources collection is only served by kinds that store text resources. For
			// any other index this returns null, and GetChildCollection turns that null into an
			// exception.
			if (AbstractObjectKind.StoresTextResources && collectionIndex == CollectionIndex.TextResources)
				return _textResources.ToSSSequence();
			else
				return null;
		}

		internal virtual void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			throw new InvalidOperationException("Invalid Collection Index: " + collectionIndex);
		}

		/// <summary>
		/// The collection counts as empty exactly when no TextResources child has been created.
		/// </summary>
		public virtual bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			if (AbstractObjectKind.StoresTextResources && collectionIndex == CollectionIndex.TextResources)
				return textResources == null;
			else
				throw new InvalidOperationException("Invalid Collection Index: " + collectionIndex);
		}
		#endregion ISSSerializable Region

		public virtual IChildrenMatcher GetChildrenMatcher(AbstractObject foreignObj) {
			return DefaultMatcher.Instance;
		}

		#region Language Specific Data

		public virtual IEnumerable<CollectionMetadata> Expressions {
			get { return Enumerable.Empty<CollectionMetadata>(); }
		}

		public virtual IEnumerable<CollectionMetadata> ChildCollections {
			get {
				if (AbstractObjectKind.StoresTextResources)
					yield return TextResourcesCollectionMetadata;
			}
		}
		
		#endregion Language Specific Data

		#region Object Visualization

		[DebuggerNonUserCode]
		AbstractObject IImportTarget.Object => this;

		AbstractObject IObjectCommandTarget.Object => this;

		IEnumerable<CollectionMetadata> IImportTarget.Collections => Enumerable.Empty<CollectionMetadata>();

		#endregion Object Visualization

		#region Cross Reference

		internal bool IsZombie {
			[DoNotObfuscate]
			get { return _isZombie; }
			// The change is only recorded when the value actually flips, so setting the same value
			// twice creates no operation.
			set {
				if (value != _isZombie) {
					// The operation is created before the field changes, so it captures the old
					// value.
					Operations.CreateChangeZombieField(this);
					_isZombie = value;
				}
			}
		}

		public bool HasReferers => !GetRefererCompoundKeys().IsEmpty();

        #endregion Cross Reference

        #region Scope
        //Filters the scope

        public virtual bool ExcludeFromScope(ScopeEntry parent, AbstractObject context, PropertyDescriptor prop) {
			return ExcludeFromScope(context, prop);
		}

		public virtual bool ExcludeFromScope (AbstractObject context, PropertyDescriptor prop)
		{
			return InnerExcludeFromScope(context, prop);
		}

		protected virtual bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor prop) {
			return true;
		}

		public virtual bool IncludeInMyScope(ScopeEntry parent, AbstractObject obj) {
			return true;
		}

		public virtual ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
			return null;
		}

		
		public virtual ScopeEntryRoot Scope {
			get {
				return GetScope(null);
			}
		}
		/// <summary>
		/// Double-checked lazy creation. The unlocked check keeps the common path cheap. The check
		/// inside the exclusive section prevents two threads from each building a scope.
		/// </summary>
		public virtual ScopeEntryRoot GetScope(PropertyDescriptor propertyInEdition) {
			if (scope != null)
				return scope;

			EnterExclusiveOperation();
			try {
				if (scope == null) {
					// A property object takes its parent as the scope context, so it shares names
					// with the element it describes.
					scope = new ScopeEntryRoot(this, null, this is IPropertyObject ? GetParent() : this);
				}
				return scope;
			} finally {
				ExitExclusiveOperation();
			}
		}

		/// <summary>
		/// Property objects keep no cache of their own and always delegate to their parent. Any
		/// cache therefore lives on the owning element.
		/// </summary>
		internal virtual ScopeCache GetTopLevelScopeEntriesCache(AbstractObject context, PropertyDescriptor property) {
			if(this is IPropertyObject)
				return ((AbstractObject)GetParent()).GetTopLevelScopeEntriesCache(context, property);
			if(topLevelScopeEntriesCache == null)
				topLevelScopeEntriesCache = CreateTopLevelScopeEntriesCache();
			return topLevelScopeEntriesCache;
		}

		public void InvalidateTopLevelScopeEntriesCaches() {
			if (this is IPropertyObject)
				((AbstractObject)GetParent()).InvalidateTopLevelScopeEntriesCaches();

			// The invalidation is recorded as an operation, with a callback that repeats it on the
			// same object. This lets the operation history invalidate the cache again later.
			Operations.CreateInvalidateCache(this, Operations.CacheType.Scope, 
				(AbstractObject obj) => {
					obj.InvalidateTopLevelScopeEntriesCaches();
				});
			topLevelScopeEntriesCache = null;
			InvalidateExtraTopLevelScopeEntriesCaches();
		}
		
		protected virtual void InvalidateExtraTopLevelScopeEntriesCaches() {}
		
		public IEnumerable<Pair<string, ScopeLookupKind>> GetScopeCacheContentsForDebugPurposes() {
			return topLevelScopeEntriesCache != null ? topLevelScopeEntriesCache.GetContentsForDebugPurposes() : null;
		}

		#endregion Scope

		#region Commands
		public virtual bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			// Accepts only the TextResources kind in the text-resources collection, and only if
			// that kind allows this element as its parent.
			return AbstractObjectKind.StoresTextResources && collectionIndex == CollectionIndex.TextResources && childKind == Model.AbstractObjectKind<TextResources.Kind>.Instance && childKind.IsAllowedIn(this);
		}
		#endregion Commands

		#region Expressions

		protected virtual void AddExpression(AbstractExpression child) {
			throw new InvalidOperationException("The expression doesn't contain a valid property for this object");
		}

		protected virtual void RemoveExpression(AbstractExpression child) {
			throw new InvalidOperationException("The expression doesn't contain a valid property for this object");
		}

		protected virtual CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
			throw new InvalidOperationException("The expression doesn't contain a valid property for this object"); 
		}
		public virtual AbstractExpression GetExpression(CollectionIndex expressionIndex) {
			throw new InvalidOperationException("Invalid Expression Index: " + expressionIndex);
		}

		#endregion Expressions

		#region Parent Methods

		#region Expressions

		/// <summary>
		/// The parent is notified after the expression is stored or dropped, so listeners observe
		/// the new state.
		/// </summary>
		void IParent<AbstractExpression>.AddChild(AbstractExpression child, bool isLazyLoading) {
			AddExpression(child);
			OnPropertyObjectUpdate(child);
		}

		void IParent<AbstractExpression>.RemoveChild(AbstractExpression child) {
			RemoveExpression(child);
			OnPropertyObjectUpdate(child);
		}

		/// <summary>
		/// For object expressions, a property change reported by the expression itself is surfaced
		/// as a property change here. Every change is also surfaced as a collection update. Other
		/// expressions must own the change, and they map to a single property update.
		/// </summary>
		void IParent<AbstractExpression>.OnChildUpdate(AbstractExpression child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			if (child is AbstractObjectExpression) {
				if (originalChangeMetadata is PropertyMetadata && originalChangeMetadataOwner == child) {
					OnPropertyUpdate(originalChangeMetadata as PropertyMetadata);
				}
				OnCollectionUpdate(child.CollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			} else {
				DebugExtensions.MustBe(originalChangeMetadataOwner, child);
				if (!SkipPropertyUpdate(child)) {
					OnPropertyUpdate((PropertyMetadata)originalChangeMetadata);
				}
			}
		}

		CollectionMetadata IParent<AbstractExpression>.GetChildCollectionMetadata(AbstractExpression child) {
			return GetExpressionCollectionId(child);
		}

		ISSCollection<AbstractExpression> IParent<AbstractExpression>.GetChildCollection(AbstractExpression child) {
			throw new InvalidOperationException();
		}

		#endregion Expressions

		#region TextResources

		/// <summary>
		/// An element holds at most one TextResources child. Adding one requires the slot to be
		/// empty, and removing one requires it to be set.
		/// </summary>
		void IParent<TextResources>.AddChild(TextResources child, bool isLazyLoading) {
			DebugExtensions.MustBeTrue(AbstractObjectKind.StoresTextResources);
			// The child is assigned before OnAfterChildAdded and the collection update, so that
			// handlers already see it in place.
			DebugExtensions.MustNotBeSet(textResources);
			textResources = child;
			OnAfterChildAdded(child);
			OnCollectionUpdate(TextResourcesCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<TextResources>.RemoveChild(TextResources child) {
			DebugExtensions.MustBeTrue(AbstractObjectKind.StoresTextResources);
			DebugExtensions.MustBeSet(textResources);
			textResources = null;
			OnCollectionUpdate(TextResourcesCollectionMetadata, UpdateReason.ChildDeleted);
		}

		void IParent<TextResources>.OnChildUpdate(TextResources child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			DebugExtensions.MustBeTrue(AbstractObjectKind.StoresTextResources);
			OnCollectionUpdate(TextResourcesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner);
		}

		CollectionMetadata IParent<TextResources>.GetChildCollectionMetadata(TextResources child) {
			DebugExtensions.MustBeTrue(AbstractObjectKind.StoresTextResources);
			return TextResourcesCollectionMetadata;
		}
		ISSCollection<TextResources> IParent<TextResources>.GetChildCollection(TextResources child) {
			DebugExtensions.MustBeTrue(AbstractObjectKind.StoresTextResources);
			return this.TextResources.ToSSSequence();
		}
		
		#endregion TextResources
		#endregion Parent Methods

		#region Properties
		//
		// Is this property read only
		// 
		[DoNotObfuscate]
		internal virtual bool PropertyIsReadOnly (PropertyDescriptor prop)
		{
			return PropertyIsReadOnly((IProperty)prop);
		}
		
		/// <summary>
		/// When the object is read-only, every property is read-only except user-state properties,
		/// which stay editable.
		/// </summary>
		public virtual bool PropertyIsReadOnly(IProperty prop) {
				return IsReadOnly && !((PropertyDescriptor)prop).IsUserState;
		}

		internal virtual bool PropertyIsUserVisible (PropertyDescriptor prop)
		{
			return true;
		}

		internal virtual bool PropertyIsOptional(PropertyDescriptor prop) {
			return prop.IsOptional;
		}

		public bool PropertyIsValid(PropertyDescriptor prop) {
			// For custom objects, the property is valid only if exactly one custom property has
			// that name and no verify message targets that custom property's id.
			if (this is ServiceStudio.Model.Interfaces.ICustomObject extendable) {
				var customProp = extendable.GetCustomProperties().FirstIfSingleOrDefault(c => c.Name == prop.Name);
				return customProp is not null && !VerifyCache.Messages.Any(m => m.ObjectIdentifier.Equals(customProp.AsAbstractObject.Id));
			}
			return !VerifyCache.Messages.Any(m => m.PropertyNames.Contains(prop.Name));
		}

		public virtual string GetARRPropertyDifferenceReport(PropertyPair pair) {
			return pair.GetARRDifferenceReport();
		}
		#endregion Properties

		#region Properties UI
		//
		// Is the property visible
		// 
		[DoNotObfuscate]
		internal virtual bool PropertyIsVisibleInProperties (PropertyDescriptor prop)
		{
			var wrapperProp = prop as IWrapperPropertyDescriptor;
			return PropertyIsUserVisible (wrapperProp != null ? wrapperProp.WrappedProperty : prop);
		}

		internal virtual bool SkipMandatoryValidationOverride(PropertyDescriptor prop) {
			return false;
		}

		internal virtual string GetPropertyDisplayNameOverride(PropertyDescriptor prop) {
			return null;
		}

		internal virtual string GetPropertyGroupOverride(PropertyDescriptor prop) {
			return null;
		}
		// Override the property's default mandatory verify messages (manual and automatic)
		// Return enumerable:
		// - Empty: No messages to return and do not create default
		// - Any message in enumerable: override default messages
		// Return null: Do not override anything
		internal virtual IEnumerable<VerifyMessage> GetMandatoryVerifyMessagesOverride(PropertyDescriptor prop) {
			return null;
		}
		
		internal virtual VerifyMessage GetInvalidTypeMessageOverride(IExpressionPropertyDescriptor prop) {
			return null;
		}
		#endregion Properties UI

		#region Merge

		[DebuggerNonUserCode]
		public virtual IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
			return Enumerable.Empty<CollectionMetadata>();
		}

		[DebuggerNonUserCode]
		public virtual IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			return Enumerable.Empty<CollectionMetadata>();
		}
		
		#endregion Merge

		#region ExpressionCompletion
		public virtual RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
			throw new InvalidOperationException("The exprProperty isn't a valid expression property for this object");
		}
		
		public virtual RequiredTypes GetRequiredExpressionTypesForSuggestions(IExpressionPropertyDescriptor exprProperty) {
			return GetRequiredExpressionTypes(exprProperty);
		}
		
		public virtual void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
		}
		
		public virtual bool ValidateExpressionExtra(IExpressionPropertyDescriptor exprProperty, ExpressionTypeReference expressionType,
													global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement rootExpressionElement, Action<VerifyMessage> addMessage) {
			return true;
		}
		#endregion ExpressionCompletion

		#region Folder UI

		/// <summary>
		/// This is the equivalent to GetParent with respect only to the custom views
		/// </summary>
		public virtual AbstractObject CustomViewParent => null;

		/// <summary>
		/// Returns the children of the element while preserving the custom view.
		/// </summary>
		/// <returns>The children of the element, or an empty list if it has no children.</returns>
		public virtual IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, MergeContext context = MergeContext.None) {
			return Enumerable.Empty<AbstractObject>();
		}
		/// <summary>
		/// Returns the collections shown for the element in the custom view.
		/// </summary>
		/// <returns>The collections of the element, or an empty list if it has none.</returns>
		public virtual IEnumerable<CollectionMetadata> CustomViewCollections(bool groupByOwner, string folderName) {
			return Enumerable.Empty<CollectionMetadata>();
		}
		/// <summary>
		/// The order in which the elements should be visible.
		/// </summary>
		public virtual IComparer<AbstractObject> CustomViewCollectionOrder => null;
		#endregion

		#region Name Dependencies
		/// <summary>
		/// This method should invoke on the given action delegate with each child who has an element with dependencies on the name of this element.
		/// 
		/// Use this method if the child needs to recalculate the display text/title when the name of this element changes, or other actions that are not needing to recalculate merge, diff or refactor.
		/// </summary>
		/// <param name="action">Action delegate to be called with each affected child.</param>
		protected virtual void ForEachNameDependentChildren(Action<AbstractObject> action) {
			
		}

		/// <summary>
		/// This method should invoke on the given action delegate with each child who has an element with dependencies on the name of this element.
		/// 
		/// Use this method if the child uses this element's name in complex structure relations (e.g.: display text/title) and will need to recalculate merge, diff or refactor.
		/// </summary>
		/// <param name="action">Action delegate to be called with each affected child.</param>
		protected virtual void ForEachNameUsedInReferenceDependentChildren(Action<AbstractObject> action) {
			ForEachNameDependentChildren(action);
		}
		
		/// <summary>
		/// 	Name of the element to be used when referenced in a given referer.
		/// </summary>
		/// <param name="referer">
		/// 	Referer used to retrieve the name.
		/// </param>
		/// <returns>
		/// 	Name of this element in the referer
		/// </returns>
		public virtual string GetNameUsedInReference(AbstractObject referer) {
			return Name;
		}

		public virtual string GetDisplayNameUsedInReference(AbstractObject referer) {
			var reference = GetNameUsedInReference(referer);
			// An empty reference name falls back to DisplayName.
			return !reference.IsEmpty() ? reference : DisplayName;
		}
		#endregion

		#region MatchId
		/// <summary>
		/// Resolves the identity used to pair this element with its counterpart in the other module
		/// version. While an ancestor is still matching its children, the match already found for
		/// this element decides the id. When that match points to a different foreign object, the
		/// foreign object's id is used, so both sides compare under one id.
		/// </summary>
		public MergeId GetMergeId() {
			if (IsZombie) {
				Logger.Log(LogLevel.Error, "IsZombie crash", () => new TelemetryParameters { { "object", this } });
			}
			DebugExtensions.MustBeFalse(IsZombie);
			
			// GetMergeId can re-enter itself through the ancestor walk. The previous flag value is
			// saved and restored in the finally block, so a nested call cannot clear the flag for
			// the outer one.
			var saveInsideGetMergeId = insideGetMergeId;
			insideGetMergeId = true;
			try {
				AbstractObject replaceMergeId = null;
				MatchTree ancestorMatchTree = null;
				// The walk stops at the nearest ancestor that has a forced match or a match. A
				// forced match is checked first and wins over a plain match on the same ancestor.
				for (var ancestor = parent; ancestor != null; ancestor = ancestor.parent) {
					if (ancestor.forcedMatch != null) {
						ancestorMatchTree = ancestor.forcedMatch.Tree;
						break;
					}
					if (ancestor.match != null) {
						ancestorMatchTree = ancestor.MatchTree;
						break;
					}
				}
				// The match is only substituted while the enclosing tree is in one of the two
				// child-matching steps. In any other step the element keeps its own id.
				if (ancestorMatchTree != null && ancestorMatchTree.MergeStep.IsOneOf(MergeStep.MatchChildren, MergeStep.MatchChildrenOfForcedMatch)) {
					// On a re-entrant call only the raw fields are read instead of
					// ForcedMatchOrMatch. Going through the property there could call back into
					// merge-id resolution again.
					var ownMatch = saveInsideGetMergeId ? forcedMatch ?? match : ForcedMatchOrMatch;
					if (ownMatch != null && IsStaleMatchToIgnore(ownMatch)) {
						ownMatch = null;
					}
					if (ownMatch != null && this != ownMatch.ForeignObject) 
						replaceMergeId = ownMatch.ForeignObject;
				}
				if (replaceMergeId != null)
					return replaceMergeId.InnerGetMergeId();

				return InnerGetMergeId();
			} finally {
				insideGetMergeId = saveInsideGetMergeId;
			}
		}

		/// <summary>
		/// Used to access the existing merge id of the corresponding external/internal version.
		/// This allows, for example, to compare the priorities of two elements if we are reviewing our version.
		/// If this element doesn't correspond to any element of the foreign module it generates a merge id for this element.
		/// </summary>
		public virtual MergeId GetMergeIdOfCorrespondingForeignObject() {
			// With no local-to-foreign counterpart, only anonymous structure attributes fall back
			// to their own merge id. Everything else yields null.
			var correspondingObject = MatchTree.LocalToForeign(this);
			return correspondingObject == null ? (this is AnonymousStructureAttribute ? GetMergeId() : null) : correspondingObject.GetMergeId();
		}

		/// <summary>
		/// Default implementation for InnerGetMergeId.
		/// Concrete classes may override it to build their own merge ids.
		/// </summary>
		protected virtual MergeId InnerGetMergeId() {
			// The branches are tried in order, and the first that applies decides the id.
			// Reference elements combine their original key with the merge id of their enclosing
			// Reference. Note that this path assumes such an enclosing Reference exists.
			if (this is IUserVisibleReferenceElement reference0) {
				var parentReference = (reference0 as AbstractObject).FindParent<Reference>();
				return new MergeId(this, ((ISignatureVisibleReferenceElement)this).OriginalKey, false).Append(parentReference.GetMergeId()); 
			} else if (this is IObjectWithOriginalName objWithOriginalName and not WebReference and not ServiceStudio.Model.Interfaces.ICustomObject) {
				// Falls back to the lower-cased Name when OriginalName is null. For example, an
				// element named "Customer" with no original name gets the id "customer".
				var objname = objWithOriginalName.OriginalName ?? Name.ToLower();
				return new MergeId(this, objname);
			} else if (Key.IsLocal) {
				return parent.GetMergeId().Append(Key.LocalPart);
			} else if (this is IObjectWithWritableName && !Name.IsEmpty() && OwnerESpace.MatchTree != null && OwnerESpace.MatchTree.MatchByStructureInsteadOfIdentity) {
				var mergeId = new MergeId(this, TagName).Append(Name);
				if (this is AbstractModelFolder) {
					mergeId.Append((this as AbstractModelFolder).ESpaceTreeFolder.ToString());
				}
				return mergeId;
			} else {
				return new MergeId(this, Key, true);
			}
		}
		#endregion MatchId

		#region Transformation
		//Controls whether a model element can be merged with its corresponding foreign equivalent (only matched by the same type)
		public virtual bool CanBeMatchedWith(AbstractObject foreignObject) {
			return GetType() == foreignObject.GetType();
		}

		//Controls wether an element can be matched by its key when no correspondent match is found in its matching patterns
		internal virtual bool CanFallbackToMatchByKey => true;
		
		#endregion

		#region Text Resources

		internal virtual void ApplyToTextResources(VisitTextResource action) { }

		/// <summary>
		/// Deleting a culture's translations is done by writing a null value for every resource
		/// this element declares.
		/// </summary>
		internal void DeleteTranslations(CultureInfo culture) {
			ApplyToTextResources((string name, TextResourceType defaultLangValue, string isDesignTime) => {
				CreateOrUpdateTranslation(culture, name, null);
			});
		}
		
		/// <summary>
		/// Get the textresource with the name specified.
		/// </summary>
		/// <param name="name">The name of the text resource to be retrieved</param>
		/// <returns>The text resource with the given name, returns null if it doesn't exist.</returns>
		public TextResource GetTextResource(string name) {
			return textResources == null ? null : textResources.GetTextResource(name);
		}

		public void RemoveTextResource(TextResource resource) {
			DebugExtensions.MustBeSet(textResources);
			textResources.RemoveTextResource(resource);
		}
		/// <summary>
		/// A dotted name such as "Label.Text" is looked up by its first segment, here "Label". A
		/// name that starts with a dot is left whole. Non-translatable properties yield the enum
		/// default.
		/// </summary>
		public TranslationBehavior GetDefaultTranslationBehavior(string propertyName) {
			var point = propertyName.IndexOf('.');
			if (point > 0)
				propertyName = propertyName.Substring(0, point);
			
			if (GetPropertyByName(propertyName) is ITranslatablePropertyDescriptor textProp) {
				return textProp.DefaultTranslationBehavior; 
			}
			return default;
		}
		/// <summary>
		/// The behavior is compared against the current one, which is the stored behavior or else
		/// the property's default. Setting the default on an element with no stored resources
		/// therefore allocates nothing.
		/// </summary>
		/// <summary>
		/// The model API's TranslationBehavior has the same values as the metamodel's, so the API
		/// implementations hand it on by a cast.
		/// </summary>
		public void CreateOrUpdateTranslationBehavior(string name, BridaNia.Model.Enumerations.TranslationBehavior translationBehavior) {
			CreateOrUpdateTranslationBehavior(name, (TranslationBehavior)translationBehavior);
		}

		public void CreateOrUpdateTranslationBehavior(string name, TranslationBehavior translationBehavior) {
			TranslationBehavior current;
			var textResource = GetTextResource(name);
			if (textResource != null)
				current = textResource.TranslationBehavior;
			else
				current = GetDefaultTranslationBehavior(name);
			if (current != translationBehavior) {
				if (textResources == null) {
					// A new container should only be needed for a non-default behavior, because
					// the equal case returned earlier.
					DebugExtensions.MustNotBeEqualTo(translationBehavior, GetDefaultTranslationBehavior(name));
					textResources = new TextResources(this);
				}
				textResources.CreateOrUpdateTranslationBehavior(name, translationBehavior);
			}
				
		}
		/// <summary>
		/// Returns false without creating the container when there is nothing to store yet and the
		/// value is empty. Clearing a translation that was never set then leaves textResources
		/// null.
		/// </summary>
		public virtual bool CreateOrUpdateTranslation(CultureInfo culture, string resourceName, string value) {
			if (textResources == null) {
				if (StringUtils.IsEmpty(value))
					return false;

				textResources = new TextResources(this);
			}
			return textResources.CreateOrUpdateTranslation(culture, resourceName, value);
		}

		public IEnumerable<string> GetTextResourcesIds() {
			var ids = new List<string>();
			VisitTextResource addTextResourceKey = (name, type, defaultValue) => {
				ids.Add(name);
			};

			ApplyToTextResources(addTextResourceKey);
			return ids;
		}

		public void ChangeTextResourceName(TextResource resource, string newName) {
			textResources.ChangeTextResourceName(resource, newName);
		}

		/// <summary>
		/// Builds the resource name used to store a translation. When the merge id is key-based it
		/// is unique on its own. Otherwise the merge ids of ancestors are chained with ":" up to
		/// the first key-based one. That chain is then Base64-encoded and joined to the resource
		/// name with "#".
		/// </summary>
		internal string GetFullResourceName(string name) {
			if (this is ESpace)
				return "eSpace#" + name;
			var current = this;

			var mergeId = current.GetMergeId();
			if (mergeId.IsMatchByKey(current.Key))
				return mergeId + "#" + name;
			//for cases like variables and attributes, where are protected by their scope
			//(and therefore the globalId may not be unique)
			//see ISSLocal and ISSServerAttributeOrVariable.
			var qname = new StringBuilder();
			qname.Append(mergeId.ToString());
			current = current.GetParent();
			// The loop climbs until it reaches an ancestor whose merge id is key-based, or until
			// it runs out of parents at the root.
			while (current != null) {
				mergeId = current.GetMergeId();
				qname.Append(":").Append(mergeId.ToString());
				if (mergeId.IsMatchByKey(current.Key)) {
					break;
				}
				current = current.GetParent();
			}
			return BridaNia.RuntimeCommon.Cryptography.Insecure.MD5HashHelper.HashUsingDefaultEncoding(qname.ToString()) + "#" + name;
		}
		#endregion Text Resources
		
		internal virtual bool HasInvalidCacheProperties => false;

		internal virtual void RefreshCacheProperties() {
		}

		internal virtual void InvalidateAllCacheProperties() {
		}

		/// <summary>
		/// The name counts as optional only when the writable-name flag is set and a custom object
		/// does not veto it. A non-custom object never vetoes it.
		/// </summary>
		private bool NameIsOptional() {
			if (((IObjectWithWritableName)this).NameIsOptional) {
				var customObject = this as ServiceStudio.PluginAPI.Model.ICustomObject;
				return customObject == null || customObject.NameIsOptional();
			}
			return false;
		}
	}
}
