/*
 * Rebuilds a legacy show-record cell as an HTML "td" element with a "content" placeholder. It sets
 * the element's style attributes and clones every source child widget into that placeholder.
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
    internal sealed class ConvertShowRecordCell : CustomWidgetAbstractConverter<ConvertShowRecordCell, ShowRecordCell>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSingleRecordCellKind<ShowRecordCell.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AdvancedHtml.Kind.Instance; }
        }

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var target = widget as AdvancedHtml;
            IAdvancedHtml advancedHtml = target;
            
            // Visibility is stored as the text "True", which comes from true.ToString().
            target.SetVisible(true.ToString());
            advancedHtml.Tag = "td";
            // If the lookup returns a "content" placeholder, it is reused. If ChildPlaceholders is
            // null or nothing is returned, a new one is created on the td.
            CustomPlaceholderWidget placeholder = target.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault() ??
                                                  new CustomPlaceholderWidget(target)
                                                  {
                                                      TemplateName = "content"
                                                  };

            // The style attributes come from the cell's own type and style, the default caption
            // and value styles of the cell's grandparent, and the cell's effective width and
            // height. All of them are applied to the td.
            WidgetHtmlStyleConverter.SetCellStyleAttributes(target, originalObject.Type, originalObject.Style,
                                                                      originalObject.Parent.Parent.DefaultCaptionStyle, originalObject.Parent.Parent.DefaultValueStyle,
                                                                      originalObject.GetCellEffectiveWidth(), originalObject.GetCellEffectiveHeight());

            // Children are cloned in the order ChildWidgets yields them. A cell with no child
            // widgets leaves the placeholder empty.
            foreach (ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget atlw in originalObject.ChildWidgets)
            {
                ObjectCloner.CloneObject(atlw, placeholder);
            }
        }
    }
}
