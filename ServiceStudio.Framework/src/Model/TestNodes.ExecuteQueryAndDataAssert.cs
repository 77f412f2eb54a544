/*
 * Adds members to two test node types. ExecuteQuery reports its query and type as referenced
 * objects after the base ones, and its scope entry exposes a "List" and a "Count" runtime
 * property. DataAssert gains cloning, child enumeration that includes its record definition,
 * loading of its Obtained value, and appending of expected records to a collection created on
 * first use.
 */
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

            public override IEnumerable<AbstractObject> ReferencedObjects     
            {

                get
                {
                    // Base references come first; the query and the type follow, each yielded only
                    // when it is set.
                    foreach (AbstractObject referencedObject in base.ReferencedObjects)
                        yield return referencedObject;
                    if (this._query != null)
                        yield return this._query;
                    if (this._type != null)
                        yield return this._type;
                }
            }

			#region Kind
			public sealed partial class Kind : AbstractNodeKind<Kind> {
			}
			#endregion
			
			
		  private partial class ExecuteQueryScopeEntry : AbstractNodeScopeEntry {

			#region Public Methods

			public override IEnumerable<ScopeEntry> GetEnumerator() 
			{
				yield return new RuntimeProperty(this, this.context, "List", false, delegate() {
					// When the owner has no Type, the "List" property falls back to the unknown
					// record list type of the owner's eSpace.
					return this.Owner.Type ?? BasicTypes.GetUnknownRecordListType(this.OwnerESpace);
				});
				// Count is declared here as LongInteger, as the kind lists it.
				yield return new RuntimeProperty(this, this.context, "Count", false, RuntimeTypeKind.LongInteger);
			}
			#endregion
		  }
	      }

        // Moved from DataAssert.cs: members of this generator design (CloneImpl/CloneState cloning, GetEnumerator and LoadProperties(ILoader) overrides, the ExpectedRecord(parent, index, record, attributes, isNew) constructor).
        public sealed partial class DataAssert
        {
            #region Cloning

            public new TestNodes.DataAssert Clone()
            {
                // The clone state is rooted at the parent of this node's key, and the result of
                // CloneImpl is cast back to DataAssert.
                return (TestNodes.DataAssert)CloneImpl(new AbstractObject.CloneState(GetKey().GetParent()));
            }

            public override object Clone(AbstractObject.CloneState state)
            {
                // This shares CloneImpl with Clone(), so both produce their copy the same way once
                // a state is given.
                return (TestNodes.DataAssert)(IObject)CloneImpl(state);
            }

            #endregion

            public override IEnumerable<AbstractObject> GetEnumerator()
            {
                foreach (AbstractObject child in base.GetEnumerator())
                {
                    yield return child;
                }

                // The record definition is yielded after all base children, and only when it is
                // set.
                if (_recordDefinition != null)
                {
                    yield return _recordDefinition;
                }
            }

            #region Persistence

            #region Loading

            protected override void LoadProperties(ILoader loader)
            {
                // Loading reads only the Obtained string here, and the base LoadProperties is not
                // called.
                SetObtained(loader.GetString(ObtainedPropertyMetadata));
            }

            #endregion

            #endregion

            public void AddExpectedRecord(AbstractRecord record, IEnumerable<Pair<AbstractAttribute, int>> possibleAttributes, bool isNew)
            {
                // The collection is initialized before use, since it may not exist on the first
                // call.
                _expectedRecords = Collections.Initialize(_expectedRecords, this, ExpectedRecordsCollectionMetadata);

                // The new record's index is the count before adding: with two expected records
                // already present, it gets index 2.
                var child = new ExpectedRecord(this, this.ExpectedRecords.Count, record, possibleAttributes, isNew);
                _expectedRecords.Add(child).AndCheckResult();
            }

        }
          }
}
