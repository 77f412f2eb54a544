/*
 * Describes the target property of an AjaxRefresh node as a widget reference, rooting its
 * predefined choices two levels up, at the parent of the action holding the node.
 */
using System;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.PropertyDescriptors {
		public class AjaxRefreshTargetPropertyDescriptor : WidgetPropertyDescriptor<AjaxRefresh, ServiceStudio.Model.Interfaces.IAjaxRefreshTarget> {

				public AjaxRefreshTargetPropertyDescriptor(PropertyDescriptorInfo info, Func<AjaxRefresh,PropertyMetadata> metadataGetter, Func<AjaxRefresh,ServiceStudio.Model.Interfaces.IAjaxRefreshTarget> propertyGetter, Action<AjaxRefresh,ServiceStudio.Model.Interfaces.IAjaxRefreshTarget> propertySetter, Func<AjaxRefresh,PreviousValue> previousValueGetter, Action<AjaxRefresh,PreviousValue> previousValueSetter) : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter){
				}


				public override AbstractObject GetPredefinedValuesRoot(AjaxRefresh obj) {
						// The cast requires the AjaxRefresh's parent to be a WebScreenAction;
						// targets are then searched from that action's parent, not from inside the
						// action.
						WebScreenAction action = (WebScreenAction) obj.Parent;
						return action.Parent;
				}
		}
}
