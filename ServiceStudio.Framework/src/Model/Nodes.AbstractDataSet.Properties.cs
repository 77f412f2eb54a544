/*
 * Holds the data set's client-side flag, start index, table and implicit parameters. Every setter
 * first checks that the value differs and then records an undo change-field operation before
 * writing. The IsClientSide and StartIndex setters also run under the write lock and raise
 * property-update notifications. The class adds these two properties to the descriptor list and
 * name lookup, validates StartIndex, and merges the order of implicit parameters with a matched
 * foreign node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public abstract partial class AbstractDataSet
		{
			private bool _isClientSide;
			private DataTable _table;
			private ISSSequence<DataSetImplicitParameter> _implicitParameters = Collections.EmptySequence<DataSetImplicitParameter>();
			private IEnumerable<PropertyDescriptor> properties;
			private void SetIsClientSide(bool value, SetReason reason)
			{
				// An unchanged value leaves the field alone, so no undo entry, lock or
				// notification occurs.
				if (_isClientSide != value)
				{
					EnterWriteLock();
					try
					{
						// The undo record is created while the old value is still in the field,
						// and only then is the new value stored. The finally block releases the
						// lock even if either step throws.
						Operations.CreateChangeField(this, _isClientSideGetter, _isClientSideSetter,
							IsClientSidePropertyDescriptor.PropertyCSharpType);
						_isClientSide = value;
						OnPropertyUpdate(IsClientSidePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			private void SetStartIndex(AbstractExpression value, SetReason reason)
			{
				// This is a reference comparison, so a distinct but equal expression still counts
				// as a change.
				if (!ReferenceEquals(_startIndex, value))
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _startIndexGetter, _startIndexSetter,
							StartIndexPropertyDescriptor.PropertyCSharpType);
						_startIndex = value;
						// The notification is raised unless SkipPropertyUpdate returns true for
						// the new expression.
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(StartIndexPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public bool IsClientSide
			{
				get => _isClientSide;
				protected set => SetIsClientSide(value, SetReason.PropertyChanged);
			}
			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					// The list is built once per instance and then cached. The two data-set
					// descriptors come after the base descriptors.
					if (properties == null)
					{
						properties = base.Properties
							.Concat(new PropertyDescriptor[] { IsClientSidePropertyDescriptor, StartIndexPropertyDescriptor })
							.ToArray();
					}
					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(string name)
			{
				// These names are matched before the base lookup, so they resolve to this class's
				// descriptors.
				if (name == IsClientSidePropertyDescriptor.Name)
					return IsClientSidePropertyDescriptor;
				else if (name == StartIndexPropertyDescriptor.Name)
					return StartIndexPropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				StartIndexPropertyDescriptor.Validate(this, addMessage);
			}

			public DataTable Table
			{
				get => _table;
				private set
				{
					// Unlike the two setters above, this records the undo change without the write
					// lock and raises no notification.
					if (!ReferenceEquals(_table, value))
					{
						Operations.CreateChangeField<AbstractDataSet, DataTable>(this, _tableGetter, _tableSetter);
						_table = value;
					}
				}
			}

			public ISSSequence<DataSetImplicitParameter> ImplicitParameters
			{
				get => _implicitParameters;
				private set
				{
					if (!ReferenceEquals(_implicitParameters, value))
					{
						Operations.CreateChangeField<AbstractDataSet, ISSSequence<DataSetImplicitParameter>>(
							this,
							_implicitParametersGetter,
							_implicitParametersSetter);
						_implicitParameters = value;
					}
				}
			}

			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				// The matched foreign object is cast to AbstractDataSet, and the cast throws if it
				// is of another type.
				var foreignNode = (AbstractDataSet)Match.ForeignObject;

				// The merge is skipped when the match skips this collection or when the sequence
				// is null. A true result from MergeOrderWith triggers a ChildMoved collection
				// update.
				if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.ImplicitParameters) &&
					ImplicitParameters != null &&
					ImplicitParameters.MergeOrderWith(foreignNode.ImplicitParameters))
				{
					OnCollectionUpdate(ImplicitParametersCollectionMetadata, UpdateReason.ChildMoved);
				}
			}
		}
	}
}
