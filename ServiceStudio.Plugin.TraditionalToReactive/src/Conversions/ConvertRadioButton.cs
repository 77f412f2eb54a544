/*
 * Turns a legacy radio button into a radio group that holds one new radio button, so one source
 * widget becomes two target widgets. After the base conversion, it stores the source key as
 * metadata and builds the button inside the group's "content" placeholder. It then empties the
 * button's first placeholder and copies the source properties, splitting them between the group
 * and the button.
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
    internal sealed class ConvertRadioButton : CustomWidgetAbstractConverter<ConvertRadioButton, ServiceStudio.Model.WebWidgets.RadioButton>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractTopLevelWidgetWithParentEditRecordKind<ServiceStudio.Model.WebWidgets.RadioButton.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return RadioGroup.Kind.Instance; }
        }

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            // This must come first, because every later step reads widget and originalObject,
            // which this class never assigns itself.
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var target = widget as RadioGroup;
            IRadioGroup radioGroupTarget = target;

            AddOriginalKeyMetadata(((AbstractObject)originalObject).Key.DatabaseValue());

            // true.ToString() gives the text "True", so the group is made visible through a text
            // value.
            target.SetVisible(true.ToString());
            // If the lookup returns a placeholder with template name "content", it is reused. If
            // ChildPlaceholders is null or the lookup returns default, a new "content" placeholder
            // is created on the group.
            CustomPlaceholderWidget placeholder = target.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault() ??
                                                  new CustomPlaceholderWidget(target)
                                                  {
                                                      TemplateName = "content"
                                                  };
            var radioButton = new ServiceStudio.Plugin.NRWidgets.RadioButton(placeholder, ((AbstractObject)originalObject).Name);
            IRadioButton radioButtonTarget = radioButton;
            radioButton.SetVisible(true.ToString());
            radioButton.SetCustomObjectImplKeyMigration(new Guid("874b4dd3-0e62-63b2-9a25-a9b5067532cb"));
            radioButton.SynchronizeCustomProperties(false);

            // Deletes whatever widgets the button's first placeholder holds after
            // SynchronizeCustomProperties(false). First throws if the button has no placeholder.
            foreach (ServiceStudio.Model.NRWebWidgets.AbstractTopLevelWidget abstractTopLevelWidget in radioButton.ChildPlaceholders.First().ChildWidgets)
            {
                abstractTopLevelWidget.Delete();
            }

            if (!((AbstractObject)originalObject).Name.IsNullOrEmpty())
            {
                // An empty name leaves the group's name untouched. A source named "Gender" gives
                // the group "GenderGroup" and the button "Gender".
                target.SetName($"{((AbstractObject)originalObject).Name}Group");
            }

            if (originalObject.Variable != null)
            {
                // Variable and Enabled go to the group, while selected value, style, Enabled and
                // Visible go to the button, so Enabled ends up on both.
                radioGroupTarget.SetVariable(originalObject.Variable.GetText());
            }

            if (((AbstractTopLevelWidgetWithParentEditRecord)originalObject).Enabled != null)
            {
                radioGroupTarget.SetEnabled(((AbstractTopLevelWidgetWithParentEditRecord)originalObject).Enabled.GetText());
            }

            if (originalObject.SelectedValue != null)
            {
                radioButtonTarget.SetValue(originalObject.SelectedValue.GetText());
            }

            if (!((AbstractTopLevelWidgetWithParentEditRecord)originalObject).Style.IsNullOrEmpty())
            {
                // Only a non-empty style is copied, and it is set in the form returned by
                // SurroundedInQuotes.
                radioButtonTarget.SetStyle(((AbstractTopLevelWidgetWithParentEditRecord)originalObject).Style.SurroundedInQuotes());
            }

            if (((AbstractTopLevelWidgetWithParentEditRecord)originalObject).Enabled != null)
            {
                radioButtonTarget.SetEnabled(((AbstractTopLevelWidgetWithParentEditRecord)originalObject).Enabled.GetText());
            }

            if (((AbstractTopLevelWidgetWithParentEditRecord)originalObject).Visible != null)
            {
                radioButtonTarget.SetVisible(((AbstractTopLevelWidgetWithParentEditRecord)originalObject).Visible.GetText());
            }

            // Each extended property is added to the inner button, not the group, by attribute
            // name with its value's text.
            foreach (ExtendedProperty extendedProperty in ((AbstractTopLevelWidgetWithParentEditRecord)originalObject).ExtendedProperties)
            {
                ((ServiceStudio.PluginAPI.Model.UI.ICustomWidget)radioButton).AddExtendedProperty(extendedProperty.AttributeName, extendedProperty.Value.GetText());
            }
        }
    }
}
