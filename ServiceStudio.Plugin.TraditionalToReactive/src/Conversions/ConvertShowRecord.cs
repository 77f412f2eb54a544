/*
 * Rebuilds a legacy show-record widget as nested HTML: an outer "table" element whose "content"
 * placeholder holds a "tbody" element. The table classes and style from the source are applied to
 * the outer element. Each source row is cloned into the tbody's own "content" placeholder.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using CustomPlaceholderWidget = ServiceStudio.Model.NRWebWidgets.CustomPlaceholderWidget;

namespace ServiceStudio.Conversions
{
    internal sealed class ConvertShowRecord : CustomWidgetAbstractConverter<ConvertShowRecord, ShowRecord>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSingleRecordTableKind<ShowRecord.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AdvancedHtml.Kind.Instance; }
        }

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            // Runs first because widget and originalObject are read afterwards.
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var target = widget as AdvancedHtml;
            IAdvancedHtml advancedHtml = target;
            
            target.SetVisible(true.ToString());
            advancedHtml.Tag = "table";
            // Follows the same rule as the tbody below: a "content" placeholder is reused when the
            // lookup returns one, and otherwise a new one is created.
            CustomPlaceholderWidget placeholderTarget = target.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault() ??
                                             new CustomPlaceholderWidget(target)
                                             {
                                                 TemplateName = "content"
                                             };

            const string customTag = "tbody";
            // The tbody sits inside the table's placeholder and uses the tag both as its name
            // argument and as its Tag.
            var customTable = new AdvancedHtml(placeholderTarget, customTag);
            ((IAdvancedHtml)customTable).Tag = customTag;
            
            CustomPlaceholderWidget placeholderCustom = customTable.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault() ??
                                                        new CustomPlaceholderWidget(customTable)
                                                        {
                                                            TemplateName = "content"
                                                        };
            // Classes and style go on the outer table, not on the tbody.
            WidgetHtmlStyleConverter.SetTableClasses(target, originalObject);
            WidgetHtmlStyleConverter.SetTableStyle(target, originalObject);
            
            // Rows are copied to an array before cloning, so the loop walks a fixed list. Zero
            // rows leave an empty tbody.
            var rows = originalObject.Rows.ToArray();
            
            foreach (ShowRecordRow shr in rows)
            {
                ObjectCloner.CloneObject(shr, placeholderCustom);
            }
        }
    }
}
