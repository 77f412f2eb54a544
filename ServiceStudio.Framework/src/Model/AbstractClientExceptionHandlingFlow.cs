/*
 * Adds two properties to the client exception handling flow: IsAsync, a cached value computed by
 * CalculateIsAsync, and IsAsyncOverride, a BooleanWithInheritance setting. Both setters skip equal
 * values and otherwise record an undo change field under the write lock before assigning and
 * raising a property update. IsAsync validity lives in _isAsyncValueIsValid: invalidation clears
 * it and notifies the owner eSpace, and a later IsAsync read recomputes the value when a refresh
 * is allowed. Binary, undo and XML serialization and merging carry both values, and XML stores a
 * skipped flag when IsAsync is not saved so that loading marks the cache invalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using NRFlows = ServiceStudio.Model.NRFlows;
using ModelInterfaces = ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
	public static partial class NRFlows
	{
		public abstract partial class AbstractClientExceptionHandlingFlow
		{

		/// <summary>
		/// Metadata for IsAsyncOverride, used as the key for serialization, XML attributes, merge
		/// skipping and property update events.
		/// </summary>
		public static readonly PropertyMetadata IsAsyncOverridePropertyMetadata = new PropertyMetadata(
				"IsAsyncOverride",
				ServiceStudio.Properties.Resources.ElementProperty_IsAsyncOverrideDescription,
				false,
				string.Empty,
				true,
				false,
				false,
				false,
				false,
				true,
				true,
				false,
				false,
				false,
				false,
				false,
				true,
				true, null);

		
				/// <summary>
				/// Metadata for IsAsync, used as the key for serialization, XML save and load,
				/// merge skipping and property update events.
				/// </summary>
				public static readonly PropertyMetadata IsAsyncPropertyMetadata = new PropertyMetadata(
				"IsAsync",
				ServiceStudio.Properties.Resources.ElementProperty_IsAsyncDescription,
				false,
				string.Empty,
				true,
				false,
				false,
				false,
				false,
				true,
				false,
				true,
				false,
				false,
				false,
				false,
				false,
				true, null);
		/// <summary>
		/// Indicates if the referenced Client Action is async, overriding the value set in its IsAsync property. 
		/// </summary>
		public BooleanWithInheritance IsAsyncOverride
		{
			get { return this._isAsyncOverride; }
			set 
			{
				// Goes through SetIsAsyncOverride so that a change is recorded for undo and raises
				// an update; assigning the current value does nothing.
				SetIsAsyncOverride(value, SetReason.PropertyChanged); 
			}
		}
			/// <summary>
			/// Sealed: every subclass reports its generic exception handling kind through
			/// AbstractClientExceptionHandlingFlowKind.
			/// </summary>
			public sealed override Flows.AbstractExceptionHandlingFlowKind AbstractExceptionHandlingFlowKind => this.AbstractClientExceptionHandlingFlowKind;
		}
	}

    public static partial class NRFlows{
        public abstract partial class AbstractClientExceptionHandlingFlow : Flows.AbstractExceptionHandlingFlow, ServiceStudio.Model.Interfaces.IClientActionFlow, ServiceStudio.Model.Interfaces.IClientAction, ServiceStudio.Model.Interfaces.IAction, ServiceStudio.Model.Interfaces.ICallable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IActionFlow, ServiceStudio.Model.Interfaces.IObjectWithCustomLocalsScopeFolder, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ModelInterfaces.IAsyncAction
    {
		/// <summary>
		/// Lazily built cache of the property descriptor list returned by Properties.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		#region IsAsync

		/// <summary>
		/// Static delegates give Operations.CreateChangeField direct access to the raw field,
		/// bypassing the public setter and its side effects.
		/// </summary>
		private static readonly Func<AbstractClientExceptionHandlingFlow, bool> _isAsyncGetter = obj =>  obj._isAsync;
		private static readonly Action<AbstractClientExceptionHandlingFlow, bool> _isAsyncSetter = (obj, val) => obj._isAsync = val;
		
		private void SetIsAsync(bool value, SetReason reason)
		{
		  	// An equal value returns at once, so no undo entry and no update event are produced.
		  	if (_isAsync != value)
		  	{
				this.EnterWriteLock();
				try
				{
					// The change is recorded before the assignment, while the field still holds
					// the old value.
					Operations.CreateChangeField(this, _isAsyncGetter, _isAsyncSetter, IsAsyncPropertyDescriptor.PropertyCSharpType);
		  		  	_isAsync = value;
		
				  	this.OnPropertyUpdate(IsAsyncPropertyMetadata);
                }
				finally
				{
					// Runs even if an update handler throws, so the write lock is never left held.
					this.ExitWriteLock();
				}
			}
		}
		/// <summary>
		/// Indicates if the Client Action is async. 
		/// </summary>
		public bool IsAsync
		{
			get
			{
				// Refreshes only if the owner eSpace allows it and the lock on typeof(Command) is
				// free right now; if another thread holds it, the getter does not wait and returns
				// the stored value, which may be stale.
				if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
				{
					try
					{
						RefreshCacheProperties();
					}
					finally
					{
						Monitor.Exit(typeof(Command));
					}
				}
				return this._isAsync;
			}
			// Protected: RefreshCacheProperties writes the computed value here, which records undo
			// and raises an update only when the value changes.
			protected set
			{
				SetIsAsync(value, SetReason.PropertyChanged); 
			}
		}
		#endregion

		#region IsAsyncOverride

		private static readonly Func<AbstractClientExceptionHandlingFlow, BooleanWithInheritance> _isAsyncOverrideGetter = obj => obj._isAsyncOverride;
		private static readonly Action<AbstractClientExceptionHandlingFlow, BooleanWithInheritance> _isAsyncOverrideSetter = (obj, val) => obj._isAsyncOverride = val;
		
		private void SetIsAsyncOverride(BooleanWithInheritance value, SetReason reason)
		{
		  	if (_isAsyncOverride != value)
		  	{
				this.EnterWriteLock();
				try
				{
					Operations.CreateChangeField(this, _isAsyncOverrideGetter, _isAsyncOverrideSetter, IsAsyncOverridePropertyDescriptor.PropertyCSharpType);
		  		  	_isAsyncOverride = value;
		
				  	this.OnPropertyUpdate(IsAsyncOverridePropertyMetadata);
                }
				finally
				{
					this.ExitWriteLock();
				}
			}
		}
		public override IEnumerable<PropertyDescriptor> Properties
		{
			get
			{
				// Built on first access as the base list plus IsAsync and IsAsyncOverride; ToArray
				// keeps later reads from re-running the Concat.
				if (this.properties == null)
				{
					this.properties = base.Properties.Concat(new PropertyDescriptor[]
									{
										IsAsyncPropertyDescriptor,
										IsAsyncOverridePropertyDescriptor
					}).ToArray();
				}
				return this.properties;
			}
		}

		/// <summary>
		/// Exact string comparison against the two local descriptor names, falling back to the base
		/// lookup for any other name.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName(string name)
		{
			if (name == IsAsyncPropertyDescriptor.Name)
				return IsAsyncPropertyDescriptor;
			if (name == IsAsyncOverridePropertyDescriptor.Name)
				return IsAsyncOverridePropertyDescriptor;
			return base.GetPropertyByName(name);
		}
		#endregion
		#region Validations
		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);
		}

		#endregion

		#region design time metadata


		/// <summary>
		/// Design-time marker written to XML instead of IsAsync when IsAsync is not saved; on load
		/// it becomes the inverse of the cache validity flag.
		/// </summary>
		public static readonly PropertyMetadata IsAsyncWasSkippedPropertyMetadata = new PropertyMetadata(
				"IsAsyncWasSkipped",
				null,
				false,
				string.Empty,
				false,
				false,
				false,
				false,
				true,
				false,
				true,
				false,
				true,
				true,
				false,
				true,
				false,
				true, null);

		#endregion

		#region IsAsyncValueIsValid

		private static readonly Func<AbstractClientExceptionHandlingFlow, bool> _isAsyncValueIsValidGetter = obj =>  obj._isAsyncValueIsValid;
		private static readonly Action<AbstractClientExceptionHandlingFlow, bool> _isAsyncValueIsValidSetter = (obj, val) => obj._isAsyncValueIsValid = val;
		
		/// <summary>
		/// Validity flag of the cached IsAsync value.
		/// </summary>
		private bool IsAsyncValueIsValid
		{
			get
			{
				return this._isAsyncValueIsValid;
			}
			set
			{
				// Setting false notifies the owner eSpace each time, even if the flag is already
				// false.
				if (!value)
				{
					this.OwnerESpace.OnCachePropertyInvalidation(this);
				}
				// The flag change is recorded for undo only when it actually changes.
				if (value != this._isAsyncValueIsValid)
				{
					Operations.CreateChangeField(this, _isAsyncValueIsValidGetter, _isAsyncValueIsValidSetter, typeof(bool));
					this._isAsyncValueIsValid = value;
				}
			}
		}
		#endregion

		#region property descriptors
		/// <summary>
		/// Read-only descriptor: its getter uses IsAsync, which may refresh the cache, and no
		/// setter is given.
		/// </summary>
		public static readonly BooleanPropertyDescriptor<AbstractClientExceptionHandlingFlow> IsAsyncPropertyDescriptor = new BooleanPropertyDescriptor<AbstractClientExceptionHandlingFlow>(
				new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsAsync", "Is Async", null, null, true, false, true, false, false, false, false, obj => false, null),
				o => IsAsyncPropertyMetadata,
				obj => obj.IsAsync,
				null);

		/// <summary>
		/// Default value comes from IsAsyncOverrideDefaultValue, which is Inherited.
		/// </summary>
		public static readonly EnumPropertyDescriptor<AbstractClientExceptionHandlingFlow, BooleanWithInheritance> IsAsyncOverridePropertyDescriptor = new EnumPropertyDescriptor<AbstractClientExceptionHandlingFlow, BooleanWithInheritance>(
				new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.BooleanWithInheritance, "IsAsyncOverride", "Is Async Override", null, null, false, false, false, false, false, false, false, obj => ((AbstractClientExceptionHandlingFlow)obj).IsAsyncOverrideDefaultValue, null),
				o => IsAsyncOverridePropertyMetadata,
				obj => obj.IsAsyncOverride,
				(obj, val) => obj.IsAsyncOverride = val);
		#endregion

		internal void InvalidateIsAsync()
		{
			this.IsAsyncValueIsValid = false;
		}

		/// <summary>
		/// Invalidates base caches first, then marks IsAsync stale so the next qualifying read
		/// recomputes it.
		/// </summary>
		internal override void InvalidateAllCacheProperties()
		{
			base.InvalidateAllCacheProperties();
			this.InvalidateIsAsync();
		}

		internal override bool HasInvalidCacheProperties
		{
			get
			{
				// True when the base has stale caches or IsAsync needs recomputing.
				return base.HasInvalidCacheProperties ||
					!this.IsAsyncValueIsValid;
			}
		}

		internal override void RefreshCacheProperties()
		{
			base.RefreshCacheProperties();
			if (!this.IsAsyncValueIsValid)
			{
				// The flag is set valid before CalculateIsAsync runs, so if that calculation reads
				// IsAsync on this thread (Monitor.TryEnter is reentrant) the getter does not start
				// this refresh again.
				this.IsAsyncValueIsValid = true;
				this.IsAsync = this.CalculateIsAsync();
			}
		}

		private void InitializeDefaultValues()
		{
			if (this.IsAsyncOverride == BooleanWithInheritance.Inherited)//placing the set, asures that for every instance of this property a value is stored if the value is _INHERIT
				this.IsAsyncOverride = this.IsAsyncOverrideDefaultValue;
		}

		public BooleanWithInheritance IsAsyncOverrideDefaultValue { get { return BooleanWithInheritance.Inherited; } }

		#region Constructors and Serialization
		/// <summary>
		/// Defaults are set under the write lock because setting IsAsyncOverride records an undo
		/// change.
		/// </summary>
		protected AbstractClientExceptionHandlingFlow(ServiceStudio.Model.AbstractObject parent, string name)
			: base(parent, name)
		{
			this.EnterWriteLock();
			try
			{
			InitializeDefaultValues();
			}
			finally
			{
				this.ExitWriteLock();
			}
		}

		/// <summary>
		/// After initialization all caches are invalidated, so the first qualifying IsAsync read
		/// computes the value.
		/// </summary>
		public override void OnAfterInit() 
		{
			base.OnAfterInit();
			this.InvalidateAllCacheProperties();
		}

		/// <summary>
		/// Key-only constructor: defaults are not initialized here.
		/// </summary>
		protected AbstractClientExceptionHandlingFlow(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

		protected internal AbstractClientExceptionHandlingFlow(ServiceStudio.Model.AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
			: base(parent, key, name)
		{
			this.EnterWriteLock();
			try
			{
			InitializeDefaultValues();
			}
			finally
			{
				this.ExitWriteLock();
			}
		}

		/// <summary>
		/// Fields are read in the order Serialize writes them for undo: IsAsync, its validity flag,
		/// then IsAsyncOverride.
		/// </summary>
		protected AbstractClientExceptionHandlingFlow(IUndoDeserializer reader) : base(reader)
		{
			reader.Read(out this._isAsync);
			reader.Read(out this._isAsyncValueIsValid);
			reader.Read(out this._isAsyncOverride);
		}
		#endregion
		#region Serialization

		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			if (writer.ShouldSerialize(IsAsyncPropertyMetadata))
			{
				writer.Write(this._isAsync);
				// The validity flag is written only for undo snapshots, so undo restores whether
				// the cached value was stale.
				if (writer.ForUndo)
				{
					writer.Write(this._isAsyncValueIsValid);
				}
			}
			if (writer.ShouldSerialize(IsAsyncOverridePropertyMetadata))
				writer.Write(this._isAsyncOverride);
		}

		/// <summary>
		/// Fields are assigned directly, without undo records or update events.
		/// </summary>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);
			this._isAsync = loader.GetBoolean(IsAsyncPropertyMetadata);
			// Example: an element saved with IsAsyncWasSkipped true loads with the flag false, so
			// the IsAsync value read from the file is treated as stale and recomputed.
			this._isAsyncValueIsValid = !loader.GetBoolean(IsAsyncWasSkippedPropertyMetadata);
			this._isAsyncOverride = loader.GetEnum<BooleanWithInheritance>(IsAsyncOverridePropertyMetadata);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, IsAsyncPropertyMetadata))
				saver.AddAttribute(IsAsyncPropertyMetadata, this._isAsync);
			else
				saver.AddAttribute(IsAsyncWasSkippedPropertyMetadata, true);
			if (saver.ShouldSave(this, IsAsyncOverridePropertyMetadata))
				saver.AddAttribute(IsAsyncOverridePropertyMetadata, this._isAsyncOverride);
		}
		#endregion
		#region Merge

		/// <summary>
		/// Raises update events only for the properties that the merge actually set.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(IsAsyncPropertyMetadata))
				this.OnPropertyUpdate(IsAsyncPropertyMetadata);
			if (wasSet(IsAsyncOverridePropertyMetadata))
				this.OnPropertyUpdate(IsAsyncOverridePropertyMetadata);
		}

		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);
			// The matched foreign object is assumed to be of this type; the cast throws otherwise.
			AbstractClientExceptionHandlingFlow flow = (AbstractClientExceptionHandlingFlow)this.Match.ForeignObject;
			if (this.Match.SkipProperty(IsAsyncPropertyMetadata))
				skippedProperties.Add(IsAsyncPropertyMetadata);
			else
				this.SetIsAsync(flow.IsAsync, SetReason.Merge);
			if (this.Match.SkipProperty(IsAsyncOverridePropertyMetadata))
				skippedProperties.Add(IsAsyncOverridePropertyMetadata);
			else
				this.SetIsAsyncOverride(flow.IsAsyncOverride, SetReason.Merge);
		}
		#endregion
    }
    }
}
