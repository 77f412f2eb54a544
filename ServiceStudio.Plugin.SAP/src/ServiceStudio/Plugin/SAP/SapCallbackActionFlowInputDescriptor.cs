/*
 * Describes the read-only input parameter of a SAP callback action for the plugin framework. It
 * exposes two built-in properties and returns early from property updates while the object is not
 * yet initialized. It allows the input to be placed only in a custom action flow whose callback
 * type is OnBeforeConnection and which has no inputs yet. Type overrides bind the descriptor to
 * its interface, its concrete class and the tab it appears in.
 */
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Plugin.SAP.Enumerations;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.Model.Plugins;
using System;
using ServiceStudio.Plugin.SAP.Resources;

namespace ServiceStudio.Plugin.SAP {
	
	[CustomServiceStudioObject(DisplayName = "Input Parameter", Description = "Input parameter of a SAP Callback action (named FunctionName). Added automatically by Service Studio to the OnAfterCall and OnBeforeCall SAP Callback actions.", HasAddCommand = false)]
	[CustomObject("{93B5608C-CFAB-4F7B-84F4-BA12F1A33B23}")]
	public class SapCallbackActionFlowInputDescriptor : CustomActionInputDescriptor<SapCallbackActionFlowInputDescriptor, SapCallbackActionFlowDescriptor> {
		/// <summary>
		/// Returns true for every object, whatever its state or property values.
		/// </summary>
		public override bool IsReadOnly( ICustomObject obj ) {
			return true;
		}
		
		
		public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty( StringLookup.GetString( 14480 ), Resources.Resource.Keys.IsMandatoryProperty_HelpText, true );
		public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty( StringLookup.GetString( 14476 ), Resources.Resource.Keys.DefaultValueProperty_HelpText, true );

		/// <summary>
		/// Yields the mandatory property first and the default value property second, so callers
		/// receive them in that order.
		/// </summary>
		protected sealed override IEnumerable<Property> GetBasePropertyDefinitions( ) {
			yield return IsMandatoryProperty;
			yield return DefaultValueProperty;
		}

		public sealed override void OnPropertyUpdate( ICustomObject obj, Property property, object value, UpdateReason reason ) {
			// This guard stops the method before the cast below whenever the object is not
			// initialized.
			if( !obj.IsInitialized ) {
				return;
			}

			ISapCallbackActionFlowInput thisObject = (ISapCallbackActionFlowInput)obj;

			switch( property.Name ) {
				case Resource.Keys.IsMandatoryProperty_Name:
					// Logic from native action input isn't implemented 
					break;
				case Resource.Keys.DefaultValueProperty_Name:
					// Logic from native action input isn't implemented 
					break;
			}
		}

		public sealed override void ValidateProperty( ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator ) {
			ISapCallbackActionFlowInput thisObject = (ISapCallbackActionFlowInput)obj;

			switch( property.Name ) {
				case Resource.Keys.IsMandatoryProperty_Name:
					// Logic from native action input isn't implemented 
					break;
				case Resource.Keys.DefaultValueProperty_Name:
					// Logic from native action input isn't implemented 
					break;
			}
		}

		public override bool IsAllowedIn(IModelObject target, bool canReadTargetProperties) {
			// When the target's properties cannot be read, the callback type and input count
			// cannot be checked, so placement is allowed.
			if (!canReadTargetProperties)
				return true;

			// For example, an OnBeforeConnection flow with zero inputs returns true, and the same
			// flow with one input returns false.
			if (target is ICustomActionFlow customActionFlow && SapCallbackActionFlowDescriptor.CallbackTypeProperty.GetValue(customActionFlow) == CallbackType.OnBeforeConnection)
				return customActionFlow.InputParameters.Count() == 0;

			// Targets that are not custom action flows, and flows with any other callback type,
			// end here.
			return false;
		}

		public override string GetHelpUrl(ICustomObject obj) {
			return StringLookup.GetString(15176);
		}

		private string GetExtendedProperty(ISapCallbackActionFlowInput obj, string propertyName) {
			return this.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
		}

		private string GetHelp(ISapCallbackActionFlowInput obj) {
			return GetHelpUrl((ICustomObject)obj);
		}

		public override Type ConcreteInterfaceType => typeof(ISapCallbackActionFlowInput);
		public override Type ConcreteClassType => typeof(SapCallbackActionFlowInput);
		/// <summary>
		/// Reads the tab from the shared Kind instance of the concrete class, so both report the
		/// same tab.
		/// </summary>
		public override string GetESpaceTab() => SapCallbackActionFlowInput.Kind.Instance.ESpaceTreeTab;
	}
}
