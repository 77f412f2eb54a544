/*
 * Holds the stored state of the EditRecord widget and the one path every change to it takes.
 * Static metadata describes each property and the Rows element collection. Private fields sit
 * behind public wrappers whose setters call private Set methods, and the Loader reads SourceRecord
 * through that same path. String and expression properties change with Stop, assign, notify and
 * EndTransaction, and only when the value differs. Type, PreviousTypeValue and MasterEntity also
 * move usage registration from the old value to the new one and record a history checkpoint before
 * their assign body runs. A Type change rebuilds columns and remaps rows, and clearing
 * MasterEntity empties Columns.
 */
using System;
using ServiceStudio.Import;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Undo;
using ServiceStudio.Properties;
using ServiceStudio.PluginAPI.Model.UI;
using System.Collections.Generic;
using C5;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model {
using AttributeMetadata = global::BridaNia.Model.UI.AttributeMetadata;
using CollectionAccessorBuilder = global::BridaNia.Model.CollectionAccessorBuilder;
using XmlPropertyAccessor = global::BridaNia.Model.XmlPropertyAccessor;

	using global::BridaNia.Model;
	using global::BridaNia.Model.Concurrency;
	using global::BridaNia.Model.UI;
	using global::BridaNia.RuntimeCommon;
	using global::BridaNia.Model.Implementation;
	
	using global::BridaNia.Model.UI.Web.Events;
	using global::BridaNia.Model.UI.Web.Widgets;
	using System.Diagnostics;


public static partial class WebWidgets {

	public sealed partial class EditRecord: AbstractSingleRecordTable, IEditRecordWidget, IEditRecord {
            // moved from WebWidgets.EditRecordKinds.cs: the scope entry's runtime properties as a GetEnumerator that nothing calls (the built
            // EditRecordScopeEntry in EditRecord.KindConversionsAndScope.cs yields Record and Valid from GetChildren)
			private partial class EditRecordScopeEntry : AbstractSingleRecordTableScopeEntry
			{
				/// <summary>
				/// Yields two runtime properties in order: Record, whose type comes from a
				/// delegate, and Valid, whose type is Boolean.
				/// </summary>
				public IEnumerable<ScopeEntry> GetEnumerator()
				{
					yield return new RuntimeProperty(this, context, "Record", false, delegate
					{
						// The delegate reads Owner.Type at the moment it runs, not when the entry
						// is created. If the owner has no type, the module's unknown record type
						// is used instead, so a null owner type is never handed back.
						AbstractRecord record = Owner.Type;
						if(record == null)
							record = BasicTypes.GetUnknownRecordType(OwnerESpace);
						return record;
					});
					yield return new RuntimeProperty(this, context, "Valid", true, TypeKind.Boolean);
				}
			}

            // moved from WebWidgets.EditRecordAndEditRecordCellScope.cs: a private child list of this design, on AllOverridenChildren (declared nowhere); nothing reads it
            /// <summary>
            /// Enumerates every child this widget owns: first the overridden collection members,
            /// then the type and master entity when they are set. A null type or master entity is
            /// skipped instead of being yielded as null.
            /// </summary>
            private IEnumerable<AbstractObject> Children
            {
                get
                {
                    // The backing fields are read directly rather than through the Type and
                    // MasterEntity properties. The order is fixed: overridden children, then the
                    // type, then the master entity.
                    foreach (AbstractObject obj in this.AllOverridenChildren())
                    {
                        yield return obj;
                    }

                    if (this._type != null)
                    {
                        yield return this._type;
                    }

                    if (this._masterEntity != null)
                    {
                        yield return this._masterEntity;
                    }
                }
            }


		#region PropertyMetadatas
		
		#region SourceRecord
		/// <summary>
		/// Standard AttributeMetadata for <see cref="SourceRecord" /> property
		/// </summary>
		public static readonly PropertyMetadata SourceRecordPropertyMetadata = new PropertyMetadata("SourceRecord", "SourceRecord", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		#endregion
		

		#region Type
		/// <summary>
		/// Standard AttributeMetadata for <see cref="Type" /> property
		/// </summary>
		public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "Type", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		#endregion
		

		#region PreviousTypeValue
		/// <summary>
		/// Standard AttributeMetadata for <see cref="PreviousTypeValue" /> property
		/// </summary>
		public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "PreviousTypeValue", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		#endregion
		

		#region MasterEntity
		/// <summary>
		/// Standard AttributeMetadata for <see cref="MasterEntity" /> property
		/// </summary>
		public static readonly PropertyMetadata MasterEntityPropertyMetadata = new PropertyMetadata("MasterEntity", "MasterEntity", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		#endregion
		

		#region Style
		/// <summary>
		/// Standard AttributeMetadata for <see cref="Style" /> property
		/// </summary>
		public static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		#endregion
		

		#region DefaultCaptionStyle
		/// <summary>
		/// Standard AttributeMetadata for <see cref="DefaultCaptionStyle" /> property
		/// </summary>
		public static readonly PropertyMetadata DefaultCaptionStylePropertyMetadata = new PropertyMetadata("DefaultCaptionStyle", "DefaultCaptionStyle", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		#endregion
		

		#region DefaultValueStyle
		/// <summary>
		/// Standard AttributeMetadata for <see cref="DefaultValueStyle" /> property
		/// </summary>
		public static readonly PropertyMetadata DefaultValueStylePropertyMetadata = new PropertyMetadata("DefaultValueStyle", "DefaultValueStyle", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		#endregion
		

		#region Rows
		/// <summary>
		/// Registers Rows as this widget's element collection. The getter and setter cast the owner
		/// to EditRecord, so the accessor works only on EditRecord instances. The loader fills the
		/// sequence returned by GetPropertyUnsafe with EditRecordRow elements.
		/// </summary>
		internal static readonly CollectionMetadata RowsCollectionMetadata = CollectionMetadata.Create(
			name: CollectionMetadata.ElementCollectionName,
			displayName: null,
			type: typeof(EditRecordRow),
			accessor: new CollectionAccessorBuilder()
				.SetPropertyGetter(delegate(IObject @this) { return ((EditRecord)@this).Rows; })
				.SetPropertySetter(delegate(IObject @this, ISSSequence<EditRecordRow> value) { ((EditRecord)@this).Rows = value; })
				.SetLoader(delegate(IObject @this, RecordElementLoader loader) { loader.LoadElements<EditRecordRow>(GetPropertyUnsafe(@this, RowsCollectionMetadata)); })
				.SetAdder(delegate(IObject @this, IObject child) {
						// New rows are appended at the end, so rows keep the order in which they
						// were added. A child that is not an EditRecordRow fails the cast.
						GetProperty<ISSSequence<EditRecordRow>>(@this, RowsCollectionMetadata).AddLast((EditRecordRow)child);
					})
				.SetRemover(delegate(IObject @this, IObject child, int indexInParent) {
						// The child argument is ignored and the row is removed by position.
						// indexInParent must therefore match the child's current index in Rows.
						GetProperty<ISSSequence<EditRecordRow>>(@this, RowsCollectionMetadata).RemoveAt(indexInParent);
					})
				.Make());
		#endregion
		#endregion

		#region Properties

		#region SourceRecord
		/// <summary>
		/// Written only through SetSourceRecord. The public getter and setter both pass values
		/// through DebugExtensions.AndCheckResult.
		/// </summary>
		private ServiceStudio.Expressions.AbstractExpression _sourceRecord;
		/// <summary>
		/// SourceRecord property.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Scope="member")]
		public ServiceStudio.Expressions.AbstractExpression SourceRecord {
			[global::System.Diagnostics.DebuggerStepThrough]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId="BridaNia.Model.Implementation.DebugExtensions.AndCheckResult``1(``0)", Scope="member")]
			get { return DebugExtensions.AndCheckResult<ServiceStudio.Expressions.AbstractExpression>(this._sourceRecord); }
			[global::System.Diagnostics.DebuggerStepThrough]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId="BridaNia.Model.Implementation.DebugExtensions.AndCheckResult``1(``0)", Scope="member")]
			set { this.SetSourceRecord(DebugExtensions.AndCheckResult<ServiceStudio.Expressions.AbstractExpression>(value)); }
		}
		#endregion

		#region Type
		/// <summary>
		/// Written only by assignTypeBody. Children reads it directly.
		/// </summary>
		private AbstractRecord _type = null;
		/// <summary>
		/// Type property.
		/// </summary>
		public AbstractRecord Type {
			[global::System.Diagnostics.DebuggerStepThrough]
			get { return ((AbstractRecord)this._type); }
			// Routes through SetType, which handles usage tracking, the history checkpoint and the
			// column rebuild. Assigning the same instance is a no-op.
			[global::System.Diagnostics.DebuggerStepThrough]
			set {
				((EditRecord)this).SetType(((AbstractRecord)value));
			}
		}
		#endregion

		#region PreviousTypeValue
		/// <summary>
		/// Written only by assignPreviousTypeValueBody, which stores the value and raises no
		/// property change.
		/// </summary>
		private PreviousValue _previousTypeValue = null;
		/// <summary>
		/// PreviousTypeValue property.
		/// </summary>
		public PreviousValue PreviousTypeValue {
			[global::System.Diagnostics.DebuggerStepThrough]
			get { return ((PreviousValue)this._previousTypeValue); }
			[global::System.Diagnostics.DebuggerStepThrough]
			set {
				((EditRecord)this).SetPreviousTypeValue(((PreviousValue)value));
			}
		}
		#endregion

		#region MasterEntity
		/// <summary>
		/// Written only by assignMasterEntityBody. Children also yields this field when it is not
		/// null.
		/// </summary>
		private AbstractEntity _masterEntity = null;
		/// <summary>
		/// MasterEntity property.
		/// </summary>
		public AbstractEntity MasterEntity {
			[global::System.Diagnostics.DebuggerStepThrough]
			get { return ((AbstractEntity)this._masterEntity); }
			[global::System.Diagnostics.DebuggerStepThrough]
			set {
				((EditRecord)this).SetMasterEntity(((AbstractEntity)value));
			}
		}
		#endregion

		#region Style
		/// <summary>
		/// Style and the two default style strings are compared with string !=, which compares
		/// values. Setting "a" over an equal "a" from another instance therefore does nothing.
		/// </summary>
		private String _style = null;
		/// <summary>
		/// Style property.
		/// </summary>
		public String Style {
			[global::System.Diagnostics.DebuggerStepThrough]
			get { return ((String)this._style); }
			[global::System.Diagnostics.DebuggerStepThrough]
			set {
				((EditRecord)this).SetStyle(((String)value));
			}
		}
		#endregion

		#region DefaultCaptionStyle
		private String _defaultCaptionStyle = null;
		/// <summary>
		/// DefaultCaptionStyle property.
		/// </summary>
		public String DefaultCaptionStyle {
			[global::System.Diagnostics.DebuggerStepThrough]
			get { return ((String)this._defaultCaptionStyle); }
			[global::System.Diagnostics.DebuggerStepThrough]
			set {
				((EditRecord)this).SetDefaultCaptionStyle(((String)value));
			}
		}
		#endregion

		#region DefaultValueStyle
		private String _defaultValueStyle = null;
		/// <summary>
		/// DefaultValueStyle property.
		/// </summary>
		public String DefaultValueStyle {
			[global::System.Diagnostics.DebuggerStepThrough]
			get { return ((String)this._defaultValueStyle); }
			[global::System.Diagnostics.DebuggerStepThrough]
			set {
				((EditRecord)this).SetDefaultValueStyle(((String)value));
			}
		}
		#endregion

		#region Rows
		/// <summary>
		/// Unlike the other properties, the Rows setter writes this field directly, without Stop,
		/// change notification or EndTransaction.
		/// </summary>
		internal ISSSequence<EditRecordRow> _rows;
		/// <summary>
		/// Rows collection property.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Scope="member")]
		public ISSSequence<EditRecordRow> Rows {
			[global::System.Diagnostics.DebuggerStepThrough]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId="BridaNia.Model.Implementation.DebugExtensions.AndCheckResult``1(``0)", Scope="member")]
			get { return DebugExtensions.AndCheckResult<ISSSequence<EditRecordRow>>(this._rows); }
			[global::System.Diagnostics.DebuggerStepThrough]
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId="BridaNia.Model.Implementation.DebugExtensions.AndCheckResult``1(``0)", Scope="member")]
			set { this._rows = DebugExtensions.AndCheckResult<ISSSequence<EditRecordRow>>(value); }
		}
		#endregion
		#endregion

		#region Variables
		#endregion

		/// <summary>
		/// Loader type associated with <see cref="EditRecord" /> type
		/// </summary>
		internal new sealed partial class Loader : EditRecord.Loader {
			#region LoadProperties, overridden from AbstractObject
			/// <summary>
			/// Initializes all the child objects of the EditRecord properties 
			/// </summary>
			internal override void InitializeChildObjectProperties(AbstractObject parent) {
				// Adds nothing of its own and defers to the base initialization.
				base.InitializeChildObjectProperties(parent);
			}
			#endregion

			#region SetProperties, overridden from AbstractWidget
			/// <summary>
			/// Sets the simple properties of EditRecord.
			/// </summary>
			internal override void SetProperties() {
				// Base simple properties load first. SourceRecord is then read through its
				// metadata and passed to SetSourceRecord, so a loaded value goes through the same
				// change-and-notify path as an edit.
				base.SetProperties();
				SetSourceRecord(this.GetString(SourceRecordPropertyMetadata));
			}
			#endregion
		}

		#region SetPropertyAccessors

		#region SourceRecord
		private void SetSourceRecord(ServiceStudio.Expressions.AbstractExpression value) {
			ServiceStudio.Expressions.AbstractExpression previousValue = this._sourceRecord;
			// Expressions are compared by reference, so a different instance with identical
			// content still counts as a change.
			if (value != previousValue) {
				Stop();
				this._sourceRecord = value;
				// SourceRecord raises NotifyExpressionChanged, not RaiseAffectedPropertyChanged as
				// the style setters do.
				NotifyExpressionChanged();
				EndTransaction();
			}
		}
		#endregion

		#region Type
		/// <summary>
		/// Type's setter.
		/// </summary>
		private void SetType(AbstractRecord value) {
			AbstractRecord previousValue = this._type;
			if(previousValue != value) {
				// Example: changing Type from A to B removes this widget's usage from A, registers
				// it on B, checkpoints, assigns and ends the transaction. Changing Type to null
				// only removes the usage from the old value.
				RemoveUsage(previousValue);
				if(value != null) {
					value.AddUsage(this);
				}
				// The checkpoint is taken before the field changes, while _type still holds the
				// old value.
				historyCheckpoint(value);
				assignTypeBody(value, previousValue);
				EndTransaction();
			}
		}
		private void assignTypeBody(AbstractRecord value, AbstractRecord previousValue) { 
				this._type = value;

				// The property change is raised only for a non-null new type. Clearing Type raises
				// nothing here, although columns are still rebuilt.
				if (value != null) {RaiseAffectedPropertyChanged(TypePropertyMetadata);}	
				var obj = ((EditRecord)this);
				// TypeColumns is reset before UpdateColumns so that columns are recomputed for the
				// new type rather than kept from the old one.
				obj.TypeColumns = null;
				obj.UpdateColumns();

				// Runs after the columns are updated. It receives the rows together with both the
				// new and the previous type.
				obj.MapTypeWidget(obj, Rows, value, previousValue);
		}

		
		#endregion

		#region PreviousTypeValue
		/// <summary>
		/// PreviousTypeValue's setter.
		/// </summary>
		private void SetPreviousTypeValue(PreviousValue value) {
			PreviousValue previousValue = this._previousTypeValue;
			if(previousValue != value) {
				// Follows the same usage-move, checkpoint, assign and end order as SetType.
				RemoveUsage(previousValue);
				if(value != null) {
					value.AddUsage(this);
				}
				historyCheckpoint(value);
				assignPreviousTypeValueBody(value, previousValue);
				EndTransaction();
			}
		}
		/// <summary>
		/// Only stores the value. No property change is raised and nothing else is recomputed.
		/// </summary>
		private void assignPreviousTypeValueBody(PreviousValue value, PreviousValue previousValue) { {this._previousTypeValue = value;} }

		
		#endregion

		#region MasterEntity
		/// <summary>
		/// MasterEntity's setter.
		/// </summary>
		private void SetMasterEntity(AbstractEntity value) {
			AbstractEntity previousValue = this._masterEntity;
			if(previousValue != value) {
				// Follows the same usage-move, checkpoint, assign and end order as SetType.
				RemoveUsage(previousValue);
				if(value != null) {
					value.AddUsage(this);
				}
				historyCheckpoint(value);
				assignMasterEntityBody(value, previousValue);
				EndTransaction();
			}
		}
		private void assignMasterEntityBody(AbstractEntity value, AbstractEntity previousValue) { 
				this._masterEntity = value;

				// Only a non-null master entity raises the property change. Clearing it instead
				// empties the columns.
				if (value != null) {RaiseAffectedPropertyChanged(MasterEntityPropertyMetadata);}	
				// When the Master entity is removed, all the columns linked to it must be removed
				if (value == null) {
					EditRecord thisEntity = (EditRecord)this;
					// Removes the first column until none are left. For example, three columns
					// take three removals, each of them at index 0 through Columns.Remove.
					while (thisEntity.Columns.Count > 0) 
						thisEntity.Columns.Remove(thisEntity.Columns[0]);
				}
		}

		
		#endregion

		#region Style
		private void SetStyle(String value) {
			String previousValue = this._style;
			if (value != previousValue) {
				// Stop runs before the field is written and EndTransaction runs after the
				// notification. The same order is used in each simple setter.
				Stop();
				this._style = value;
				RaiseAffectedPropertyChanged(StylePropertyMetadata);
				EndTransaction();
			}
		}
		#endregion

		#region DefaultCaptionStyle
		private void SetDefaultCaptionStyle(String value) {
			String previousValue = this._defaultCaptionStyle;
			if (value != previousValue) {
				// Same order as SetStyle, and it raises the DefaultCaptionStyle metadata.
				Stop();
				this._defaultCaptionStyle = value;
				RaiseAffectedPropertyChanged(DefaultCaptionStylePropertyMetadata);
				EndTransaction();
			}
		}
		#endregion

		#region DefaultValueStyle
		private void SetDefaultValueStyle(String value) {
			String previousValue = this._defaultValueStyle;
			if (value != previousValue) {
				// Same order as SetStyle, and it raises the DefaultValueStyle metadata.
				Stop();
				this._defaultValueStyle = value;
				RaiseAffectedPropertyChanged(DefaultValueStylePropertyMetadata);
				EndTransaction();
			}
		}
		#endregion

		#endregion
	}
}
}
