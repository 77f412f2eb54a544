/*
 * Imports and exports an eSpace's translated text resources through file-format handlers that
 * register themselves when constructed. A concrete subclass supplies the format-specific Import,
 * which returns a ResourcesToImport keyed by full resource name, and the format-specific Export,
 * which receives the resources chosen by GetResourcesToExport. The public Import creates locales
 * for the imported cultures and writes matching translations onto writable objects. It then
 * removes stored text resources that the second traversal did not visit, and shows messages for
 * truncated values and for imported keys that matched nothing. CanWrite and CanWriteMultiple let
 * subclasses ask before overwriting existing files.
 */
using ServiceStudio.Presenter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model {
    public abstract partial class AutoRegistryTextResourcesHandler<ConcreteTextResourcesHandler> : AutoRegistryType<ConcreteTextResourcesHandler>, ITextResourcesHandler where ConcreteTextResourcesHandler : AutoRegistryTextResourcesHandler<ConcreteTextResourcesHandler>, new() {
        public abstract bool IsSupported { get; }
        public abstract string DisplayName { get; }
        public abstract IEnumerable<string> HandledExtensions { get; }

        /// <summary>
        /// Holds the cultures found in an imported file and, per full resource name, its (culture,
        /// value) pairs. GetTranslations returns an empty sequence for an unknown name.
        /// AddTranslations uses Dictionary.Add, so adding the same name twice throws
        /// ArgumentException.
        /// </summary>
        protected class ResourcesToImport {
            public IList<CultureInfo> Cultures => cultures;
            public IEnumerable<Tuple<CultureInfo, string>> GetTranslations(string fullResourceName) => resources.GetValueOrDefault(fullResourceName) ?? Enumerable.Empty<Tuple<CultureInfo, string>>();
            public void AddTranslations(string fullResourceName, IEnumerable<Tuple<CultureInfo, string>> translations) => resources.Add(fullResourceName, translations as IEnumerable<Tuple<CultureInfo, string>>);
            public IEnumerable<string> AllKeys => resources.Keys;
            readonly List<CultureInfo> cultures = new List<CultureInfo>();
            readonly Dictionary<string, IEnumerable<Tuple<CultureInfo, string>>> resources = new Dictionary<string, IEnumerable<Tuple<CultureInfo, string>>>();
        }

        protected abstract ResourcesToImport Import(IBaseAggregatorPresenter aggregator, string filename, string eSpaceName);

        protected abstract void Export(IBaseAggregatorPresenter aggregator, string outputFolder, string eSpaceName, IList<CultureInfo> culturesToExport, IEnumerable<ResourceToExport> resources);

        /// <summary>
        /// Registration happens in the base constructor, so every constructed instance of a
        /// concrete handler is offered to TextResourcesHandler.Register. Register reads the
        /// abstract IsSupported and HandledExtensions before the derived constructor body has run.
        /// </summary>
        protected AutoRegistryTextResourcesHandler() {
            TextResourcesHandler.Register(this);
        }

        public void Import(IBaseAggregatorPresenter aggregator, ESpace eSpace, string filename) {
            ResourcesToImport resources = Import(aggregator, filename, eSpace.Name);

            // Ensures a locale exists for every imported culture before any translation for it is
            // written.
            resources.Cultures.Apply(c => eSpace.GetOrCreateLocale(c));

            List<string> truncatedElements = new List<string>();
            // Starts with every imported key; each key matched by an object's resource name is
            // removed below, so whatever remains is reported as unmatched.
            HashSet<string> unmatchedWorkbookKeys = new HashSet<string>(resources.AllKeys);

            // Collects every stored text resource of writable objects by full name; whatever is
            // not visited by the loop below is treated as stale and removed afterwards. Add throws
            // if two objects yield the same full name.
            Dictionary<string, Pair<AbstractObject, TextResource>> textResources = new Dictionary<string, Pair<AbstractObject, TextResource>>();
            eSpace.DoForSelfAndAllChildren(obj => {
                if (obj.TextResources != null && !obj.IsReadOnly) {
                    obj.TextResources.Resources.Apply(r => textResources.Add(obj.GetFullResourceName(r.Name), new Pair<AbstractObject, TextResource>(obj, r)));
                }
            });

            eSpace.DoForSelfAndAllChildren(obj => {
                // Read-only objects are not visited; their resources were never collected into
                // textResources, so they are kept as they are.
                if (obj.AbstractObjectKind.StoresTextResources && !obj.IsReadOnly) {
                    obj.ApplyToTextResources((name, type, defaultLangValue) => {
                        string fullResourceName = obj.GetFullResourceName(name);

                        // This is used to report resources that weren't matched in the xslx file
                        unmatchedWorkbookKeys.Remove(fullResourceName);

                        // A name absent from the file yields an empty sequence, so no translation
                        // changes, but the resource is still removed from textResources below and
                        // therefore kept.
                        IEnumerable<Tuple<CultureInfo, string>> translations = resources.GetTranslations(fullResourceName);

                        // Marks the stored resource as still in use so the cleanup after both
                        // traversals does not delete it.
                        textResources.Remove(fullResourceName);

                        foreach(CultureInfo culture in resources.Cultures) {
                            // Only cultures present for this key are written; a culture missing
                            // for this key leaves the object's existing translation untouched.
                            Tuple<CultureInfo, string> translation = translations.FirstOrDefault(t => t.Item1.Equals(culture));
                            if (translation != null) {
                                // A true result from the object's CreateOrUpdateTranslation is
                                // recorded here and reported with the maximum-length message.
                                if(obj.CreateOrUpdateTranslation(culture, name, translation == null ? null : translation.Item2)) {
                                    truncatedElements.Add(fullResourceName);
                                }
                            }
                        }
                    });
                }
            });

            // Whatever is left belongs to a writable object but was not reported by any name in
            // the second traversal, so it is deleted from its owner.
            textResources.Values.Apply(obj => obj.First.TextResources.RemoveTextResource(obj.Second));

            if (!truncatedElements.IsEmpty()) {
                Runtime.Instance.ShowMessage(
                    aggregator,
                    ModelMessageId.LangResource_ErrorMaxLength,
                    truncatedElements.StrCat("\n")
                );
            }
            if (unmatchedWorkbookKeys.Count > 0) {
                Runtime.Instance.ShowMessage(
                    aggregator,
                    ModelMessageId.LangResource_UnmatchedRows,
                    unmatchedWorkbookKeys.StrCat("\n")
                );
            }
        }

        /// <summary>
        /// Sorting by comment, then by full name, groups the exported resources by object path. For
        /// example, "A / B - Label" sorts before "A / C".
        /// </summary>
        public void Export(IBaseAggregatorPresenter aggregator, ESpace eSpace, IList<CultureInfo> culturesToExport, string outputFolder) {
            Export(aggregator, outputFolder, eSpace.Name, culturesToExport, GetResourcesToExport(eSpace).OrderBy(r => r.Comment).ThenBy(r => r.FullResourceName));
        }

        /// <summary>
        /// A property yields " - name", which is appended to the object path. A literal yields
        /// null, and since string concatenation treats null as empty, the comment is then the path
        /// alone. Any other type throws.
        /// </summary>
        private static string GetResourceComment(TextResourceType type, string name) {
            switch (type) {
                case TextResourceType.Property:
                    return " - " + name;

                case TextResourceType.ExpressionTextLiteral:
                case TextResourceType.JavaScriptTextLiteral:
                    return null;
            }

            throw new InvalidOperationException("There's a case missing in this switch");
        }

        /// <summary>
        /// Selects only translations the object kind reports as user-visible and whose behavior is
        /// Translate. A resource with no stored TextResource is exported with an empty translation
        /// list.
        /// </summary>
        private static IEnumerable<ResourceToExport> GetResourcesToExport(ESpace eSpace) {
            List<ResourceToExport> resourcesToExport = new List<ResourceToExport>();
            eSpace.ApplyToTextResources((obj, name, type, defaultLangValue) => {
                if (obj.AbstractObjectKind.IsTranslationUserVisible(name, type, defaultLangValue)) {
                    TextResource textResource = obj.GetTextResource(name);
                    if (obj.GetTranslationBehavior(textResource, name) == BridaNia.MetaModel.Enumerations.TranslationBehavior.Translate) {
                        resourcesToExport.Add(new ResourceToExport(
                            obj,
                            obj.GetFullResourceName(name),
                            obj.GetPath().StrCat(" / ") + GetResourceComment(type, name),
                            defaultLangValue,
                            textResource == null ? Enumerable.Empty<Translation>() : textResource.Translations
                        ));
                    }
                }
            });
            return resourcesToExport;
        }

        /// <summary>
        /// Prompts at most once, as soon as any path exists, and returns true only on a Yes answer.
        /// It returns true without prompting when no path exists, including for an empty array.
        /// </summary>
        protected static bool CanWriteMultiple(IBaseAggregatorPresenter aggregator, string[] paths, MessageId messageId) {
            for (int i = 0; i < paths.Length; i++) {
                if (File.Exists(paths[i])) {
                    return Runtime.Instance.ShowMessage(aggregator, messageId) == ShowMessageResult.Yes;
                }
            }
            return true;
        }
        /// <summary>
        /// Like CanWriteMultiple for one path, but the path is passed to the message.
        /// </summary>
        protected static bool CanWrite(IBaseAggregatorPresenter aggregator, string path, MessageId messageId) {
            bool canWrite = true;
            if (File.Exists(path)) {
                canWrite = Runtime.Instance.ShowMessage(aggregator, messageId, path) == ShowMessageResult.Yes;
            }
            return canWrite;
        }
    }
}
