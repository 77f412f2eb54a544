using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;

/// <summary>
/// Service studio event OnRender.
/// 
/// ATENTION!!! This is a auto-generated code! 
/// This means that any change made to this file will be lost when the file is regenerated. 
/// This source code is automatically compiled in Service Studio.
/// </summary>
namespace ServiceStudio.Model
{
	public static partial class NREvents
	{		
	sealed public partial class OnRender : NREvents.AbstractLifecycleEvent, BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent
		{ System.Collections.Generic.IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Arguments { get { return this.Arguments.OfType<BridaNia.Model.IArgument>(); } }
		/// <summary>
		/// Each access builds a new wrapper over this.Metadata that reads the live collection
		/// through the delegate.
		/// </summary>
		BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(()=>this.Metadata, c=>c); } }
		/// <summary>
		/// A missing TextResources object gives an empty sequence instead of null.
		/// </summary>
		System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.TextResources { get { var textResources = this.TextResources?.Resources; return textResources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); } }
		T BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateMetadata<T>(string name, string managedBy) { return ModelFactory.Create<T>(this, null, name, managedBy); }
		void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
		void BridaNia.Model.UI.Mobile.Events.IUILifeCycleEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { this.CreateOrUpdateTranslationBehavior(id, behavior); }}
	
	/// <summary>
	/// 	<para>Event whose flow runs after each time its parent element is rendered.</para>
	/// </summary>
	sealed public partial class OnRender : AbstractLifecycleEvent
	{
		/// <summary>
		/// this property is not intended to be used outside of ServiceStudio.Model.
		/// it allows to get the kind without a type cast.
		/// </summary>
		public sealed override NREvents.AbstractLifecycleEventKind AbstractLifecycleEventKind
		{
			// Always the shared Kind singleton, so the kind is known without a type cast.
			get { return NREvents.AbstractLifecycleEventKind<Kind>.Instance; }
		}


		public new NRNodes.AbstractWebInteractiveContentNode Parent
		{
			// The cast throws if the parent is any other node type; the constructors take only
			// this parent type or an IParent<OnRender>.
			get { return (NRNodes.AbstractWebInteractiveContentNode)GetParent(); }
		}
		

public sealed override void Execute(ParentDependentAction action)
			{ action.Execute<OnRender>(Parent, this); }
		
		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor)
		{ visitor.Visit(this); }

		[DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{ return visitor.OnEnter(this); }

		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{ visitor.OnExit(this); }
		

		/// <summary>
		/// this method is part of the Visitor Pattern's implementation. 
		/// It still works in a more static, weakly-typed way, so it needs
		/// to be in synch with GetCollectionsThatMayHaveChildrenOfTypeDirectly,
		/// but the two are compilation dependant, so no code can be generically
		/// shared (one works with Types, the other works with arguments of Type
		/// Type).
		/// </summary>
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			var argType = typeof (Type);
			// Generated pair with GetCollectionsThatMayHaveChildrenOfTypeDirectly: every branch
			// here must return the same collections as the matching branch there, so edit both
			// together.
			if (argType == typeof (Argument)) 
			{
				yield return ArgumentsCollectionMetadata;
			}
			else if (argType == typeof (IIntermediateObject))
			{
				// Arguments and Metadata can both hold IIntermediateObject children, so a search
				// for that type must visit both collections.
				yield return ArgumentsCollectionMetadata;
				yield return MetadataCollectionMetadata;
			}
			else if (argType == typeof (IObjectWithMetadata))
			{
				yield return ArgumentsCollectionMetadata;
			}
			else if (argType == typeof (IObjectWithPropertiesReferedByName))
			{
				yield return ArgumentsCollectionMetadata;
			}
			else if (argType == typeof (IObjectWithTypeConversions))
			{
				yield return ArgumentsCollectionMetadata;
			}
			else if (argType == typeof (IReferenceableElement))
			{
				yield return ArgumentsCollectionMetadata;
			}
			else
			{
				// Types with no matching collection yield nothing here; the selector check runs
				// only when the sequence is enumerated, because this is an iterator.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
		

		/// <summary>
		/// this method is part of the Visitor Pattern's implementation. 
		/// It is the strongly typed version of GetCollectionsThatMayHaveChildrenOfType
		/// Type implementation.
		/// </summary>
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			var argType = typeof (Type);
			// Must stay in step with GetCollectionsThatMayHaveChildrenOfType branch for branch.
			if (argType == typeof (Argument)) 
			{
				yield return ArgumentsCollectionMetadata;
			}
			else if (argType == typeof (IIntermediateObject))
			{
				yield return ArgumentsCollectionMetadata;
				yield return MetadataCollectionMetadata;
			}
			else if (argType == typeof (IObjectWithMetadata))
			{
				yield return ArgumentsCollectionMetadata;
			}
			else if (argType == typeof (IObjectWithPropertiesReferedByName))
			{
				yield return ArgumentsCollectionMetadata;
			}
			else if (argType == typeof (IObjectWithTypeConversions))
			{
				yield return ArgumentsCollectionMetadata;
			}
			else if (argType == typeof (IReferenceableElement))
			{
				yield return ArgumentsCollectionMetadata;
			}
			else
			{
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
		
		public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			// TextResources is listed here but never returned by the type-filtered lookups, so a
			// type search does not descend into text resources.
			get
            {
                yield return TextResourcesCollectionMetadata;
				yield return ArgumentsCollectionMetadata;
				yield return MetadataCollectionMetadata;
			}
		}
		
		public OnRender (NRNodes.AbstractWebInteractiveContentNode parent)
			: this((IParent<OnRender>)parent)
		{ }
		
		public OnRender (IParent<OnRender> parent)
			: base(parent.AsAbstractObject)
		{
		
			// Initialization runs under the write lock so no reader sees a half-built object; the
			// finally releases the lock even if OnAfterInit throws.
			EnterWriteLock();
			try
			{
			
			OnAfterInit();
			}
			finally
			{ ExitWriteLock(); }
		}
		
		/// <summary>
		/// Key-only constructor takes no parent and no write lock and skips OnAfterInit.
		/// </summary>
		private OnRender(ObjectKey key)
			:
			base(key)
		{ }
		
		[ModelAPIConstructor]
		internal OnRender(IParent<OnRender> parent, ObjectKey key)
			: base(parent.AsAbstractObject, key)
		{
			// Same lock discipline as the public constructor, for objects created through the
			// model API with a known key.
			EnterWriteLock();
			try
			{
			OnAfterInit();
			}
			finally
			{ ExitWriteLock(); }
		
		}
		
		/// <summary>
		/// Rebuilds the object from undo data; no OnAfterInit runs here.
		/// </summary>
		public OnRender(IUndoDeserializer reader)
		: base(reader)
		{ }



		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			return new OnRenderScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new OnRenderScopeCache(this);
		}

		public override string GetEventCommentForClientAction()
		{
			// Every {0} becomes the parent kind's display name, for example "Screen", so the text
			// reads "after each time this Screen is rendered". The parent must be set before this
			// is called.
			return StringUtils.F("This action runs after each time this {0} is rendered, i.e. when the {0}\r\n is opened and after any data change in the {0}.\r\n\r\nDo:\r\n- Initialize or update third-party components (e.g. update a progress bar).\r\n\r\nDon't:\r\n- Call slow actions (e.g. server calls).\r\n\r\n<a href=\"30091\">Check the documentation for examples and more information.</a>", this.GetParent().AbstractObjectKind.DisplayName);
		}

	protected override bool ShouldShowWarningsWhenAssigningModel
	{ get { return true; } }
	private IEnumerable<AbstractMetadata> GetOwnMetadata()
	{ return this.Metadata; }
	}
	
	}
}
