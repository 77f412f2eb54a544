/*
 * Server web block contract covering parameters, custom and valid runtime properties, an on-submit
 * action, and flags for notify-widget calls, invalid email widgets, validation behavior and
 * including runtime JavaScript. It also carries the web block signature interface and can be
 * referred to by name.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface IServerWebBlock : IServerScreenFlowNode, IServerPlaceholdersProvider, IWebBlock, IReferedByName, BridaNia.Model.UI.Web.IWebBlockSignature
    {
        bool CallsNotifyWidget { get; }
        bool ContainsInvalidEmailWidgets { get; }
        System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.AbstractCustomRuntimeProperty> CustomRuntimeProperties { get; }
        ServiceStudio.Model.Flows.OnSubmitAction OnSubmitAction { get; }
        IEnumerable<IInputOrReferenceParameter> Parameters { get; }
        bool HasValidationBehavior { get; }
        bool IncludeRuntimeJavascript { get; }
        ServiceStudio.Model.Variables.AbstractValidRuntimeProperty ValidRuntimeProperty { get; }
    }
}
