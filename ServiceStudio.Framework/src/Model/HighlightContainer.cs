/*
 * HighlightContainer keeps its location-specific properties consistent with Location. When a
 * refresh reports that Location was set, it clears TextPosition unless Location is CSS_CLASS and
 * clears FolderName unless Location is MENU_ITEM. Validation skips each of those mandatory checks
 * under the same conditions, so a property is only required for the location that uses it.
 */
#pragma warning disable 162 // "Unreachable code"
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
	public static partial class TutorialWidgets {

		public sealed partial class HighlightContainer : AbstractContainer {

			// -----------------------------------------------------------------
			// Methods for call it reason "RefreshState"
			// -----------------------------------------------------------------
			internal override void RefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
				// Base refresh runs first so inherited state is settled before the dependent
				// properties are cleared.
				base.RefreshState(reason, wasSet, additionalDataGetter);
				// Only a change to Location triggers clearing. For example, switching Location to
				// MENU_ITEM nulls TextPosition and keeps FolderName.
				if ((wasSet(LocationPropertyMetadata)) && (Location != BridaNia.Model.Implementation.Enumerations.PointerLocation.CSS_CLASS)) {
					SetTextPosition(null);
				}
				if ((wasSet(LocationPropertyMetadata)) && (Location != BridaNia.Model.Implementation.Enumerations.PointerLocation.MENU_ITEM)) {
					SetFolderName(null);
				}
			}

			// -----------------------------------------------------------------
			// Methods that implements virtual ones in AbstractObject or AbstractContainer class
			// -----------------------------------------------------------------
			internal override bool SkipMandatoryValidationOverride(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop) {
				// Returning true skips the mandatory check, so TextPosition is required only under
				// CSS_CLASS and FolderName only under MENU_ITEM.
				if (prop == TextPositionPropertyDescriptor) {
					return Location != BridaNia.Model.Implementation.Enumerations.PointerLocation.CSS_CLASS;
				} else if (prop == FolderNamePropertyDescriptor) {
					return Location != BridaNia.Model.Implementation.Enumerations.PointerLocation.MENU_ITEM;
				} else {
					return base.SkipMandatoryValidationOverride(prop);
				}
			}
		}
#pragma warning restore 162 // "Unreachable code"
	}} // ServiceStudio.Model
