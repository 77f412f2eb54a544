/*
 * Checks an optional feature-override XML file in the resources directory against the known
 * feature toggles. When the file exists, each child of its root is checked twice: a declared kind
 * must match the toggle's actual kind, and an entry without a known non-default kind must hold one
 * of two accepted values. Only the first problem found is reported, by writing its detail to a
 * failure file and showing the message through the runtime. Names of entries that match no toggle
 * are written, one per line, to a separate file, and any exception is reported the same way as a
 * validation error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FeatureManagement;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Messages;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.TaskRunner;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// This Class is responsible for validating the document in the Resources folder that can be used to override features
    /// </summary>
    public class FeaturesOverrideValidator
    {
        /// <summary>
        /// This method validates the presence and content of the features override document from the Resources folder
        /// </summary>
        /// <param name="presenter">The top level presenter</param>
        public void Validate(ITopLevelPresenter presenter)
        {
            // A malformed document, a missing root or any other failure while checking is turned
            // into the exception message below.
            try
            {
                string fileLocation = GetResourcesDirectoryPath(StringResources.LookupString(810));
                if (File.Exists(fileLocation))
                {
                    // Only direct children of the root are examined; nested elements and root
                    // attributes are ignored.
                    IEnumerable<XElement> featuresElements = XDocument.Load(fileLocation).Root.Elements();

                    // Kind errors come before value errors, so a file with one of each shows the
                    // kind error. The sequence is lazy and is evaluated again by Any and by First.
                    IEnumerable<MessageDefinition> fileErrors = new List<IEnumerable<MessageDefinition>>()
                    {
                        GetValidationMessageDefinitionErrors(featuresElements),
                        GetParsingMessageDefinitionErrors(featuresElements)
                    }
                    .SelectMany(c => c);

                    if (fileErrors.Any())
                    {
                        DisplayError(fileErrors.First(), presenter);
                    }

                    // This runs even after an error was shown, so the not-available list is still
                    // written for a file that also has errors.
                    IEnumerable<string> notAvailableFeatures = GetNotAvailableElements(featuresElements);
                    if (notAvailableFeatures.Any())
                    {
                        // Two unknown names a and b produce the text a, a newline, then b. The
                        // file is written only when at least one such name exists.
                        WriteNotAvailableFeaturesFile(string.Join(Environment.NewLine, notAvailableFeatures));
                    }
                }
            }
            catch (Exception exception)
            {
                DisplayError(MessageDefinition.GetMessage(PresenterMessageId.FeaturesOverrideValidatorException, exception.ToString()), presenter);
            }
        }

        /// <summary>
        /// Flags entries whose value matches neither accepted string after trimming and
        /// lower-casing, so " X " and "x" are treated alike. Known toggles with a non-default kind
        /// are skipped. Unknown names fall back to the default kind and are therefore checked.
        /// </summary>
        private IEnumerable<MessageDefinition> GetParsingMessageDefinitionErrors(IEnumerable<XElement> featuresElements)
        {
            return featuresElements
                .Where(xElement =>
                {
                    var featureName = xElement.Attribute(StringResources.LookupString(886))?.Value.ToString();
                    var featureKind = FeaturesProvider.Values.FeatureToggles.ContainsKey(featureName)
                        ? FeaturesProvider.Values.FeatureToggles[featureName].GetKind()
                        : default(FeatureToggleKind);
                    if (featureKind != default(FeatureToggleKind))
                    {
                        return false;
                    }

                    var value = xElement.Value.Trim().ToLower();
                    return value != StringResources.LookupString(906) && value != StringResources.LookupString(908);
                })
                .Select(xElement => MessageDefinition.GetMessage(
                    PresenterMessageId.FeaturesOverrideValidatorValueError,
                    xElement.Attribute(StringResources.LookupString(903))?.Value.ToString(),
                    xElement.Value.ToString()));
        }

        /// <summary>
        /// Flags known toggles whose optional kind attribute differs from the actual kind, compared
        /// as exact case-sensitive strings. An entry without the attribute passes, and unknown
        /// names are left to GetNotAvailableElements.
        /// </summary>
        private static IEnumerable<MessageDefinition> GetValidationMessageDefinitionErrors(IEnumerable<XElement> featuresElements)
        {
            return featuresElements
                .Where(xElement =>
                {
                    var featureName = xElement.Attribute(StringResources.LookupString(923))?.Value.ToString();
                    if (!FeaturesProvider.Values.FeatureToggles.ContainsKey(featureName))
                    {
                        return false;
                    }
                    var featureKind = FeaturesProvider.Values.FeatureToggles[featureName].GetKind();

                    var condition = true;
                    if (xElement.Attribute(StringResources.LookupString(927)) is { } value)
                    {
                        condition = value.Value == featureKind.ToString();
                    }

                    return !condition;
                })
                .Select(xElement =>
                {
                    var featureName = xElement.Attribute(StringResources.LookupString(914))?.Value.ToString();
                    var featureKind = FeaturesProvider.Values.FeatureToggles[featureName].GetKind();
                    // The message carries the feature name, the kind written in the file and the
                    // toggle's actual kind.
                    return MessageDefinition.GetMessage(
                        PresenterMessageId.FeaturesOverrideValidatorKindError,
                        xElement.Attribute(StringResources.LookupString(914))?.Value.ToString(),
                        xElement.Attribute(StringResources.LookupString(918)).Value.ToString(),
                        featureKind.ToString());
                });
        }

        /// <summary>
        /// The message detail is written to the failure file first, then the full message is shown.
        /// </summary>
        private static void DisplayError(MessageDefinition error, ITopLevelPresenter presenter)
        {
            ConvertToFailTextFile(error.Detail);
            ShowError(error, presenter);
        }

        private static void ShowError(MessageDefinition messageDefinition, ITopLevelPresenter presenter)
        {
            TaskRunnerProvider.Instance.Run(() =>
                Runtime.Instance.ShowMessage(
                    presenter,
                    messageDefinition));
        }

        private static void ConvertToFailTextFile(string text)
        {
            string filePathAndName = GetResourcesDirectoryPath(StringResources.LookupString(829));
            // StreamWriter with a path replaces any existing file, so each report overwrites the
            // previous failure text.
            using (StreamWriter sw = new StreamWriter(filePathAndName))
            {
                sw.Write(text);
            }
        }

        private static void WriteNotAvailableFeaturesFile(string text)
        {
            string filePathAndName = GetResourcesDirectoryPath(StringResources.LookupString(859));
            // Overwrites any earlier list instead of appending to it.
            using (StreamWriter sw = new StreamWriter(filePathAndName))
            {
                sw.Write(text);
            }
        }

        /// <summary>
        /// The override document, the failure file and the not-available list are all resolved
        /// inside the runtime's resources directory.
        /// </summary>
        private static string GetResourcesDirectoryPath(string filename)
        {
            return Path.Combine(Runtime.Instance.GetResourcesDirectory(true), filename);
        }

        /// <summary>
        /// Returns the name of each entry whose name is not a toggle key, in document order.
        /// </summary>
        private IEnumerable<string> GetNotAvailableElements(IEnumerable<XElement> feautersElements)
        {
            return feautersElements.Where(e => !FeaturesProvider.Values.FeatureToggles.ContainsKey(e.Attribute(StringResources.LookupString(894))?.Value.ToString()))
                .Select(element => element.Attribute(StringResources.LookupString(882))?.Value.ToString());
        }
    }
}
