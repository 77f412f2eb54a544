using System;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using RuntimeTypeKind = BridaNia.RuntimeCommon.TypeKind;
using PropertyMetadata = global::ServiceStudio.Model.PropertyMetadata;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using BridaNia.Internal.Db;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Telemetry;
using ServiceStudio.Import;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
	public static partial class TestNodes {

		public sealed partial class ExecuteQuery : AbstractNode, IReferedInScope, IReferedByName {

			#region Kind
			public sealed partial class Kind : AbstractNodeKind<Kind> {
			}
			#endregion
			
			
		  private partial class ExecuteQueryScopeEntry : AbstractNodeScopeEntry {

			#region Public Methods

			public override IEnumerable<ScopeEntry> GetEnumerator() 
			{
				// The list type is computed each time it is read, so a change to Type shows up
				// without rebuilding the scope.
				yield return new RuntimeProperty(this, this.context, "List", false, delegate() {
					// With no Type set, this falls back to the unknown record list type of the
					// owner's eSpace, so the List output still has a type.
					return this.Owner.Type ?? BasicTypes.GetUnknownRecordListType(this.OwnerESpace);
				});
				// Count is declared here as Integer, while the kind lists it as LongInteger.
				yield return new RuntimeProperty(this, this.context, "Count", false, RuntimeTypeKind.Integer);
			}
			#endregion
		  }
	      }
          }
}
