/*
 * Defines two fixed-signature activity element actions, StartActivity and CloseActivity, built on
 * the same layout. Each has a display name derived from its parent, visitor hooks, tables that map
 * a requested element type to the child collections that may hold it, a singleton Kind that
 * creates instances and limits where they may be placed, and scope cache and entry wrappers. The
 * public parent constructors run OnAfterInit under the write lock; loading and merging go through
 * a private key-only constructor instead. CreateSignatureElements builds one mandatory input and
 * one output under fixed local keys, and FixSignatureElementTypes later finds the same children by
 * those keys to resolve their types again. The trailing partial declarations expose the parameters
 * through the explicitly implemented IActionSignature interface by filtering them to its signature
 * types.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.Model.Logic;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
	public static partial class ActivityElementActions
	{
		/* ***************************************
		 *
		 *   C u s t o m     K i n d s
		 *
		 */

		public sealed partial class StartActivity : AbstractActivityElementAction, IActionSignature
		{
			/// <summary>
			/// The kind is a per-type singleton, so every StartActivity returns the same Kind
			/// instance. Reference comparisons of kinds, as in IsAllowedInKind below, depend on
			/// this.
			/// </summary>
			public sealed override AbstractActivityElementActionKind AbstractActivityElementActionKind => AbstractActivityElementActionKind<Kind>.Instance;

			/// <summary>
			/// The name is derived on each read and never stored, so renaming the parent changes
			/// this action's name at once.
			/// </summary>
			public sealed override string Name
			{
				get
				{
					// Takes the parent's name, first passed through StringUtils.FixName(name,
					// false) when the parent's kind has an extended name. A null result or an
					// empty string falls back to base.Name; otherwise the name is prefixed, so a
					// parent without an extended name called Approve gives "Start Approve".
					// GetParent is called again for each use, up to three times in one read.
					if (GetParent() is not null)
						return (GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(GetParent().Name, false) : GetParent().Name)?.Let(s => s.IsEmpty() ? base.Name : $"Start {s}") ?? base.Name;
					// With no parent, base.Name is not consulted; the literal "Unknown" is
					// returned.
					return "Unknown";
				}
			}

			/// <summary>
			/// Double dispatch: the call resolves to the visitor's StartActivity overload, so a
			/// visitor can handle this action apart from other activity element actions.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
			/// <summary>
			/// Hook for the recursive walk. The VisitorResult from the StartActivity overload of
			/// OnEnter goes back to the code driving the traversal.
			/// </summary>
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
			/// <summary>
			/// Matching exit hook, also resolved to the StartActivity overload of the visitor.
			/// </summary>
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

			/// <summary>
			/// Maps a requested element type to the collections of this action that may contain
			/// elements of that type. The match uses exact type equality, not assignability, so a
			/// concrete subtype of AbstractInputParameter does not hit that branch and falls
			/// through to the final else. Because this is an iterator, no branch, including the
			/// final check, runs until the result is enumerated.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// AbstractVariable covers all three parameter collections, regular inputs, outputs
				// and synthetic inputs, but not the metadata collection.
				if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// For IIntermediateObject this method lists Metadata first and then the three
					// parameter collections. The Directly variant lists Metadata alone, and this
					// is the only branch where the two methods differ.
					yield return MetadataCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					// Change tracking leaves out the synthetic input collection.
					// IReferenceableElement below does the same, so only regular inputs and
					// outputs are listed for either.
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
				{
					// AbstractInputParameter covers both the regular and the synthetic input
					// collections. AbstractOutputParameter maps to outputs only.
					yield return InputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
				{
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SyntheticInputParameter))
				{
					// SyntheticInputParameter maps to the synthetic collection alone. Any type not
					// listed reaches the else, which yields no collection and only passes the type
					// to CheckIfTypeIsInTypesForESpaceElementSelector.
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Same exact-type table, limited to collections that hold such elements as direct
			/// children. It uses the same deferred iterator execution as the method above.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Directly, only the Metadata collection holds IIntermediateObject children.
					yield return MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
				{
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SyntheticInputParameter))
				{
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Instance-level list of the four child collections: synthetic inputs first, then
			/// inputs, outputs and metadata. Kind.Children below lists the same four in a different
			/// order.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return SyntheticInputParametersCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// Static description of the element type: fixed tag, display and doc names, help id
			/// and software unit class, the creation paths for loading and merging, and which
			/// parent kinds may hold it.
			/// </summary>
			public sealed class Kind : AbstractActivityElementActionKind<Kind>
			{
				public override string TagName { get { return "ActivityElementActions.StartActivity"; } }
				public override string DisplayName { get { return "Start Activity"; } }
				public override bool ExcludeFromAutoDoc => true;
				/// <summary>
				/// Both loading and merging use the private key-only constructor. Unlike the public
				/// parent constructor, it neither takes the write lock nor calls OnAfterInit.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new StartActivity(key);
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new StartActivity(key);
				/// <summary>
				/// Allowed only when the base check passes and the parent kind is, by reference,
				/// the ConditionalStart kind or the ReferenceConditionalStart kind. Every other
				/// parent kind is rejected.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) => BaseIsAllowedInKind(parentKind) && (parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.ConditionalStart.Kind>.Instance || parentKind == AbstractReferenceActivityKind<ReferenceConditionalStart.Kind>.Instance);
				public override LocalKeyValue SignatureElementIndex { get { return (LocalKeyValue)297; } }
				public override int HelpId { get { return 17056; } }
				public override string DocName { get { return "StartActivity"; } }
				public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ActivityElementActions_StartActivity; } }
				/// <summary>
				/// No editable properties and no runtime properties are exposed. Both getters
				/// return empty sequences, not null.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { get { return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>(); } }
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
				/// <summary>
				/// Kind-level collection list: inputs, outputs, metadata, then synthetic inputs.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return InputParametersCollectionMetadata;
						yield return OutputParametersCollectionMetadata;
						yield return MetadataCollectionMetadata;
						yield return SyntheticInputParametersCollectionMetadata;
					}
				}
			}

			/// <summary>
			/// Scope cache bound to this action. AddEntries adds only what the base class adds, so
			/// the action contributes no entries of its own.
			/// </summary>
			private class StartActivityScopeCache : AbstractActivityElementActionScopeCache
			{
				private StartActivity Owner => (StartActivity)owner;

				public StartActivityScopeCache(StartActivity owner) : base(owner) { }

				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			/// <summary>
			/// Scope entry wrapping this action; all its behaviour comes from the base entry.
			/// </summary>
			private class StartActivityScopeEntry : AbstractActivityElementActionScopeEntry
			{
				private StartActivity Owner => (StartActivity)OwnerObject;

				public StartActivityScopeEntry(ScopeEntry parent, AbstractObject context, StartActivity owner) : base(parent, context, owner) { }
			}

			/// <summary>
			/// Builds a new entry on every call from the given parent and context, with this action
			/// as owner. Nothing is cached here.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new StartActivityScopeEntry(parent, context, this);
			}
			/// <summary>
			/// Returns a fresh StartActivityScopeCache bound to this action for its top-level scope
			/// entries.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new StartActivityScopeCache(this);
			}

			/* ***************************************
			 *
			 *   S i g n a t u r e
			 *
			 */

			public StartActivity(ProcessNodes.HumanActivity parent) : this((IParent<AbstractActivityElementAction>)parent) { }
			/// <summary>
			/// This overload and its neighbours cast the typed parent to
			/// IParent&lt;AbstractActivityElementAction&gt; and chain to the model API constructor,
			/// so all of them share one initialisation path.
			/// </summary>
			public StartActivity(ProcessNodes.WaitActivity parent) : this((IParent<AbstractActivityElementAction>)parent) { }
			public StartActivity(ProcessNodes.ConditionalStart parent) : this((IParent<AbstractActivityElementAction>)parent) { }
			public StartActivity(AbstractReferenceActivity parent) : this((IParent<AbstractActivityElementAction>)parent) { }

			/// <summary>
			/// base(parent) runs first, then OnAfterInit runs while the write lock is held. The
			/// finally releases the lock even if OnAfterInit throws.
			/// </summary>
			[ModelAPIConstructor]
			public StartActivity(IParent<AbstractActivityElementAction> parent) : base(parent)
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
			/// Used only by Kind's loader and merge paths. It hands the key to the base and does
			/// nothing else.
			/// </summary>
			private StartActivity(ObjectKey key) : base(key) { }

			/// <summary>
			/// Rebuilds the action from an undo deserializer. Any reading happens in the base
			/// constructor.
			/// </summary>
			public StartActivity(IUndoDeserializer reader) : base(reader) { }

			/// <summary>
			/// Builds the fixed signature: an input named ProcessId under local key 317 and an
			/// output named NextHumanActivityId under local key 361, each constructed with this
			/// action as parent. FixSignatureElementTypes finds them again by these exact keys, so
			/// changing a key here means changing it there too.
			/// </summary>
			protected override void CreateSignatureElements()
			{
				// Inputs
				var processIdInput = new Variables.GenericInputParameter(this, ((LocalKeyValue)317).ToObjectKey(), "ProcessId");
				// Only the input is marked mandatory. The output keeps whatever mandatory setting
				// GenericOutputParameter starts with.
				processIdInput.IsMandatory = true;
				// The type is resolved through ConstantTypeSignature with this action's
				// ParameterTypeResolver, not set as a fixed type object. The output below resolves
				// the ActivityId signature type the same way.
				processIdInput.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ProcessId, ParameterTypeResolver);

				// Outputs
				var nextHumanActivityIdOutput = new Variables.GenericOutputParameter(this, ((LocalKeyValue)361).ToObjectKey(), "NextHumanActivityId");
				nextHumanActivityIdOutput.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ActivityId, ParameterTypeResolver);
			}

			/// <summary>
			/// Looks up the two signature children among DirectChildren by the keys used in
			/// CreateSignatureElements, comparing keys while ignoring the parent part, and resolves
			/// their types again with the current ParameterTypeResolver.
			/// </summary>
			protected override void FixSignatureElementTypes()
			{
				// When no child is found the result is null and the step is skipped. The hard cast
				// throws InvalidCastException if the matched child is not a GenericInputParameter.
				var processIdInput = (Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)317).ToObjectKey()));
				if (processIdInput != null)
					processIdInput.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ProcessId, ParameterTypeResolver);

				// Same lookup and null skip for the output under key 361, cast to
				// GenericOutputParameter.
				var nextHumanActivityIdOutput = (Variables.GenericOutputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)361).ToObjectKey()));
				if (nextHumanActivityIdOutput != null)
					nextHumanActivityIdOutput.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ActivityId, ParameterTypeResolver);
			}
		}
	}
}

namespace ServiceStudio.Model
{
	public static partial class ActivityElementActions
	{
		/* ***************************************
		 *
		 *   C u s t o m     K i n d s
		 *
		 */

		public sealed partial class CloseActivity : AbstractActivityElementAction, IActionSignature
		{
			/// <summary>
			/// Same per-type singleton pattern as in StartActivity, here returning
			/// CloseActivity.Kind.
			/// </summary>
			public sealed override AbstractActivityElementActionKind AbstractActivityElementActionKind => AbstractActivityElementActionKind<Kind>.Instance;

			public sealed override string Name
			{
				get
				{
					// Same derivation as StartActivity.Name but with a "Close" prefix: a parent
					// without an extended name called Review gives "Close Review". An empty or
					// null fixed name falls back to base.Name, and no parent gives "Unknown".
					if (GetParent() is not null)
						return (GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(GetParent().Name, false) : GetParent().Name)?.Let(s => s.IsEmpty() ? base.Name : $"Close {s}") ?? base.Name;
					return "Unknown";
				}
			}

			/// <summary>
			/// Dispatches to the visitor's CloseActivity overload.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
			/// <summary>
			/// Enter hook for the recursive walk, resolved to the CloseActivity overload. Its
			/// result goes back to the traversal.
			/// </summary>
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

			/// <summary>
			/// Same type-to-collection table as StartActivity, branch for branch, with the same
			/// exact-type matching, deferred execution and final else check.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// As in StartActivity, IIntermediateObject lists Metadata and all three
					// parameter collections here but only Metadata in the Directly variant below.
					yield return MetadataCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
				{
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SyntheticInputParameter))
				{
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Direct-children variant; it differs from the method above only for
			/// IIntermediateObject.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Directly, only the Metadata collection holds IIntermediateObject children.
					yield return MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
				{
					yield return InputParametersCollectionMetadata;
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
				{
					yield return OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SyntheticInputParameter))
				{
					yield return SyntheticInputParametersCollectionMetadata;
				}
				else
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Same order as StartActivity.ChildCollections: synthetic inputs, inputs, outputs,
			/// metadata.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return SyntheticInputParametersCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// Static description of CloseActivity, shaped like StartActivity.Kind, with its own
			/// tag, display name, help id, doc name and software unit class.
			/// </summary>
			public sealed class Kind : AbstractActivityElementActionKind<Kind>
			{
				public override string TagName { get { return "ActivityElementActions.CloseActivity"; } }
				public override string DisplayName { get { return "Close Activity"; } }
				public override bool ExcludeFromAutoDoc => true;
				/// <summary>
				/// As in StartActivity.Kind, loading and merging skip the write lock and
				/// OnAfterInit by using the private key constructor.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new CloseActivity(key);
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new CloseActivity(key);
				/// <summary>
				/// Allowed under four parent kinds: HumanActivity, WaitActivity, and their
				/// reference counterparts ReferenceHumanActivity and ReferenceWaitActivity, each
				/// compared by reference. The ConditionalStart kinds, which StartActivity accepts,
				/// are not among them.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) => BaseIsAllowedInKind(parentKind) && (parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.HumanActivity.Kind>.Instance || parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.WaitActivity.Kind>.Instance || parentKind == AbstractReferenceActivityKind<ReferenceHumanActivity.Kind>.Instance || parentKind == AbstractReferenceActivityKind<ReferenceWaitActivity.Kind>.Instance);
				public override LocalKeyValue SignatureElementIndex { get { return (LocalKeyValue)298; } }
				public override int HelpId { get { return 17057; } }
				public override string DocName { get { return "CloseActivity"; } }
				public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ActivityElementActions_CloseActivity; } }
				/// <summary>
				/// Empty property and runtime property lists, as for StartActivity.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { get { return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>(); } }
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return InputParametersCollectionMetadata;
						yield return OutputParametersCollectionMetadata;
						yield return MetadataCollectionMetadata;
						yield return SyntheticInputParametersCollectionMetadata;
					}
				}
			}

			/// <summary>
			/// Scope cache for this action. Its AddEntries adds only the base entries.
			/// </summary>
			private class CloseActivityScopeCache : AbstractActivityElementActionScopeCache
			{
				private CloseActivity Owner => (CloseActivity)owner;

				public CloseActivityScopeCache(CloseActivity owner) : base(owner) { }

				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			/// <summary>
			/// Scope entry whose behaviour comes entirely from the base entry.
			/// </summary>
			private class CloseActivityScopeEntry : AbstractActivityElementActionScopeEntry
			{
				private CloseActivity Owner => (CloseActivity)OwnerObject;

				public CloseActivityScopeEntry(ScopeEntry parent, AbstractObject context, CloseActivity owner) : base(parent, context, owner) { }
			}

			/// <summary>
			/// A new entry is built on every call, with this action as owner.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new CloseActivityScopeEntry(parent, context, this);
			}
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new CloseActivityScopeCache(this);
			}

			/* ***************************************
			 *
			 *   S i g n a t u r e
			 *
			 */

			public CloseActivity(ProcessNodes.HumanActivity parent) : this((IParent<AbstractActivityElementAction>)parent) { }
			/// <summary>
			/// These typed overloads cast to IParent&lt;AbstractActivityElementAction&gt; and chain
			/// to the model API constructor below, so initialisation follows one path.
			/// </summary>
			public CloseActivity(ProcessNodes.WaitActivity parent) : this((IParent<AbstractActivityElementAction>)parent) { }
			public CloseActivity(ProcessNodes.ConditionalStart parent) : this((IParent<AbstractActivityElementAction>)parent) { }
			public CloseActivity(AbstractReferenceActivity parent) : this((IParent<AbstractActivityElementAction>)parent) { }

			/// <summary>
			/// base(parent) first, then OnAfterInit inside the write lock, which the finally
			/// releases even when OnAfterInit throws.
			/// </summary>
			[ModelAPIConstructor]
			public CloseActivity(IParent<AbstractActivityElementAction> parent) : base(parent)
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
			/// Key-only constructor for Kind's loader and merge paths.
			/// </summary>
			private CloseActivity(ObjectKey key) : base(key) { }

			public CloseActivity(IUndoDeserializer reader) : base(reader) { }

			/// <summary>
			/// Builds a mandatory ActivityId input under local key 316 and the same
			/// NextHumanActivityId output, under the same key 361, that StartActivity uses. Both
			/// types resolve to the ActivityId signature type. The inputs of the two actions differ
			/// in key, name and type: 316 and ActivityId here, 317 and ProcessId in StartActivity.
			/// </summary>
			protected override void CreateSignatureElements()
			{
				// Inputs
				var activityIdInput = new Variables.GenericInputParameter(this, ((LocalKeyValue)316).ToObjectKey(), "ActivityId");
				activityIdInput.IsMandatory = true;
				activityIdInput.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ActivityId, ParameterTypeResolver);

				// Outputs
				var nextHumanActivityIdOutput = new Variables.GenericOutputParameter(this, ((LocalKeyValue)361).ToObjectKey(), "NextHumanActivityId");
				nextHumanActivityIdOutput.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ActivityId, ParameterTypeResolver);
			}

			/// <summary>
			/// Re-resolves types by the keys 316 and 361, matching CreateSignatureElements above. A
			/// key changed in one method must change in the other, or the child is not found and
			/// keeps its old type.
			/// </summary>
			protected override void FixSignatureElementTypes()
			{
				// A missing child yields null and is skipped. A matched child that is not a
				// GenericInputParameter makes the hard cast throw.
				var activityIdInput = (Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)316).ToObjectKey()));
				if (activityIdInput != null)
					activityIdInput.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ActivityId, ParameterTypeResolver);

				// Output lookup under key 361, re-resolved to the ActivityId signature type like
				// the input.
				var nextHumanActivityIdOutput = (Variables.GenericOutputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)361).ToObjectKey()));
				if (nextHumanActivityIdOutput != null)
					nextHumanActivityIdOutput.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ActivityId, ParameterTypeResolver);
			}
		}
	}
}

namespace ServiceStudio.Model
{
	public static partial class ActivityElementActions
	{
		public sealed partial class StartActivity : AbstractActivityElementAction, IActionSignature
		{
			/// <summary>
			/// Explicit IActionSignature member: OfType drops any input parameter that does not
			/// implement IInputParameterSignature, and the filter runs again lazily on each
			/// enumeration.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters { get { return InputParameters.OfType<BridaNia.Model.IInputParameterSignature>(); } }
			/// <summary>
			/// Outputs are filtered the same way to IOutputParameterSignature. An empty
			/// OutputParameters gives an empty sequence.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters { get { return OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>(); } }
		}
	}
}

namespace ServiceStudio.Model
{
	public static partial class ActivityElementActions
	{
		public sealed partial class CloseActivity : AbstractActivityElementAction, IActionSignature
		{
			/// <summary>
			/// Same OfType filtering for CloseActivity's inputs, evaluated lazily on each
			/// enumeration.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters { get { return InputParameters.OfType<BridaNia.Model.IInputParameterSignature>(); } }
			/// <summary>
			/// Same filtering for CloseActivity's outputs, keeping only IOutputParameterSignature
			/// items.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters { get { return OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>(); } }
		}
	}
}
