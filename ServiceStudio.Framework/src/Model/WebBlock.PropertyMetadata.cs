/*
 * Defines how a web block's stored values are described to the rest of the model and how a new
 * block is built. The static constructor runs once per type. It fills per-field getter and setter
 * delegates, PropertyMetadata for each scalar value and CollectionMetadata for each child
 * collection. The public descriptors link display information, a metadata lookup and the instance
 * properties for the editable values. The public constructors and the deserialization constructor
 * share one path: empty collections and an empty icon, then default values and OnAfterInit run
 * under the write lock. The private key constructor stops after the empty collections and icon.
 */
using NRNodes = ServiceStudio.Model.Nodes;
using System;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;
using Collections = ServiceStudio.Model.Collections;

using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		#pragma warning disable 1591
		
		public sealed partial class WebBlock : AbstractWebInteractiveContentNode, BridaNia.Model.UI.Web.IWebBlock, IServerWebBlock
		{
			/// <summary>
			/// These static delegates read a private backing field directly, and the matching
			/// setters below write it directly, without going through the public property. All of
			/// them are assigned in the static constructor, so they are null until it has run.
			/// </summary>
			private static readonly Func<WebBlock, string> _descriptionGetter;
			private static readonly Func<WebBlock, byte[]> _imageGetter;
			private static readonly Func<WebBlock, bool> _isNotAjaxSelfRefreshableGetter;
			private static readonly Func<WebBlock, bool> _includeRuntimeJavascriptGetter;
			private static readonly Func<WebBlock, int?> _cacheGetter;
			private static readonly Func<WebBlock, bool> _hasValidationBehaviorGetter;
			private static readonly Func<WebBlock, bool> _callsNotifyWidgetGetter;
			private static readonly Func<WebBlock, bool> _containsInvalidEmailWidgetsGetter;
			private static readonly Func<WebBlock, bool> _publicGetter;
			private static readonly Func<WebBlock, ISSSequence<Variables.ReferenceParameter>> _referenceParametersGetter;
			private static readonly Func<WebBlock, ISSCollection<Variables.CustomRuntimeProperty>> _customRuntimePropertiesGetter;
			private static readonly Func<WebBlock, Variables.ValidRuntimeProperty> _validRuntimePropertyGetter;
			private static readonly Func<WebBlock, Flows.OnSubmitAction> _onSubmitActionGetter;
			private static readonly Func<WebBlock, RichJavaScript> _onRenderJavascriptGetter;
			private static readonly Func<WebBlock, ISSCollection<WebBlockCustomEvent>> _customEventsGetter;
			private static readonly Func<WebBlock, bool> _callsNotifyWidgetValueIsValidGetter;
			private static readonly Func<WebBlock, bool> _containsInvalidEmailWidgetsValueIsValidGetter;
			/// <summary>
			/// Each setter pairs with the getter of the same name and stores the given value into
			/// the same backing field that getter reads.
			/// </summary>
			private static readonly Action<WebBlock, string> _descriptionSetter;
			private static readonly Action<WebBlock, byte[]> _imageSetter;
			private static readonly Action<WebBlock, bool> _isNotAjaxSelfRefreshableSetter;
			private static readonly Action<WebBlock, bool> _includeRuntimeJavascriptSetter;
			private static readonly Action<WebBlock, int?> _cacheSetter;
			private static readonly Action<WebBlock, bool> _hasValidationBehaviorSetter;
			private static readonly Action<WebBlock, bool> _callsNotifyWidgetSetter;
			private static readonly Action<WebBlock, bool> _containsInvalidEmailWidgetsSetter;
			private static readonly Action<WebBlock, bool> _publicSetter;
			private static readonly Action<WebBlock, ISSSequence<Variables.ReferenceParameter>> _referenceParametersSetter;
			private static readonly Action<WebBlock, ISSCollection<Variables.CustomRuntimeProperty>> _customRuntimePropertiesSetter;
			private static readonly Action<WebBlock, Variables.ValidRuntimeProperty> _validRuntimePropertySetter;
			private static readonly Action<WebBlock, Flows.OnSubmitAction> _onSubmitActionSetter;
			private static readonly Action<WebBlock, RichJavaScript> _onRenderJavascriptSetter;
			private static readonly Action<WebBlock, ISSCollection<WebBlockCustomEvent>> _customEventsSetter;
			private static readonly Action<WebBlock, bool> _callsNotifyWidgetValueIsValidSetter;
			private static readonly Action<WebBlock, bool> _containsInvalidEmailWidgetsValueIsValidSetter;
			/// <summary>
			/// One metadata entry per scalar value, filled in the static constructor. The two
			/// WasSkipped entries are metadata only: no delegate or descriptor in this class refers
			/// to them.
			/// </summary>
			public static readonly PropertyMetadata DescriptionPropertyMetadata;
			public static readonly PropertyMetadata ImagePropertyMetadata;
			public static readonly PropertyMetadata IsNotAjaxSelfRefreshablePropertyMetadata;
			public static readonly PropertyMetadata IncludeRuntimeJavascriptPropertyMetadata;
			public static readonly PropertyMetadata CachePropertyMetadata;
			public static readonly PropertyMetadata HasValidationBehaviorPropertyMetadata;
			public static readonly PropertyMetadata CallsNotifyWidgetPropertyMetadata;
			public static readonly PropertyMetadata CallsNotifyWidgetWasSkippedPropertyMetadata;
			public static readonly PropertyMetadata ContainsInvalidEmailWidgetsPropertyMetadata;
			public static readonly PropertyMetadata ContainsInvalidEmailWidgetsWasSkippedPropertyMetadata;
			public static readonly PropertyMetadata PublicPropertyMetadata;
			/// <summary>
			/// One entry per child collection. Each is keyed by a CollectionIndex value and built
			/// inside its own brace block in the static constructor.
			/// </summary>
			public static readonly CollectionMetadata ReferenceParametersCollectionMetadata;
			public static readonly CollectionMetadata CustomRuntimePropertiesCollectionMetadata;
			public static readonly CollectionMetadata ValidRuntimePropertyCollectionMetadata;
			public static readonly CollectionMetadata OnSubmitActionCollectionMetadata;
			public static readonly CollectionMetadata OnRenderJavascriptCollectionMetadata;
			public static readonly CollectionMetadata CustomEventsCollectionMetadata;
			/// <summary>
			/// Each descriptor combines a PropertyDescriptorInfo, a lambda returning the metadata,
			/// and getter and setter lambdas that cast the object to WebBlock. The metadata is
			/// reached through a lambda because static field initializers run before the static
			/// constructor body. Reading DescriptionPropertyMetadata directly here would capture
			/// null, while the lambda reads it later, after it has been assigned.
			/// </summary>
			public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<Nodes.WebBlock> DescriptionPropertyDescriptor = new PropertyDescriptors.DescriptionPropertyDescriptor<Nodes.WebBlock>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null), o => DescriptionPropertyMetadata, obj => ((Nodes.WebBlock)obj).Description, (obj,val) => ((Nodes.WebBlock)obj).Description = val);
			/// <summary>
			/// Besides the shared arguments, the icon descriptor takes two extra strings, "Default
			/// Icon" and "Custom Icon".
			/// </summary>
			public static readonly PropertyDescriptors.IconPropertyDescriptor<Nodes.WebBlock> ImagePropertyDescriptor = new PropertyDescriptors.IconPropertyDescriptor<Nodes.WebBlock>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Image, "Image", "Icon", null, null, false, false, false, true, true, false, false, obj => null, null), o => ImagePropertyMetadata, obj => ((Nodes.WebBlock)obj).Image, (obj,val) => ((Nodes.WebBlock)obj).Image = val, "Default Icon", "Custom Icon");
			/// <summary>
			/// Unlike Description and Cache, whose default lambdas return null, this default lambda
			/// reads IsNotAjaxSelfRefreshableDefaultValue from the instance, so the default can
			/// differ from one block to another.
			/// </summary>
			public static readonly PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock> IsNotAjaxSelfRefreshablePropertyDescriptor = new PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsNotAjaxSelfRefreshable", "IsNotAjaxSelfRefreshable", null, null, false, false, false, false, false, false, false, obj => ( (Nodes.WebBlock) obj).IsNotAjaxSelfRefreshableDefaultValue, null), o => IsNotAjaxSelfRefreshablePropertyMetadata, obj => ((Nodes.WebBlock)obj).IsNotAjaxSelfRefreshable, (obj,val) => ((Nodes.WebBlock)obj).IsNotAjaxSelfRefreshable = val);
			public static readonly PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock> IncludeRuntimeJavascriptPropertyDescriptor = new PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IncludeRuntimeJavascript", "Include Runtime JavaScript", null, "Design-time", false, false, false, false, false, false, false, obj => ( (Nodes.WebBlock) obj).IncludeRuntimeJavascriptDefaultValue, null), o => IncludeRuntimeJavascriptPropertyMetadata, obj => ((Nodes.WebBlock)obj).IncludeRuntimeJavascript, (obj,val) => ((Nodes.WebBlock)obj).IncludeRuntimeJavascript = val);
			/// <summary>
			/// Cache is an int?, so the nullable integer descriptor can carry null as well as a
			/// number of minutes.
			/// </summary>
			public static readonly PropertyDescriptors.NullableIntegerPropertyDescriptor<Nodes.WebBlock> CachePropertyDescriptor = new PropertyDescriptors.NullableIntegerPropertyDescriptor<Nodes.WebBlock>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Number, "Cache", "Cache in Minutes", null, "Advanced", false, false, false, true, true, true, false, obj => null, null), o => CachePropertyMetadata, obj => ((Nodes.WebBlock)obj).Cache, (obj,val) => ((Nodes.WebBlock)obj).Cache = val);
			/// <summary>
			/// The default lambda here returns the constant false rather than reading an instance
			/// default.
			/// </summary>
			public static readonly PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock> HasValidationBehaviorPropertyDescriptor = new PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "HasValidationBehavior", "Has Validation Behavior", null, "Advanced", false, false, false, false, false, false, false, obj => ( false ), null), o => HasValidationBehaviorPropertyMetadata, obj => ((Nodes.WebBlock)obj).HasValidationBehavior, (obj,val) => ((Nodes.WebBlock)obj).HasValidationBehavior = val);
			/// <summary>
			/// This descriptor and the ContainsInvalidEmailWidgets one pass null in place of a
			/// setter lambda, so no write path is supplied through them. Their info also differs
			/// from the editable booleans in the first and third flags, which are true.
			/// </summary>
			public static readonly PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock> CallsNotifyWidgetPropertyDescriptor = new PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "CallsNotifyWidget", "Has Notification", null, "Advanced", true, false, true, false, false, false, false, obj => ( false ), null), o => CallsNotifyWidgetPropertyMetadata, obj => ((Nodes.WebBlock)obj).CallsNotifyWidget, null);
			public static readonly PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock> ContainsInvalidEmailWidgetsPropertyDescriptor = new PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "ContainsInvalidEmailWidgets", "Has Inputs", null, "Advanced", true, false, true, false, false, false, false, obj => ( false ), null), o => ContainsInvalidEmailWidgetsPropertyMetadata, obj => ((Nodes.WebBlock)obj).ContainsInvalidEmailWidgets, null);
			/// <summary>
			/// Public uses the constant false as its default, like the other booleans that have no
			/// instance default value.
			/// </summary>
			public static readonly PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock> PublicPropertyDescriptor = new PropertyDescriptors.BooleanPropertyDescriptor<Nodes.WebBlock>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "Public", "Public", null, null, false, false, false, true, true, false, false, obj => ( false ), null), o => PublicPropertyMetadata, obj => ((Nodes.WebBlock)obj).Public, (obj,val) => ((Nodes.WebBlock)obj).Public = val);
#pragma warning restore 1591

			/// <summary>
			/// The static constructor runs in this order: scalar field delegates, scalar metadata,
			/// collection field delegates, collection metadata, then the ValueIsValid delegates.
			/// The descriptor lambdas above depend on it having run before they are first invoked,
			/// because they read metadata fields that stay null until this body assigns them.
			/// </summary>
			static WebBlock()
			{
				_descriptionGetter = obj => obj._description;
				_descriptionSetter = (obj, val) => obj._description = val;
				_imageGetter = obj => obj._image;
				_imageSetter = (obj, val) => obj._image = val;
				_isNotAjaxSelfRefreshableGetter = obj => obj._isNotAjaxSelfRefreshable;
				_isNotAjaxSelfRefreshableSetter = (obj, val) => obj._isNotAjaxSelfRefreshable = val;
				_includeRuntimeJavascriptGetter = obj => obj._includeRuntimeJavascript;
				_includeRuntimeJavascriptSetter = (obj, val) => obj._includeRuntimeJavascript = val;
				_cacheGetter = obj => obj._cache;
				_cacheSetter = (obj, val) => obj._cache = val;
				_hasValidationBehaviorGetter = obj => obj._hasValidationBehavior;
				_hasValidationBehaviorSetter = (obj, val) => obj._hasValidationBehavior = val;
				_callsNotifyWidgetGetter = obj => obj._callsNotifyWidget;
				_callsNotifyWidgetSetter = (obj, val) => obj._callsNotifyWidget = val;
				_containsInvalidEmailWidgetsGetter = obj => obj._containsInvalidEmailWidgets;
				_containsInvalidEmailWidgetsSetter = (obj, val) => obj._containsInvalidEmailWidgets = val;
				_publicGetter = obj => obj._public;
				_publicSetter = (obj, val) => obj._public = val;
				// The constructor arguments are positional. The second argument is the same as the
				// name for most entries, differs for Image ("Icon") and Cache ("CacheInMinutes"),
				// is null for IsNotAjaxSelfRefreshable, HasValidationBehavior and both WasSkipped
				// entries, and is empty for CallsNotifyWidget and ContainsInvalidEmailWidgets.
				DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, @"", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
				ImagePropertyMetadata = new PropertyMetadata("Image", "Icon", false, @"", false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
				// The fourth argument is the text "false" only here and for
				// IncludeRuntimeJavascript; every other entry passes an empty string.
				IsNotAjaxSelfRefreshablePropertyMetadata = new PropertyMetadata("IsNotAjaxSelfRefreshable", null, false, @"false", true, false, false, false, false, true, false, false, true, false, false, false, false, true, null);
				IncludeRuntimeJavascriptPropertyMetadata = new PropertyMetadata("IncludeRuntimeJavascript", "IncludeRuntimeJavascript", false, @"false", false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
				CachePropertyMetadata = new PropertyMetadata("Cache", "CacheInMinutes", true, @"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				HasValidationBehaviorPropertyMetadata = new PropertyMetadata("HasValidationBehavior", null, false, @"", true, true, false, true, false, true, false, true, false, false, false, false, false, true, null);
				CallsNotifyWidgetPropertyMetadata = new PropertyMetadata("CallsNotifyWidget", "", false, @"", true, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
				// Both WasSkipped entries are built with the same flag pattern, which differs from
				// the pattern of the property each is named after.
				CallsNotifyWidgetWasSkippedPropertyMetadata = new PropertyMetadata("CallsNotifyWidgetWasSkipped", null, false, @"", false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
				ContainsInvalidEmailWidgetsPropertyMetadata = new PropertyMetadata("ContainsInvalidEmailWidgets", "", false, @"", true, false, false, false, false, true, false, false, false, false, false, false, false, true, null);
				ContainsInvalidEmailWidgetsWasSkippedPropertyMetadata = new PropertyMetadata("ContainsInvalidEmailWidgetsWasSkipped", null, false, @"", false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
				PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, @"", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
				// Collection delegates are assigned in the same getter/setter pairs as the scalar
				// ones, before their metadata is built.
				_referenceParametersGetter = obj => obj._referenceParameters;
				_referenceParametersSetter = (obj, val) => obj._referenceParameters = val;
				_customRuntimePropertiesGetter = obj => obj._customRuntimeProperties;
				_customRuntimePropertiesSetter = (obj, val) => obj._customRuntimeProperties = val;
				_validRuntimePropertyGetter = obj => obj._validRuntimeProperty;
				_validRuntimePropertySetter = (obj, val) => obj._validRuntimeProperty = val;
				_onSubmitActionGetter = obj => obj._onSubmitAction;
				_onSubmitActionSetter = (obj, val) => obj._onSubmitAction = val;
				_onRenderJavascriptGetter = obj => obj._onRenderJavascript;
				_onRenderJavascriptSetter = (obj, val) => obj._onRenderJavascript = val;
				_customEventsGetter = obj => obj._customEvents;
				_customEventsSetter = (obj, val) => obj._customEvents = val;
				{
					// Each call passes the collection's CollectionIndex, an optional name
					// ("RuntimeProperties" and "WebBlockEvents" here; null for the others), "All"
					// and the typeof of the child's Kind type. The remaining arguments are
					// positional flags that vary from one collection to another.
					ReferenceParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.ReferenceParameters, null, false, false, true, false, true, true, false, null, "All", false, typeof(Variables.ReferenceParameter.Kind), false, false, false, true, false, true, false, false, false, false);
				}
				{
					CustomRuntimePropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomRuntimeProperties, "RuntimeProperties", false, false, false, false, true, true, false, null, "All", false, typeof(Variables.CustomRuntimeProperty.Kind), true, false, false, true, false, true, false, false, false, false);
				}
				{
					ValidRuntimePropertyCollectionMetadata = new CollectionMetadata(CollectionIndex.ValidRuntimeProperty, null, false, false, true, true, false, false, false, null, "All", false, typeof(Variables.ValidRuntimeProperty.Kind), true, false, false, true, false, true, false, false, false, false);
				}
				{
					OnSubmitActionCollectionMetadata = new CollectionMetadata(CollectionIndex.OnSubmitAction, null, false, false, true, true, true, true, false, null, "All", false, typeof(Flows.OnSubmitAction.Kind), false, false, false, false, true, false, false, false, false, false);
				}
				{
					OnRenderJavascriptCollectionMetadata = new CollectionMetadata(CollectionIndex.OnRenderJavascript, null, false, false, true, true, false, true, false, null, "All", false, typeof(RichJavaScript.Kind), false, true, false, false, false, false, false, false, false, false);
				}
				{
					CustomEventsCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomEvents, "WebBlockEvents", false, false, false, false, true, true, false, null, "All", false, typeof(WebBlockCustomEvent.Kind), false, false, false, true, false, true, false, false, false, false);
				}
				// The two ValueIsValid flags get only delegates. They have no metadata or
				// descriptor in this class, unlike the values they sit beside.
				_callsNotifyWidgetValueIsValidGetter = obj => obj._callsNotifyWidgetValueIsValid;
				_callsNotifyWidgetValueIsValidSetter = (obj, val) => obj._callsNotifyWidgetValueIsValid = val;
				_containsInvalidEmailWidgetsValueIsValidGetter = obj => obj._containsInvalidEmailWidgetsValueIsValid;
				_containsInvalidEmailWidgetsValueIsValidSetter = (obj, val) => obj._containsInvalidEmailWidgetsValueIsValid = val;
			}
			
			/// <summary>Creates a new object.
			/// </summary>	
			public WebBlock(AbstractEntity parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) { }
	
			/// <summary>Creates a new object.
			/// </summary>
			public WebBlock(AbstractFlow parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) { }

			/// <summary>Creates a new object.
			/// </summary>
			public WebBlock(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) { }

			/// <summary>
			/// Each property is assigned only when it currently reads false, so a value that is
			/// already true is never reset. For example, if IsNotAjaxSelfRefreshable is false and
			/// IsNotAjaxSelfRefreshableDefaultValue is true, it becomes true. If both are false,
			/// false is written again through the property. The constructors call this only while
			/// holding the write lock.
			/// </summary>
			private void InitializeDefaultValues()
			{
				// The assignment goes through the public property rather than the backing-field
				// setter delegate.
				if (!IsNotAjaxSelfRefreshable)
				{
					IsNotAjaxSelfRefreshable = IsNotAjaxSelfRefreshableDefaultValue;
				}
				if (!IncludeRuntimeJavascript)
				{
					IncludeRuntimeJavascript = IncludeRuntimeJavascriptDefaultValue;
				}
			}
			
			/// <summary>Creates a new object.
			/// </summary>
			public WebBlock(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, string name) : base(parent, name)
			{
				// The sequence and the two collections start empty rather than null, so readers
				// can enumerate them right after construction. ValidRuntimeProperty,
				// OnSubmitAction and OnRenderJavascript are not given values here.
				_referenceParameters = Collections.EmptySequence<Variables.ReferenceParameter>();
				_customRuntimeProperties = Collections.EmptyCollection<Variables.CustomRuntimeProperty>();
				_customEvents = Collections.EmptyCollection<WebBlockCustomEvent>();
				// The icon starts as Icon.Empty before any initialization code runs.
				icon = ServiceStudio.Model.Icon.Empty;
				// Defaults and OnAfterInit run while the write lock is held. The finally block
				// releases the lock even if either call throws, so a failed construction does not
				// leave the lock held.
				EnterWriteLock();
				try
				{
					// Defaults are applied before OnAfterInit, so the cache invalidation and the
					// refresh inside OnAfterInit see the defaulted values.
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}
			
			/// <summary>
			/// This is the last step of OnAfterInit and runs after all cache properties have been
			/// invalidated.
			/// </summary>
			private void ExtraOnAfterInit()
			{
				// The refresh runs after InvalidateAllCacheProperties, so it is not working from a
				// cached value left over from before initialization.
				RefreshIsNotAjaxSelfRefreshable();
			}
			
			/// <summary>
			/// The base initialization runs first. Then a RichJavaScript is created with this block
			/// as its argument, and its reference is not kept in this method. After that, all cache
			/// properties are invalidated, and the block-specific refresh runs last.
			/// </summary>
			public override void OnAfterInit()
			{
				base.OnAfterInit();
				// The new object is not stored in a local or a field here; only its constructor
				// receives this block.
				new RichJavaScript(this);
				// Invalidation comes after the base initialization and after the RichJavaScript is
				// created, so no cached value from earlier in construction survives past this
				// point.
				InvalidateAllCacheProperties();
				ExtraOnAfterInit();
			}
			
			/// <summary>
			/// This constructor takes only a key. It sets the same empty collections and icon as
			/// the other constructors, but it does not take the write lock, apply defaults or call
			/// OnAfterInit.
			/// </summary>
			private WebBlock(BridaNia.ObjectKeys.ObjectKey key) : base(key)
			{
				// The collections are set to empty values just as in the public constructor, so a
				// block built from a key alone still never exposes null for them.
				_referenceParameters = Collections.EmptySequence<Variables.ReferenceParameter>();
				_customRuntimeProperties = Collections.EmptyCollection<Variables.CustomRuntimeProperty>();
				_customEvents = Collections.EmptyCollection<WebBlockCustomEvent>();
				icon = ServiceStudio.Model.Icon.Empty;
			}
			
			/// <summary>Creates a new object during deserialization.
			/// </summary>
			[ModelAPIConstructor]
			internal WebBlock(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key, name)
			{
				// Collections start empty here as well, before any initialization step runs.
				_referenceParameters = Collections.EmptySequence<Variables.ReferenceParameter>();
				_customRuntimeProperties = Collections.EmptyCollection<Variables.CustomRuntimeProperty>();
				_customEvents = Collections.EmptyCollection<WebBlockCustomEvent>();
				icon = ServiceStudio.Model.Icon.Empty;
				// The lock is entered before initialization and released in the finally block, as
				// in the public constructor.
				EnterWriteLock();
				try
				{
					// Defaults are applied before OnAfterInit, in the same order as in the public
					// constructor.
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
	}
}
