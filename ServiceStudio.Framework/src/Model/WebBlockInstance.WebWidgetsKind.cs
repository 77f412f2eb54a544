/*
 * Supplies the property list for the kind of a web block instance: seven property descriptors,
 * each paired with its metadata. The pairs come from an iterator, so the descriptor and metadata
 * members are read only when a caller enumerates the sequence, and they are read again on each new
 * enumeration.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets {

        public sealed partial class WebBlockInstance : AbstractWebBlockInstance
        {
            public sealed partial class Kind : AbstractWebBlockInstanceKind<Kind>
            {
                public Kind() { }

                /// <summary>
                /// Each descriptor is upcast to PropertyDescriptor so that all seven pairs share
                /// one element type. Callers get them in the order yielded here, from custom style
                /// to parent edit record.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata() {
                    yield return Pair.Create(CustomStylePropertyDescriptor as PropertyDescriptor, CustomStylePropertyMetadata);
                    yield return Pair.Create(NamePropertyDescriptor as PropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create(SourceWebBlockPropertyDescriptor as PropertyDescriptor, SourceWebBlockPropertyMetadata);
                    yield return Pair.Create(DesignModePropertyDescriptor as PropertyDescriptor, DesignModePropertyMetadata);
                    yield return Pair.Create(CustomNamePropertyDescriptor as PropertyDescriptor, CustomNamePropertyMetadata);
                    yield return Pair.Create(CustomNameIsSuffixPropertyDescriptor as PropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
                    yield return Pair.Create(ParentEditRecordPropertyDescriptor as PropertyDescriptor, ParentEditRecordPropertyMetadata);
                }
            }
        }
    }
}
