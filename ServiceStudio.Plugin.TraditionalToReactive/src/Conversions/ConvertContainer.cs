/*
 * Turns a Web Container into a Native Reactive Container. It copies the key, visibility, style and
 * alignment, ensures a content placeholder exists, and then clones every child widget of the
 * source into that placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;
using CustomPlaceholderWidget = ServiceStudio.Model.NRWebWidgets.CustomPlaceholderWidget;

namespace ServiceStudio.Conversions
{
    // @DependsOn(ServiceStudio.Plugin.NRWidgets.Container.Kind)
    internal sealed class ConvertContainer : CustomWidgetAbstractConverter<ConvertContainer, Model.WebWidgets.Container>
    {
        public override AbstractObjectKind SourceKind => AbstractContainerKind<Model.WebWidgets.Container.Kind>.Instance;

        public override AbstractObjectKind TargetKind => Plugin.NRWidgets.Container.Kind.Instance;

        public override void Convert(
            AbstractObject obj,
            IObjectConverter converter,
            Func<string, IImportAdditionalData> sourceAdditionalData,
            ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);

            var widget = this.widget as Plugin.NRWidgets.Container;
            IContainer reactiveWidget = widget;
            AddOriginalKeyMetadata(originalObject.Key.DatabaseValue());
            // Visibility follows the source Display expression. With no Display it defaults to the
            // literal True.
            widget.SetVisible(originalObject.Display?.GetText() ?? "True");

            if (originalObject.Style is not null)
            {
                widget.SetStyle(originalObject.Style.SurroundedInQuotes());
            }

            var contentPlaceholder = widget.ChildPlaceholders
                ?.Where(p => p.TemplateName == "content")
                .FirstIfSingleOrDefault();

            if(contentPlaceholder is null){
                contentPlaceholder = new CustomPlaceholderWidget(widget)
                {
                    TemplateName = "content"
                };
            }

            // The alignment is cast between two enumerations, so values carry over by their
            // underlying number. Both enumerations must keep matching numbering.
            reactiveWidget.Align = (ServiceStudio.Plugin.NRWidgets.Enumerations.Align)originalObject.Align;

            // Children are copied with ToArray, so the loop walks a fixed copy even if cloning
            // changes the source collection. Each clone lands in the content placeholder, whether
            // it was found or newly made above.
            foreach (var child in originalObject.ChildWidgets.ToArray())
            {
                ObjectCloner.CloneObject(child, contentPlaceholder);
            }
        }
    }
}
