using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		public abstract partial class AbstractSubmitWidget : IWidgetThatCanSubmit {
			/// <summary>
			/// Runs after the base refresh, so the widget's own properties are already in place
			/// before other submit widgets on the owner are changed.
			/// </summary>
			internal override void RefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
				base.RefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(IsDefaultPropertyMetadata)) {
					// The part below ensures that if this element is added in IsDefault=true, don't allow the older default element to stay default.
					// We do not clear the default property inside element originally included in the XIF but set to IsDefault="false",
					// as existing ESpaces were already built with that behavior. 

					// widgets on the same esp which have their default set to true, must all be set to false.
					if (IsDefault) {
						// Only one submit widget under the same owner may be the default. The
						// newly set one wins, and every other default is cleared. With one default
						// or none there is nothing to clear.
						Owner.AsAbstractObject.GetAllChildrenOfType<WebWidgets.AbstractSubmitWidget>()
							.Where(widget => widget != this && widget.IsDefault)
							.Apply(widget => widget.IsDefault = false);
					}
				}
			}

			public virtual global::BridaNia.Model.Implementation.Enumerations.Method GetDefaultMethod() {
				return global::BridaNia.Model.Implementation.Enumerations.Method.GET;
			}

			//ISubmit
			bool IWidgetThatCanSubmit.CanSubmit {
				// A submit widget counts as submitting whenever its method is anything other than
				// GET. Without an on-click event the default method is used, which is GET here, so
				// such a widget never submits unless a subclass overrides GetDefaultMethod.
				get { return !((GetOnClickEvent() == null ? GetDefaultMethod() : GetOnClickEvent().GetMethod()) == global::BridaNia.Model.Implementation.Enumerations.Method.GET); }
			}


			private System.Collections.Generic.IEnumerable<AbstractMetadata> MetadataForRefresh() {
				return this.Metadata;
			}

			private bool MatchesRefreshFromMetadata(Nodes.AjaxRefresh e) {
				return e.WidgetOrWebBlock == this;
			}

			private bool IsWidgetNotDefaultAndIsDefault(WebWidgets.AbstractSubmitWidget widget) {
				return widget != this && widget.IsDefault;
			}
		}
	}
}
