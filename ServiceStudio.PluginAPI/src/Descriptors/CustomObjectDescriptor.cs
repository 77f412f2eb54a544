using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using CustomEventArgs = ServiceStudio.PluginAPI.Commands.CustomEventArgs;
using IESpace = BridaNia.Model.IESpace;
using IImageSignature = BridaNia.Model.UI.IImageSignature;
using System.Drawing;
using TypeKind = BridaNia.Model.Plugins.TypeKind;

namespace ServiceStudio.PluginAPI.Descriptors
{
	/// <summary>
	/// Custom object descriptor
	/// </summary>
	public abstract class CustomObjectDescriptor : AbstractCustomObjectDescriptor, ICustomObjectDescriptor, IDiscoverable
	{
		protected CustomObjectDescriptor()
		{
			// Every instance registers itself with the plugin provider on construction, so each
			// new instance is registered again; the generic subclasses keep one static Instance
			// per concrete type.
			PluginProvider.RegisterImplementation(this);
		}

		public abstract CustomObjectType GetObjectType();

		/// <summary>
		/// Get the associated <see cref="Property"/> that will be editable on the 
		/// right-hand side property editor
		/// </summary>
		public virtual Properties.Property PropertyForEditor => null;

		/// <summary>
		/// Get the type of editor to use for the property set in 
		/// <see cref="PropertyForEditor"/>
		/// </summary>
		/// <see cref="PluginAPI.Editors.EditorType"/>
		public virtual EditorType EditorType => EditorType.Standard;

		/// <summary>
		/// Null means the descriptor has no parent; AllowsCopyPaste walks this chain upward.
		/// </summary>
		public virtual CustomObjectDescriptor GetParent() => null;

		public bool GetHasDependentProperties()
		{
			// Without the attribute the descriptor reports no dependent properties.
			CustomServiceStudioObjectAttribute customObjectAttribute = this.GetAttribute<CustomServiceStudioObjectAttribute>();
			return customObjectAttribute != null && customObjectAttribute.HasDependentProperties;
		}

		public bool GetHasDependentChilds()
		{
			CustomServiceStudioObjectAttribute customObjectAttribute = this.GetAttribute<CustomServiceStudioObjectAttribute>();
			return customObjectAttribute != null && customObjectAttribute.HasDependentChilds;
		}

		/// <summary>
		/// Get the default display name from this object
		/// </summary>
		/// <returns></returns>
		public string GetDisplayName()
		{
			CustomServiceStudioObjectAttribute customObjectAttribute = this.GetAttribute<CustomServiceStudioObjectAttribute>();
			return customObjectAttribute != null ? customObjectAttribute.DisplayName : null;
		}

		/// <summary>
		/// Get the display name from this object. Used if the display name
		/// change dynamically depending on the values of the object.
		/// </summary>
		/// <returns></returns>
		public virtual string GetDisplayName(ICustomObject obj) => GetDisplayName();

		/// <summary>
		/// Get the Add Command Display Name from this object
		/// </summary>
		/// <returns></returns>
		public string GetAddCommandDisplayName()
		{
			CustomServiceStudioObjectAttribute customObjectAttribute = this.GetAttribute<CustomServiceStudioObjectAttribute>();
			return customObjectAttribute != null ? customObjectAttribute.AddCommandDisplayName : null;
		}

		/// <summary>
		/// Whether the Add Command isVisible or not
		/// </summary>
		/// <returns></returns>
		public virtual bool AddCommandIsVisible => true;

		/// <summary>
		/// Get the description from this object
		/// </summary>
		/// <returns></returns>
		public string GetDescription()
		{
			CustomServiceStudioObjectAttribute customObjectAttribute = this.GetAttribute<CustomServiceStudioObjectAttribute>();
			return customObjectAttribute != null ? customObjectAttribute.Description : null;
		}

		/// <summary>
		/// Get the full namespace to the image name for this object
		/// </summary>
		/// <returns></returns>
		public string GetIcon()
		{
			CustomServiceStudioObjectAttribute customObjectAttribute = this.GetAttribute<CustomServiceStudioObjectAttribute>();
			// A missing attribute or an empty Icon gives null, not a path ending in "/Images/".
			return (customObjectAttribute == null || string.IsNullOrEmpty(customObjectAttribute.Icon)) ? null
				: GetImageResourceName(customObjectAttribute.Icon);
		}

		/// <summary>
		/// The path is built from the runtime type's namespace, so a subclass in another namespace
		/// resolves images under its own namespace; for example, namespace "My.Plugin" and
		/// "icon.png" give "My.Plugin/Images/icon.png".
		/// </summary>
		protected string GetImageResourceName(string imageName)
		{
			return GetType().Namespace + "/Images/" + imageName;
		}

		/// <summary>
		/// Returns the default name of the element
		/// </summary>
		public string GetDefaultName()
		{
			CustomServiceStudioObjectAttribute customObjectAttribute = this.GetAttribute<CustomServiceStudioObjectAttribute>();

			return customObjectAttribute != null ? customObjectAttribute.DefaultName : null;
		}


		/// <summary>
		/// This function is called by the GUI in order to get the ESpace Tab in
		/// which the artifact is supposed to appear. If %null%, is displayed in the
		/// next available tab that will hold all other custom artifacts.
		/// </summary>
		/// <returns></returns>
		public virtual string GetESpaceTab() => null;

		/// <summary>
		/// Returns default property name
		/// </summary>
		public virtual string GetDefaultPropertyName(ICustomObject obj) => null;

		/// <summary>
		/// The default group of the custom properties for this element
		/// </summary>
		/// <returns></returns>
		public virtual string GetCustomExtendedPropertiesGroup() => this.GetAttribute<CustomServiceStudioObjectAttribute>()?.CustomExtendedPropertiesGroup;

		/// <summary>
		/// The default item name of the custom properties for this element
		/// </summary>
		/// <returns></returns>
		public string GetCustomExtendedPropertiesItemName() => this.GetAttribute<CustomServiceStudioObjectAttribute>()?.CustomExtendedPropertiesItemName;

		/// <summary>
		/// The default item value of the custom properties of the an element
		/// </summary>
		/// <returns></returns>
		public string GetCustomExtendedPropertiesItemValue() => this.GetAttribute<CustomServiceStudioObjectAttribute>()?.CustomExtendedPropertiesItemValue;

		/// <summary>
		/// The default group of the custom events for this element
		/// </summary>
		/// <returns></returns>
		public virtual string GetCustomExtendedEventsGroup() => this.GetAttribute<CustomServiceStudioObjectAttribute>()?.CustomExtendedEventsGroup;

		/// <summary>
		/// The default item name of the custom events for this element
		/// </summary>
		/// <returns></returns>
		public string GetCustomExtendedEventsItemName() => this.GetAttribute<CustomServiceStudioObjectAttribute>()?.CustomExtendedEventsItemName;

		/// <summary>
		/// The default item value of the custom events of the an element
		/// </summary>
		/// <returns></returns>
		public string GetCustomExtendedEventsItemValue() => this.GetAttribute<CustomServiceStudioObjectAttribute>()?.CustomExtendedEventsItemValue;

		/// <summary>
		/// Without the attribute both ordering values fall back to 0.
		/// </summary>
		public float GetCommandsGroupOrder() => this.GetAttribute<CustomServiceStudioObjectAttribute>()?.CommandsGroupOrder ?? 0;

		public float GetCommandsInGroupOrder() => this.GetAttribute<CustomServiceStudioObjectAttribute>()?.CommandsInGroupOrder ?? 0;

		public bool IsShownInTools() 
		{
			var attr = this.GetAttribute<CustomServiceStudioObjectAttribute>();
			
			return attr != null && attr.IsShownInTools;
		}

		/// <summary>
		/// Without the attribute the add command is assumed to exist; IsShownInTools, by contrast,
		/// defaults to false.
		/// </summary>
		public bool GetHasAddCommand() => this.GetAttribute<CustomServiceStudioObjectAttribute>()?.HasAddCommand ?? true;

		/// <summary>
		/// Without the attribute the icon is treated as supporting high contrast.
		/// </summary>
		public bool IconSupportsHighContrast() => this.GetAttribute<CustomServiceStudioObjectAttribute>()?.IconSupportsHighContrast ?? true;

		/// <summary>
		/// The base class works with AbstractProperty, so the typed Property definitions are upcast
		/// here.
		/// </summary>
		protected override IEnumerable<AbstractProperty> InternalGetPropertyDefinitions() => GetPropertyDefinitions().Cast<AbstractProperty>();

		protected virtual IEnumerable<Properties.Property> GetBasePropertyDefinitions() => Enumerable.Empty<Properties.Property>();

		/// <summary>
		/// Overrides usually add their own definitions to GetBasePropertyDefinitions; by default
		/// only those base definitions are returned.
		/// </summary>
		protected virtual IEnumerable<Properties.Property> GetPropertyDefinitions() => GetBasePropertyDefinitions();

		public virtual void ValidateProperty(ICustomObject obj, Properties.Property property, object value, IValidationMessageCreator validationMessageCreator) { }

		public virtual void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator) { }

		public virtual IEnumerable<string> GetExtendedPropertyNameSuggestions() => Enumerable.Empty<string>();

		public virtual void OnBeforeNameChange(ICustomObject obj, string oldName, string newName) { }

		public virtual bool IsReadOnly(ICustomObject obj) => false;

		/// <summary>
		/// The nearest ancestor decides: with no parent the result is true, otherwise the parent's
		/// answer is used, so a parent that forbids copy and paste forbids it for every child that
		/// does not override this.
		/// </summary>
		public virtual bool AllowsCopyPaste()
		{
			return GetParent()?.AllowsCopyPaste() ?? true;
		}

		/// <summary>
		/// Check if the object can be dropped onto a target object.
		///
		/// <paramref name="canReadTargetProperties">
		/// when this parameter is "true" you are free to read the
		/// properties themselves, in which case the return value is
		/// thereafter assumed constant.
		///
		/// When this parameters is false you cannot read any
		/// property of the target object, and the return value of
		/// this method is cached for any future drag and drop
		/// operation on the target object.
		/// </paramref>
		/// </summary>
		public virtual bool IsAllowedIn(IModelObject target, bool canReadTargetProperties) => true;

		public virtual bool NameIsReadOnly(ICustomObject obj) => false;

		public virtual bool PropertyIsReadOnly(ICustomObject obj, Properties.Property property) => false;

		protected virtual bool InnerPropertyIsVisible(ICustomObject obj, Properties.Property property) => true;

		/// <summary>
		/// Overrides that skip calling the base lose InnerPropertyIsVisible, so visibility rules
		/// meant for every subclass belong in InnerPropertyIsVisible.
		/// </summary>
		public virtual bool PropertyIsVisible(ICustomObject obj, Properties.Property property) => InnerPropertyIsVisible(obj, property);

		public virtual void Initialize(ICustomObject obj) { }

		public virtual DropFeedback OverrideInitializationFeedback(ICustomObject obj) => null;

		public virtual void OnPropertyUpdate(ICustomObject obj, Properties.Property property, object value, UpdateReason reason) { }

		public virtual void OnBeforeCreate(ICustomObject parent, CreateCustomObjectDelegate createObject, CustomEventArgs e, IESpace espace)
		{
		}

		public virtual void OnBeforeDelete(ICustomObject obj) { }

		public virtual void OnDelete(ICustomObject obj) { }

		public virtual EditorContext GetEditorContext(ICustomObject obj, Properties.Property property) => null;

		/// <summary>
		/// A value of -1 means the descriptor supplies no tree order of its own.
		/// </summary>
		public virtual int GetTreeOrderIndex(ICustomObject obj) => -1;

		public virtual string GetHelpUrl(ICustomObject obj) => null;

		/// <summary>
		/// All help lookups fall back to GetHelpUrl unless they are overridden one by one.
		/// </summary>
		public virtual string GetHelpUrlForProperties(ICustomObject obj, string propertyName) => GetHelpUrl(obj);

		public virtual string GetHelpUrlForDialog(ICustomObject obj) => GetHelpUrl(obj);

		public virtual string GetHelpUrlForRequestFormat(ICustomObject obj) => GetHelpUrl(obj);

		/// <summary>
		/// The default TypeKind value stands for no type kind being given for the property.
		/// </summary>
		public virtual TypeKind TryGetTypeKindForProperty(ICustomObject obj, Properties.Property prop) => default(TypeKind);

		public virtual IType TryGetTypeForProperty(ICustomObject obj, Properties.Property prop) => null;

		public virtual Version GetMinimumRequiredVersion() => null;

		/// <summary>
		/// Defaults to the runtime type's namespace, the same root GetImageResourceName uses.
		/// </summary>
		public virtual string ResourceNamespace => GetType().Namespace;

		/// <summary>
		/// A shared array is returned by reference from GetExtendedPropertyNameSuggestions, so
		/// writing into its elements changes the suggestions for every widget.
		/// </summary>
		public static readonly string[] BasicExtendedPropertySuggestions =
		{
			"class",
			"style"
		};
	}

	/// <summary>
	/// With a single ConcreteType we pick up the same Attribute info for every
	/// descriptor we define. Different technique is used in case we need to
	/// declare a Descriptor with a Parent.
	/// </summary>
	public abstract class CustomObjectDescriptor<ConcreteType> : CustomObjectDescriptor
			where ConcreteType : CustomObjectDescriptor<ConcreteType>, new()
	{
		public static readonly ConcreteType Instance = new ConcreteType();
	}

	/// <summary>
	/// With a two ConcreteType and ParentType we pick up the same Attribute
	/// info for a descriptor with a different parent instance.
	/// </summary>
	public abstract class CustomObjectDescriptor<ConcreteType, ParentType> : CustomObjectDescriptor<ConcreteType>
			where ConcreteType : CustomObjectDescriptor<ConcreteType, ParentType>, new()
			where ParentType : CustomObjectDescriptor<ParentType>, new()
	{
		public sealed override CustomObjectDescriptor GetParent() => Parent;

		public readonly ParentType Parent = CustomObjectDescriptor<ParentType>.Instance;
	}

	/// <summary>
	/// Custom widget descriptor
	/// </summary>
	public abstract class CustomWidgetDescriptor<ConcreteType> : AbstractCustomWidgetDescriptor<ConcreteType>, ICustomWidgetDescriptor,
		IUIDropHandler<IStructureType>, IUIDropHandler<IStructureField>, IUIDropHandler<IScreenDataElement>,
		IUIDropHandler<IContentNode>, IUIDropHandler<IExternalURL>, IUIDropHandler<IScreenClientSideAction>,
		IUIDropHandler<IGlobalClientSideAction>, IUIDropHandler<IImageSignature>, IUIDropHandler<IDraggedFiles>,
		IUIDropHandler<IReferenceAction>
		where ConcreteType : CustomWidgetDescriptor<ConcreteType>, new()
	{
		public sealed override CustomObjectType GetObjectType() => CustomObjectType.Widget;

		/// <summary>
		/// Check if the object can be dropped onto a target object. Called when one object is being dragged
		/// to check whether the visual widget will actually attempt to
		/// handle the drop event when the drop occurs
		/// </summary>
		/// <param name="target">The target where the object will be dropped</param>
		/// <param name="canReadTargetProperties">
		/// when this parameter is "true" you are free to read the
		/// properties themselves, in which case the return value is
		/// thereafter assumed constant.
		/// When this parameters is false you cannot read any
		/// property of the target object, and the return value of
		/// this method is cached for any future drag and drop
		/// operation on the target object.
		/// </param>
		/// <returns></returns>
		public override bool IsAllowedIn(IModelObject target, bool canReadTargetProperties)
		{
			// Email screens, and anything nested inside one, reject the widget unless
			// IsAllowedInEmails is set, whatever the placeholder checks below would say.
			if (target.IsOrIsInside<IEmailScreen>() && !IsAllowedInEmails)
			{
				return false;
			}
			// Allow dropping widgets directly on top of widgets with place holders or objects with widgets
			return ((target as IWidget).IsWidgetWithSinglePlaceholder() || target is IObjectWithWidgets)
				&& base.IsAllowedIn(target, canReadTargetProperties);
		}

		protected virtual string GetIcon(IScreenDataElement screenDataElement, IUIDropParameters dropParameters)
		{
			return GetIcon();
		}

		/// <summary>
		/// Handles drag and drop of Object in the IDE.
		/// </summary>
		/// <param name="dropParameters"></param>
		/// <returns></returns>
		protected DropFeedback DragDropIStructureType(UIDropParameters<IStructureType> dropParameters, bool testOnly)
		{

			// DataSource is null unless the widget handling the drop implements
			// IWidgetWithReplaceableDataDescriptor; a null source is still passed on, wrapped by
			// ToEnumerable, so the data source operation decides whether to create a new one or
			// update the existing one.
			IWidgetDataSource widgetDataSource = (dropParameters.WidgetHandlingDrop as IWidgetWithReplaceableDataDescriptor)?.DataSource;
			// Single throws unless exactly one structure is dropped; AllowsMultipleObjectsDrop
			// limits drops to one object, so more than one object should not reach this point.
			IStructureType structureType = dropParameters.ObjectsToDrop.Single();

			//This allows to drag a Data Structure into a widget descriptor (i.e. nested tree does not need to be "open")
			var structureToWidgetResult =
				UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(dropParameters.ContentNode,
					widgetDataSource.ToEnumerable(), structureType, DataSourceMultiplicity.MultipleRows, testOnly,
					out var message, out _, out var screenDataElement);

			// A failed create or update yields null feedback, which reports the drop as not
			// handled both while hovering and on the actual drop.
			if (!structureToWidgetResult)
			{
				return null;
			}

			// During the hover pass the data source operation runs with testOnly, so only feedback
			// is built here and the drop is not handed on to HandleDrop.
			if (testOnly)
			{
				string tooltipText = message;
				// The tooltip from the data source operation is replaced only when an existing,
				// writable data source would receive the structure; a read-only or absent source
				// keeps the returned message.
				if (widgetDataSource is { ReadOnly: false })
				{
					tooltipText = "Add entity in " + widgetDataSource.Name;
				}
				return new DropFeedback(GetIcon(screenDataElement, dropParameters), tooltipText );

			}

			// The dropped structure is swapped for the resulting screen data element, so
			// HandleDrop receives a single IScreenDataElement rather than the original
			// IStructureType.
			var parameters = dropParameters.CloneWithOverridingObjectsToDrop(screenDataElement.ToEnumerable());
			return HandleDrop(parameters);
		}

		public override IEnumerable<string> GetExtendedPropertyNameSuggestions() => CustomObjectDescriptor.BasicExtendedPropertySuggestions;

		public sealed override string GetCustomExtendedPropertiesGroup() => "Attributes";

		public override bool AllowsMultipleObjectsDrop<T>(UIDropParameters<T> dropParameters) => dropParameters.ObjectsToDrop.Count() == 1;

		/// <summary>
		/// Convenience implementation for accessing <see cref="Properties"/>
		/// </summary>
		IEnumerable<AbstractProperty> ICustomWidgetDescriptor.Properties => base.Properties;

		/// <summary>
		/// Convenience implementation for accessing <see cref="GetGuid"/>
		/// </summary>
		Guid ICustomWidgetDescriptor.GetGuid() => base.GetGuid();
	}

	/// <summary>
	/// Error text is keyed by the verify message constant, so lookups in Errors must use
	/// NoAllowFreeText exactly.
	/// </summary>
	internal class DescriptorsConstants
	{
		public static class VerifyMessage
		{
			public const string NoAllowFreeText = "Invalid Expression";

			/// <summary>
			/// No warnings are defined; lookups in Warnings find nothing unless entries are added
			/// at runtime.
			/// </summary>
			public static readonly Dictionary<string, string> Warnings = new Dictionary<string, string>();

			public static readonly Dictionary<string, string> Errors = new Dictionary<string, string>
			{
				{NoAllowFreeText, "An attribute must be selected."}
            };
		}
	}
}
