/*
 * Holds the creator, last-modifier and last-merger names and dates of an action flow, and makes
 * each one editable, undoable, persistable and mergeable. A public setter calls its private Set
 * method, which cleans string values, returns early when nothing changed, and otherwise takes the
 * write lock, records an undo step through the static getter and setter delegates, stores the
 * field and raises a property update. The property descriptors send edits through those same
 * public setters, while undo reading, XML loading and merging each use their own route. The
 * undo-reading constructor reads the five fields in the same order Serialize writes them, and the
 * compilation-hash path adds query data sorted by key so the hash does not depend on child order.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using global::System;
using ServiceStudio.Hashes;
using System.Linq;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Merge;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public abstract partial class AbstractActionFlow: AbstractFlowWithScope, IObjectWithUnusedParametersWarning, IBreakpointable, IObjectWithChangeTracking, IObjectWithProfilerMetrics, IActionFlow, IAction, ICallable
		{
            /// <summary>
            /// Per-instance cache for Properties, built on the first read and reused afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// These three lists are static, so one copy is built once and then shared by every
            /// instance of every subclass.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;

            /// <summary>
            /// Each getter and setter pair is handed to Undo.Operations.CreateChangeField so the
            /// undo step can read and write the raw field; writing through these delegates skips
            /// the cleaning, locking and notification done in the Set methods.
            /// </summary>
            private static readonly Func<AbstractActionFlow, string> _createdByGetter = (AbstractActionFlow obj) => obj._createdBy;
            private static readonly Action<AbstractActionFlow, string> _createdBySetter = (AbstractActionFlow obj, string val) => obj._createdBy = val;
            private static readonly Func<AbstractActionFlow, string> _lastModifiedByGetter = (AbstractActionFlow obj) => obj._lastModifiedBy;
            private static readonly Action<AbstractActionFlow, string> _lastModifiedBySetter = (AbstractActionFlow obj, string val) => obj._lastModifiedBy = val;
            private static readonly Func<AbstractActionFlow, DateTime> _lastModifiedDateGetter = (AbstractActionFlow obj) => obj._lastModifiedDate;
            private static readonly Action<AbstractActionFlow, DateTime> _lastModifiedDateSetter = (AbstractActionFlow obj, DateTime val) => obj._lastModifiedDate = val;
            private static readonly Func<AbstractActionFlow, string> _lastMergedByGetter = (AbstractActionFlow obj) => obj._lastMergedBy;
            private static readonly Action<AbstractActionFlow, string> _lastMergedBySetter = (AbstractActionFlow obj, string val) => obj._lastMergedBy = val;
            private static readonly Func<AbstractActionFlow, DateTime> _lastMergedDateGetter = (AbstractActionFlow obj) => obj._lastMergedDate;
            private static readonly Action<AbstractActionFlow, DateTime> _lastMergedDateSetter = (AbstractActionFlow obj, DateTime val) => obj._lastMergedDate = val;

			/// <summary>
			/// An action flow presents itself to IAction callers as a non-function with no input,
			/// output or local variables, so loops over these members run zero times.
			/// </summary>
			bool IAction.IsFunction { get { return false; } }

			IEnumerable<Variables.AbstractInputParameter> IAction.InputParameters { get { return Enumerable.Empty<Variables.AbstractInputParameter>(); } }

			IEnumerable<Variables.AbstractOutputParameter> IAction.OutputParameters { get { return Enumerable.Empty<Variables.AbstractOutputParameter>(); } }

			ISSSequence<Variables.LocalVariable> IAction.LocalVariables { get { return Collections.EmptySequence<Variables.LocalVariable>(); } }

			IBreakpointable IBreakpointable.BreakpointTarget
			{
				get
				{
					// A Start child is tried first; only when that lookup yields null is an
					// ErrorHandler child tried, so a flow that gives neither returns null as its
					// breakpoint target.
					IBreakpointable target = this.GetDirectChildrenOfType<Nodes.Start>().FirstIfSingleOrDefault();
					if (target == null)
					{
						target = this.GetDirectChildrenOfType<Nodes.ErrorHandler>().FirstIfSingleOrDefault();
					}
					return target;
				}
			}

			public virtual bool IsVisibleOnReferer(IReferer referer)
			{
				// A flow that does not also implement IExecuteActionTarget is never visible here;
				// the others follow the shared rule in AbstractExecuteAction.
				var target = this as IExecuteActionTarget;
				return target != null && ServiceStudio.Model.Nodes.AbstractExecuteAction.BaseIsVisibleOnReferer(target, referer);
			}

			public virtual bool IsVisibleOnActionFlow(AbstractActionFlow actionFlow, Nodes.AbstractExecuteActionKind kindToMatch)
			{
				var target = this as IExecuteActionTarget;
				return target != null && ServiceStudio.Model.Nodes.AbstractExecuteAction.BaseIsVisibleOnActionFlow(target, actionFlow, kindToMatch);
			}

			/// <summary>
			/// The default accepts every kind; subclasses can override it to narrow the match.
			/// </summary>
			public virtual bool IsValidForKind(AbstractActionFlow actionFlow, IDraggableKind kindToMatch)
			{
				return true;
			}

			public abstract AbstractActionFlowKind AbstractActionFlowKind { get; }

			/// <summary>
			/// Sealed so that a subclass only supplies AbstractActionFlowKind and the base kind
			/// always equals it.
			/// </summary>
			public sealed override AbstractFlowWithScopeKind AbstractFlowWithScopeKind { get { return AbstractActionFlowKind; } }

			/// <summary>
			/// The string is cleaned before the comparison, so two inputs that clean to the same
			/// text count as no change. For example, assigning the current value again returns
			/// without locking, without an undo step and without a property update. The undo step
			/// is recorded before the assignment so that it captures the old value.
			/// </summary>
			private void SetCreatedBy(string value, SetReason reason)
			{
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (_createdBy != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

						_createdBy = value;

						OnPropertyUpdate(CreatedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Follows the same steps as SetCreatedBy for the last-modifier name: clean, compare,
			/// lock, record undo, assign, notify.
			/// </summary>
			private void SetLastModifiedBy(string value, SetReason reason)
			{
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (_lastModifiedBy != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

						_lastModifiedBy = value;

						OnPropertyUpdate(LastModifiedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Dates are not cleaned. DateTime inequality compares ticks only, so a value that
			/// differs from the stored one only in DateTimeKind is treated as unchanged and is not
			/// stored.
			/// </summary>
			private void SetLastModifiedDate(DateTime value, SetReason reason)
			{
				if (_lastModifiedDate != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

						_lastModifiedDate = value;

						OnPropertyUpdate(LastModifiedDatePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Follows the same steps as SetCreatedBy for the last-merger name.
			/// </summary>
			private void SetLastMergedBy(string value, SetReason reason)
			{
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (_lastMergedBy != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

						_lastMergedBy = value;

						OnPropertyUpdate(LastMergedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Follows the same steps as SetLastModifiedDate, including the ticks-only comparison.
			/// </summary>
			private void SetLastMergedDate(DateTime value, SetReason reason)
			{
				if (_lastMergedDate != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

						_lastMergedDate = value;

						OnPropertyUpdate(LastMergedDatePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// The getter returns the cleaned value as stored, which can differ from the text last
			/// assigned.
			/// </summary>
			public string CreatedBy
			{
				get
				{
                    return _createdBy;
				}
				set
				{
					SetCreatedBy(value, SetReason.PropertyChanged);
				}
			}

			public string LastModifiedBy
			{
				get
				{
                    return _lastModifiedBy;
				}
				set
				{
					SetLastModifiedBy(value, SetReason.PropertyChanged);
				}
			}

			public DateTime LastModifiedDate
			{
				get
				{
                    return _lastModifiedDate;
				}
				set
				{
					SetLastModifiedDate(value, SetReason.PropertyChanged);
				}
			}

			public string LastMergedBy
			{
				get
				{
                    return _lastMergedBy;
				}
				set
				{
					SetLastMergedBy(value, SetReason.PropertyChanged);
				}
			}

			public DateTime LastMergedDate
			{
				get
				{
                    return _lastMergedDate;
				}
				set
				{
					SetLastMergedDate(value, SetReason.PropertyChanged);
				}
			}

			/// <summary>
			/// The base descriptors come first, followed by these five. ToArray takes a snapshot so
			/// that later reads do not enumerate the base collection again. The null check is not
			/// locked, so concurrent first reads can each build the array.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties { get {
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor
                    }).ToArray();
                }

                return properties;
            } }

			/// <summary>
			/// These five names are checked first with ordinal string equality, so a base property
			/// with the same name is never reached; any other name falls through to the base
			/// lookup.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				           
				if (name == CreatedByPropertyDescriptor.Name)
				{
					return CreatedByPropertyDescriptor;
				}
				if (name == LastModifiedByPropertyDescriptor.Name)
				{
					return LastModifiedByPropertyDescriptor;
				}
				if (name == LastModifiedDatePropertyDescriptor.Name)
				{
					return LastModifiedDatePropertyDescriptor;
				}
				if (name == LastMergedByPropertyDescriptor.Name)
				{
					return LastMergedByPropertyDescriptor;
				}
				if (name == LastMergedDatePropertyDescriptor.Name)
				{
					return LastMergedDatePropertyDescriptor;
				}
            
				return base.GetPropertyByName(name);
			}

			// Property Descriptors
			public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			/// <summary>
			/// Ties the metadata, a getter and a setter together for generic editors; the setter
			/// goes through the public property, so an edit made this way is undoable and raises an
			/// update. The default callback returns null.
			/// </summary>
			public static readonly StringPropertyDescriptor<AbstractActionFlow> CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractActionFlow>(
				new PropertyDescriptorInfo(
					PropertyType.CreatedBy,
					"CreatedBy",
					"Created By",
					null,
					null,
					false,
					false,
					false,
					false,
					false,
					true,
					false,
					(IObject obj) => null,
					null
				),
				(AbstractActionFlow o) => CreatedByPropertyMetadata,
				(AbstractActionFlow obj) => obj.CreatedBy,
				(AbstractActionFlow obj, string val) => obj.CreatedBy = val,
				false
			);

			// Property Descriptors
			public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			/// <summary>
			/// Same wiring as the creator descriptor, applied to the last-modifier name.
			/// </summary>
			public static readonly StringPropertyDescriptor<AbstractActionFlow> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractActionFlow>(
				new PropertyDescriptorInfo(
					PropertyType.LastModifiedBy,
					"LastModifiedBy",
					"Last Modified By",
					null,
					null,
					false,
					false,
					false,
					false,
					false,
					true,
					false,
					(IObject obj) => null,
					null
				),
				(AbstractActionFlow o) => LastModifiedByPropertyMetadata,
				(AbstractActionFlow obj) => obj.LastModifiedBy,
				(AbstractActionFlow obj, string val) => obj.LastModifiedBy = val,
				false
			);

			// Property Descriptors
			public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			/// <summary>
			/// The date descriptors default to default(DateTime) and take no trailing flag, unlike
			/// the string descriptors.
			/// </summary>
			public static readonly DateTimePropertyDescriptor<AbstractActionFlow> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractActionFlow>(
				new PropertyDescriptorInfo(
					PropertyType.LastModifiedDate,
					"LastModifiedDate",
					"Last Modified Date",
					null,
					null,
					false,
					false,
					false,
					false,
					false,
					true,
					false,
					(IObject obj) => default(DateTime),
					null
				),
				(AbstractActionFlow o) => LastModifiedDatePropertyMetadata,
				(AbstractActionFlow obj) => obj.LastModifiedDate,
				(AbstractActionFlow obj, DateTime val) => obj.LastModifiedDate = val
			);

			// Property Descriptors
			public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			public static readonly StringPropertyDescriptor<AbstractActionFlow> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractActionFlow>(
				new PropertyDescriptorInfo(
					PropertyType.LastMergedBy,
					"LastMergedBy",
					"Last Merged By",
					null,
					null,
					false,
					false,
					false,
					false,
					false,
					true,
					false,
					(IObject obj) => null,
					null
				),
				(AbstractActionFlow o) => LastMergedByPropertyMetadata,
				(AbstractActionFlow obj) => obj.LastMergedBy,
				(AbstractActionFlow obj, string val) => obj.LastMergedBy = val,
				false
			);

			// Property Descriptors
			public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			/// <summary>
			/// Same wiring as the last-modified date, applied to the last-merged date.
			/// </summary>
			public static readonly DateTimePropertyDescriptor<AbstractActionFlow> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractActionFlow>(
				new PropertyDescriptorInfo(
					PropertyType.LastMergedDate,
					"LastMergedDate",
					"Last Merged Date",
					null,
					null,
					false,
					false,
					false,
					false,
					false,
					true,
					false,
					(IObject obj) => default(DateTime),
					null
				),
				(AbstractActionFlow o) => LastMergedDatePropertyMetadata,
				(AbstractActionFlow obj) => obj.LastMergedDate,
				(AbstractActionFlow obj, DateTime val) => obj.LastMergedDate = val
			);

            // Constructors
            protected AbstractActionFlow(AbstractObject parent)
                : base(parent)
			{
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Unlike the other object-creating constructors, this one does not take or release the
			/// write lock.
			/// </summary>
			protected AbstractActionFlow(BridaNia.ObjectKeys.ObjectKey key)
			: base(key)
			{
			}

			protected internal AbstractActionFlow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key)
			: base(parent, key)
			{
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				} 
			}

            /// <summary>
            /// Rebuilds the state from an undo stream, reading the fields in the order Serialize
            /// writes them; a new field has to be added at the same position on both sides. Because
            /// the fields are assigned directly, no undo step is recorded and no property update is
            /// raised.
            /// </summary>
            protected AbstractActionFlow(IUndoDeserializer reader)
            : base(reader)
			{
        		reader.Read(out _createdBy);
        		reader.Read(out _lastModifiedBy);
        		reader.Read(out _lastModifiedDate);
        		reader.Read(out _lastMergedBy);
        		reader.Read(out _lastMergedDate);
			}

            // Serialization
			private void ExtraSerialize(IBinarySerializer writer)
            {
				// Force the queries order to avoid different hashes
				if (writer.ForCompilationHash)
				{
					// Writers flagged ForCompilationHash must be HashSerializer instances; any
					// other type throws InvalidCastException here.
					var hasher = (HashSerializer)writer;

					// Sorting by Key gives the same write order however the queries are arranged.
					// For example, queries keyed B then A are always written A then B. Each
					// query's MaxRecords and arguments are written while that query is the root
					// object.
					foreach (var query in this.GetDirectChildrenOfType<Nodes.AbstractQuery>().OrderBy(q => q.Key))
					{
						hasher.DoWithDifferentRootObject(query, () => {
							writer.Write(query.MaxRecords);
							writer.Write(query.GetArguments());
						});
					}
				}
			}

			/// <summary>
			/// The base state is written first, then each of the five fields only when the writer
			/// asks for it, and last the hash-only query data; changing this order changes the byte
			/// stream.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
                if(writer.ShouldSerialize(CreatedByPropertyMetadata)) writer.Write(_createdBy);
                if(writer.ShouldSerialize(LastModifiedByPropertyMetadata)) writer.Write(_lastModifiedBy);
                if(writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) writer.Write(_lastModifiedDate);
                if(writer.ShouldSerialize(LastMergedByPropertyMetadata)) writer.Write(_lastMergedBy);
                if(writer.ShouldSerialize(LastMergedDatePropertyMetadata)) writer.Write(_lastMergedDate);
				this.ExtraSerialize(writer);
			}

            // Serialize/Deserialize property specific attributes
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				// The loaded values are assigned directly, so loading is not cleaned, not undoable
				// and raises no property updates.
				base.LoadPropertyAttributes(loader);
				_createdBy = loader.GetString(CreatedByPropertyMetadata);
				_lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
				_lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
				_lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
				_lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
			}
			public override void SavePropertyAttributes(IXmlSerializer saver )
			{
				base.SavePropertyAttributes(saver);
            
				// An attribute is written only when the saver allows it, so any field can be
				// missing from the output; the casts do not change the values.
				if (saver.ShouldSave(this, CreatedByPropertyMetadata))
				{
					saver.AddAttribute(CreatedByPropertyMetadata, (System.String)_createdBy);
				}
            
				if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
				{
					saver.AddAttribute(LastModifiedByPropertyMetadata, (System.String)_lastModifiedBy);
				}
            
				if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
				{
					saver.AddAttribute(LastModifiedDatePropertyMetadata, (System.DateTime)_lastModifiedDate);
				}
            
				if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
				{
					saver.AddAttribute(LastMergedByPropertyMetadata, (System.String)_lastMergedBy);
				}
            
				if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
				{
					saver.AddAttribute(LastMergedDatePropertyMetadata, (System.DateTime)_lastMergedDate);
				}
            
			}
			/// <summary>
			/// After a merge, updates are raised only for the properties that the callback reports
			/// as set, in the same order the fields are declared.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
				if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
				if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
				if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
				if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
			}

            // Merge
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				// The matched foreign object has to be an AbstractActionFlow, or the cast throws.
				// Each property is either added to skippedProperties or copied through its Set
				// method with SetReason.Merge, so a copied value that differs is undoable and
				// raises an update.
				var foreignObj = (AbstractActionFlow)Match.ForeignObject;
				if (Match.SkipProperty(CreatedByPropertyMetadata))
                {
				    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else
                {
				    SetCreatedBy(foreignObj.CreatedBy, SetReason.Merge);
                }
				if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                {
				    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else
                {
				    SetLastModifiedBy(foreignObj.LastModifiedBy, SetReason.Merge);
                }
				if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                {
				    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else
                {
				    SetLastModifiedDate(foreignObj.LastModifiedDate, SetReason.Merge);
                }
				if (Match.SkipProperty(LastMergedByPropertyMetadata))
                {
				    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else
                {
				    SetLastMergedBy(foreignObj.LastMergedBy, SetReason.Merge);
                }
				if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                {
				    skippedProperties.Add(LastMergedDatePropertyMetadata);
                }
                else
                {
				    SetLastMergedDate(foreignObj.LastMergedDate, SetReason.Merge);
                }
			}



			/// <summary>
			/// Built lazily without a lock, unlike PropertyCollection; the five descriptors are
			/// listed in declaration order.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get 
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>
					    {
						    CreatedByPropertyDescriptor,
						    LastModifiedByPropertyDescriptor,
						    LastModifiedDatePropertyDescriptor,
						    LastMergedByPropertyDescriptor,
						    LastMergedDatePropertyDescriptor,
					    };
                    }

				    return specificProperties;
                }
			}

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object makes the first build happen once across threads.
                    // inheritedProperties starts empty here, so the first build holds the five
                    // specific descriptors, for example 0 inherited plus 5 specific gives 5
                    // entries, in whatever order CustomizePropertiesOrder leaves them.
                    lock (typeof(AbstractActionFlow))
	                {
		                if (inheritedProperties == null)
		                {
				            inheritedProperties = new List<IPropertyDescriptor>();
		                }
		                if (propertyCollection == null)
		                {
			                propertyCollection = new List<IPropertyDescriptor>();
			                propertyCollection.AddRange(inheritedProperties);
			                propertyCollection.AddRange(SpecificPropertyCollection);
			                CustomizePropertiesOrder(propertyCollection);
		                }
		                return propertyCollection;
	                }
                }
            }
        } // End - partial class AbstractActionFlow
	}
} // End - Namespace: ServiceStudio.Model
