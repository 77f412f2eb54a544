/*
 * Exposes an email screen's preparation flow through the IPreparation API. Each explicit interface
 * member forwards to the model's own members, converting keys, cultures and element types along
 * the way. The class also returns its parent as an EmailScreen, passes itself and that parent to
 * parent-dependent actions, and dispatches visitors to their EmailPreparation overloads.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using BridaNia.Model.UI.Web;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public sealed partial class EmailPreparation : AbstractScreenPreparationFlow, IPreparation
		{
			ISequence<IMetadata> IPreparation.Metadata
			{
				get
				{
					// The sequence holds a delegate rather than the collection, so Metadata is
					// read when the sequence is used, and each element is cast to IMetadata.
					return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => (IMetadata)c);
				}
			}
			
			IEnumerable<IActionNode> IPreparation.Nodes
			{
				get
				{
					// OfType leaves out any node that does not implement IActionNode instead of
					// throwing.
					return this.Nodes.OfType<IActionNode>();
				}
			}
			
			IEnumerable<ITextResource> IPreparation.TextResources
			{
				get
				{
					// A null TextResources or a null Resources gives an empty sequence rather than
					// null.
					var resources = this.TextResources?.Resources;
					return resources == null ? Enumerable.Empty<ITextResource>() : (IEnumerable<ITextResource>)resources;
				}
			}
			
			T IPreparation.CreateMetadata<T>(string name, string managedBy)
			{
				return ModelFactory.Create<T>(this, null, name, managedBy);
			}
			
			T IPreparation.CreateNode<T>(string name, IKey key)
			{
				// The API key is converted to an ObjectKey before creation, and the new node is
				// placed at its default position.
				return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name).AtDefaultPosition();
			}
			
			void IPreparation.CreateOrUpdateTranslation(Culture culture, string id, string value)
			{
				this.CreateOrUpdateTranslation(CultureExtensions.ToCultureInfo(culture), id, value);
			}
			
			void IPreparation.SetTranslationBehavior(string id, TranslationBehavior behavior)
			{
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}

			public sealed override Flows.AbstractScreenPreparationFlowKind AbstractScreenPreparationFlowKind
			{
				get
				{
					return Flows.AbstractScreenPreparationFlowKind<Kind>.Instance;
				}
			}
			
			public new ServiceStudio.Model.Nodes.EmailScreen Parent
			{
				get
				{
					// The cast throws InvalidCastException if the parent is not an EmailScreen.
					return (ServiceStudio.Model.Nodes.EmailScreen)this.GetParent();
				}
			}
			
			public sealed override void Execute(ParentDependentAction action)
			{
				// The action receives the typed EmailScreen parent first and this flow second.
				action.Execute(this.Parent, this);
			}
			
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}
			
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
			
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
		}
	}
}
