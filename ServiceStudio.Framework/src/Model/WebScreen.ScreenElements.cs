/*
 * Keeps a web screen in step with its properties and layout. `RefreshState` first clears the
 * verification caches of objects that reach this screen through go-to destinations whenever the
 * frequent-destination property was set. Outside imports and zombie states, it also registers or
 * unregisters licensed features in the owner from the integrated-authentication and HTTP-security
 * settings. `FillLayoutPlaceholders` puts the theme's server menu, header and footer blocks into
 * matching empty placeholders of the screen's first block instance. The remaining members pick the
 * icon, forward interface members and provide small accessors and predicates that test whether an
 * object points at this screen.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
public static partial class Nodes
{
	public sealed partial class WebScreen : Nodes.AbstractWebInteractiveContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IScreen, BridaNia.Model.UI.IScreenSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IScreen, BridaNia.Model.UI.IScreenSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Web.IWebScreen, BridaNia.Model.UI.Web.IWebScreenSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Web.IWebScreen, BridaNia.Model.UI.Web.IWebScreenSignature>, ServiceStudio.Model.Interfaces.IWebScreen, ServiceStudio.Model.Interfaces.IWebDestinationWithUrl, ServiceStudio.Model.Interfaces.IDestinationWithUrl, ServiceStudio.Model.Interfaces.IDestination, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IWebDestination, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.PluginAPI.Model.UI.IWebScreen, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
	{
		internal override void RefreshState(
			RefreshReason reason, 
			System.Func<PropertyMetadata, bool> wasSet, 
			System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
		{
			// The base refresh runs first, before this screen's own reactions.
			base.RefreshState(reason, wasSet, additionalDataGetter);
			
			// Two levels: for each `GoToWebDestination` referring to this screen, the submit
			// on-click events and `WebDestination` nodes that refer to that go-to node have their
			// self-verify caches invalidated.
			if(wasSet(IsFrequentDestinationPropertyMetadata))
			{
				ReferersOfType<Nodes.GoToWebDestination>().Apply((Nodes.GoToWebDestination r) =>
					
				{
					r.ReferersOfType<WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>().Apply((WebWidgetEvents.AbstractSubmitWidgetOnClickEvent sub) =>
					{
						sub.InvalidateSelfVerifyCache();
					});
					r.ReferersOfType<Nodes.WebDestination>().Apply((Nodes.WebDestination sub) =>
					{
						sub.InvalidateSelfVerifyCache();
					});
				}
				);
			}
			
			// Licensed-feature bookkeeping is skipped for zombie screens and when the refresh
			// comes from an import.
			if(!IsZombie && reason != RefreshReason.ImportedObject)
			{
				if(wasSet(IntegratedAuthenticationPropertyMetadata))
				{
					// Only `Yes` registers the feature; every other value, including inheritance,
					// unregisters it.
					if(this.IntegratedAuthentication == BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Yes)
						this.OwnerESpace.RegisterLicensedFeature(BridaNia.Model.Implementation.Oml.LicensedFeatureClass.IntegratedAuthentication, this);
					else
						this.OwnerESpace.UnregisterLicensedFeature(BridaNia.Model.Implementation.Oml.LicensedFeatureClass.IntegratedAuthentication, this);
				}
				if(wasSet(HTTPSecurityPropertyMetadata))
				{
					// `Certificates` turns on HTTPS and turns off the authenticated connection.
					// `CertificatesWithAuthentication` turns on both, and any other value turns
					// off both.
					if(this.HTTPSecurity == BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance.Certificates)
					{
						this.OwnerESpace.RegisterLicensedFeature(BridaNia.Model.Implementation.Oml.LicensedFeatureClass.HTTPS, this);
						this.OwnerESpace.UnregisterLicensedFeature(BridaNia.Model.Implementation.Oml.LicensedFeatureClass.WebAuthenticatedConnection, this);
					}
					else if (this.HTTPSecurity == BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance.CertificatesWithAuthentication)
					{
						this.OwnerESpace.RegisterLicensedFeature(BridaNia.Model.Implementation.Oml.LicensedFeatureClass.HTTPS, this);
						this.OwnerESpace.RegisterLicensedFeature(BridaNia.Model.Implementation.Oml.LicensedFeatureClass.WebAuthenticatedConnection, this);
					}
					else
					{
						this.OwnerESpace.UnregisterLicensedFeature(BridaNia.Model.Implementation.Oml.LicensedFeatureClass.HTTPS, this);
						this.OwnerESpace.UnregisterLicensedFeature(BridaNia.Model.Implementation.Oml.LicensedFeatureClass.WebAuthenticatedConnection, this);
					}
				}
			}
		}

		// Does nothing unless a theme is in use and a top-level `WebBlockInstance` exists; only
		// the first such instance is filled.
		public void FillLayoutPlaceholders()
		{
			var theme = this.GetThemeBeingUsed();
			var layoutWidget = Widgets.OfType<WebWidgets.WebBlockInstance>().FirstOrDefault();

			if(theme != null && layoutWidget != null)
			{
				var pairs = new List<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.Interfaces.IWebBlock, string>>() {
					BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.Interfaces.IWebBlock, string>(theme.MenuWebBlock, "Menu"),
					BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.Interfaces.IWebBlock, string>(theme.HeaderWebBlock, "Header"),
					BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.Interfaces.IWebBlock, string>(theme.FooterWebBlock, "Footer")
				}.Where(p => p.First is ServiceStudio.Model.Interfaces.IServerWebBlock);

				foreach(var pair in pairs.Select(p => BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.Interfaces.IServerWebBlock)p.First, p.Second)))
				{
					// Placeholder names are compared case-insensitively with "Menu", "Header" or
					// "Footer". `SingleOrDefault` throws if two placeholder arguments match the
					// same name.
					var existingPlaceholderArgument = layoutWidget.PlaceholderArguments.SingleOrDefault(
							p => p.Placeholder != null && ((ServiceStudio.Model.Interfaces.IObject)p.Placeholder).AsAbstractObject.Name.EqualsIgnoreCase(pair.Second));

					// Only placeholders that exist and are still empty are filled, so content
					// already placed there is kept. Example: an empty placeholder named "header"
					// and a server header block give one new block instance sourced from that
					// block.
					if(existingPlaceholderArgument != null && Collections.IsEmpty(existingPlaceholderArgument.ChildWidgets))
					{
						var webBlockInstance = new WebWidgets.WebBlockInstance(existingPlaceholderArgument, null);
						webBlockInstance.SourceWebBlock = pair.First;
					}
				}
			}
		}

		public override Icon Icon
		{
			get 
			{ 
				Icon icon = base.Icon;
				// Screens in a template bundle show the fixed template icon instead of the base
				// icon; in both cases it is combined with this screen's image.
				if(OwnerESpace.IsTemplateBundle)
				{
					icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/WebScreen_Template.ico");
				}
				
				return new Icon(this.Image, icon);
			}
		}
		
		string ServiceStudio.PluginAPI.Model.UI.IWebScreen.Icon
		{
			get 
			{
				// The plugin interface gets only the image file of the composite icon.
				return this.Icon.ImageFile;
			}
		}
		public System.Collections.Generic.IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
		{
			return ModelExtensions.InnerGetBasicExtendedPropertiesPredefinedValues(this);	
		}
		// Explicit interface member that forwards to this screen's own `AllWidgets`.
		System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.IWidget> ServiceStudio.Model.Interfaces.IWebScreen.AllWidgets
		{
			get
			{
				return this.AllWidgets;
			}
		}

		private System.Collections.Generic.IEnumerable<AbstractMetadata> GetScreenMetadata()
		{
			return this.Metadata;
		}

		private System.Collections.Generic.IEnumerable<Variables.SerializableInputParameter> GetScreenInputParameters()
		{
			return InputParameters;
		}

		private System.Collections.Generic.IEnumerable<Variables.LocalVariable> GetScreenLocalVariables()
		{
			return LocalVariables;
		}

		private System.Collections.Generic.IEnumerable<WebWidgets.AbstractTopLevelWidget> GetScreenWidgets()
		{
			return Widgets;
		}

		private System.Collections.Generic.IEnumerable<ExtendedProperty> GetScreenExtendedProperties()
		{
			return ScreenExtendedProperties;
		}

		private System.Collections.Generic.IEnumerable<WebWidgets.AbstractTopLevelWidget> GetScreenWidgetsAlternative()
		{
			return Widgets;
		}

		// Returns the backing field itself rather than going through a property, as does
		// `GetScreenExtendedPropertiesField` below.
		private ISSCollection GetScreenExtendedPropertiesCollection()
		{
			return _screenExtendedProperties;
		}

		private ISSCollection GetScreenExtendedPropertiesCollectionAlternative()
		{
			return _screenExtendedProperties;
		}

		private System.Collections.Generic.IEnumerable<ExtendedProperty> GetScreenExtendedPropertiesField()
		{
			return _screenExtendedProperties;
		}

		// Maps an object of the foreign model to its local counterpart through the match tree.
		private AbstractObject ForeignToLocal(AbstractObject obj)
		{
			return MatchTree.ForeignToLocal(obj);
		}

		// These predicates compare with `==` whether the handler or destination of the given
		// object is this screen.
		private bool IsHandledByThisScreen(CustomEventHandler e)
		{
			return e.Handler == this;
		}

		private bool IsGoToDestinationThisScreen(Nodes.AbstractGoToDestinationNode e)
		{
			return e.GetDestination() == this;
		}

		private bool IsWebDestinationThisScreen(Nodes.WebDestination e)
		{
			return e.Destination == this;
		}

		private bool IsSubmitDestinationThisScreen(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent e)
		{
			return e.Destination == this;
		}
	}
}
}
