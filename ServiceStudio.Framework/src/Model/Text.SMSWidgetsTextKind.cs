/*
 * Builds the property list for the Text widget kind: two alignment properties of its own, then
 * every property pair offered by its parent block, if there is one. The list is produced lazily,
 * so the order is fixed: own entries first, inherited ones after.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using os = BridaNia.ObjectKeys;
using ps = BridaNia.Internal.Db;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System.Collections;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public sealed partial class Text : AbstractTopLevelWidget, ITextWidget, IWidgetWithEditableText, IObjectWithWritableName
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Text.Kind>
            {
                /// <summary>
                /// This is an iterator, so nothing is built until a caller enumerates it, and
                /// ParentBlock is read at that moment rather than when the method is called.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> CreatePropertyDescriptors()
                {
                    // Horizontal alignment defaults to Left, sits under Appearance and can be
                    // personalized; on a diff it is reset to no value rather than copied.
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(
                        new PropertyDescriptorKeyDefault(
                            "HorizontalAlignment",
                            os.o_sG_A / ps.p_cu,
                            ProgrammingMode.UseStringValueOrExpression,
                            DiffValueAction.ResetToNoValue),
                        new PropertyMetadata(
                            new PropertyKind(PropertyKind.Screen),
                            new PropertyTypeEnumeration<HorizontalAlignmentEnumeration>(HorizontalAlignmentEnumeration.Left),
                            new PropertyCategory(PropertyCategory.Appearance),
                            new PropertyDisplayName("Horizontal Alignment"),
                            new PropertyDescription(""),
                            new PropertyCanPersonalize(true)));

                    // Built like the horizontal entry, with the same first key segment but its own
                    // second segment, and a default of Middle.
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(
                        new PropertyDescriptorKeyDefault(
                            "VerticalAlignment",
                            os.o_sG_A / ps.p_cw,
                            ProgrammingMode.UseStringValueOrExpression,
                            DiffValueAction.ResetToNoValue),
                        new PropertyMetadata(
                            new PropertyKind(PropertyKind.Screen),
                            new PropertyTypeEnumeration<VerticalAlignmentEnumeration>(VerticalAlignmentEnumeration.Middle),
                            new PropertyCategory(PropertyCategory.Appearance),
                            new PropertyDisplayName("Vertical Alignment"),
                            new PropertyDescription(""),
                            new PropertyCanPersonalize(true)));

                    // Without a parent block the list ends here, holding only the two alignment
                    // entries.
                    if (this.ParentBlock != null)
                    {
                        foreach (Pair<PropertyDescriptor, PropertyMetadata> descriptor in this.ParentBlock.PropertyDescriptors)
                        {
                            // Parent pairs are passed on unchanged and in their own order, and are
                            // not checked against the two entries above for repeated names.
                            yield return descriptor;
                        }
                    }
                }
            }
        }
    }
}
