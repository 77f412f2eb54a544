/*
 * Keeps undoable records of entries added to and removed from the manager's lostTranslations
 * dictionary, together with the XML form of those entries. RegisterOperation and
 * UnregisterOperation mirror each other: each holds either the translation key, while the entry is
 * in the dictionary, or the TranslatedResource itself, while it is out, and Undo and Redo swap
 * between the two. A TranslatedResource is built either as a snapshot of a TextResource and its
 * translations, or by the loader. The loader registers it in the dictionary under its key as soon
 * as it is constructed and fills its other fields afterwards. Its Translation children load the
 * same way: each joins the list first, and its culture and value are read later.
 */
using System.Collections.Generic;
using System.Text;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using BridaNia.MetaModel.Enumerations;
using System.Globalization;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    using Properties = FrameworkConstants.Properties;

    public sealed partial class ESpace
    {
        /// <summary>
        /// This class manages the resources that are lost during the migration statement.
        /// </summary>
        private sealed partial class LostTranslationsManager
        {
            /// <summary>
            /// This class represents a register translation operation.
            /// </summary>
            private partial class RegisterOperation : Operation
            {
                /// <summary>
                /// Exactly one of these two holders is set at a time: the key while the entry is
                /// registered, the resource while the registration is undone.
                /// </summary>
                private ValueHolder<string> translationKey;
                private ValueHolder<TranslatedResource> translatedResource;
                internal LostTranslationsManager lostTranslationsManager;
                /// <summary>
                /// Captures only the key, because Undo fetches the resource from the dictionary
                /// itself, so the key must be present by the first Undo.
                /// </summary>
                internal RegisterOperation(LostTranslationsManager lostTranslationsManager, string translationKey)
                {
                    this.lostTranslationsManager = lostTranslationsManager;
                    this.translationKey = ValueHolderFactory<string>.Create(translationKey);
                }

                /// <summary>
                /// This method creates a new register translation operation and adds it
                /// to the operation manager. 
                /// </summary>
                public static void Create(LostTranslationsManager lostTranslationsManager, string translationKey)
                {
                    // A factory delegate is passed rather than a built operation, so construction
                    // is left to CreateAndAdd, keyed by the owning module's InstanceId.
                    CreateAndAdd(lostTranslationsManager.OwnerESpace.InstanceId, delegate
                    {
                        return new RegisterOperation(lostTranslationsManager, translationKey);
                    });
                }

                /// <summary>
                /// <see cref="Operation.Undo"/>
                /// </summary>
                public override void Undo()
                {
                    // Takes the entry out of the dictionary and keeps the resource in
                    // translatedResource, so that Redo can put it back.
                    string translationKey = this.translationKey.GetValue();
                    TranslatedResource translatedResource = this.lostTranslationsManager.lostTranslations[translationKey];
                    this.lostTranslationsManager.lostTranslations.Remove(translationKey).AndCheckResult();
                    // With the key cleared, a second Undo without a Redo in between has no key to
                    // read, so Undo and Redo must alternate, starting with Undo.
                    this.translationKey = null;
                    this.translatedResource = ValueHolderFactory<TranslatedResource>.Create(translatedResource);
                }

                /// <summary>
                /// <see cref="Operation.Redo"/>
                /// </summary>
                public override void Redo()
                {
                    TranslatedResource translatedResource = this.translatedResource.GetValue();
                    // The entry returns under the resource's own TranslationKey, which matches the
                    // removed key whenever the resource was registered under its TranslationKey,
                    // as the loader constructor does.
                    string translationKey = translatedResource.TranslationKey;
                    this.lostTranslationsManager.lostTranslations.Add(translationKey, translatedResource);
                    this.translationKey = ValueHolderFactory<string>.Create(translationKey);
                    this.translatedResource = null;
                }
                public override void Dispose()
                {
                }
            }

            /// <summary>
            /// This class represents a unregister translation operation.
            /// </summary>
            private partial class UnregisterOperation : Operation
            {
                private ValueHolder<string> translationKey;
                private ValueHolder<TranslatedResource> translatedResource;
                internal LostTranslationsManager lostTranslationsManager;
                internal UnregisterOperation(LostTranslationsManager lostTranslationsManager, string translationKey)
                {
                    this.lostTranslationsManager = lostTranslationsManager;
                    // The resource is read here, so the key must still be in the dictionary when
                    // the operation is created; translationKey stays unset until Undo fills it.
                    this.translatedResource = ValueHolderFactory<TranslatedResource>.Create(lostTranslationsManager.lostTranslations[translationKey]);
                }

                /// <summary>
                /// This method creates a new unregister translation operation and adds it
                /// to the operation manager. 
                /// </summary>
                public static void Create(LostTranslationsManager lostTranslationsManager, string translationKey)
                {
                    CreateAndAdd(lostTranslationsManager.OwnerESpace.InstanceId, delegate
                    {
                        return new UnregisterOperation(lostTranslationsManager, translationKey);
                    });
                }

                /// <summary>
                /// <see cref="Operation.Undo"/>
                /// </summary>
                public override void Undo()
                {
                    // Undo re-adds the captured resource and switches to holding its key, the same
                    // swap as RegisterOperation.Redo; Redo below mirrors RegisterOperation.Undo,
                    // so here too Undo must come first.
                    TranslatedResource translatedResource = this.translatedResource.GetValue();
                    string translationKey = translatedResource.TranslationKey;
                    this.lostTranslationsManager.lostTranslations.Add(translationKey, translatedResource);
                    this.translationKey = ValueHolderFactory<string>.Create(translationKey);
                    this.translatedResource = null;
                }

                /// <summary>
                /// <see cref="Operation.Redo"/>
                /// </summary>
                public override void Redo()
                {
                    string translationKey = this.translationKey.GetValue();
                    TranslatedResource translatedResource = this.lostTranslationsManager.lostTranslations[translationKey];
                    this.lostTranslationsManager.lostTranslations.Remove(translationKey).AndCheckResult();
                    this.translationKey = null;
                    this.translatedResource = ValueHolderFactory<TranslatedResource>.Create(translatedResource);
                }

                /// <summary>
                /// <see cref="Operation.Dispose"/>
                /// </summary>
                public override void Dispose()
                {
                }
            }

            private partial class TranslatedResource : IXmlSerializable
            {
                /// <summary>
                /// The key under which the resource sits in lostTranslations; the loader
                /// constructor reads it before any other attribute, which is why
                /// LoadPropertyAttributes leaves it alone.
                /// </summary>
                public string TranslationKey { get; private set; }
                public string ResourceLocalName { get; private set; }
                public TranslationBehavior TranslationBehavior { get; private set; }
                public string DefaultLangValue { get; private set; }
                /// <summary>
                /// Both constructors set this to a new empty list, and loading and the snapshot
                /// constructor only add to it.
                /// </summary>
                public List<Translation> Translations { get; private set; }

                /// <summary>
                /// Registers the half-built resource under its key before its remaining attributes
                /// are loaded; under the IDictionary.Add contract, a key already present makes this
                /// fail.
                /// </summary>
                public TranslatedResource(OmlLoader loader, IDictionary<string, TranslatedResource> lostTranslationsDictionary)
                {
                    this.Translations = new List<Translation>();
                    this.TranslationKey = loader.GetString(FrameworkConstants.Properties.TranslationKey);
                    lostTranslationsDictionary.Add(this.TranslationKey, this);
                }

                public TranslatedResource(string translationKey, TextResource resource, string defaultValue)
                {
                    this.Translations = new List<Translation>();
                    this.TranslationKey = translationKey;
                    this.ResourceLocalName = resource.Name;
                    this.TranslationBehavior = resource.TranslationBehavior;
                    this.DefaultLangValue = defaultValue;

                    // The nested Translation hides the model type, hence the full name here. Each
                    // model translation becomes a new nested Translation in a new list, so later
                    // additions to or removals from resource.Translations don't reach this list.
                    foreach (ServiceStudio.Model.Translation translation in resource.Translations)
                    {
                        this.Translations.Add(new Translation(translation.Culture, translation.Value));
                    }
                }

                void IXmlSerializable.LoadPropertyAttributes(IObjectAttributeReader loader)
                {
                    // Reads every saved attribute except the key, which the constructor has
                    // already consumed.
                    this.ResourceLocalName = loader.GetString(FrameworkConstants.Properties.Name);
                    this.TranslationBehavior = loader.GetEnum<TranslationBehavior>(FrameworkConstants.Properties.TranslationBehavior);
                    this.DefaultLangValue = loader.GetString(FrameworkConstants.Properties.TranslationValue);
                }

                void IXmlSerializable.LoadPropertyElements(IObjectAttributeReader loader)
                {
                }

                void IXmlSerializable.LoadChildren(IXmlDeserializer loader)
                {
                    // Each child element is handed to a new Translation, whose loader constructor
                    // appends it to this resource's list.
                    loader.LoadChildren("Translations", () => new Translation(loader, this.Translations));
                }

                /// <summary>
                /// Writes the key together with the three attributes LoadPropertyAttributes reads,
                /// so a saved resource reloads with the same values.
                /// </summary>
                void IXmlSerializable.SavePropertyAttributes(IXmlSerializer saver)
                {
                    saver.AddAttribute(FrameworkConstants.Properties.TranslationKey, this.TranslationKey);
                    saver.AddAttribute(FrameworkConstants.Properties.Name, this.ResourceLocalName);
                    saver.AddAttribute(FrameworkConstants.Properties.TranslationBehavior, this.TranslationBehavior);
                    saver.AddAttribute(FrameworkConstants.Properties.TranslationValue, this.DefaultLangValue);
                }

                void IXmlSerializable.SavePropertyElements(IXmlSerializer saver)
                {
                }

                void IXmlSerializable.SaveChildren(IXmlSerializer saver)
                {
                    saver.SaveChildren("Translations", this.Translations);
                }

                string IXmlSerializable.TagName { get { return "TranslatedResource"; } }
            }

            private partial class Translation : IXmlSerializable
            {
                public CultureInfo Culture { get; private set; }
                public string Value { get; private set; }

                /// <summary>
                /// Joins the list before its culture and value are read; both stay null until
                /// LoadPropertyAttributes runs.
                /// </summary>
                public Translation(IXmlDeserializer loader, IList<Translation> translations)
                {
                    translations.Add(this);
                }

                public Translation(CultureInfo culture, string value)
                {
                    this.Culture = culture;
                    this.Value = value;
                }

                void IXmlSerializable.LoadPropertyAttributes(IObjectAttributeReader loader)
                {
                    // The culture is stored by its name: one saved as "pt-PT" is read back through
                    // CultureInfo.GetCultureInfo, which returns a read-only instance and throws
                    // CultureNotFoundException for a name it does not know.
                    this.Culture = CultureInfo.GetCultureInfo(loader.GetString(FrameworkConstants.Properties.Culture));
                    this.Value = loader.GetString(FrameworkConstants.Properties.TranslationValue);
                }

                void IXmlSerializable.LoadPropertyElements(IObjectAttributeReader loader)
                {
                }

                void IXmlSerializable.LoadChildren(IXmlDeserializer loader)
                {
                }

                void IXmlSerializable.SavePropertyAttributes(IXmlSerializer saver)
                {
                    // Culture must be set before saving, since its Name is read here.
                    saver.AddAttribute(FrameworkConstants.Properties.Culture, this.Culture.Name);
                    saver.AddAttribute(FrameworkConstants.Properties.TranslationValue, this.Value);
                }

                void IXmlSerializable.SavePropertyElements(IXmlSerializer saver)
                {
                }

                void IXmlSerializable.SaveChildren(IXmlSerializer saver)
                {
                }

                string IXmlSerializable.TagName { get { return "Translation"; } }
            }
        }
    }
}
