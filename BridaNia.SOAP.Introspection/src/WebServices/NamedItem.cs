/*
 * Adds the item's name, copied once at construction, to the documentation that DocumentableItem
 * keeps for converted description items.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;

    using SystemNamedItem = System.Web.Services.Description.NamedItem;

    public class NamedItem : DocumentableItem
    {
        public string Name { get; }

        internal NamedItem(Converter converter, SystemNamedItem item)
            : base(converter, item)
        {
            this.Name = item.Name;
        }
    }
}
