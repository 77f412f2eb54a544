/*
 * Bundles one text resource for export inside the generic handler base: the model object that owns
 * it, its full name, a comment, the default-language text and its translations, all fixed once
 * built.
 */
using System.Collections.Generic;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Model {
    /// <summary>
    /// It defines a common interface for all handlers
    /// </summary>
    public abstract partial class AutoRegistryTextResourcesHandler<ConcreteTextResourcesHandler> : AutoRegistryType<ConcreteTextResourcesHandler>, ITextResourcesHandler
        where ConcreteTextResourcesHandler : AutoRegistryTextResourcesHandler<ConcreteTextResourcesHandler>, new() {
        #region Nested Types

        protected partial struct ResourceToExport {
            public readonly AbstractObject OwnerObject;
            public readonly string FullResourceName;
            public readonly string Comment;
            public readonly string DefaultLanguageValue;
            /// <summary>
            /// Kept as the same sequence object the caller passed; nothing here enumerates or
            /// copies it.
            /// </summary>
            public readonly IEnumerable<Translation> Translations;

            /// <summary>
            /// Every field is readonly, so this constructor is the only place their values are set.
            /// </summary>
            public ResourceToExport(AbstractObject ownerObject, string fullResourceName, string comment, string defaultLanguageValue, IEnumerable<Translation> translations) {
                OwnerObject = ownerObject;
                FullResourceName = fullResourceName;
                Comment = comment;
                DefaultLanguageValue = defaultLanguageValue;
                Translations = translations;
            }
        }

        #endregion
    }
}
