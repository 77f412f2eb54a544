/*
 * Narrows the base element picker's merge rules and adjusts the label and icon. CanMerge keeps the
 * base verdict. It then also rejects properties typed as Locale, AbstractRecord or
 * IValidationWidget, Ajax refresh targets, and an event consumer's own event provider property.
 * GetMergeLabel and GetIcon share one test: a client-side destination property on an object that
 * is, or lies inside, an EmailScreen. Such a property gets a formatted resource label and the web
 * screen kind icon, and every other case falls back to the base.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NREvents;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRNodes.WebScreen;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;

internal sealed class ObjectMergeRules : ElementPickerBase<ObjectMergeRules>
{
    public override bool CanMerge(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
    {
        var ret = base.CanMerge(obj, property, mergeContext);

        // Because of the short-circuit on !ret, the property types are inspected only after the
        // base allows the merge.
        if (!ret ||
            property.PropertyCSharpType == typeof(Locale) ||
            property.PropertyCSharpType == typeof(AbstractRecord) ||
            property.PropertyCSharpType == typeof(IValidationWidget) ||
            property is AjaxRefreshTargetPropertyDescriptor)
        {
            return false;
        }

        if (obj is IEventConsumer eventConsumer)
        {
            // For event consumers only the provider property itself is blocked; every other
            // property passes.
            return property != eventConsumer.EventProviderPropertyDescriptor;
        }

        return true;
    }
    
    public override string GetMergeLabel(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
    {
        bool isClientSideDestination = property is DestinationPropertyDescriptor<AbstractClientSideEvent, IClientSideDestination>;
        if (isClientSideDestination && obj.IsOrIsInside<EmailScreen>())
        {
            // The looked-up resource string is formatted with the property's display name.
            return StringUtils.F(StringResources.LookupString(249212), property.DisplayName);
        }
        return base.GetMergeLabel(obj, property, mergeContext);
    }

    public override Icon GetIcon(AbstractObject obj, PropertyDescriptor property)
    {
        bool isClientSideDestination = property is DestinationPropertyDescriptor<AbstractClientSideEvent, IClientSideDestination>;
        if (isClientSideDestination && obj.IsOrIsInside<EmailScreen>())
        {
            return AbstractWebInteractiveContentNodeKind<ServiceStudio.Model.NRNodes.WebScreen.Kind>.Instance.Icon;
        }
        return base.GetIcon(obj, property);
    }
}
