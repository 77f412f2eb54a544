/*
 * Adds members to several SMSWidgets widget classes: collection-metadata and contents enumerators,
 * property descriptors paired with their metadata, scope entries that give expressions the runtime
 * properties of a widget, and one XML serialization tweak. Every enumerator here is an iterator,
 * so its body runs only when a caller starts enumerating, not when the member is called. The scope
 * entries resolve the types of their properties through delegates. Because of this, a property's
 * type is read from the widget's current record type or record definition when it is asked for,
 * and an unknown record type stands in when none is bound.
 */
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public sealed partial class Text
        {
            // moved from SMSWidgets.Text.cs: collection metadata by selector type, constrained to ESpaceElementSelector (declared nowhere); nothing calls it
            /// <summary>
            /// List of the owned collections' metadata.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CustomRuleCollectionsMetadata<Type>( ) where Type : ESpaceElementSelector, IObject
            {
                // The test is exact type equality: only Type being IIntermediateObject itself
                // yields MetadataCollectionMetadata, and a class that merely implements it goes to
                // the else branch.
                if ( typeof( Type ) == typeof( IIntermediateObject ) )
                {
                    yield return MetadataCollectionMetadata;
                }
                else
                {
                    // Any other type is only passed to the selector-type check, and the sequence
                    // stays empty; as an iterator, the check runs only once enumeration begins.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector( typeof( Type ) );
                    yield break;
                }
            }
        }

        public sealed partial class ShowRecord
        {
            // moved from SMSWidgets.ShowRecord.cs: a Contents override no base declares (AbstractTopLevelWidget has no Contents)
            /// <summary>
            /// Lists what this widget contains: everything the base class yields, then the Type and
            /// MasterEntity objects when they are set. Anything that walks the contents sees the
            /// base contents first.
            /// </summary>
            public override IEnumerable<AbstractObject> Contents
            {
                get
                {
                    // The order is fixed: base contents first, then Type, then MasterEntity. Each
                    // of the last two is skipped when null, so a widget with neither yields
                    // exactly the base contents.
                    foreach( AbstractObject o in base.Contents ) yield return o;
                    if( Type != null ) yield return Type;
                    if( MasterEntity != null ) yield return MasterEntity;
                }
            }
        }

        /// <summary>
        /// Defines a record list.
        /// </summary>
        public sealed partial class ListRecords : AbstractTopLevelWidget, IRecordListCompositeWidget
        {
            #region Serializable Properties

            /// <summary>
            /// The HTML tag that wraps the record list.
            /// </summary>
            public static PropertyDescriptor WrapTagPropertyDescriptor
                = new ShadowPropertyDescriptor(AbstractWidget.HtmlTagPropertyDescriptor, x => x["WrapTag"] is not null, x => x["WrapTag"]);
            /// <summary>
            /// Static field initializers run in textual order, so the descriptor above must stay
            /// before this line or the metadata would be built from null. The descriptor shadows
            /// HtmlTag, and its two lambdas test for and read a "WrapTag" entry.
            /// </summary>
            public static PropertyMetadata WrapTagPropertyMetadata = PropertyMetadata.CreateFromDescriptor(WrapTagPropertyDescriptor);
            #endregion

            /// <summary>
            /// Record lists use the browser-only custom style metadata as their platform-dependent
            /// custom style.
            /// </summary>
            protected override PropertyMetadata CustomStylePropertyMetadataPlatformDependent { get { return CustomStylePropertyMetadataBrowserOnly; } }

            private partial class ListRecordsScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                // moved from SMSWidgets.ListRecords.Kind.cs: a Properties enumerator no base declares (the built entry gives
                // the same List/LineCount/StartIndex through GetRuntimeProperties, SMSWidgets.ListRecords.cs)
                public override System.Collections.Generic.IEnumerator<ServiceStudio.Scope.ScopeEntry> Properties {
                    get {
                        // Only the List property gets its type through a delegate, so that type
                        // follows the widget's current Type each time it is resolved. LineCount
                        // and StartIndex are fixed as Integer.
                        yield return new ServiceStudio.Scope.RuntimeProperty((ServiceStudio.Scope.ScopeEntry)this, this.context, "List", false, (System.Func<AbstractType>)(() => {
                            ListType listType = this.Owner.Type;
                            // With no list type bound, the unknown record list type of the eSpace
                            // is returned instead of null, so scope lookups still get a type.
                            if (listType == null)
                            {
                                listType = BasicTypes.GetUnknownRecordListType(this.OwnerESpace);
                            }
                            return listType;
                        }));
                        yield return new ServiceStudio.Scope.RuntimeProperty((ServiceStudio.Scope.ScopeEntry)this, this.context, "LineCount", true, BridaNia.RuntimeCommon.TypeKind.Integer);
                        yield return new ServiceStudio.Scope.RuntimeProperty((ServiceStudio.Scope.ScopeEntry)this, this.context, "StartIndex", true, BridaNia.RuntimeCommon.TypeKind.Integer);
                    }
                }
                /// <summary>
                /// Four properties are always yielded. SourceRecord is added only when the record
                /// definition has a source record that is not unknown: a definition whose
                /// SourceRecord is null or IsUnknown yields just the four.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetDerivedProperties()
                {
                    // The delegate reads ReferedRecordDefinition.ItemType when the type is
                    // requested, not when the property is created.
                    yield return new RuntimeProperty(this, context, "CurrentRecord", false,
                                                     delegate { return this.ReferedRecordDefinition.ItemType; });
                    // The index is typed as an Integer value.
                    yield return new RuntimeProperty(this, context, "CurrentRecordIndex", false,
                                                     delegate { return BasicTypes.CreateIntegerDataType(this.OwnerESpace); });
                    yield return new RuntimeProperty(this, context, "CurrentRecordIsFirst", false,
                                                     delegate { return BasicTypes.CreateBooleanDataType(this.OwnerESpace); });
                    yield return new RuntimeProperty(this, context, "CurrentRecordIsLast", false,
                                                     delegate { return BasicTypes.CreateBooleanDataType(this.OwnerESpace); });
                    // Here 'is object' is a null test, so SourceRecord is dereferenced only after
                    // it is known to be non-null.
                    if (this.ReferedRecordDefinition.SourceRecord is object && !this.ReferedRecordDefinition.SourceRecord.IsUnknown)
                    {
                        yield return new RuntimeProperty(this, context, "SourceRecord", false,
                                                         delegate { return this.ReferedRecordDefinition.SourceRecord; });
                    }
                }
            }
        }

        /// <summary>
        /// Defines text paragraph container
        /// </summary>
        {
            #region Serializable Properties

            /// <summary>
            /// These properties will be explicitly serialized on a ListRecords widget's Master child widget, therefore we
            /// hide these properties so as to not let the user touch them. This also prevents them from being accidentally serialized on other widgets.
            /// </summary>
            public static PropertyDescriptor OfflinePropertyDescriptor
                = new AliasPropertyDescriptor(EntitySource.OfflinePropertyDescriptor, "Offline") { Hidden = true };
            // Each metadata field below follows the descriptor it is built from; because static
            // initializers run in textual order, each descriptor must stay above its metadata.
            public static PropertyMetadata OfflinePropertyMetadata = PropertyMetadata.CreateFromDescriptor(OfflinePropertyDescriptor);

            // These aliases wrap EntitySource descriptors under short names and are marked Hidden,
            // so they stay out of the property editor.
            public static PropertyDescriptor ListRecords_MasterExtPropertyDescriptor
                = new AliasPropertyDescriptor(EntitySource.MasterExtPropertyDescriptor, "Ext") { Hidden = true };
            public static PropertyMetadata ListRecords_MasterExtPropertyMetadata = PropertyMetadata.CreateFromDescriptor(ListRecords_MasterExtPropertyDescriptor);

            public static PropertyDescriptor ListRecords_MasterAggregatePropertyDescriptor
                = new AliasPropertyDescriptor(EntitySource.MasterAggregatePropertyDescriptor, "Aggregate") { Hidden = true };
            public static PropertyMetadata ListRecords_MasterAggregatePropertyMetadata = PropertyMetadata.CreateFromDescriptor(ListRecords_MasterAggregatePropertyDescriptor);

            public static PropertyDescriptor ListRecords_MasterStructureIdentifierPropertyDescriptor
                = new AliasPropertyDescriptor(EntitySource.MasterStructureIdentifierPropertyDescriptor, "StructureIdentifier") { Hidden = true };
            public static PropertyMetadata ListRecords_MasterStructureIdentifierPropertyMetadata = PropertyMetadata.CreateFromDescriptor(ListRecords_MasterStructureIdentifierPropertyDescriptor);

            public static PropertyDescriptor ListRecords_MasterFilterExpressionPropertyDescriptor
                = new AliasPropertyDescriptor(EntitySource.MasterFilterExpressionPropertyDescriptor, "FilterExpression") { Hidden = true };
            public static PropertyMetadata ListRecords_MasterFilterExpressionPropertyMetadata = PropertyMetadata.CreateFromDescriptor(ListRecords_MasterFilterExpressionPropertyDescriptor);

            public static PropertyDescriptor ListRecords_MasterSortOrderPropertyDescriptor
                = new AliasPropertyDescriptor(EntitySource.MasterSortOrderPropertyDescriptor, "SortOrder") { Hidden = true };
            public static PropertyMetadata ListRecords_MasterSortOrderPropertyMetadata = PropertyMetadata.CreateFromDescriptor(ListRecords_MasterSortOrderPropertyDescriptor);

            public static PropertyDescriptor ListRecords_MasterPageSizePropertyDescriptor
                = new AliasPropertyDescriptor(EntitySource.MasterPageSizePropertyDescriptor, "PageSize") { Hidden = true };
            public static PropertyMetadata ListRecords_MasterPageSizePropertyMetadata = PropertyMetadata.CreateFromDescriptor(ListRecords_MasterPageSizePropertyDescriptor);

            // The alias name is "Maximumrecord", with a lower-case r, unlike the descriptor field;
            // anything that looks it up by name must use this spelling.
            public static PropertyDescriptor ListRecords_MasterMaximumRecordPropertyDescriptor
                = new AliasPropertyDescriptor(EntitySource.MasterMaximumRecordPropertyDescriptor, "Maximumrecord") { Hidden = true };
            public static PropertyMetadata ListRecords_MasterMaximumRecordPropertyMetadata = PropertyMetadata.CreateFromDescriptor(ListRecords_MasterMaximumRecordPropertyDescriptor);

            #endregion

            #region Widget Kind

            [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Would prevent the whole Kind pattern from working.")]
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {

                #region Promotions

                /// <summary>
                /// Only the "Source" attribute is touched: when it is absent or empty it is
                /// removed, so { Source = "" } ends with no Source entry and { Source = "X" } is
                /// kept. Remove on a missing key does nothing. The collections, derived collections
                /// and save information are not used.
                /// </summary>
                public override void UpdateXmlSerializationData(IDictionary<string, string> attributes, IDictionary<CollectionMetadata.CollectionKey, PairList<PropertyMetadata, object>> collections, IDictionary<CollectionMetadata.CollectionKey, IList<IObjectWithWritableName>> derivedCollections, ISaveInformation info)
                {
                    if (!attributes.ContainsKey("Source") || attributes["Source"] == "")
                    {
                        attributes.Remove("Source");
                    }
                }
                #endregion
            }

            private partial class ShowRecordScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                protected override IEnumerable<ScopeEntry> GetDerivedProperties()
                {
                    // Record resolves to the widget's Type, or to the unknown record type of the
                    // eSpace when Type is null, so it never gives null.
                    yield return new RuntimeProperty(this, context, "Record", false, delegate {
                        AbstractRecord type = Owner.Type ?? BasicTypes.GetUnknownRecordType(OwnerESpace);
                        return type;
                    });
                }
            }

        }
    }
}
