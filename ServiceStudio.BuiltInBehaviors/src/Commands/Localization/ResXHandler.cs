/*
 * Exports an eSpace's text resources as resX files, one for the default language and one for each
 * requested culture, built with ExtendedResXResourceWriter. The handler is offered only when
 * running on .NET Framework, and importing is refused. Export builds the file names, asks once
 * whether they may be overwritten, adds every resource to every writer, then closes all writers
 * inside the block that catches save errors.
 */
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Commands.Localization
{
    using BridaNia.Model.Implementation;
    using ServiceStudio;
    using ServiceStudio.Model;
    using ServiceStudio.Presenter;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    public class ResXHandler : AutoRegistryTextResourcesHandler<ResXHandler>
    {
        public override bool IsSupported => Runtime.IsRunningOnDotNetFramework;

        public override string DisplayName => "resX (.NET resource format)";

        public override IEnumerable<string> HandledExtensions => handledExtensions;

        static readonly string[] handledExtensions = new[] { "resX" };

        static IExtendedResourceWriter CreateWriter(string filename)
        {
            return new ExtendedResXResourceWriter(filename);
        }

        static string GetWriterFileName(string eSpaceName, string outputFolder, string cultureName)
        {
            // A null cultureName stands for the default-language file. Names come from
            // Localization.GetTextResourcesFilename with compiled set to false.
            return outputFolder + Path.DirectorySeparatorChar + Localization.GetTextResourcesFilename(eSpaceName, cultureName, compiled: false);
        }

        /// <summary>
        /// resX files are only written by this handler, never read back.
        /// </summary>
        protected override ResourcesToImport Import(IBaseAggregatorPresenter aggregator, string filename, string eSpaceName)
        {
            throw new NotSupportedException("Importing language resources from a resX file is not supported.");
        }

        protected override void Export(IBaseAggregatorPresenter aggregator, string outputFolder, string eSpaceName, IList<CultureInfo> culturesToExport, IEnumerable<ResourceToExport> resources)
        {
            // Index 0 holds the default-language file and index i + 1 the file for culture i, so
            // cultures [pt-PT, es-ES] give three names. langWriters below follows the same offset.
            var filenames = new string[culturesToExport.Count() + 1];
            filenames[0] = GetWriterFileName(eSpaceName, outputFolder, null);
            for (var i = 0; i < culturesToExport.Count(); i++)
            {
                filenames[i + 1] = GetWriterFileName(eSpaceName, outputFolder, culturesToExport[i].Name);
            }

            if (CanWriteMultiple(aggregator, filenames, CommandMessageId.LangResource_MultipleFilesOverwrite))
            {
                var defaultLangWriter = CreateWriter(filenames[0]);
                var langWriters = new IExtendedResourceWriter[culturesToExport.Count()];
                for (var i = 0; i < culturesToExport.Count(); i++)
                {
                    langWriters[i] = CreateWriter(filenames[i + 1]);
                }
                foreach (var resource in resources)
                {
                    // Every file gets each resource under the same full name and comment, so the
                    // culture files hold the same keys as the default file. A missing translation
                    // is written as an empty string.
                    defaultLangWriter.AddResource(resource.FullResourceName, resource.DefaultLanguageValue, resource.Comment);
                    for (var i = 0; i < culturesToExport.Count(); i++)
                    {
                        var culture = culturesToExport[i];
                        var translation = resource.Translations.FirstOrDefault(t => t.Culture.Equals(culture));
                        langWriters[i].AddResource(resource.FullResourceName, translation == null ? "" : translation.Value, resource.Comment);
                    }
                }

                // An error from any Close aborts the command with the exception message. The
                // success message lists all file names, passed to StrCat with a newline separator.
                try
                {
                    defaultLangWriter.Close();
                    langWriters.Apply(w => { w.Close(); });
                }
                catch (Exception e)
                {
                    throw new AbortCommandException(CommandResult.ShowMessage(CommandMessageId.LangResource_ErrorSavingResx, e.Message));
                }
                Runtime.Instance.ShowMessage(aggregator, ServiceStudio.Commands.CommandMessageId.LangResource_FileExported, filenames.StrCat("\n"));
            }
        }
    }
}
