/*
 * Rebuilds a legacy show-record row as an HTML "tr" element. Once the base conversion has run,
 * each child widget of the source row is cloned into the element's "content" placeholder.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using System;
using System.Collections.Generic;
using System.Linq;
using CustomPlaceholderWidget = ServiceStudio.Model.NRWebWidgets.CustomPlaceholderWidget;

namespace ServiceStudio.Conversions
{
    internal sealed class ConvertShowRecordRow : CustomWidgetAbstractConverter<ConvertShowRecordRow, ShowRecordRow>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractSingleRecordRowKind<ShowRecordRow.Kind>.Instance; }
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
            
            target.SetVisible(true.ToString());
            advancedHtml.Tag = "tr";
            // If the lookup returns a placeholder with template name "content", it is reused. If
            // ChildPlaceholders is null or the lookup returns default, a new "content" placeholder
            // is created on the tr.
            CustomPlaceholderWidget placeholder = target.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault() ??
                                                  new CustomPlaceholderWidget(target)
                                                  {
                                                      TemplateName = "content"
                                                  };
            
            // GetChildWidgets is enumerated once, and children are cloned in the order it yields
            // them. No children leaves the row empty.
            foreach (AbstractWidget aw in originalObject.GetChildWidgets())
            {
                ObjectCloner.CloneObject(aw, placeholder);
            }
        }
    }
}
