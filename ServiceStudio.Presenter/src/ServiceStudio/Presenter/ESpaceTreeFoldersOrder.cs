/*
 * Assigns tree folders a fixed sort position and holds the folder name strings that the element
 * tree compares against. During static initialization, each order field calls RegisterOrder.
 * RegisterOrder builds an InteractionItemOrder, with positions 1 to 31 in declaration order, and
 * stores it in the shared Orders table under a name looked up from StringResources. GetOrder reads
 * that table. Its two-argument form first tries a key qualified by the owner's tag name, using the
 * base tag for concrete custom objects, and then falls back to the bare name. Orders has to exist
 * before any registration runs, and the field order ensures it does.
 */
namespace ServiceStudio.Presenter
{
    public static class ESpaceTreeFoldersOrder
    {
        /// <summary>
        /// Declared ahead of every RegisterOrder field because static field initializers run in
        /// textual order; moved below them, RegisterOrder would index into a null dictionary while
        /// the type initializes. The table is public and mutable, so entries added or replaced
        /// elsewhere change what both GetOrder overloads return.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<string, InteractionItemOrder> Orders = new System.Collections.Generic.Dictionary<string,InteractionItemOrder>();
        
        /// <summary>
        /// Positions rise by one per field, from 1 here to 31 for TestStubs. RegisterOrder does not
        /// check for repeated positions, so inserting a folder means renumbering the fields after
        /// it by hand.
        /// </summary>
        public static readonly InteractionItemOrder Processes = RegisterOrder(global::StringResources.LookupString(160967),1);
        public static readonly InteractionItemOrder UIFlows= RegisterOrder(global::StringResources.LookupString(160989),2);
        public static readonly InteractionItemOrder ClientActions = RegisterOrder(global::StringResources.LookupString(160980),3);
        public static readonly InteractionItemOrder ServerActions = RegisterOrder(global::StringResources.LookupString(160997),4);
        public static readonly InteractionItemOrder ServiceActions = RegisterOrder(global::StringResources.LookupString(161014),5);
        public static readonly InteractionItemOrder Integrations = RegisterOrder(global::StringResources.LookupString(161542),6);
        public static readonly InteractionItemOrder Dependencies = RegisterOrder(global::StringResources.LookupString(161553),7);
        public static readonly InteractionItemOrder EntityDiagrams = RegisterOrder(global::StringResources.LookupString(161580),8);
        public static readonly InteractionItemOrder Entities = RegisterOrder(global::StringResources.LookupString(161596),9);
        public static readonly InteractionItemOrder Structures = RegisterOrder(global::StringResources.LookupString(161611),10);
        public static readonly InteractionItemOrder Views = RegisterOrder(global::StringResources.LookupString(161600),11);
        public static readonly InteractionItemOrder ClientVariables = RegisterOrder(global::StringResources.LookupString(161626),12);
        public static readonly InteractionItemOrder SessionVariables = RegisterOrder(global::StringResources.LookupString(161641),13);
        /// <summary>
        /// Looks up the same resource id as SitePropertiesFolder below, so both read the text that
        /// id gives, and the folder name the tree compares against is the key this order is stored
        /// under.
        /// </summary>
        public static readonly InteractionItemOrder SiteProperties = RegisterOrder(global::StringResources.LookupString(161663),14);
        public static readonly InteractionItemOrder Timers = RegisterOrder(global::StringResources.LookupString(161679),15);
        public static readonly InteractionItemOrder Roles = RegisterOrder(global::StringResources.LookupString(161664),16);
        public static readonly InteractionItemOrder Exceptions = RegisterOrder(global::StringResources.LookupString(161690),17);
        public static readonly InteractionItemOrder Images = RegisterOrder(global::StringResources.LookupString(161687),18);
        public static readonly InteractionItemOrder Themes = RegisterOrder(global::StringResources.LookupString(161704),19);
        public static readonly InteractionItemOrder Scripts = RegisterOrder(global::StringResources.LookupString(161697),20);
        public static readonly InteractionItemOrder MultilingualLocales = RegisterOrder(global::StringResources.LookupString(161721),21);
        public static readonly InteractionItemOrder Resources = RegisterOrder(global::StringResources.LookupString(161740),22);
        public static readonly InteractionItemOrder Records = RegisterOrder(global::StringResources.LookupString(161754),23);
        public static readonly InteractionItemOrder Parameters = RegisterOrder(global::StringResources.LookupString(161746),24);
        public static readonly InteractionItemOrder Entities_Structures = RegisterOrder(global::StringResources.LookupString(161775),25);
        public static readonly InteractionItemOrder OutputEntities_Structures = RegisterOrder(global::StringResources.LookupString(161777),26);
        public static readonly InteractionItemOrder Conditions = RegisterOrder(global::StringResources.LookupString(161308),27);
        public static readonly InteractionItemOrder TableOperations = RegisterOrder(global::StringResources.LookupString(161321),28);
        public static readonly InteractionItemOrder OrderBy = RegisterOrder(global::StringResources.LookupString(161336),29);
        public static readonly InteractionItemOrder TestCases = RegisterOrder(global::StringResources.LookupString(161335),30);
        public static readonly InteractionItemOrder TestStubs = RegisterOrder(global::StringResources.LookupString(161356),31);

        /// <summary>
        /// Folder names that the element tree compares node folder names against.
        /// </summary>
        public static readonly string SitePropertiesFolder = global::StringResources.LookupString(161663);
        public static readonly string Multilingual = "Multilingual Locales"; // as Locale's tree folder in ServiceStudio.Framework
        /// <summary>
        /// Taken from the model's collection metadata rather than from a resource lookup, so it
        /// follows whatever folder name that metadata declares; WebServices on the next line works
        /// the same way.
        /// </summary>
        public static readonly string WebReferences = ServiceStudio.Model.ESpace.WebReferencesCollectionMetadata.ESpaceTreeFolder;
        public static readonly string WebServices = ServiceStudio.Model.ESpace.WebServicesCollectionMetadata.ESpaceTreeFolder;
        /// <summary>
        /// These are const, unlike the fields above, so each literal is copied into calling
        /// assemblies at compile time; after editing one, those callers must be rebuilt before they
        /// see the new text.
        /// </summary>
        public const string Import = "Import"; // chosen: the tree holds no value for this
        public const string Tables = "Tables"; // chosen: the tree holds no value for this
        public const string TableFunctions = "Table Functions"; // chosen: the tree holds no value for this
        public const string ScreenTypes = "Screen Types"; // chosen: the tree holds no value for this
        public const string SqlQueries = "SQL Queries"; // chosen: the tree holds no value for this
        public const string ExternalLibraries = "External Libraries"; // chosen: the tree holds no value for this
        public const string Root = "Root"; // chosen: the tree holds no value for this

        /// <summary>
        /// Creates the order for one position and stores it under the name. A repeated name
        /// overwrites the earlier table entry, while the earlier field keeps its own object, so
        /// GetOrder would then answer with the later position.
        /// </summary>
        private static InteractionItemOrder RegisterOrder(string name, int position)
        {
            InteractionItemOrder order = new InteractionItemOrder(position);
            Orders[name] = order;
            return order;
        }

        /// <summary>
        /// Exact lookup by the bare name, with no owner qualification; a name that was never
        /// registered yields whatever GetValueOrDefault gives for a missing key.
        /// </summary>
        public static InteractionItemOrder GetOrder( string name) => BridaNia.RuntimeCommon.CollectionsExtensions.GetValueOrDefault( Orders, name );

        public static InteractionItemOrder GetOrder( string ownerTagName, string name )
        {
            // When the owner tag is a concrete custom-object tag, the base tag name reported
            // through the out parameter replaces it, so every concrete variant shares the entries
            // keyed under its base; the second out value is discarded.
            if (BridaNia.Model.Implementation.TagNameExtensions.IsConcreteCustomObjectTag( ownerTagName, out string baseTagName, out string _ ))
            {
                ownerTagName = baseTagName;
            }
            // Builds the qualified key from the owner tag, a separator string from StringResources
            // and the name, so an owner-specific entry, when present, takes precedence over the
            // plain folder order.
            InteractionItemOrder order = BridaNia.RuntimeCommon.CollectionsExtensions.GetValueOrDefault( Orders, ownerTagName + global::StringResources.LookupString(160961) + name );
            // A result equal to the default value is taken to mean that no qualified entry exists.
            if (order.Equals(default(InteractionItemOrder)))
            {
                // Falls back to the unqualified name. For example, if name is the text registered
                // for Entities and no qualified entry matches, the method returns the order with
                // position 9.
                order = BridaNia.RuntimeCommon.CollectionsExtensions.GetValueOrDefault( Orders, name );
            }
            return order;
        }
    }
}
