/*
 * Builds the static access tables for WebReference and the two ways an instance comes into being.
 * The static constructor fills everything: getter and setter delegates that touch each backing
 * field directly, one PropertyMetadata or CollectionMetadata record per scalar property or child
 * collection, and one typed descriptor per scalar property that goes through the public accessors
 * instead. The runtime runs it before the first instance is created or any static member is read.
 * Both instance constructors start the five child collections empty. Only the public path then
 * assigns the initial values under the write lock and calls OnAfterInit.
 */
using System;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model {
    public sealed partial class WebReference : AbstractObject,
        IObjectWithOriginalName,
        ISSSerializable
    {
        /// <summary>
        /// Field-level readers, one per scalar property and per child collection. Each lambda
        /// returns the backing field itself rather than calling the public property. Code that uses
        /// them therefore skips whatever the property getter does, unlike the descriptor getters
        /// built at the end of the static constructor.
        /// </summary>
        private static readonly Func<WebReference, string> _nameGetter;
        private static readonly Func<WebReference, string> _originalDescriptionGetter;
        private static readonly Func<WebReference, string> _descriptionGetter;
        private static readonly Func<WebReference, string> _urlGetter;
        private static readonly Func<WebReference, bool> _usesOldStyleEnumsGetter;
        private static readonly Func<WebReference, bool> _usesOldStyleChoiceGetter;
        private static readonly Func<WebReference, string> _prefixGetter;
        private static readonly Func<WebReference, string> _originalNameGetter;
        private static readonly Func<WebReference, bool> _integratedAuthenticationGetter;
        private static readonly Func<WebReference, string> _wsdlGetter;
        private static readonly Func<WebReference, string> _endpointGetter;
        private static readonly Func<WebReference, string> _createdByGetter;
        private static readonly Func<WebReference, string> _lastModifiedByGetter;
        private static readonly Func<WebReference, DateTime> _lastModifiedDateGetter;
        private static readonly Func<WebReference, string> _lastMergedByGetter;
        private static readonly Func<WebReference, DateTime> _lastMergedDateGetter;
        private static readonly Func<WebReference, AbstractModelFolder> _folderGetter;
        private static readonly Func<WebReference, ISSCollection<WebReferenceMethod>> _webReferenceMethodsGetter;
        private static readonly Func<WebReference, ISSCollection<WebReferenceStructure>> _webReferenceStructuresGetter;
        private static readonly Func<WebReference, ISSCollection<WebReferenceImport>> _importsGetter;
        private static readonly Func<WebReference, ISSCollection<WebReferenceExternalSchema>> _externalSchemasGetter;
        private static readonly Func<WebReference, ISSSequence<AbstractMetadata>> _metadataGetter;
        /// <summary>
        /// Field-level writers matching the readers above, one for one. Each assigns the backing
        /// field directly, so neither the public setter nor SetName runs. A new property needs a
        /// getter here and a setter here, both assigned in the static constructor.
        /// </summary>
        private static readonly Action<WebReference, string> _nameSetter;
        private static readonly Action<WebReference, string> _originalDescriptionSetter;
        private static readonly Action<WebReference, string> _descriptionSetter;
        private static readonly Action<WebReference, string> _urlSetter;
        private static readonly Action<WebReference, bool> _usesOldStyleEnumsSetter;
        private static readonly Action<WebReference, bool> _usesOldStyleChoiceSetter;
        private static readonly Action<WebReference, string> _prefixSetter;
        private static readonly Action<WebReference, string> _originalNameSetter;
        private static readonly Action<WebReference, bool> _integratedAuthenticationSetter;
        private static readonly Action<WebReference, string> _wsdlSetter;
        private static readonly Action<WebReference, string> _endpointSetter;
        private static readonly Action<WebReference, string> _createdBySetter;
        private static readonly Action<WebReference, string> _lastModifiedBySetter;
        private static readonly Action<WebReference, DateTime> _lastModifiedDateSetter;
        private static readonly Action<WebReference, string> _lastMergedBySetter;
        private static readonly Action<WebReference, DateTime> _lastMergedDateSetter;
        private static readonly Action<WebReference, AbstractModelFolder> _folderSetter;
        private static readonly Action<WebReference, ISSCollection<WebReferenceMethod>> _webReferenceMethodsSetter;
        private static readonly Action<WebReference, ISSCollection<WebReferenceStructure>> _webReferenceStructuresSetter;
        private static readonly Action<WebReference, ISSCollection<WebReferenceImport>> _importsSetter;
        private static readonly Action<WebReference, ISSCollection<WebReferenceExternalSchema>> _externalSchemasSetter;
        private static readonly Action<WebReference, ISSSequence<AbstractMetadata>> _metadataSetter;
        /// <summary>
        /// One metadata record per scalar property, seventeen in all, matching the seventeen scalar
        /// field delegates above. The fields are readonly, so each record is set once in the static
        /// constructor and every WebReference instance shares it.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata OriginalDescriptionPropertyMetadata;
        public static readonly PropertyMetadata DescriptionPropertyMetadata;
        public static readonly PropertyMetadata URLPropertyMetadata;
        public static readonly PropertyMetadata UsesOldStyleEnumsPropertyMetadata;
        public static readonly PropertyMetadata UsesOldStyleChoicePropertyMetadata;
        public static readonly PropertyMetadata PrefixPropertyMetadata;
        public static readonly PropertyMetadata OriginalNamePropertyMetadata;
        public static readonly PropertyMetadata IntegratedAuthenticationPropertyMetadata;
        public static readonly PropertyMetadata WSDLPropertyMetadata;
        public static readonly PropertyMetadata EndpointPropertyMetadata;
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata FolderPropertyMetadata;
        /// <summary>
        /// One CollectionMetadata per child collection. These pair with the five collection fields
        /// that both instance constructors seed, and with the collection getter and setter
        /// delegates. Each record carries the CollectionIndex slot and the Kind type of its
        /// elements.
        /// </summary>
        public static readonly CollectionMetadata WebReferenceMethodsCollectionMetadata;
        public static readonly CollectionMetadata WebReferenceStructuresCollectionMetadata;
        public static readonly CollectionMetadata ImportsCollectionMetadata;
        public static readonly CollectionMetadata ExternalSchemasCollectionMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// Typed descriptors, one per scalar property. Unlike the field delegates, their getters
        /// and setters call the public members. For example, Name is written through SetName, so
        /// anything those members do also happens when a descriptor is used. Five of them receive a
        /// null setter: OriginalDescription, URL, OriginalName, WSDL and Endpoint.
        /// </summary>
        public static readonly NamePropertyDescriptor<WebReference> NamePropertyDescriptor;
        public static readonly OriginalDescriptionPropertyDescriptor<WebReference> OriginalDescriptionPropertyDescriptor;
        public static readonly DescriptionPropertyDescriptor<WebReference> DescriptionPropertyDescriptor;
        public static readonly StringPropertyDescriptor<WebReference> URLPropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<WebReference> UsesOldStyleEnumsPropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<WebReference> UsesOldStyleChoicePropertyDescriptor;
        public static readonly StringPropertyDescriptor<WebReference> PrefixPropertyDescriptor;
        public static readonly StringPropertyDescriptor<WebReference> OriginalNamePropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<WebReference> IntegratedAuthenticationPropertyDescriptor;
        public static readonly StringPropertyDescriptor<WebReference> WSDLPropertyDescriptor;
        public static readonly StringPropertyDescriptor<WebReference> EndpointPropertyDescriptor;
        public static readonly StringPropertyDescriptor<WebReference> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<WebReference> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<WebReference> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<WebReference> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<WebReference> LastMergedDatePropertyDescriptor;
        public static readonly ModelObjectPropertyDescriptor<WebReference, AbstractModelFolder> FolderPropertyDescriptor;
        /// <summary>
        /// Convenience overload for an ESpace parent. It casts the parent to
        /// IParent&lt;WebReference&gt; and hands every argument on unchanged, so both entry points
        /// share a single initialization path.
        /// </summary>
        public WebReference(ESpace parent, string name, string originalDescription, string url, string originalName, string wsdl, string endpoint) :
            this((IParent<WebReference>)parent, name, originalDescription, url, originalName, wsdl, endpoint)
        {
        }

        /// <summary>
        /// The base call reads parent.AsAbstractObject before the body runs. A null parent
        /// therefore throws NullReferenceException before any field is touched or any lock is
        /// taken.
        /// </summary>
        public WebReference(IParent<WebReference> parent, string name, string originalDescription, string url, string originalName, string wsdl, string endpoint) :
            base(parent.AsAbstractObject)
        {
            // The five collections are seeded first, outside the lock, so the object never holds a
            // null collection reference. The private key constructor repeats the same five
            // assignments, and a new child collection has to be seeded in both places.
            _webReferenceMethods = Collections.EmptyCollection<WebReferenceMethod>();
            _webReferenceStructures = Collections.EmptyCollection<WebReferenceStructure>();
            _imports = Collections.EmptyCollection<WebReferenceImport>();
            _externalSchemas = Collections.EmptyCollection<WebReferenceExternalSchema>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // All initial assignments and OnAfterInit happen while the write lock is held. The
            // finally block releases the lock even when a setter or OnAfterInit throws. Without
            // it, the object would be left locked after a failed construction.
            EnterWriteLock();
            try
            {
                // Name goes through SetName, the same call the Name descriptor's setter makes. The
                // other five values go through their public properties. For those five this
                // constructor is the only setting path shown, because their descriptors pass a
                // null setter. Description, Prefix, the boolean flags, the audit fields and Folder
                // are not parameters, so they keep their field defaults: null, false, or
                // default(DateTime).
                SetName(name);
                OriginalDescription = originalDescription;
                URL = url;
                OriginalName = originalName;
                WSDL = wsdl;
                Endpoint = endpoint;
                // OnAfterInit runs last, still inside the lock, so it sees every constructor
                // argument already assigned.
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// This private constructor only passes the key to the base and seeds empty collections. It
        /// takes no lock, assigns no values and does not call OnAfterInit. Every scalar field
        /// starts at its CLR default: null strings, false flags, default(DateTime) dates and a null
        /// Folder. Whatever code calls it has to fill those fields itself.
        /// </summary>
        private WebReference(ObjectKey key) : base(key)
        {
            _webReferenceMethods = Collections.EmptyCollection<WebReferenceMethod>();
            _webReferenceStructures = Collections.EmptyCollection<WebReferenceStructure>();
            _imports = Collections.EmptyCollection<WebReferenceImport>();
            _externalSchemas = Collections.EmptyCollection<WebReferenceExternalSchema>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Runs once per application domain, before the first instance or static member access. The
        /// order here matters. Field delegates come first, then property metadata, then collection
        /// delegates and collection metadata, and descriptors come last. The descriptors'
        /// metadataGetter lambdas read the static metadata fields only when they are invoked, not
        /// while the descriptors are built.
        /// </summary>
        static WebReference()
        {
            // Each scalar property gets a getter and setter pair on its backing field. The lambdas
            // capture nothing and are allocated once here, so every instance shares them.
            _nameGetter = (WebReference obj) => { return obj._name; };
            _nameSetter = (WebReference obj, string val) => { obj._name = val; };
            _originalDescriptionGetter = (WebReference obj) => { return obj._originalDescription; };
            _originalDescriptionSetter = (WebReference obj, string val) => { obj._originalDescription = val; };
            _descriptionGetter = (WebReference obj) => { return obj._description; };
            _descriptionSetter = (WebReference obj, string val) => { obj._description = val; };
            _urlGetter = (WebReference obj) => { return obj._url; };
            _urlSetter = (WebReference obj, string val) => { obj._url = val; };
            _usesOldStyleEnumsGetter = (WebReference obj) => { return obj._usesOldStyleEnums; };
            _usesOldStyleEnumsSetter = (WebReference obj, bool val) => { obj._usesOldStyleEnums = val; };
            _usesOldStyleChoiceGetter = (WebReference obj) => { return obj._usesOldStyleChoice; };
            _usesOldStyleChoiceSetter = (WebReference obj, bool val) => { obj._usesOldStyleChoice = val; };
            _prefixGetter = (WebReference obj) => { return obj._prefix; };
            _prefixSetter = (WebReference obj, string val) => { obj._prefix = val; };
            _originalNameGetter = (WebReference obj) => { return obj._originalName; };
            _originalNameSetter = (WebReference obj, string val) => { obj._originalName = val; };
            _integratedAuthenticationGetter = (WebReference obj) => { return obj._integratedAuthentication; };
            _integratedAuthenticationSetter = (WebReference obj, bool val) => { obj._integratedAuthentication = val; };
            _wsdlGetter = (WebReference obj) => { return obj._wsdl; };
            _wsdlSetter = (WebReference obj, string val) => { obj._wsdl = val; };
            _endpointGetter = (WebReference obj) => { return obj._endpoint; };
            _endpointSetter = (WebReference obj, string val) => { obj._endpoint = val; };
            _createdByGetter = (WebReference obj) => { return obj._createdBy; };
            _createdBySetter = (WebReference obj, string val) => { obj._createdBy = val; };
            _lastModifiedByGetter = (WebReference obj) => { return obj._lastModifiedBy; };
            _lastModifiedBySetter = (WebReference obj, string val) => { obj._lastModifiedBy = val; };
            _lastModifiedDateGetter = (WebReference obj) => { return obj._lastModifiedDate; };
            _lastModifiedDateSetter = (WebReference obj, DateTime val) => { obj._lastModifiedDate = val; };
            _lastMergedByGetter = (WebReference obj) => { return obj._lastMergedBy; };
            _lastMergedBySetter = (WebReference obj, string val) => { obj._lastMergedBy = val; };
            _lastMergedDateGetter = (WebReference obj) => { return obj._lastMergedDate; };
            _lastMergedDateSetter = (WebReference obj, DateTime val) => { obj._lastMergedDate = val; };
            _folderGetter = (WebReference obj) => { return obj._folder; };
            _folderSetter = (WebReference obj, AbstractModelFolder val) => { obj._folder = val; };
            // The arguments are positional. The first is the property name, and the fourth is
            // string.Empty in every record. The second is the property name again, except null for
            // OriginalDescription and "" for the two UsesOldStyle flags. Flags here have to be
            // kept in the constructor's parameter order.
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
            OriginalDescriptionPropertyMetadata = new PropertyMetadata("OriginalDescription", null, false, string.Empty, false, false, false, false, true, false, true, false, false, false, false, false, false, false, null);
            DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            URLPropertyMetadata = new PropertyMetadata("URL", "URL", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            // UsesOldStyleEnums and UsesOldStyleChoice are built with identical arguments apart
            // from the name. A change to one flag list usually has to be mirrored in the other to
            // keep them alike.
            UsesOldStyleEnumsPropertyMetadata = new PropertyMetadata("UsesOldStyleEnums", "", false, string.Empty, true, false, false, false, false, false, false, false, true, false, false, false, false, true, null);
            UsesOldStyleChoicePropertyMetadata = new PropertyMetadata("UsesOldStyleChoice", "", false, string.Empty, true, false, false, false, false, false, false, false, true, false, false, false, false, true, null);
            PrefixPropertyMetadata = new PropertyMetadata("Prefix", "Prefix", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            IntegratedAuthenticationPropertyMetadata = new PropertyMetadata("IntegratedAuthentication", "IntegratedAuthentication", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            WSDLPropertyMetadata = new PropertyMetadata("WSDL", "WSDL", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            EndpointPropertyMetadata = new PropertyMetadata("Endpoint", "Endpoint", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            // The five audit records, CreatedBy through LastMergedDate, share the same argument
            // pattern from the fourth argument on. They differ only in the third flag, which is
            // false for CreatedBy and true for the other four.
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            // Folder is the only scalar whose value is a model object, an AbstractModelFolder. Its
            // record matches the Prefix record's flags exactly, apart from the names.
            FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            // These collection delegates are assigned after all property metadata, but before the
            // collection metadata and descriptors that follow. Like the scalar pairs, they swap
            // the whole collection reference rather than editing its contents.
            _webReferenceMethodsGetter = (WebReference obj) => { return obj._webReferenceMethods; };
            _webReferenceMethodsSetter = (WebReference obj, ISSCollection<WebReferenceMethod> val) => { obj._webReferenceMethods = val; };
            _webReferenceStructuresGetter = (WebReference obj) => { return obj._webReferenceStructures; };
            _webReferenceStructuresSetter = (WebReference obj, ISSCollection<WebReferenceStructure> val) => { obj._webReferenceStructures = val; };
            _importsGetter = (WebReference obj) => { return obj._imports; };
            _importsSetter = (WebReference obj, ISSCollection<WebReferenceImport> val) => { obj._imports = val; };
            _externalSchemasGetter = (WebReference obj) => { return obj._externalSchemas; };
            _externalSchemasSetter = (WebReference obj, ISSCollection<WebReferenceExternalSchema> val) => { obj._externalSchemas = val; };
            _metadataGetter = (WebReference obj) => { return obj._metadata; };
            _metadataSetter = (WebReference obj, ISSSequence<AbstractMetadata> val) => { obj._metadata = val; };
            // The collection records differ in the second argument: "WebMethods", "Structures",
            // "Imports", "ExternalSchemas", or null for Metadata. They also differ in the Kind
            // type, where Metadata uses AbstractMetadataKind instead of a nested Kind. A third
            // difference is the group string: "Logic" for methods, "Data" for structures, and
            // "All" for the other three.
            WebReferenceMethodsCollectionMetadata = new CollectionMetadata(CollectionIndex.WebReferenceMethods, "WebMethods", true, true, false, false, true, true, false, null, "Logic", false, typeof(WebReferenceMethod.Kind), false, false, false, false, false, false, false, false, false, false);
            WebReferenceStructuresCollectionMetadata = new CollectionMetadata(CollectionIndex.WebReferenceStructures, "Structures", true, true, false, false, true, true, false, "Structures", "Data", false, typeof(WebReferenceStructure.Kind), false, false, false, false, false, false, false, false, false, false);
            ImportsCollectionMetadata = new CollectionMetadata(CollectionIndex.Imports, "Imports", false, true, false, false, false, true, false, null, "All", false, typeof(WebReferenceImport.Kind), false, false, false, false, false, false, false, false, true, false);
            ExternalSchemasCollectionMetadata = new CollectionMetadata(CollectionIndex.ExternalSchemas, "ExternalSchemas", false, true, false, false, false, true, false, null, "All", false, typeof(WebReferenceExternalSchema.Kind), false, false, false, false, false, false, false, false, true, false);
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            // Name's descriptor pairs the public Name getter with SetName, the same setter path
            // the public constructor uses. A rename through the descriptor therefore behaves like
            // the initial naming.
            Func<WebReference, string> getter = (WebReference obj) => { return obj.Name; };
            Action<WebReference, string> setter = (WebReference obj, string val) => { obj.SetName(val); };
            // Each descriptor takes a PropertyDescriptorInfo with its PropertyType, a name and a
            // display label. A trailing lambda returns the zero value of the property's type: null
            // here, false for booleans, default(DateTime) for dates. Each descriptor also gets a
            // metadataGetter that ignores its argument and returns the shared static record.
            NamePropertyDescriptor = new NamePropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.Name, name: "Name", "Name", null, null, false, false, false, true, true, false, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return NamePropertyMetadata; }, getter, setter);
            Func<WebReference, string> getter00000 = (WebReference obj) => { return obj.OriginalDescription; };
            // A null setter leaves OriginalDescription without a write path through this
            // descriptor. The value comes only from the constructor argument. Display labels such
            // as "Original Description" carry spaces, while the name argument keeps the member
            // name.
            OriginalDescriptionPropertyDescriptor = new OriginalDescriptionPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.OriginalDescription, name: "OriginalDescription", "Original Description", null, "Advanced", true, false, false, true, true, true, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return OriginalDescriptionPropertyMetadata; }, getter00000, null);
            Func<WebReference, string> getter0000 = (WebReference obj) => { return obj.Description; };
            Action<WebReference, string> setter000 = (WebReference obj, string val) => { obj.Description = val; };
            // Description uses PropertyType.LongText, while the other plain strings use Text and
            // WSDL uses BigText. Among these, only Description and Prefix are strings that the
            // descriptors can write.
            DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.LongText, name: "Description", "Description", null, null, false, false, false, true, true, true, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return DescriptionPropertyMetadata; }, getter0000, setter000);
            Func<WebReference, string> getter00 = (WebReference obj) => { return obj.URL; };
            // URL, like the other read-only strings, passes null as the setter and false as the
            // last StringPropertyDescriptor argument. All string descriptors in this constructor
            // pass that same trailing false.
            URLPropertyDescriptor = new StringPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.Text, name: "URL", "URL", null, null, true, false, false, true, true, false, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return URLPropertyMetadata; }, getter00, null, false);
            Func<WebReference, bool> getter0 = (WebReference obj) => { return obj.UsesOldStyleEnums; };
            Action<WebReference, bool> setter00 = (WebReference obj, bool val) => { obj.UsesOldStyleEnums = val; };
            // The boolean descriptors pass a zero-value lambda that returns false.
            // UsesOldStyleEnums and UsesOldStyleChoice use identical PropertyDescriptorInfo flags.
            // IntegratedAuthentication differs from them in its label, its "Advanced" group string
            // and two flags.
            UsesOldStyleEnumsPropertyDescriptor = new BooleanPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.Boolean, name: "UsesOldStyleEnums", "UsesOldStyleEnums", null, null, false, false, false, false, false, false, false, (IObject obj) => { return false; }, modelFeature: null), metadataGetter: (WebReference o) => { return UsesOldStyleEnumsPropertyMetadata; }, getter0, setter00);
            Func<WebReference, bool> getter1 = (WebReference obj) => { return obj.UsesOldStyleChoice; };
            Action<WebReference, bool> setter1 = (WebReference obj, bool val) => { obj.UsesOldStyleChoice = val; };
            UsesOldStyleChoicePropertyDescriptor = new BooleanPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.Boolean, name: "UsesOldStyleChoice", "UsesOldStyleChoice", null, null, false, false, false, false, false, false, false, (IObject obj) => { return false; }, modelFeature: null), metadataGetter: (WebReference o) => { return UsesOldStyleChoicePropertyMetadata; }, getter1, setter1);
            Func<WebReference, string> getter2 = (WebReference obj) => { return obj.Prefix; };
            Action<WebReference, string> setter0 = (WebReference obj, string val) => { obj.Prefix = val; };
            // Prefix is writable through its descriptor. Its flag list differs from URL's, though
            // both use PropertyType.Text.
            PrefixPropertyDescriptor = new StringPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.Text, name: "Prefix", "Prefix", null, null, false, false, false, true, false, true, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return PrefixPropertyMetadata; }, getter2, setter0, false);
            Func<WebReference, string> getter3 = (WebReference obj) => { return obj.OriginalName; };
            // OriginalName is read-only here, like OriginalDescription. It puts "Advanced" in the
            // position where most descriptors pass null, as do OriginalDescription,
            // IntegratedAuthentication, WSDL and Endpoint.
            OriginalNamePropertyDescriptor = new StringPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.Text, name: "OriginalName", "Original Name", null, "Advanced", true, false, false, true, true, true, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return OriginalNamePropertyMetadata; }, getter3, null, false);
            Func<WebReference, bool> getter5 = (WebReference obj) => { return obj.IntegratedAuthentication; };
            Action<WebReference, bool> setter2 = (WebReference obj, bool val) => { obj.IntegratedAuthentication = val; };
            IntegratedAuthenticationPropertyDescriptor = new BooleanPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.Boolean, name: "IntegratedAuthentication", "Integrated Authentication", null, "Advanced", false, false, false, true, true, false, false, (IObject obj) => { return false; }, modelFeature: null), metadataGetter: (WebReference o) => { return IntegratedAuthenticationPropertyMetadata; }, getter5, setter2);
            Func<WebReference, string> getter4 = (WebReference obj) => { return obj.WSDL; };
            // WSDL is the only BigText property. Together with Endpoint below, it completes the
            // set of constructor parameters that have no descriptor setter.
            WSDLPropertyDescriptor = new StringPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.BigText, name: "WSDL", "WSDL", null, "Advanced", true, false, false, true, true, false, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return WSDLPropertyMetadata; }, getter4, null, false);
            Func<WebReference, string> getter6 = (WebReference obj) => { return obj.Endpoint; };
            EndpointPropertyDescriptor = new StringPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.Text, name: "Endpoint", "Endpoint", null, "Advanced", true, false, false, true, true, true, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return EndpointPropertyMetadata; }, getter6, null, false);
            Func<WebReference, string> getter11 = (WebReference obj) => { return obj.CreatedBy; };
            Action<WebReference, string> setter3 = (WebReference obj, string val) => { obj.CreatedBy = val; };
            // The audit descriptors use dedicated PropertyTypes: CreatedBy, LastModifiedBy,
            // LastModifiedDate, LastMergedBy and LastMergedDate. Each one carries a setter that
            // writes through the public property. All five share the same boolean flags in their
            // PropertyDescriptorInfo.
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.CreatedBy, name: "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return CreatedByPropertyMetadata; }, getter11, setter3, false);
            Func<WebReference, string> getter12 = (WebReference obj) => { return obj.LastModifiedBy; };
            Action<WebReference, string> setter4 = (WebReference obj, string val) => { obj.LastModifiedBy = val; };
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.LastModifiedBy, name: "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return LastModifiedByPropertyMetadata; }, getter12, setter4, false);
            Func<WebReference, DateTime> getter13 = (WebReference obj) => { return obj.LastModifiedDate; };
            Action<WebReference, DateTime> setter5 = (WebReference obj, DateTime val) => { obj.LastModifiedDate = val; };
            // The date descriptors use DateTimePropertyDescriptor, whose constructor takes no
            // trailing flag. Their zero-value lambda returns default(DateTime), which is
            // DateTime.MinValue.
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.LastModifiedDate, name: "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (IObject obj) => { return default(DateTime); }, modelFeature: null), metadataGetter: (WebReference o) => { return LastModifiedDatePropertyMetadata; }, getter13, setter5);
            Func<WebReference, string> getter14 = (WebReference obj) => { return obj.LastMergedBy; };
            Action<WebReference, string> setter6 = (WebReference obj, string val) => { obj.LastMergedBy = val; };
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.LastMergedBy, name: "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return LastMergedByPropertyMetadata; }, getter14, setter6, false);
            Func<WebReference, DateTime> getter15 = (WebReference obj) => { return obj.LastMergedDate; };
            Action<WebReference, DateTime> setter7 = (WebReference obj, DateTime val) => { obj.LastMergedDate = val; };
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<WebReference>(info: new PropertyDescriptorInfo(PropertyType.LastMergedDate, name: "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (IObject obj) => { return default(DateTime); }, modelFeature: null), metadataGetter: (WebReference o) => { return LastMergedDatePropertyMetadata; }, getter15, setter7);
            Func<WebReference, AbstractModelFolder> getter16 = (WebReference obj) => { return obj.Folder; };
            Action<WebReference, AbstractModelFolder> setter8 = (WebReference obj, AbstractModelFolder val) => { obj.Folder = val; };
            // Folder uses ModelObjectPropertyDescriptor typed on AbstractModelFolder, with
            // PropertyType.DevModelFolder. It is the last static assignment, so every metadata
            // record it refers to already exists.
            FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<WebReference, AbstractModelFolder>(info: new PropertyDescriptorInfo(PropertyType.DevModelFolder, name: "Folder", "Folder", null, null, false, false, false, false, false, true, false, (IObject obj) => { return null; }, modelFeature: null), metadataGetter: (WebReference o) => { return FolderPropertyMetadata; }, getter16, setter8);
        }
    }
}
