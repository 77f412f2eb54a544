/*
 * Gives the kind of the OnNotify built-in Ajax event its property list, which holds one descriptor
 * paired with null metadata.
 */
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgetEvents
    {
        public sealed partial class OnNotify : AbstractBuiltinAjaxEvent, BridaNia.Model.UI.Web.Events.IBuiltinEvent, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Events.IOnNotify
        {
            public sealed partial class Kind : AbstractBuiltinAjaxEventKind<Kind>
            {
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyDescriptors
                {
                    get
                    {
                        // Because this is an iterator, the pair is built anew on each enumeration,
                        // and Name is the only property this kind lists.
                        yield return new Pair<PropertyDescriptor, PropertyMetadata>(OnNotify.Kind.Name, null);
                    }
                }
            }
        }
    }
}
