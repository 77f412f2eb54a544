/*
 * Relationship is a link between nodes that implements the connector interfaces of action and
 * process flows as well as IReferer. Here it bridges IConnector to the model. Metadata is exposed
 * through a delegate over the Metadata collection, and a missing text-resource collection reads as
 * empty. Metadata objects are created through ModelFactory with this link as the first argument.
 * Translation calls convert the culture before reaching the model's methods. Its link kind is the
 * AbstractLinkKind Instance for its Kind.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
	public static partial class Links
	{
        /// <summary>
        /// Represents links between nodes that are be based on a relationship
        /// </summary>
        public sealed partial class Relationship : AbstractLink, IActionConnector, IProcessConnector, IReferer
        {
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IConnector.Metadata
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IConnector.TextResources
            {
                get
                {
                    var textResourceCollection = TextResources;
                    // Returns an empty sequence rather than null when TextResources or its
                    // Resources is null.
                    return textResourceCollection?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            T BridaNia.Model.IConnector.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the model culture with ToCultureInfo before storing the translation.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public sealed override AbstractLinkKind AbstractLinkKind => AbstractLinkKind<Kind>.Instance;
        }
	}
}
