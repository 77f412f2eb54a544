/*
 * Converts a traditional ListRecords widget into a reactive List in custom mode, and chooses the
 * output shape from the line separator. Every path first sets up the List with the source styles,
 * visibility, disabled item animation, the record list's display name as its source, a "content"
 * placeholder and a span tag. With bullets, the List is replaced by a span AdvancedHtml that holds
 * a nested ul List; that list's li AdvancedHtml items carry the cloned children, and the original
 * List is then deleted. Otherwise the children are cloned straight into the List, and an empty
 * Container is appended after them for the newline separator.
 */
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.PluginAPI.Model.UI;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using WebWidgets = ServiceStudio.Model.WebWidgets;
using Widgets = ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Conversions
{

    internal sealed class ConvertListRecords : CustomWidgetAbstractConverter<ConvertListRecords, ServiceStudio.Model.WebWidgets.ListRecords>
    {
        
        public override AbstractObjectKind SourceKind
        {
            get { return ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetKind<ServiceStudio.Model.WebWidgets.ListRecords.Kind>.Instance; }
        }

        public override ServiceStudio.Model.AbstractObjectKind TargetKind
        {
            get { return ServiceStudio.Plugin.NRWidgets.List.Kind.Instance; }
        }

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var newList = widget as Widgets.List;
            var newListInterface = newList as Widgets.IList;
            if (!originalObject.CustomStyle.IsNullOrEmpty())
            {
                newList.CustomStyle = originalObject.CustomStyle;
            }
            if (!originalObject.Style.IsNullOrEmpty())
            {
                newListInterface.SetStyle(originalObject.Style.SurroundedInQuotes());
            }

            newList.SetVisible("True");
            newListInterface.AnimateItems = false;
            // The source is set from the record list's display name; a ListRecords with no
            // SourceRecordList keeps the target's default source.
            if (originalObject.SourceRecordList != null)
            {
                newListInterface.SetSource(originalObject.SourceRecordList.DisplayName);
            }
            NRWebWidgets.CustomPlaceholderWidget childPlaceholder =
                newList.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
            childPlaceholder ??= new NRWebWidgets.CustomPlaceholderWidget(newList) {TemplateName = "content"};
            newListInterface.Mode = ServiceStudio.Plugin.NRWidgets.Enumerations.Mode.Custom;

            newListInterface.Tag = "span";
            // Bullets are rendered as a ul list with li items, so a new structure is built beside
            // the span-tagged List.
            if (originalObject.LineSeparator == ListRecordsLineSeparator.Bullets)
            {
                var listName = newList.Name;
                // The wrapper is created in the List's parent under the List's name and moved to
                // the List's index, so it takes the List's place among its siblings.
                var newAdvancedHtml = new AdvancedHtml(newList.GetParent(), listName);
                var newAdvancedHtmlInterface = newAdvancedHtml as IAdvancedHtml;
                newAdvancedHtml.SetVisible("True");
                newAdvancedHtml.MoveToIndex(((AbstractObject)newList).GetIndexInParentSequence());
                newAdvancedHtmlInterface.Tag = "span";
                NRWebWidgets.CustomPlaceholderWidget childPlaceholderOfParent =
                    newAdvancedHtml.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
                childPlaceholderOfParent ??= new NRWebWidgets.CustomPlaceholderWidget(newAdvancedHtml) {TemplateName = "content"};
                // The nested List repeats the outer List's settings but uses a ul tag, so the
                // styles and record source end up on the list that actually holds the items.
                var newNestedList = new ServiceStudio.Plugin.NRWidgets.List(childPlaceholderOfParent, "");
                var newNestedListInterface = newNestedList as Widgets.IList;
                newNestedListInterface.Mode = ServiceStudio.Plugin.NRWidgets.Enumerations.Mode.Custom;
                newNestedListInterface.Tag = "ul";
                
                if (!originalObject.CustomStyle.IsNullOrEmpty())
                {
                    newNestedListInterface.CustomStyle = originalObject.CustomStyle;
                }
                if (!originalObject.Style.IsNullOrEmpty())
                {
                    newNestedListInterface.SetStyle(originalObject.Style.SurroundedInQuotes());
                }

                newNestedList.SetVisible("True");
                newNestedListInterface.AnimateItems = false;
                if (originalObject.SourceRecordList != null)
                {
                    newNestedListInterface.SetSource(originalObject.SourceRecordList.DisplayName);
                }
                NRWebWidgets.CustomPlaceholderWidget childPlaceholderNested =
                    newNestedList.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
                childPlaceholderNested ??= new NRWebWidgets.CustomPlaceholderWidget(newNestedList) {TemplateName = "content"};
                var newAdvancedHtmlNested = new AdvancedHtml(childPlaceholderNested, "");
                var newAdvancedHtmlNestedInterface = newAdvancedHtmlNested as IAdvancedHtml;
                newAdvancedHtmlNested.SetVisible("True");
                newAdvancedHtmlNestedInterface.Tag = "li";
                NRWebWidgets.CustomPlaceholderWidget childPlaceholderAdvHTML =
                    newAdvancedHtmlNested.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
                childPlaceholderAdvHTML ??= new NRWebWidgets.CustomPlaceholderWidget(newAdvancedHtmlNested) {TemplateName = "content"};

                // Copy original children into newHTML
                foreach (WebWidgets.AbstractTopLevelWidget childWidget in originalObject.ChildWidgets)
                {
                    ObjectCloner.CloneObject(childWidget, childPlaceholderAdvHTML);
                }
                ((AbstractObject)newList).Delete();
                newAdvancedHtml.SetName(listName);
                return;

            }

            // Copy original children into List
            foreach (WebWidgets.AbstractTopLevelWidget childWidget in originalObject.ChildWidgets)
            {
                ObjectCloner.CloneObject(childWidget, childPlaceholder);
            }

            // For the newline separator, an empty Container is added after the cloned children in
            // the List's content placeholder; other separators add nothing.
            if (originalObject.LineSeparator == ListRecordsLineSeparator.NewLine) //add newline widget if needed
            {
                new ServiceStudio.Plugin.NRWidgets.Container(childPlaceholder, "");
            }

        }
    }
}
