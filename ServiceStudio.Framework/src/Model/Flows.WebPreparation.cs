/*
 * Declares the properties that WebPreparation.Kind reports as thirteen descriptor–metadata pairs,
 * produced lazily in a fixed order. The first six match Decision.Kind: read-only sessions in
 * screens plus the creator, modifier and merger data. The other seven cover content and device
 * cache invalidation dates, content expiration and its unit, caching of content by identity,
 * default language and history navigation mode. Unlike the sibling kinds shown, this kind defines
 * no GetCollections here.
 */
using System.Collections;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using ServiceStudio.Model;
using static ServiceStudio.Model.ProcessNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.CrashAPI;

namespace ServiceStudio.Model {
    public static partial class Flows {
        
        public sealed partial class WebPreparation : AbstractScreenPreparationFlow, BridaNia.Model.UI.Web.IPreparation {

            public sealed partial class Kind : AbstractScreenPreparationFlowKind<Kind> {
            
                /// <summary>Returns a sequence of name-value pairs containing all properties descriptors and metadata.</summary>
                public System.Collections.Generic.IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties() {

                    {
                        // The explicit type arguments give these first six pairs the base types of
                        // the return element.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        // From this line on, the type arguments are inferred from the fields, so
                        // these pairs compile only while the inferred Pair type fits the element
                        // type of the sequence.
                        yield return Pair.Create(ContentCacheInvalidationDatePropertyDescriptor, ContentCacheInvalidationDatePropertyMetadata);
                        yield return Pair.Create(DeviceCacheInvalidationDatePropertyDescriptor, DeviceCacheInvalidationDatePropertyMetadata);
                        yield return Pair.Create(ContentExpirationPropertyDescriptor, ContentExpirationPropertyMetadata);
                        yield return Pair.Create(ContentExpirationUnitPropertyDescriptor, ContentExpirationUnitPropertyMetadata);
                        yield return Pair.Create(ContentCachedByIdentityPropertyDescriptor, ContentCachedByIdentityPropertyMetadata);
                        yield return Pair.Create(DefaultLanguagePropertyDescriptor, DefaultLanguagePropertyMetadata);
                        // History navigation mode is the thirteenth and last pair and ends the
                        // sequence. A property left out of this list is not reported by this kind.
                        yield return Pair.Create(HistoryNavigationModePropertyDescriptor, HistoryNavigationModePropertyMetadata);
                    }
                }
            }
        }
    }
}
