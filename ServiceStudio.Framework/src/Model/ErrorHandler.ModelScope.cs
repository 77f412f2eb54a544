/*
 * Supplies the scope objects for exception handler nodes. The cache keeps only the base node
 * entries. The scope entry lists the base children first, then one runtime property,
 * ExceptionMessage, of Text type. Names resolved inside a handler can therefore reach that value
 * as well as the ordinary node members.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Design;
using ServiceStudio.Scope;
using static ServiceStudio.Model.Metadata;


using BridaNia.RuntimeCommon;

using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Logic;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class ErrorHandler
		{
			/// <summary>
			/// Adds nothing beyond the base node cache, so any handler-specific scope content comes
			/// from the entry.
			/// </summary>
			private class ErrorHandlerScopeCache : AbstractNode.AbstractNodeScopeCache
			{
				private ServiceStudio.Model.Nodes.ErrorHandler Owner { get { return (ServiceStudio.Model.Nodes.ErrorHandler) owner; } }

				// constructors
	            public ErrorHandlerScopeCache(ServiceStudio.Model.Nodes.ErrorHandler owner)
	                : base(owner) {}

				/// <summary>
				/// Overridden only to defer to the base.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			
			private partial class ErrorHandlerScopeEntry : AbstractNode.AbstractNodeScopeEntry
			{
				private ServiceStudio.Model.Nodes.ErrorHandler Owner { get { return (ServiceStudio.Model.Nodes.ErrorHandler) OwnerObject; } }
			
				// constructors
				public ErrorHandlerScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ServiceStudio.Model.Nodes.ErrorHandler owner) :
					base(parent, context, owner) {}

				/// <summary>
				/// Concat keeps the base children first and appends the runtime properties after
				/// them. Both sequences are read lazily on each enumeration.
				/// </summary>
				protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetChildren()
				{
					return base.GetChildren().Concat(GetRuntimeProperties());
				}
				
				
				/// <summary>
				/// As an iterator, this creates a new RuntimeProperty object on every enumeration
				/// rather than reusing one.
				/// </summary>
				private IEnumerable<ServiceStudio.Scope.ScopeEntry> GetRuntimeProperties()
				{
					  // The true flag and TypeKind.Text pair with the Text type string in the
					  // Kind's triplet.
					  yield return new ServiceStudio.Scope.RuntimeProperty(this, context, "ExceptionMessage", true, BridaNia.RuntimeCommon.TypeKind.Text);
				}
				
				
			}
		}
	}
}
