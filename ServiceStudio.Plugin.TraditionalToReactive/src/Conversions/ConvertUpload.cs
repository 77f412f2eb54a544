/*
 * Converts a traditional file input into a reactive Upload custom widget, then rebuilds its file
 * binding, style and margins from the source widget. A content placeholder is created before the
 * shared base conversion fills originalObject and widget. The placeholder is emptied when the
 * upload sits inside an instance of the file-upload reference web block. Width, margins and custom
 * style are carried over, and a zero border width is appended unless the source style already sets
 * a border style or width.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using ServiceStudio.Plugin.TraditionalToReactive;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.ObjectKeys;
using CustomPlaceholderWidget = ServiceStudio.Model.NRWebWidgets.CustomPlaceholderWidget;

namespace ServiceStudio.Conversions
{
    internal sealed class ConvertUpload : CustomWidgetAbstractConverter<ConvertUpload, InputFilename>
    {
        public override AbstractObjectKind SourceKind => AbstractTopLevelWidgetWithParentEditRecordKind<InputFilename.Kind>.Instance;
        public override AbstractObjectKind TargetKind => Upload.Kind.Instance;

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            var widgetObj = obj as Upload;

            // Created before base.Convert and held in a local so that its children can be cleared
            // further down.
            CustomPlaceholderWidget placeholder = new CustomPlaceholderWidget(widgetObj)
            {
                TemplateName = "content"
            };
            base.Convert(obj, converter, sourceAdditionalData, warnings);

            // Re-read from the shared widget field that the base converter fills.
            widgetObj = widget as Upload;
            var widgetUpload = widgetObj as IUpload;
            widgetObj.SetVisible("True");
            widgetUpload.Accept = Accept.Any;
            // Both bindings are built from the source widget's name. For example, a source named
            // "Photo" gives "PhotoFile.Content" and "PhotoFile.Filename".
            widgetUpload.SetFileContent(originalObject.Name + "File.Content");
            widgetUpload.SetFileName(originalObject.Name + "File.Filename");
            
            var parent = widgetObj.FindParent<Model.NRWebWidgets.WebBlockInstance>();
            // Keys are compared as strings against the file-upload reference web block key. Only
            // when the enclosing instance uses that block are the placeholder's children deleted.
            if (parent?.SourceWebBlock is not null 
                && (parent?.SourceWebBlock as Model.NewRuntime.ReferenceWebBlock)?.OriginalKey.ToString() == MigrationConstants.ReferenceWebBlockKeyFileUpload.ToString())
            {
                // ToArray takes a snapshot first, so deleting children does not change the
                // sequence being enumerated.
                foreach (var child in placeholder.ChildWidgets.ToArray())
                {
                    child.Delete();
                }
            }


            string originalStyleStr = originalObject.Style;

            (string maxWidth, string columnStyle) = WidgetHtmlStyleConverter.ProcessColumnWidth(originalObject.Width);

            // The max-width part of the processed column width is appended to the inline style
            // only for user-defined widths, whether in columns or not.
            if (originalObject.EffectiveWidth.Equals(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.UserDefinedCols) || originalObject.EffectiveWidth.Equals(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.UserDefined))
            {
                originalStyleStr += !maxWidth.IsNullOrEmpty() ? " " + maxWidth : string.Empty;
            }

            if (!originalStyleStr.IsNullOrEmpty())
            {
                // The inline style is stored quoted, as a text literal.
                widgetObj.SetStyle(originalStyleStr.SurroundedInQuotes());
            }

            // The column style always goes into the extended "style" property, whatever the width
            // type.
            WidgetHtmlStyleConverter.UpsertExtendedProperty(widgetObj, "style", columnStyle, true);

            if (!originalObject.MarginTop.IsNullOrEmpty())
            {
                widget.MarginTop = originalObject.MarginTop;
            }
            if (!originalObject.MarginLeft.IsNullOrEmpty())
            {
                widget.MarginLeft = originalObject.MarginLeft;
            }

            var str = originalObject.CustomStyle ?? string.Empty;

            // Case-insensitive checks for the property name followed by optional whitespace and a
            // colon.
            var hasBorderStyle = Regex.IsMatch(str, @"border-style\s*:", RegexOptions.IgnoreCase);
            var hasBorderWidth = Regex.IsMatch(str, @"border-width\s*:", RegexOptions.IgnoreCase);

            if (!hasBorderStyle && !hasBorderWidth)
            {
                // For example, "color: red" becomes "color: red; border-width: 0px;", and an empty
                // style becomes " border-width: 0px;".
                if (!str.IsNullOrEmpty() && !str.TrimEnd().EndsWith(";"))
                    str += ";";
                str += " border-width: 0px;";
            }

            if (!str.IsNullOrEmpty())
            {
                (widgetObj as AbstractWidget).CustomStyle = str;
            }
        }
    }
}
