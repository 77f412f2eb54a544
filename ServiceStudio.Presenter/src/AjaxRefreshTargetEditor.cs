/*
 * Element picker for properties whose descriptor is an AjaxRefreshTargetPropertyDescriptor. It is
 * enabled by default and adds an info banner to the picker while the ShowAjaxRefreshBanner setting
 * is on.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;
using System;

internal sealed class AjaxRefreshTargetEditor : ElementPickerBase<AjaxRefreshTargetEditor>
{
    public override bool IsDefaultEnabled => true;

    public override bool CanMerge(AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor, MergeContext context)
    {
        // The base rules run first. The descriptor type test then limits the picker to this one
        // property kind.
        return base.CanMerge(currentObjectValue, propertyDescriptor, context) && propertyDescriptor is AjaxRefreshTargetPropertyDescriptor;
    }

    public override Triplet<MessageDefinition, bool, Action> GetBanner()
    {
        if (Settings.Instance.ShowAjaxRefreshBanner)
        {
            // The action clears the setting, and GetBanner returns null from then on.
            return new Triplet<MessageDefinition, bool, Action>(MessageDefinition.GetMessage((MessageId)PresenterMessageId.AjaxRefreshTargetSelector_Info), true, () => Settings.Instance.ShowAjaxRefreshBanner = false);
        }

        return null;
    }
}
