/*
 * Defines three role action elements, for checking, granting and revoking a role; each is a child
 * of a role object and builds a fixed parameter signature. Each class has a nested Kind singleton
 * that loaders and merges call to create instances from keys. Each also has a scope cache class
 * and a scope entry class that only delegate to their role action base classes. Constructing an
 * element through a parent runs OnAfterInit under the object's write lock, while the key and undo
 * constructors skip that step. CreateSignatureElements creates parameters under fixed keys, and
 * FixSignatureElementTypes later finds them by those same keys to re-resolve their types, so the
 * two methods must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Signatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
	/// <summary>
	/// Holds the three role action element classes; the static class has no state of its own.
	/// </summary>
	public static class RoleActions
	{
		/// <summary>
		/// Role check element with an optional UserId input and a Boolean HasRole output. Of the
		/// three classes it is the only one that also implements IAction.
		/// </summary>
		public sealed class CheckRole : AbstractRoleAction, BridaNia.Model.Logic.IActionSignature, IAction
		{
			#region IActionSignature

			/// <summary>
			/// Exposes the inputs through the metamodel signature interface. OfType drops any
			/// parameter that does not implement IInputParameterSignature instead of throwing, and
			/// the query is evaluated again on each enumeration.
			/// </summary>
			IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters => InputParameters.OfType<BridaNia.Model.IInputParameterSignature>();
			/// <summary>
			/// Applies the same OfType filtering to the output parameters, against
			/// IOutputParameterSignature.
			/// </summary>
			IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters => OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>();
			#endregion
            /// <summary>
            /// Per-type metadata singleton, reached through
            /// AbstractRoleActionKind&lt;Kind&gt;.Instance. It names the element, creates instances
            /// for loaders and merges, and lists the element's child collections.
            /// </summary>
            public sealed class Kind : AbstractRoleActionKind<Kind>
            {
                /// <summary>
                /// TagName and DisplayName are fixed literals; the three kinds in this file differ
                /// in them only by the verb Check, Grant or Revoke.
                /// </summary>
                public override string TagName               { get { return "RoleActions.CheckRole"; } }
                public override string DisplayName            { get { return "Check Role"; } }
                public override bool   ExcludeFromAutoDoc     { get { return true; } }
                /// <summary>
                /// Both factory methods use the private key constructor. Instances made by a loader
                /// or a merge therefore do not run OnAfterInit and do not take the write lock the
                /// way the parent constructor does.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new CheckRole(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new CheckRole(key);
                }
                /// <summary>
                /// Signature element index for this kind. CheckRole, GrantRole and RevokeRole use
                /// 292, 293 and 294, so each kind has its own value.
                /// </summary>
                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex => (BridaNia.ObjectKeys.LocalKeyValue)292;
                public override int HelpId => 17054;
                public override string DocName => "CheckRole";
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.TimerActions_WakeTimer;
                /// <summary>
                /// This kind declares no editable properties and no runtime properties; both
                /// sequences are empty.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties => Enumerable.Empty<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>>();

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();

                /// <summary>
                /// Lists the same three collections, in the same order, as the instance-level
                /// ChildCollections property. Update both lists together when a collection is added
                /// or removed.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return InputParametersCollectionMetadata;
                        yield return OutputParametersCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Top-level scope cache for a CheckRole. AddEntries adds nothing beyond what the role
            /// action base cache contributes.
            /// </summary>
            private class CheckRoleScopeCache : AbstractRoleActionScopeCache
            {
                /// <summary>
                /// Typed view of the inherited owner field. The cast holds because the only
                /// constructor accepts a CheckRole.
                /// </summary>
                private CheckRole Owner => (CheckRole)owner;

                public CheckRoleScopeCache(CheckRole owner)
                    : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry produced by AsScopeEntry; it adds no behaviour beyond the role action
            /// base entry.
            /// </summary>
            private class CheckRoleScopeEntry : AbstractRoleActionScopeEntry
            {
                /// <summary>
                /// Typed view of OwnerObject, valid because the constructor only accepts a
                /// CheckRole owner.
                /// </summary>
                private CheckRole Owner => (CheckRole)OwnerObject;

                public CheckRoleScopeEntry(ScopeEntry parent, AbstractObject context, CheckRole owner)
                    : base(parent, context, owner)
                {
                }
            }

			/// <summary>
			/// Returns the shared Kind singleton, so every CheckRole reports the same kind object.
			/// Reference comparisons against kind singletons, such as those in the IsAllowedInKind
			/// overrides below, rely on this.
			/// </summary>
			public sealed override AbstractRoleActionKind AbstractRoleActionKind =>  AbstractRoleActionKind<Kind>.Instance;

			#region Visitor/Visitable support

			/// <summary>
			/// Double dispatch: inside this sealed class, this has static type CheckRole, so the
			/// compiler binds the most specific Visit overload available for CheckRole.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept (Visitor visitor)
			{
				visitor.Visit(this);
			}
			/// <summary>
			/// Hook the recursive visitor base calls on entering this element. The visitor's result
			/// is returned unchanged, and CallOnExitOfVisitor is the matching exit hook.
			/// </summary>
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor (RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor (RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			#endregion

			#region Children

			/// <summary>
			/// Answers which child collections could hold elements of the requested type at any
			/// depth. The test is exact type equality, so a subclass or an unlisted interface
			/// matches no branch. For example, IInputParameter yields only the input collection,
			/// while AbstractVariable yields inputs and then outputs.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type> ()
			{
				if (typeof(Type) == typeof(AbstractVariable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputOrOutputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				// For this type the deep query yields Metadata, inputs and outputs, whereas the
				// direct variant below yields Metadata alone.
				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return MetadataCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceableElement)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				// The concrete parameter base types map only to their own collection: inputs to
				// the input collection, outputs to the output collection.
				if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				// Reached only when no branch matched, and the sequence ends empty. Because this
				// is an iterator, the check runs only when a caller starts enumerating the result,
				// not when the method is called.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Same mapping, limited to collections that hold such elements as immediate children.
			/// It differs from the deep version only in the IIntermediateObject case.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type> ()
			{
				if (typeof(Type) == typeof(AbstractVariable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputOrOutputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				// Here only the Metadata collection is reported for intermediate objects, unlike
				// the three collections the deep query returns.
				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return MetadataCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceableElement)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				// As in the deep version, an unmatched type gives an empty sequence, and this
				// check runs during enumeration.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// The three child collections in a fixed order: inputs, outputs, then metadata.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}

			#endregion

			#region Init

			/// <summary>
			/// Convenience overload that forwards a role parent to the main constructor through its
			/// IParent&lt;AbstractRoleAction&gt; view.
			/// </summary>
			public CheckRole(AbstractRole parent)
				: this(parent as IParent<AbstractRoleAction>)
			{
			}

			/// <summary>
			/// Constructor for new elements: after the base constructor attaches the element to the
			/// parent, OnAfterInit runs while the write lock is held.
			/// </summary>
			[ModelAPIConstructor]
			public CheckRole(IParent<AbstractRoleAction> parent)
				: base(parent)
			{
				EnterWriteLock();
				// The finally block releases the write lock even if OnAfterInit throws, so a
				// failed construction does not leave the object locked.
				try
				{
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			// Used in loaders
			private CheckRole(BridaNia.ObjectKeys.ObjectKey key)
				: base(key)
			{
			}

            #endregion

            #region Deserialization

            // Used in undo deserialization
            public CheckRole(IUndoDeserializer reader)
				: base(reader)
			{
			}

			#endregion

			/// <summary>
			/// Adds no exclusion at this level; CheckRole's exclusion rules live in the
			/// ExcludeFromScope override below.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) { return false; }

			/// <summary>
			/// Creates a new entry on each call, carrying the parent entry and the context the
			/// element is seen from.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new CheckRoleScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Returns the type-specific scope cache defined above as the top-level cache.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new CheckRoleScopeCache(this);
			}

			#region IAction Implementation

			/// <summary>
			/// Reports this action as a function. Of the three classes, only CheckRole implements
			/// IAction.
			/// </summary>
			bool IAction.IsFunction => true;

            #endregion

            /// <summary>
            /// A null context is never excluded. Otherwise the element is excluded when the context
            /// is inside a screen or client-side context, when it is or lies inside an EmailScreen,
            /// or when the base rule excludes it. The || chain stops at the first true, so the base
            /// rule runs only if the first two checks are false.
            /// </summary>
            public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
				return context != null && (context.IsInsideScreenOrClientSideContext() || context.IsOrIsInside<NRNodes.EmailScreen>() || base.ExcludeFromScope(context, propertyInEdition));
            }

			/// <summary>
			/// Builds the signature: an optional UserId input under key 338 and a HasRole output
			/// under key 337. FixSignatureElementTypes searches for these same keys, so changing a
			/// key here without changing it there leaves that method unable to find the parameter.
			/// </summary>
			protected override void CreateSignatureElements()
			{
                var _0 = new Variables.GenericInputParameter(
					parent: this,
					key: ((BridaNia.ObjectKeys.LocalKeyValue)338 /* SignatureInputElementIndex */).ToObjectKey(),
					name: /*<string>*/"UserId");
				// The input type is resolved from the UserId signature type through
				// ParameterTypeResolver, not set as a fixed primitive.
				_0.Type = ConstantTypeSignature.Resolve(Model.Signatures.ConstantTypeSignature.SignatureType.UserId, ParameterTypeResolver); // () => ("string");
				// Optional here, whereas GrantRole and RevokeRole mark the same UserId input as
				// mandatory.
				_0.IsMandatory = false;
                var _1 = new Variables.GenericOutputParameter(
					parent: this,
					key: ((BridaNia.ObjectKeys.LocalKeyValue)337 /* SignatureOutputElementIndex */).ToObjectKey(),
					name: /*<string>*/"HasRole");
				// The output type is resolved from the Boolean type kind through the same
				// resolver.
				_1.Type = ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Boolean, ParameterTypeResolver); // () => ("boolean");
			}

			/// <summary>
			/// Re-resolves the types of parameters that already exist and creates none. When a
			/// lookup returns null, the null checks skip that parameter without error.
			/// </summary>
			protected override void FixSignatureElementTypes()
			{
                // Matches by key while ignoring the parent part of the key. The explicit cast
                // throws if the child found under key 338 is not a GenericInputParameter.
                var _0 = (Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)338 /* SignatureInputElementIndex */).ToObjectKey()));
				if (_0 != null)
				{
				    _0.Type = ConstantTypeSignature.Resolve(Model.Signatures.ConstantTypeSignature.SignatureType.UserId, ParameterTypeResolver); // () => ("string");
				}
                // Same lookup for the HasRole output under key 337, with a cast to
                // GenericOutputParameter.
                var _1 = (Variables.GenericOutputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)337 /* SignatureOutputElementIndex */).ToObjectKey()));
				if (_1 != null)
				{
				    _1.Type = ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Boolean, ParameterTypeResolver); // () => ("boolean");
				}
			}

			/// <summary>
			/// Built from the parent role's name on every read. A parent named Manager gives
			/// CheckManagerRole. If the parent name, after FixName when the parent kind has an
			/// extended name, is empty, base.Name is used instead; with no parent the result is
			/// Unknown.
			/// </summary>
			public sealed override string Name
			{
                get
                {
                    if (GetParent() != null)
                    {
                        // The parent name expression appears twice, once in the emptiness test and
                        // once in the concatenation; both use the same HasExtendedName rule, so
                        // the test checks exactly what is appended.
                        return BridaNia.RuntimeCommon.StringUtils.IsEmpty(GetParent().AbstractObjectKind.HasExtendedName ? BridaNia.RuntimeCommon.StringUtils.FixName(GetParent().Name, false) : GetParent().Name) ? base.Name : "Check" + (GetParent().AbstractObjectKind.HasExtendedName ? BridaNia.RuntimeCommon.StringUtils.FixName(GetParent().Name, false) : GetParent().Name) + "Role";
                    }
                    return "Unknown";
                }
            }
		}

		/// <summary>
		/// Role grant element with one mandatory UserId input and no output. It does not implement
		/// IAction, and its kind rejects a system role as parent.
		/// </summary>
		public sealed class GrantRole : AbstractRoleAction, BridaNia.Model.Logic.IActionSignature
		{
			#region IActionSignature

			/// <summary>
			/// Signature view over the parameters, filtered as in CheckRole.
			/// CreateSignatureElements below adds no outputs.
			/// </summary>
			IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters => InputParameters.OfType<BridaNia.Model.IInputParameterSignature>();
			IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters => OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>();
			#endregion
            /// <summary>
            /// Kind singleton for GrantRole. Besides the metadata shared with the other kinds, it
            /// overrides IsAllowedInKind.
            /// </summary>
            public sealed class Kind : AbstractRoleActionKind<Kind>
            {
                public override string TagName               { get { return "RoleActions.GrantRole"; } }
                public override string DisplayName            { get { return "Grant Role"; } }
                public override bool   ExcludeFromAutoDoc     { get { return true; } }
                /// <summary>
                /// The loader and merge paths use the key constructor and so skip OnAfterInit and
                /// the write lock.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new GrantRole(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new GrantRole(key);
                }
                /// <summary>
                /// Allowed only where the base rule allows it and the parent kind is not the
                /// SystemRole kind singleton. The != compares against that shared instance.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return base.IsAllowedInKind(parentKind) && parentKind != AbstractRoleKind<SystemRole.Kind>.Instance;
                }
                /// <summary>
                /// Index 293, distinct from the indexes of the other two kinds.
                /// </summary>
                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex => (BridaNia.ObjectKeys.LocalKeyValue)293;
                public override int HelpId => 17052;
                public override string DocName => "GrantRole";
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.AbstractTimerAction;
                /// <summary>
                /// No editable or runtime properties; both sequences are empty.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties => Enumerable.Empty<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>>();

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();

                /// <summary>
                /// Must list the same collections in the same order as ChildCollections on the
                /// instance.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return InputParametersCollectionMetadata;
                        yield return OutputParametersCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// This scope cache and the scope entry below mirror CheckRole's and add nothing beyond
            /// their base classes.
            /// </summary>
            private class GrantRoleScopeCache : AbstractRoleActionScopeCache
            {
                /// <summary>
                /// Typed view of the owner, valid because the constructor takes a GrantRole.
                /// </summary>
                private GrantRole Owner => (GrantRole)owner;

                public GrantRoleScopeCache(GrantRole owner)
                    : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Entry type returned by AsScopeEntry for a GrantRole.
            /// </summary>
            private class GrantRoleScopeEntry : AbstractRoleActionScopeEntry
            {
                private GrantRole Owner => (GrantRole)OwnerObject;

                public GrantRoleScopeEntry(ScopeEntry parent, AbstractObject context, GrantRole owner)
                    : base(parent, context, owner)
                {
                }
            }

			/// <summary>
			/// Returns the shared GrantRole Kind singleton, as CheckRole does for its own kind.
			/// </summary>
			public sealed override AbstractRoleActionKind AbstractRoleActionKind =>  AbstractRoleActionKind<Kind>.Instance;

			#region Visitor/Visitable support

			/// <summary>
			/// Visitor hooks: each passes this as a GrantRole, so overload resolution binds the
			/// GrantRole-specific visitor members.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept (Visitor visitor)
			{
				visitor.Visit(this);
			}
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor (RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor (RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			#endregion

			#region Children

			/// <summary>
			/// Same exact-type mapping as in CheckRole. It still names the output collection even
			/// though this element creates no output parameters.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type> ()
			{
				if (typeof(Type) == typeof(AbstractVariable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputOrOutputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				// The deep query returns three collections for intermediate objects, while the
				// direct query returns only Metadata.
				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return MetadataCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceableElement)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				// Runs only when no branch matched, and only once the sequence is enumerated.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Direct-children variant; it differs from the deep one only for IIntermediateObject.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type> ()
			{
				if (typeof(Type) == typeof(AbstractVariable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputOrOutputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IIntermediateObject)) {
					// Only Metadata is reported here as directly holding intermediate objects.
					yield return MetadataCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceableElement)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Inputs, outputs, then metadata, matching the order in Kind.Children.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}

			#endregion

			#region Init

			/// <summary>
			/// Forwards a role parent to the main constructor through its
			/// IParent&lt;AbstractRoleAction&gt; view.
			/// </summary>
			public GrantRole(AbstractRole parent)
				: this(parent as IParent<AbstractRoleAction>)
			{
			}

			/// <summary>
			/// Runs OnAfterInit under the write lock and releases the lock in finally even if
			/// OnAfterInit fails.
			/// </summary>
			[ModelAPIConstructor]
			public GrantRole(IParent<AbstractRoleAction> parent)
				: base(parent)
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

			// Used in loaders
			private GrantRole(BridaNia.ObjectKeys.ObjectKey key)
				: base(key)
			{
			}

            #endregion

            #region Deserialization

            // Used in undo deserialization
            public GrantRole(IUndoDeserializer reader)
				: base(reader)
			{
			}

			#endregion

			/// <summary>
			/// Adds no exclusion at this level. Unlike CheckRole, GrantRole does not override
			/// ExcludeFromScope, so its exclusion comes from the base class alone.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) { return false; }

			/// <summary>
			/// Creates a new entry on each call for the given parent entry and context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new GrantRoleScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Returns the GrantRole scope cache as the top-level cache.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new GrantRoleScopeCache(this);
			}

            /// <summary>
            /// Creates only the UserId input, under key 338, the same key CheckRole uses; no output
            /// parameter is created. FixSignatureElementTypes looks the input up by this key.
            /// </summary>
            protected override void CreateSignatureElements()
			{
                var _0 = new Variables.GenericInputParameter(
					parent: this,
					key: ((BridaNia.ObjectKeys.LocalKeyValue)338 /* SignatureInputElementIndex */).ToObjectKey(),
					name: /*<string>*/"UserId");
				_0.Type = ConstantTypeSignature.Resolve(Model.Signatures.ConstantTypeSignature.SignatureType.UserId, ParameterTypeResolver); // () => ("string");
				// Mandatory here, where CheckRole leaves the same input optional.
				_0.IsMandatory = true; // () => (true);
			}

			/// <summary>
			/// Re-resolves the UserId type when a parameter with key 338 is found. There is no
			/// output to process.
			/// </summary>
			protected override void FixSignatureElementTypes()
			{
                var _0 = (Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)338 /* SignatureInputElementIndex */).ToObjectKey()));
				if (_0 != null)
				{
				    _0.Type = ConstantTypeSignature.Resolve(Model.Signatures.ConstantTypeSignature.SignatureType.UserId, ParameterTypeResolver); // () => ("string");
				}
			}

			/// <summary>
			/// Same derivation as CheckRole with the Grant prefix: a parent named Manager gives
			/// GrantManagerRole. An empty parent name falls back to base.Name, and a missing parent
			/// gives Unknown.
			/// </summary>
			public sealed override string Name
			{
                get
                {
                    if (GetParent() != null)
                    {
                        return BridaNia.RuntimeCommon.StringUtils.IsEmpty(GetParent().AbstractObjectKind.HasExtendedName ? BridaNia.RuntimeCommon.StringUtils.FixName(GetParent().Name, false) : GetParent().Name) ? base.Name : "Grant" + (GetParent().AbstractObjectKind.HasExtendedName ? BridaNia.RuntimeCommon.StringUtils.FixName(GetParent().Name, false) : GetParent().Name) + "Role";
                    }
                    return "Unknown";
                }
            }
		}

		/// <summary>
		/// Role revoke element, built like GrantRole apart from its names, signature element index,
		/// help id and software unit class.
		/// </summary>
		public sealed class RevokeRole : AbstractRoleAction, BridaNia.Model.Logic.IActionSignature
		{
			#region IActionSignature

			/// <summary>
			/// Signature view filtered as in the other classes. This element also creates no
			/// outputs.
			/// </summary>
			IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters => InputParameters.OfType<BridaNia.Model.IInputParameterSignature>();
			IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters => OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>();
			#endregion
            /// <summary>
            /// Kind singleton for RevokeRole; like GrantRole's kind, it rejects a system role
            /// parent.
            /// </summary>
            public sealed class Kind : AbstractRoleActionKind<Kind>
            {
                public override string TagName               { get { return "RoleActions.RevokeRole"; } }
                public override string DisplayName            { get { return "Revoke Role"; } }
                public override bool   ExcludeFromAutoDoc     { get { return true; } }
                /// <summary>
                /// Loader and merge creation use the key constructor, so OnAfterInit does not run
                /// on these paths.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new RevokeRole(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new RevokeRole(key);
                }
                /// <summary>
                /// Same rule as GrantRole: the base allowance must hold and the parent kind must
                /// not be the SystemRole kind singleton.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return base.IsAllowedInKind(parentKind) && parentKind != AbstractRoleKind<SystemRole.Kind>.Instance;
                }
                /// <summary>
                /// Index 294 keeps this kind distinct from the 292 and 293 used above.
                /// </summary>
                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex => (BridaNia.ObjectKeys.LocalKeyValue)294;
                public override int HelpId => 17053;
                public override string DocName => "RevokeRole";
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.RoleActions_CheckRole;
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties => Enumerable.Empty<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>>();

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();

                /// <summary>
                /// Kept in step with the instance ChildCollections list.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return InputParametersCollectionMetadata;
                        yield return OutputParametersCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// This scope cache and the scope entry below only delegate to the role action base
            /// classes.
            /// </summary>
            private class RevokeRoleScopeCache : AbstractRoleActionScopeCache
            {
                /// <summary>
                /// Typed view of the owner, valid because the constructor takes a RevokeRole.
                /// </summary>
                private RevokeRole Owner => (RevokeRole)owner;

                public RevokeRoleScopeCache(RevokeRole owner)
                    : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class RevokeRoleScopeEntry : AbstractRoleActionScopeEntry
            {
                /// <summary>
                /// Typed view of OwnerObject for this entry.
                /// </summary>
                private RevokeRole Owner => (RevokeRole)OwnerObject;

                public RevokeRoleScopeEntry(ScopeEntry parent, AbstractObject context, RevokeRole owner)
                    : base(parent, context, owner)
                {
                }
            }

			/// <summary>
			/// Returns the shared RevokeRole Kind singleton.
			/// </summary>
			public sealed override AbstractRoleActionKind AbstractRoleActionKind =>  AbstractRoleActionKind<Kind>.Instance;

			#region Visitor/Visitable support

			/// <summary>
			/// Passes this as a RevokeRole so the visitor's RevokeRole overload is bound.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept (Visitor visitor)
			{
				visitor.Visit(this);
			}
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor (RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor (RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			#endregion

			#region Children

			/// <summary>
			/// Same exact-type mapping as the other two classes. Unlisted types yield nothing.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type> ()
			{
				if (typeof(Type) == typeof(AbstractVariable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputOrOutputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				// Three collections for the deep query, against only Metadata in the direct query.
				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return MetadataCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceableElement)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				// Runs only for unmatched types, and only when enumeration starts.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Direct-children variant; it differs from the deep query only for
			/// IIntermediateObject.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type> ()
			{
				if (typeof(Type) == typeof(AbstractVariable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputOrOutputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				// Only Metadata directly holds intermediate objects in this mapping.
				if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return MetadataCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferedByName)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceableElement)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable)) {
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
					yield return OutputParametersCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Inputs, outputs, then metadata, in the same order as Kind.Children.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}

			#endregion

			#region Init

			/// <summary>
			/// Forwards a role parent to the main constructor.
			/// </summary>
			public RevokeRole(AbstractRole parent)
				: this(parent as IParent<AbstractRoleAction>)
			{
			}

			/// <summary>
			/// OnAfterInit runs inside the write lock, and the finally block releases the lock on
			/// every exit path.
			/// </summary>
			[ModelAPIConstructor]
			public RevokeRole(IParent<AbstractRoleAction> parent)
				: base(parent)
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

			// Used in loaders
			private RevokeRole(BridaNia.ObjectKeys.ObjectKey key)
				: base(key)
			{
			}

            #endregion

            #region Deserialization

            // Used in undo deserialization
            public RevokeRole(IUndoDeserializer reader)
				: base(reader)
			{
			}

			#endregion

			/// <summary>
			/// Adds no exclusion at this level, and there is no ExcludeFromScope override here, so
			/// exclusion comes from the base class alone.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) { return false; }

			/// <summary>
			/// Creates a new scope entry on each call.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new RevokeRoleScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Returns the RevokeRole scope cache as the top-level cache.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new RevokeRoleScopeCache(this);
			}

            /// <summary>
            /// Creates a mandatory UserId input under key 338 and no output.
            /// FixSignatureElementTypes depends on this same key.
            /// </summary>
            protected override void CreateSignatureElements()
			{
                var _0 = new Variables.GenericInputParameter(
					parent: this,
					key: ((BridaNia.ObjectKeys.LocalKeyValue)338 /* SignatureInputElementIndex */).ToObjectKey(),
					name: /*<string>*/"UserId");
				_0.Type = ConstantTypeSignature.Resolve(Model.Signatures.ConstantTypeSignature.SignatureType.UserId, ParameterTypeResolver); // () => ("string");
				_0.IsMandatory = true; // () => (true);
			}

			/// <summary>
			/// Re-resolves the UserId type when a parameter with key 338 exists; otherwise it does
			/// nothing.
			/// </summary>
			protected override void FixSignatureElementTypes()
			{
                var _0 = (Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)338 /* SignatureInputElementIndex */).ToObjectKey()));
				if (_0 != null)
				{
				    _0.Type = ConstantTypeSignature.Resolve(Model.Signatures.ConstantTypeSignature.SignatureType.UserId, ParameterTypeResolver); // () => ("string");
				}
			}

			/// <summary>
			/// Same derivation with the Revoke prefix: a parent named Manager gives
			/// RevokeManagerRole. An empty parent name falls back to base.Name, and no parent gives
			/// Unknown.
			/// </summary>
			public sealed override string Name
			{
                get
                {
                    if (GetParent() != null)
                    {
                        return BridaNia.RuntimeCommon.StringUtils.IsEmpty(GetParent().AbstractObjectKind.HasExtendedName ? BridaNia.RuntimeCommon.StringUtils.FixName(GetParent().Name, false) : GetParent().Name) ? base.Name : "Revoke" + (GetParent().AbstractObjectKind.HasExtendedName ? BridaNia.RuntimeCommon.StringUtils.FixName(GetParent().Name, false) : GetParent().Name) + "Role";
                    }
                    return "Unknown";
                }
            }
		}
	}
}
