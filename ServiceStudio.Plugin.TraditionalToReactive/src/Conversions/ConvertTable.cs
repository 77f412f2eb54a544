/*
 * Rebuilds a legacy table as an HTML "table" element and clones each child widget of the source
 * table into its "content" placeholder. Unlike the show-record conversion, no tbody is added and
 * no table classes or style are set.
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
    internal sealed class ConvertTable : CustomWidgetAbstractConverter<ConvertTable, Table>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractTableKind<Table.Kind>.Instance; }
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
            
            // true.ToString() gives "True", so visibility is set as text.
            target.SetVisible(true.ToString());
            advancedHtml.Tag = "table";
            // An existing "content" placeholder is reused when the lookup returns one. Otherwise,
            // including when ChildPlaceholders is null, a new one is created.
            CustomPlaceholderWidget placeholder = target.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault() ??
                                                  new CustomPlaceholderWidget(target)
                                                  {
                                                      TemplateName = "content"
                                                  };
            
            // Children are cloned in the order GetChildWidgets yields them. An empty source table
            // gives an empty placeholder.
            foreach (AbstractWidget aw in originalObject.GetChildWidgets())
            {
                ObjectCloner.CloneObject(aw, placeholder);
            }
        }
    }
}
