/*
 * Records a text widget in edit mode as the widget's path followed by "/start_length", describing
 * the text selection. Decoding reads these parts back from the end of the string and resolves the
 * widget from the path.
 */
using BridaNia.RuntimeCommon;
using ObfuscationProperties = BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using System;

namespace ServiceStudio.Presenter.Recorder
{
    public class TextWidgetInEditModeCommandTargetSerializer : AutoRegistryRecordableSerializer<TextWidgetInEditModeCommandTargetSerializer, IWidgetWithEditableTextInEditModeCommandTarget>
    {
        protected override string Encode(IWidgetWithEditableTextInEditModeCommandTarget recordable) =>
            AutoRegistryRecordableSerializer.GetPathWithParent(recordable.WidgetWithEditableText.AsAbstractObject) + @"/" + recordable.SelectionStart.ToString() + @"_" + recordable.SelectedText.Length.ToString();


        protected override IWidgetWithEditableTextInEditModeCommandTarget Decode(AbstractObject owner, IPresenter forPresenter, string recorded)
        {
            // Digits contain no underscore, so the last underscore is always the separator in the
            // trailing "start_length" suffix, even if the path has underscores.
            var lastUnderscore = recorded.LastIndexOf(@"_");
            // Searching backwards from the underscore finds the slash just before the start value.
            // For "A/B/5_3" that gives underscore 5 and slash 3, so the owner is "A/B", the start
            // is "5" and the length is "3".
            var lastSlash = recorded.LastIndexOf(@"/", lastUnderscore);

            var ownerPath = StringUtils.Left(recorded, lastSlash);
            var selection = recorded.Substring(lastUnderscore + @"_".Length);
            var selectionStart = Int32.Parse(recorded.Substring(lastSlash + @"/".Length, lastUnderscore - lastSlash - @"/".Length), System.Globalization.CultureInfo.InvariantCulture);
            var selectionLength = Int32.Parse(selection, System.Globalization.CultureInfo.InvariantCulture);

            // The cast throws if the resolved object is not an AbstractWidget.
            var widget = (AbstractWidget)AutoRegistryRecordableSerializer.GetObject(owner, ownerPath);

            return null;
        }
    }
}
