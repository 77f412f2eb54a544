/*
 * Imports and exports an eSpace's text resources as an Excel sheet, with the translation for each
 * culture in its own column to the right of the default-language column. Import finds the header
 * row by its key cell, reads culture names rightward from the default-language header, then
 * collects per-key translations row by row into a ResourcesToImport. Export fills an embedded .xls
 * template: it locates the same header cells, writes the culture headers, adds one styled row per
 * resource and saves after the overwrite check.
 */
namespace ServiceStudio.Commands.Localization
{
    using BridaNia.RuntimeCommon;
    using BridaNia.Spreadsheet;
    using ServiceStudio;
    using ServiceStudio.Model;
    using ServiceStudio.Presenter;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;

    public class ExcelHandler : AutoRegistryTextResourcesHandler<ExcelHandler>
    {
        /// <summary>
        /// These are the header texts searched for in the sheet. Import needs only the key and
        /// default-language headers, while export also looks up the location and max-length headers
        /// in the template.
        /// </summary>
        private const string KeyHeaderCellContent = "key";
        private const string CommentHeaderCellContent = "Location";
        private const string DefaultLanguageHeaderCellContent = "Text to be translated";
        private const string MaxLenthHeaderCellContent = "Max Length";
       
        public override bool IsSupported => true;

        public override string DisplayName => "Excel";

        public override IEnumerable<string> HandledExtensions => handledExtensions;

        static readonly Type templateOwnerType = typeof(ExcelHandler);
        

        static readonly string ExcelTemplateLocation = "Commands.Localization";
        static readonly string ExcelTemplateFileName = "LanguageTemplate.xls";

        static readonly string[] handledExtensions = new[] { "xls", "xlsx" };

        public ExcelHandler()
        {
            // Registering CodePagesEncodingProvider makes the legacy code-page encodings available
            // to Encoding on .NET Core and later, and the registration is process-wide.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        protected override ResourcesToImport Import(IBaseAggregatorPresenter aggregator, string filename, string eSpaceName)
        {
            var importInfo = new ResourcesToImport();
            using (var reader = new ExcelService().CreateReader(filename))
            {
                int headerRow, keyColumn, defaultLanguageColumn;
                // Any exception while finding the key header is reported as a wrong-format message
                // and aborts the command.
                try
                {
                    reader.GetCellPosition(KeyHeaderCellContent, out headerRow, out keyColumn);
                }
                catch
                {
                    throw new AbortCommandException(CommandResult.ShowMessage(CommandMessageId.LangResource_WrongExcelFormat));
                }
                try
                {
                    reader.GetCellPosition(DefaultLanguageHeaderCellContent, headerRow, out defaultLanguageColumn);
                }
                catch
                {
                    // Reject this importing format if it does not contain the default language column.
                    throw new AbortCommandException(CommandResult.ShowMessage(CommandMessageId.LangResource_WrongExcelFormat));
                }

                // Culture headers start right after the default-language column and run rightward
                // until the first null or blank cell. For headers "Text to be translated",
                // "pt-PT", "es-ES" and then an empty cell, Cultures becomes [pt-PT, es-ES]. A name
                // that CultureInfo cannot resolve aborts the whole import and names the bad
                // header.
                int cultureColumn = defaultLanguageColumn + 1;
                reader.SetRow(headerRow);
                while (true)
                {
                    var currentValue = reader.GetValueAsObject(cultureColumn);
                    if (currentValue == null)
                    {
                        break;
                    }

                    string cultureString = currentValue.ToString();
                    if (StringUtils.IsEmpty(cultureString))
                    {
                        break;
                    }

                    CultureInfo cultureInfo;
                    try
                    {
                        cultureInfo = CultureInfo.GetCultureInfo(cultureString);
                    }
                    catch
                    {
                        throw new AbortCommandException(CommandResult.ShowMessage(CommandMessageId.LangResource_WrongCultureName, cultureString));
                    }

                    importInfo.Cultures.Add(cultureInfo);

                    cultureColumn++;
                }

                // Data rows start below the header and end at the first row SetRow rejects or
                // whose key cell is null; a key cell holding an empty string does not stop the
                // loop.
                int currentRowIdx = headerRow + 1;
                List<Tuple<CultureInfo, string>> translations = [];
                while (reader.SetRow(currentRowIdx))
                {
                    var currentValue = reader.GetValueAsObject(keyColumn);
                    if (currentValue == null)
                    {
                        break;
                    }

                    string key = currentValue.ToString();

                    // A new list is made instead of clearing the old one, so a list already passed
                    // to AddTranslations for an earlier row is never changed afterwards. An empty
                    // list left by a row without translations is simply reused.
                    if (!translations.IsEmpty())
                    {
                        translations = [];
                    }

                    // Translations should be all in sequence, so we will just fetch the translations in the column proceeding the source column
                    for (int i = 0; i < importInfo.Cultures.Count; i++)
                    {
                        // Culture i is read from column defaultLanguageColumn + 1 + i, the same
                        // column its header came from, so the order of Cultures and the columns
                        // stay matched. Null and blank cells are skipped, so a missing translation
                        // leaves that culture out for this key rather than importing an empty
                        // text.
                        var valueObject = reader.GetValueAsObject(defaultLanguageColumn + i + 1);

                        if (valueObject == null)
                        {
                            continue;
                        }

                        string text = valueObject.ToString();

                        if (StringUtils.IsEmpty(text))
                        {
                            continue;
                        }

                        translations.Add(Tuple.Create(importInfo.Cultures[i], text));
                    }

                    // Keys with no translation in any culture are not added.
                    if (!translations.IsEmpty())
                    {
                        importInfo.AddTranslations(key, translations);
                    }

                    currentRowIdx++;
                }
            }
            return importInfo;
        }

        protected override void Export(IBaseAggregatorPresenter aggregator, string outputFolder, string eSpaceName, IList<CultureInfo> culturesToExport, IEnumerable<ResourceToExport> resources)
        {
            // For folder "out" and eSpace "Shop" this gives "out", the separator, then
            // "ShopLanguage.xls".
            string filename = outputFolder + Path.DirectorySeparatorChar + eSpaceName + "Language.xls";

            // The template is an embedded resource named after the assembly's main module file
            // name without its extension, followed by
            // ".Commands.Localization.LanguageTemplate.xls".
            using (var stream = templateOwnerType.Assembly.GetManifestResourceStream(Path.GetFileNameWithoutExtension(templateOwnerType.Assembly.ManifestModule.Name) + "." + ExcelTemplateLocation + "." + ExcelTemplateFileName))
            {
                var excelWriter = new ExcelService().CreateWriter(stream);

                int headerRow;
                int keyColumn;
                excelWriter.GetCellPosition(KeyHeaderCellContent, out headerRow, out keyColumn);

                int commentColumn;
                excelWriter.GetCellPosition(CommentHeaderCellContent, headerRow, out commentColumn);

                int maxLengthColumn;
                excelWriter.GetCellPosition(MaxLenthHeaderCellContent, headerRow, out maxLengthColumn);

                int defaultLanguageColumn;
                excelWriter.GetCellPosition(DefaultLanguageHeaderCellContent, headerRow, out defaultLanguageColumn);

                if (culturesToExport.IsEmpty())
                {
                    // Just delete the column,  make the rows copy it's format on the get go.
                    excelWriter.DeleteColumn(defaultLanguageColumn + 1);
                }
                // Culture headers are written from the column right after the default-language
                // header. Each culture's Name goes into the next cell and takes the
                // default-language header's style and column width.
                excelWriter.CreateRow(headerRow, defaultLanguageColumn + 1);
                for (var i = 0; i < culturesToExport.Count(); i++)
                {
                    excelWriter.CreateCell(culturesToExport[i].Name);
                    excelWriter.CopyStyle(headerRow, defaultLanguageColumn + i + 1, headerRow, defaultLanguageColumn);
                    excelWriter.CopyColumnWidth(defaultLanguageColumn + i + 1, defaultLanguageColumn);
                }

                int currentRowIdx = 1;
                foreach (var resource in resources)
                {
                    // currentRowIdx starts at 1, so the first resource lands on the row just below
                    // the header, the row whose styles every data row copies. The four CreateCell
                    // calls are paired with styles for keyColumn, commentColumn, maxLengthColumn
                    // and defaultLanguageColumn in that order, so the template is expected to hold
                    // those columns side by side in that order.
                    excelWriter.CreateRow(headerRow + currentRowIdx, keyColumn);

                    excelWriter.CreateCell(resource.FullResourceName);
                    excelWriter.CopyStyle(headerRow + currentRowIdx, keyColumn, headerRow + 1, keyColumn);

                    excelWriter.CreateCell(resource.Comment);
                    excelWriter.CopyStyle(headerRow + currentRowIdx, commentColumn, headerRow + 1, commentColumn);

                    // A positive limit such as 50 is written as a number cell; zero or less gives
                    // an empty string.
                    excelWriter.CreateCell(resource.OwnerObject.TextResourcesMaxLength > 0 ? (object)resource.OwnerObject.TextResourcesMaxLength : "");
                    excelWriter.CopyStyle(headerRow + currentRowIdx, maxLengthColumn, headerRow + 1, maxLengthColumn);

                    excelWriter.CreateCell(resource.DefaultLanguageValue);
                    excelWriter.CopyStyle(headerRow + currentRowIdx, defaultLanguageColumn, headerRow + 1, defaultLanguageColumn);

                    for (var i = 0; i < culturesToExport.Count(); i++)
                    {
                        var culture = culturesToExport[i];
                        // Uses the first translation for the culture, and a culture without one
                        // gets an empty cell. Its style comes from the first culture column of the
                        // row below the header.
                        var translation = resource.Translations.FirstOrDefault(t => t.Culture.Equals(culture));
                        excelWriter.CreateCell(translation == null ? "" : translation.Value);
                        excelWriter.CopyStyle(headerRow + currentRowIdx, defaultLanguageColumn + i + 1, headerRow + 1, defaultLanguageColumn + 1);
                    }

                    currentRowIdx++;
                }

                // The file is written only when CanWrite, given the overwrite message id, returns
                // true; otherwise the method ends without saving or showing a message. Save errors
                // abort with the exception text, and success shows the file name.
                if (CanWrite(aggregator, filename, CommandMessageId.LangResource_FileOverwrite))
                {
                    try
                    {
                        excelWriter.Write(filename);
                    }
                    catch (Exception e)
                    {
                        throw new AbortCommandException(CommandResult.ShowMessage(CommandMessageId.LangResource_ErrorSavingExcel, e.Message));
                    }
                    Runtime.Instance.ShowMessage(aggregator, ServiceStudio.Commands.CommandMessageId.LangResource_FileExported, filename);
                }
            }
        }
    }
}
