/*
 * Defines the WebBlock model node's own stored properties and the code around them. Public
 * properties pass writes to Set methods. The four Set methods shown here skip unchanged values,
 * take the object's write lock, hand the field's getter and setter to
 * ServiceStudio.Undo.Operations.CreateChangeField, overwrite the field, then call OnPropertyUpdate
 * with the property's metadata. Two flags that callers cannot set may refresh cached state when
 * read. The property list, the name lookup and validation each add the nine descriptors declared
 * here to the base class's results, and the visitor hooks dispatch to WebBlock-specific overloads.
 */
namespace ServiceStudio.Model
{
	#nullable enable
	
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Linq;
	using System.Threading;
	using GoldParser;
	using BridaNia.FrameworkExtensions;
	using BridaNia.MetaModel;
	using BridaNia.Model;
	using BridaNia.Model.Implementation.Keys;
	using BridaNia.RuntimeCommon;
	using ServiceStudio.Commands;
	using ServiceStudio.CopyPaste;
	using ServiceStudio.DragDrop;
	using ServiceStudio.ExpressionParser;
	using ServiceStudio.Import;
	using ServiceStudio.Model.Exceptions;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.PluginAPI.DragDrop;
	using ServiceStudio.Properties;
	using ServiceStudio.Serialization;
	using ServiceStudio.Telemetry;
	using ServiceStudio.UserSettings;
	using ServiceStudio.Verify;
	using ServiceStudio.WeakReferences;
	
	public static partial class Nodes
	{
		public sealed partial class WebBlock : AbstractWebInteractiveContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Web.IWebBlock, BridaNia.Model.UI.Web.IWebBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Web.IWebBlock, BridaNia.Model.UI.Web.IWebBlockSignature>, ServiceStudio.Model.Interfaces.IServerWebBlock, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IServerPlaceholdersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWebBlock, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IPlaceholdersProvider, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IReferenceParametersProvider, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.ICustomEventsProvider, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IAjaxRefreshTarget, ServiceStudio.Model.Interfaces.IReferableWidget, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IValidationWidget, ServiceStudio.PluginAPI.Model.UI.IWebBlock, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
		{
			private bool _hasValidationBehavior;
			private bool _callsNotifyWidget;
			private bool _containsInvalidEmailWidgets;
			private bool _public;
			private string _description;
			private byte[] _image;
			private bool _isNotAjaxSelfRefreshable;
			private bool _includeRuntimeJavascript;
			// Nullable int behind Cache; ValidateProperties checks it against a minimum of 0.
			private int? _cache;
			// Filled by the Properties getter on first read and reused afterwards; null means the
			// list has not been built yet.
			private IEnumerable<PropertyDescriptor> properties;
			private void SetHasValidationBehavior(bool value, SetReason reason)
			{
				// Equal values return early, so no lock is taken, nothing reaches the undo
				// operation and no update notification is raised.
				if (_hasValidationBehavior != value)
				{
					EnterWriteLock();
					try
					{
						// Runs while the field still holds the old value, so the getter passed
						// here reads the state before the change; moving it below the assignment
						// would hand over the new value instead.
						ServiceStudio.Undo.Operations.CreateChangeField<WebBlock, bool>(this, _hasValidationBehaviorGetter, _hasValidationBehaviorSetter, HasValidationBehaviorPropertyDescriptor.PropertyCSharpType);
						_hasValidationBehavior = value;
						// Raised after the assignment, so anything reading the property in
						// response sees the new value.
						OnPropertyUpdate(HasValidationBehaviorPropertyMetadata);
					}
					finally
					{
						// In finally so the write lock is released even if the undo call or a
						// property-update handler throws.
						ExitWriteLock();
					}
				}
			}

			// Same compare, lock, undo, assign and notify sequence as SetHasValidationBehavior; it
			// is private, and the only setter shown calling it is the private one on
			// CallsNotifyWidget.
			private void SetCallsNotifyWidget(bool value, SetReason reason)
			{
				if (_callsNotifyWidget != value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<WebBlock, bool>(this, _callsNotifyWidgetGetter, _callsNotifyWidgetSetter, CallsNotifyWidgetPropertyDescriptor.PropertyCSharpType);
						_callsNotifyWidget = value;
						OnPropertyUpdate(CallsNotifyWidgetPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			// Same sequence as SetHasValidationBehavior, called here only from the private setter
			// of ContainsInvalidEmailWidgets.
			private void SetContainsInvalidEmailWidgets(bool value, SetReason reason)
			{
				if (_containsInvalidEmailWidgets != value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<WebBlock, bool>(this, _containsInvalidEmailWidgetsGetter, _containsInvalidEmailWidgetsSetter, ContainsInvalidEmailWidgetsPropertyDescriptor.PropertyCSharpType);
						_containsInvalidEmailWidgets = value;
						OnPropertyUpdate(ContainsInvalidEmailWidgetsPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			// Same sequence as SetHasValidationBehavior, reached from the public setter of Public.
			private void SetPublic(bool value, SetReason reason)
			{
				if (_public != value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<WebBlock, bool>(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
						_public = value;
						OnPropertyUpdate(PublicPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			// Writes go through SetDescription with SetReason.PropertyChanged; ValidateProperties
			// limits the value to a maximum length of 2000.
			public string Description
			{
				get => _description;
				set => SetDescription(value, SetReason.PropertyChanged);
			}

			public byte[] Image
			{
				get => _image;
				set => SetImage(value, SetReason.PropertyChanged);
			}

			public bool IsNotAjaxSelfRefreshable
			{
				get => _isNotAjaxSelfRefreshable;
				set => SetIsNotAjaxSelfRefreshable(value, SetReason.PropertyChanged);
			}

			public bool IncludeRuntimeJavascript
			{
				get => _includeRuntimeJavascript;
				set => SetIncludeRuntimeJavascript(value, SetReason.PropertyChanged);
			}

			public int? Cache
			{
				get => _cache;
				set => SetCache(value, SetReason.PropertyChanged);
			}

			public bool HasValidationBehavior
			{
				get => _hasValidationBehavior;
				set => SetHasValidationBehavior(value, SetReason.PropertyChanged);
			}

			public bool CallsNotifyWidget
			{
				get
				{
					// Refreshes cached properties before returning the flag, but only when the
					// owning eSpace says it can and the lock on typeof(Command) is free right now.
					// TryEnter does not wait, so if another thread holds that lock the refresh is
					// skipped and the field's current value is returned as is.
					if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
					{
						try
						{
							RefreshCacheProperties();
						}
						finally
						{
							// In finally so a throwing refresh does not leave the lock on
							// typeof(Command) held.
							Monitor.Exit(typeof(Command));
						}
					}
					return _callsNotifyWidget;
				}
				// Private, so code outside the class can read the flag but cannot assign it.
				private set => SetCallsNotifyWidget(value, SetReason.PropertyChanged);
			}

			public bool ContainsInvalidEmailWidgets
			{
				get
				{
					// Same non-blocking refresh as CallsNotifyWidget: a held lock or a false
					// CanRefreshCachePropertiesNow means the stored value is returned without
					// refreshing.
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
					return _containsInvalidEmailWidgets;
				}
				private set => SetContainsInvalidEmailWidgets(value, SetReason.PropertyChanged);
			}

			public bool Public
			{
				get => _public;
				set => SetPublic(value, SetReason.PropertyChanged);
			}

			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				// Because this is statically typed as WebBlock, overload resolution picks the
				// visitor's WebBlock overload.
				visitor.Visit(this);
			}

			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				// Passes the visitor's OnEnter result for this node back to the base class's
				// traversal code.
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					// Built on first access: base descriptors first, then the nine declared here
					// in fixed order. ToArray stores a finished array, so later reads do not call
					// base.Properties again.
					if (properties == null)
					{
						properties = base.Properties.Concat(new PropertyDescriptor[] {
								DescriptionPropertyDescriptor,
								ImagePropertyDescriptor,
								IsNotAjaxSelfRefreshablePropertyDescriptor,
								IncludeRuntimeJavascriptPropertyDescriptor,
								CachePropertyDescriptor,
								HasValidationBehaviorPropertyDescriptor,
								CallsNotifyWidgetPropertyDescriptor,
								ContainsInvalidEmailWidgetsPropertyDescriptor,
								PublicPropertyDescriptor
						}).ToArray();
					}
					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(string name)
			{
				// This class's descriptors are checked before the base, so a name matching one of
				// these nine resolves here. Any other name falls through to
				// base.GetPropertyByName, and whatever it returns for an unknown name is returned
				// unchanged.
				if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
				if (name == ImagePropertyDescriptor.Name) return ImagePropertyDescriptor;
				if (name == IsNotAjaxSelfRefreshablePropertyDescriptor.Name) return IsNotAjaxSelfRefreshablePropertyDescriptor;
				if (name == IncludeRuntimeJavascriptPropertyDescriptor.Name) return IncludeRuntimeJavascriptPropertyDescriptor;
				if (name == CachePropertyDescriptor.Name) return CachePropertyDescriptor;
				if (name == HasValidationBehaviorPropertyDescriptor.Name) return HasValidationBehaviorPropertyDescriptor;
				if (name == CallsNotifyWidgetPropertyDescriptor.Name) return CallsNotifyWidgetPropertyDescriptor;
				if (name == ContainsInvalidEmailWidgetsPropertyDescriptor.Name) return ContainsInvalidEmailWidgetsPropertyDescriptor;
				if (name == PublicPropertyDescriptor.Name) return PublicPropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				// Base checks run first, so their messages reach addMessage before the ones added
				// here.
				base.ValidateProperties(addMessage);
				DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
				// Example: with Cache set to -1 the minimum of 0 fails and a message is added, and
				// a Description over 2000 in length adds another. Both checks run; neither stops
				// the other.
				CachePropertyDescriptor.ValidateMinValue(this, 0, addMessage);
			}

			// Explicit implementation, so callers using IObjectWithCustomizableIcon get the same
			// Image descriptor that appears in Properties and GetPropertyByName.
			PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor => ImagePropertyDescriptor;
		}
	}
}
