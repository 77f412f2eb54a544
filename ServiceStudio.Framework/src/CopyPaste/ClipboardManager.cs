/*
 * Copies model objects to the system clipboard as XML and pastes them back into a target. On copy,
 * Serialize writes each root object and its included children through Serializer, then every
 * anonymous type that those objects refer to. It sorts references into internal ones (objects also
 * in the clipboard) and external ones, and adds per-object data, reference data and used model
 * features. On paste, a single cached manager per clipboard byte array parses the header lazily,
 * InnerCanPasteObjectsInto prunes what the target rejects, and PasteObjectsInto runs
 * FirstPassDeserializer to create objects. SecondPassDeserializer then loads their properties and
 * resolves references, after which folders and positions of the pasted roots are adjusted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.CopyPaste
{
    /// <summary>
    /// Internal format:
    /// 
    /// &lt;BridaNiaClipboard 
    ///      LastUpgradeVersion="11.0.0.0"
    ///      Version="1.1.3.5">   [non LUV version: copy/pase format version]
    ///      ActivationCode="STAGE" <-- This is the activation code of the eSpace that is being copied
    ///   &lt;Objects>
    ///     &lt;ObjectType Key="123">[additional tags go here]&lt;/ObjectType> 
    ///     ... <-- More objects here 
    ///   &lt;/Objects> 
    ///  &lt;AdditionalReferenceData> [For references]
    ///     &lt;ObjectType OriginallyReferedObjectIdentifier="456">[additional tags go here]&lt;/ObjectType>
    ///     ... <-- More objects here
    ///   &lt;/AdditionalReferenceData>
    /// &lt;/BridaNiaClipboard>
    /// </summary>
    public sealed partial class ClipboardManager
    {
        /// <summary>
        /// Holds one manager for the latest clipboard content, so header data parsed once is reused
        /// while the clipboard bytes stay the same.
        /// </summary>
        private static ClipboardManager cachedClipboardManager;

        private ClipboardManager(byte[] clipboardOmlData)
        {
            this.clipboardOmlData = clipboardOmlData;
        }

        /// <summary>
        /// A null array becomes the empty array, so the comparison is always made by content. When
        /// the cached manager holds different bytes it is dropped and a new one is built. Pasting
        /// the same bytes twice therefore reuses one instance, including reference data that an
        /// earlier paste loaded into its additionalDataGetter.
        /// </summary>
        private static ClipboardManager For(byte[] clipboardOmlData)
        {
            clipboardOmlData = clipboardOmlData ?? EmptyArray<byte>.Instance;
            if(cachedClipboardManager != null && !cachedClipboardManager.clipboardOmlData.ArrayEquals(clipboardOmlData))
            {
                cachedClipboardManager = null;
            }
            if(cachedClipboardManager == null)
            {
                cachedClipboardManager = new ClipboardManager(clipboardOmlData);
            }
            return cachedClipboardManager;
        }

        /// <summary>
        /// Returns State for what is in clipboard.
        /// </summary>
        public static ClipboardManager GetCurrentClipboardState()
        {
            // The result is null when the clipboard holds no OML data, so callers must check for
            // null before asking anything of it.
            return StateFor(Runtime.Instance.GetClipboardOmlData());
        }

        /// <summary>
        /// Returns State for what is in clipboard, peeking at it.
        /// </summary>
        public static ClipboardManager PeekCurrentClipboardState()
        {
            return StateFor(Runtime.Instance.PeekClipboardOmlData());
        }

        /// <summary>
        /// Both null and empty data give null here, whereas DeserializeInto calls For directly and
        /// gets a manager even for empty bytes.
        /// </summary>
        private static ClipboardManager StateFor(byte[] clipboardOmlData)
        {
            return !clipboardOmlData.IsNullOrEmpty() ? For(clipboardOmlData) : null;
        }
        
        /// <summary>
        /// Use this function to determine whether a paste operation would be rejected,
        /// ignoring the clipboard contents.
        /// </summary>
        public static bool AnyPasteEverPossible(IPasteTarget target, IPresenter targetPresenter)
        {
            // Only the target's editability and the existence of some kind that both the presenter
            // can show and the target accepts are checked. A true result does not mean the current
            // clipboard content can be pasted.
            if(!CanBePasteTarget(target.Object))
                return false;

            return AbstractObjectKind.AllObjectKinds.Any(kind =>
                   CanPasteKindIn(targetPresenter, kind) &&
                   target.AcceptsKind(kind));
        }

        public static bool CanBeCopied(AbstractObject obj)
        {
            // An object is copyable if it can go into the OML part as an import root, or if it has
            // a text conversion that CopyToClipboard puts into the text part.
            return obj.AbstractObjectKind.CanBeRootOfImport(obj) ||
                   ConversionToText.GetConversionFrom(obj.AbstractObjectKind) != null;
        }
        public static void CopyToClipboard(IEnumerable<AbstractObject> objs, IPresenter presenter, CancellationToken cancellationToken = default)
        {
            // Cancellation is checked before and after serialization, so a cancelled copy leaves
            // the clipboard untouched rather than half written.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Serialize returns null when none of the objects can be a root of import; the text
            // part below is still built and written together with that null.
            byte[] bytes = Serialize(objs, presenter, cancellationToken);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            // The text part is the concatenation, without separators, of the text conversions of
            // the objects that have one. Objects without a conversion, or whose conversion yields
            // empty text, add nothing.
            string text = objs.Aggregate(new StringBuilder(), (builder, obj) =>
                                                              {
                                                                  var conversion = ConversionToText.GetConversionFrom(obj.AbstractObjectKind);
                                                                  if(conversion != null)
                                                                  {
                                                                      var convertedText = conversion.Convert(obj);
                                                                      if(!convertedText.IsEmpty())
                                                                      {
                                                                          builder.Append(convertedText);
                                                                      }
                                                                  }
                                                                  return builder;
                                                              }).ToString();

            Runtime.Instance.CopyToClipboard(bytes, text, null);
        }

        public static byte[] Serialize(IEnumerable<AbstractObject> objs, IPresenter presenter, CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            // The direct Entries of each selected folder are appended so a copied folder carries
            // its contents. ToArray keeps the later First and Where from re-running the Concat.
            var folders = objs.OfType<AbstractModelFolder>();
            objs = objs.Concat(folders.SelectMany((AbstractModelFolder f) => f.Entries).Cast<AbstractObject>()).ToArray();
            // Only objects whose kind allows them as an import root start a top-level element.
            // Entries that are not roots can still be written as children of a root.
            var rootObjs = objs.Where(obj => obj.AbstractObjectKind.CanBeRootOfImport(obj));

            if(rootObjs.IsEmpty())
            {
                return null;
            }
            
            // The root's attributes are all added before any of its child elements, as the
            // streamed element writes its content in the order it was added. Nothing is written
            // until ToClipboardFormat saves it.
            var clipboardXml = new XStreamingElement("BridaNiaClipboard",
                                           new XAttribute("Version", Versioning.Version.ToString(4)));
            
            // The source eSpace is taken from the first object; objs is not empty here because
            // rootObjs was checked above.
            var oSpace = objs.First().OwnerESpace;
            // When the licensing info says Ignore, an empty activation code is stored, otherwise
            // the source eSpace's code. If the licensing info is null the comparison is false and
            // the code is stored. IPPCanPaste later compares this value with the target's code.
            var activationCode = presenter.Aggregator.ServerCommunicationsProvider.ServerLicensingInfo?.Ipp == IPPSetting.Ignore ? string.Empty : oSpace.ActivationCode;
            clipboardXml.AddAttribute("ActivationCode", activationCode);

            var objData = new XStreamingElement("Objects");
            // Every serialized object, roots and included children alike, is registered here by
            // key together with its additional data, which may be null. This map decides whether a
            // reference is written as internal.
            var objectsToPutInClipboard = new Dictionary<ObjectKey, IDictionary<string, IImportAdditionalData>>();
            var anonymousTypes = new AnonymousTypesInfo();
            // Maps each referenced object that was not in the clipboard at the time to every
            // attribute written for it, so those attributes can be rewritten once the full set of
            // serialized objects is known.
            var externalReferences = new Dictionary<AbstractObject, IList<XAttribute>>();
            int numObjsBeingPutInClipboard = 0;
            var sourceSelection = new SourceSelection(rootObjs, presenter);
            var modelFeatures = new HashSet<ModelFeature>();
            
            // Each call adds one top-level element under Objects, so NumObjects counts roots and
            // anonymous types but not nested children.
            void SerializeAndAdd(AbstractObject obj)
            {
                if(cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                void AddToObjectsInClipboard(AbstractObject ao, IDictionary<string, IImportAdditionalData> additionalData)
                {
                    objectsToPutInClipboard.Add(ao.Key, additionalData);
                    modelFeatures.AddRange(ModelFeatures.ModelFeatures.GetModelFeaturesUsages(ao).Select(u => u.Feature));
                }
                // This reflects only objects serialized so far. A reference to an object
                // serialized later is first written as external and then corrected in the
                // externalReferences loop below.
                bool IsInClipboard(AbstractObject ao) => objectsToPutInClipboard.ContainsKey(ao.Key);
                var serializer = new Serializer(obj,AddToObjectsInClipboard, IsInClipboard, anonymousTypes, externalReferences, sourceSelection);
                objData.Add(serializer.XmlData);
                numObjsBeingPutInClipboard++;
            }
            
            // Roots are serialized in the order the SourceSelection gives. Their Serializers queue
            // any anonymous types they refer to.
            foreach (AbstractObject obj in sourceSelection.RootObjectsInOrder.OfType<AbstractObject>())
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                SerializeAndAdd(obj);
            }

            // The queue is drained in a while loop because serializing one anonymous type can
            // queue further ones. AnonymousTypesInfo queues each type only once, so the loop ends.
            while (!anonymousTypes.IsEmpty)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                SerializeAndAdd(anonymousTypes.Dequeue().AsAbstractObject);
            }
            
            clipboardXml.AddAttribute("NumObjects", numObjsBeingPutInClipboard);

            var additionalReferenceData = new XStreamingElement("AdditionalReferenceData");
            // If a referenced object ended up in the clipboard after all, every attribute written
            // for it is turned into the internal form. Otherwise its reference-time additional
            // data goes into AdditionalReferenceData, tagged with its serialized Id, for the paste
            // to rebuild the reference.
            foreach (var pair in externalReferences)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                AbstractObject obj = pair.Key;
                ObjectKey objKey = obj.Key;
                if(objectsToPutInClipboard.ContainsKey(objKey))
                {
                    // The attributes are the same instances already placed in the element tree.
                    // Because the tree is only written on Save, the new internal key is what
                    // reaches the output.
                    pair.Value.Apply(attr => attr.SetValue(GetInternalReferenceKey(objKey)));
                }
                else
                {
                    foreach (var additionalData in obj.AbstractObjectKind.GetImportAdditionalDataDictionary(obj, true))
                    {
                        var dataXml = new XStreamingElement(additionalData.Key);
                        dataXml.AddAttribute("OriginallyReferedObjectIdentifier", obj.Id.SerializeToString());
                        additionalData.Value.Serialize(dataXml);
                        additionalReferenceData.Add(dataXml);
                    }
                }
            }

            var additionalObjectData = new XStreamingElement("AdditionalObjectData");
            // Objects registered with null additional data write nothing. Each entry becomes an
            // element named by its key and tagged with the object's key, which
            // ImportAdditionalDataGetter groups back by ObjectKey.
            foreach(var pair in objectsToPutInClipboard.Where(data => data.Value != null))
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                var objKey = pair.Key;
                foreach (var keyValuePair in pair.Value)
                {
                    var dataXml = new XStreamingElement(keyValuePair.Key);
                    keyValuePair.Value.Serialize(dataXml);
                    dataXml.AddAttribute("ObjectKey", objKey.ToString());
                    additionalObjectData.Add(dataXml);
                }
            }

            // The stored LUV is derived from the current LUV and the model features the copied
            // objects use. RefreshClipboardData accepts the clipboard only when this value equals
            // the LUV of the pasting side.
            var effectiveLUV = LUVUtils.ToEffectiveLUV(LastUpgradeVersion.Value, modelFeatures);
            
            clipboardXml.AddAttribute("LastUpgradeVersion", effectiveLUV.ToString(4));
            
            // Children are written in this order: AdditionalObjectData, AdditionalReferenceData,
            // Objects, and ModelFeatures only when any feature is used. Readers look them up by
            // name.
            clipboardXml.Add(additionalObjectData);
            clipboardXml.Add(additionalReferenceData);
            clipboardXml.Add(objData);

            if(modelFeatures.Any())
            {
                var modelFeaturesXml = new XStreamingElement("ModelFeatures");
                foreach(var modelFeature in modelFeatures)
                {
                    var featureXml = modelFeaturesXml.AddElement("ModelFeature");
                    featureXml.AddAttribute("Id", modelFeature.Id);
                    featureXml.AddAttribute("Name", modelFeature.Name);
                    // Booleans are written with ToString as "True" or "False", the exact strings
                    // RefreshClipboardData compares against.
                    featureXml.AddAttribute("PredatesContinuousDelivery", modelFeature.PredatesContinuousDelivery.ToString());
                    featureXml.AddAttribute("Status", modelFeature.Status.ToString());
                    featureXml.AddAttribute("IsExcludedFromServer", modelFeature.IsExcludedFromCompiler.ToString());
                }
                clipboardXml.Add(modelFeaturesXml);
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            return ToClipboardFormat(clipboardXml);
        }

        public static byte[] ToClipboardFormat(XStreamingElement xml)
        {
            using(var ms = new MemoryStream())
            {
                // The writer is disposed before ToArray so all buffered output reaches the stream.
                using(var writer = Oml.CreateXmlWriter(ms))
                {
                    xml.Save(writer);
                }
                return ms.ToArray();
            }
        }
        
        /// <summary>
        /// Pairs a set with a FIFO queue so each anonymous type is queued at most once per copy.
        /// Adding A, B, A queues A and B. After A is dequeued, adding A again does nothing because
        /// the set still holds it.
        /// </summary>
        internal class AnonymousTypesInfo
        {
            public void Add(IAnonymousType anonType)
            {
                if(anonymousTypes.Add(anonType))
                {
                    anonymousTypesQueue.Enqueue(anonType);
                }
            }

            public bool IsEmpty => anonymousTypesQueue.Count == 0;

            public IAnonymousType Dequeue() => anonymousTypesQueue.Dequeue();

            private readonly HashSet<IAnonymousType> anonymousTypes = new HashSet<IAnonymousType>();
            private readonly Queue<IAnonymousType> anonymousTypesQueue = new Queue<IAnonymousType>();
        }

        internal sealed partial class Serializer : BaseXmlSerializer
        {
            /// <summary>
            /// The Serializer does all of its work in the constructor, and XmlData is read
            /// afterwards. The callbacks and shared collections come from one Serialize call so
            /// every object's Serializer sees the same clipboard state.
            /// </summary>
            private readonly Func<AbstractObject, bool> isInClipboard;
            private readonly IDictionary<AbstractObject, IList<XAttribute>> externalReferences;
            internal Action<AbstractObject, IDictionary<string,IImportAdditionalData>> addToObjectsInClipboard;
            public Serializer(AbstractObject objToSerialize, 
                              Action<AbstractObject, IDictionary<string,IImportAdditionalData>> addToObjectsInClipboard,
                              Func<AbstractObject, bool> isInClipboard,
                              AnonymousTypesInfo anonymousTypes,
                              IDictionary<AbstractObject, IList<XAttribute>> externalReferences,
                              SourceSelection sourceSelection,
                              bool includeChildren = true)
            {
                // currElem is the element that properties are written into. It moves into child
                // elements during InnerSaveChildren and is put back afterwards.
                rootElem = new XStreamingElement(objToSerialize.TagName);
                currElem = rootElem;
                this.addToObjectsInClipboard = addToObjectsInClipboard;
                this.isInClipboard = isInClipboard;
                this.anonymousTypes = anonymousTypes;
                this.externalReferences = externalReferences;
                this.sourceSelection = sourceSelection;
                // The object is registered before its properties and children are written, so
                // references to it from inside its own subtree come out as internal keys.
                addToObjectsInClipboard(objToSerialize, objToSerialize.AbstractObjectKind.GetImportAdditionalDataDictionary(objToSerialize));
                objToSerialize.SavePropertyAttributes(this);
                objToSerialize.SavePropertyElements(this);
                // includeChildren is false only when SerializeAttributesOf needs the attributes
                // and property elements of a live object.
                if (includeChildren)
                {
                    objToSerialize.SaveChildren(this);
                }
            }

            /// <summary>
            /// An empty value produces an element with no text content instead of an element
            /// holding an empty string.
            /// </summary>
            public override void AddElement(IPropertyMetadata property, string value)
            {
                if(value.IsEmpty())
                {
                    currElem.Add(new XStreamingElement(property.Name));
                }
                else
                {
                    currElem.Add(new XStreamingElement(property.Name, value));
                }
            }

            protected override void InnerAddAttribute(IPropertyMetadata property, string value)
            {
                currElem.AddAttribute(property.Name, value);
            }

            /// <summary>
            /// Object keys are always written in full format, whatever the caller asks for.
            /// </summary>
            public override void AddAttribute(IPropertyMetadata property, ObjectKey value, bool fullFormat = true)
            {
                base.AddAttribute(property, value, true);
            }

            public override void AddValue(string value)
            {
                currElem.Add(value);
            }

            /// <summary>
            /// A null reference writes nothing. System objects and objects from system structures
            /// are never treated as anonymous types. Every other anonymous type is queued and its
            /// reference written as internal, since the queue guarantees it will be serialized.
            /// </summary>
            public override void SaveReference(IReferer referer, IPropertyMetadata referenceProperty, IPropertyMetadata previousValueProperty, AbstractObject referedObject)
            {
                if(referedObject == null)
                {
                    return;
                }
                var objKey = referedObject.Key;

                IAnonymousType anonymousType = null;
                if(!referedObject.AbstractObjectKind.IsSystemObject && !referedObject.FromSystemStructure)
                {
                    anonymousType = referedObject as IAnonymousType;
                    if(anonymousType != null)
                    {
                        anonymousTypes.Add(anonymousType);
                        //Any anonymous type from the server also contains a list type that refers it.
                        if(anonymousType is AnonymousStructure structure && structure.ListType != null)
                        {
                            // A referenced anonymous structure also queues its list type, when it
                            // has one.
                            anonymousTypes.Add(structure.ListType);
                        }
                    }
                }

                // A referred object whose key K is already in the clipboard, or that is an
                // anonymous type, is written as "{K}".
                if(anonymousType != null || isInClipboard(referedObject))
                {
                    InnerAddAttribute(referenceProperty, GetInternalReferenceKey(objKey));
                }
                else
                {
                    // External keys are the Base64 form of the referred object's eSpace
                    // InstanceId, a "*", and its reference key as seen from the referer's eSpace.
                    // The attribute is also recorded so Serialize can turn it internal later.
                    XAttribute attribute = new XAttribute(referenceProperty.Name, GetExternalReferenceKeyForObject(referer, referedObject));
                    currElem.Add(attribute);
                    IList<XAttribute> attributeList;
                    if(!externalReferences.TryGetValue(referedObject, out attributeList))
                    {
                        attributeList = new List<XAttribute>();
                        externalReferences.Add(referedObject, attributeList);
                    }
                    attributeList.Add(attribute);
                }
                // When the property asks for it and the referred object has a name, both its name
                // and the name used in this reference are written alongside the reference.
                if(previousValueProperty != null && !referedObject.Name.IsEmpty())
                {
                    var previousValue = new PreviousValue(referedObject.Name, referedObject.GetNameUsedInReference(referer.AsAbstractObject));
                    previousValue.Serialize(previousValueProperty, this);
                }
            }

            /// <summary>
            /// With an empty aggregator tag, children are written straight into the current
            /// element; otherwise under a new wrapper element. Children the SourceSelection
            /// excludes are skipped together with their whole subtrees. Only AbstractObject
            /// children are registered in the clipboard map. The finally block puts currElem back
            /// even when writing a child throws.
            /// </summary>
            protected override void InnerSaveChildren<Type>(string aggregatorTagName, IEnumerable<Type> children, int count)
            {
                var prevElem = currElem;
                try
                {
                    currElem = aggregatorTagName.IsEmpty() ? currElem : currElem.AddElement(aggregatorTagName);
                    var prevParentElem = currElem;
                    if(children != null)
                    {
                        foreach(Type child in children)
                        {
                            if(sourceSelection.IncludeObject(child))
                            {
                                if(child is AbstractObject obj)
                                {
                                    addToObjectsInClipboard(obj, obj.AbstractObjectKind.GetImportAdditionalDataDictionary(obj));
                                }
                                // Each child element is added to the wrapper kept in
                                // prevParentElem, because currElem has already moved into the
                                // previous child.
                                currElem = prevParentElem.AddElement(child.TagName);
                                child.SavePropertyAttributes(this);
                                child.SavePropertyElements(this);
                                child.SaveChildren(this);
                            }
                        }
                    }
                }
                finally
                {
                    currElem = prevElem;
                }
            }

            /// <summary>
            /// Hashes are never written to the clipboard.
            /// </summary>
            public override bool ShouldSerializeHash(HashType hash, AbstractObject owner)
            {
                return false;
            }

            /// <summary>
            /// Unique ids and resulting types are never copied. A folder property is written only
            /// when its folder is itself in the clipboard. Otherwise the pasted object would point
            /// at a folder outside the copied set, and PasteObjectsInto places such objects in the
            /// target's folder instead.
            /// </summary>
            public override bool ShouldSave(AbstractObject obj, IPropertyMetadata property)
            {
                if(property == AbstractType.UniqueIdPropertyMetadata ||
                   property == AbstractTableOperation.ResultingTypePropertyMetadata)
                {
                    return false;
                }

                if(obj is IObjectWithModelFolder objInFolder
                   && property == objInFolder.FolderPropertyMetadata
                   && objInFolder.Folder != null)
                {
                    return isInClipboard(objInFolder.Folder);
                }

                if(obj is IReferenceElementWithUsage refWithUsage &&
                   refWithUsage.IsUnusedPropertyMetadata == property)
                {
                    // We want to keep the default usage.
                    return false;
                }
                
                return true;
            }

            public XStreamingElement XmlData => rootElem;
            
            private XStreamingElement rootElem;
            private XStreamingElement currElem;
            private readonly AnonymousTypesInfo anonymousTypes;
            private readonly SourceSelection sourceSelection;
        }
        
        /// <summary>
        /// Stands for pasting a kind as is. GetSupportedImportsForSingleKindInClipboard offers it
        /// as the first choice, and PasteObjectsInto turns it back into null so the importer takes
        /// its plain path. Its conversion methods only load the element's own data.
        /// </summary>
        private sealed class NoConversion : IKindConversion, IConversionToObject
        {
            private readonly AbstractObjectKind kind;
            public NoConversion(AbstractObjectKind kind)
            {
                this.kind = kind;
            }
            
            public AbstractObjectKind SourceKind => kind;
            public AbstractObjectKind TargetKind => kind;
            public AbstractObjectKind PerceivedTargetKind => kind;
            public int Order => 0;
            public bool SkipChildren => false;
            public bool IsReferenceConversion => false;

            public bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
            {
                return true;
            }

            public void ConvertCriticalPropertyAttributes(AbstractObject obj,
                                                          IObjectCriticalPropertiesConverter converter,
                                                          Func<string, IImportAdditionalData> sourceAdditionalData)
            {
                converter.LoadDefaultData(obj);
            }

            public void Convert(AbstractObject obj, 
                                IObjectConverter converter, 
                                Func<string, IImportAdditionalData> sourceAdditionalData, 
                                ICollection<string> warnings)
            {
                converter.LoadDefaultData(obj);
            }

            public IEnumerable<Pair<CollectionIndex, CollectionIndex>> GetCollectionIndexMappings()
            {
                return Enumerable.Empty<Pair<CollectionIndex, CollectionIndex>>();
            }
        }

        /// <summary>
        /// Reading this triggers the lazy header parse. It gives 0 for a clipboard whose LUV or
        /// model features are not valid here.
        /// </summary>
        public int NumObjectsInClipboard => ContainsValidVersion() ? numObjectsInClipboard : 0;

        /// <summary>
        /// Gives the distinct kinds of the top-level elements, leaving out anonymous structures and
        /// list types.
        /// </summary>
        public IEnumerable<AbstractObjectKind> KindsInClipboard =>
            ContainsValidVersion() 
                ? NonAnonTypesClipboardObjectsData.Select(pair => pair.First).Distinct() 
                : Enumerable.Empty<AbstractObjectKind>();

        /// <summary>
        /// Callers must ensure the clipboard is valid and holds one kind only. The allowed
        /// conversions are kept only when the presenter can show their target kind. The identity
        /// choice is put first when the kind can be imported without conversion.
        /// </summary>
        public IEnumerable<IKindConversion> GetSupportedImportsForSingleKindInClipboard(IPasteTarget target, IPresenter targetPresenter)
        {
            DebugExtensions.MustBeTrue(ContainsValidVersion());
            DebugExtensions.MustBeTrue(KindsInClipboard.IsSingle());
            var pair = NonAnonTypesClipboardObjectsData.First();
            var conversions = KindConversion.GetAllowedConversions(target, pair.First, pair.Second)
                                            .Where(conversion => CanPasteKindIn(targetPresenter, conversion.TargetKind));
            if(ModelExtensions.CanImportKindWithoutConversion(target, pair.First, pair.Second) && CanPasteKindIn(targetPresenter, pair.First))
            {
                conversions = ((IKindConversion) new NoConversion(pair.First)).ToEnumerable().Concat(conversions);
            }
            return conversions;
        }

        /// <summary>
        /// The two shorter overloads stop at the first element that can be pasted. usesConversion
        /// then only reflects the elements checked up to that point.
        /// </summary>
        public bool CanPasteObjectsInto(IPasteTarget target, IPresenter targetPresenter = null)
        {
            return InnerCanPasteObjectsInto(false, target, targetPresenter, out _, out _);
        }


        public bool CanPasteObjectsInto(IPasteTarget target, IPresenter targetPresenter, out bool usesConversion)
        {
            return InnerCanPasteObjectsInto(false, target, targetPresenter, out usesConversion, out _);
        }

        /// <param name="cancellationToken">
        /// if cancellation is requested, assume the method returns false
        /// </param>
        public bool CanPasteObjectsInto(IPasteTarget target, IPresenter targetPresenter, out bool usesConversion, out XElement validObjects, CancellationToken cancellationToken = default)
        {
            return InnerCanPasteObjectsInto(true, target, targetPresenter, out usesConversion, out validObjects, cancellationToken);
        }
        
        /// <param name="cancellationToken">
        /// if cancellation is requested, assume the method returns false
        /// </param>
        private bool InnerCanPasteObjectsInto(bool returnValidObjects, IPasteTarget target, IPresenter targetPresenter, out bool usesConversion, out XElement validObjects, CancellationToken cancellationToken = default)
        {
            usesConversion = false;
            validObjects = null;
            if (!ContainsObjects || !ContainsValidVersion() || !CanBePasteTarget(target.Object))
            {
                return false;
            }
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }
            XElement clipboardObjs;
            var elementsToRemove = returnValidObjects ? new List<XElement>() : null;
            var hasObjectsMissingTheInterfaceToBePastedInto = false;
            
            using(XElementReader clipboardXml = GetClipboardXml())
            {
                // clipboardXml is disposed when this returns
                clipboardObjs = clipboardXml.Element("Objects").ToXElement();

                foreach (XElement objElem in clipboardObjs.Elements())
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }
                    IKindConversion conversionToUse = null;

                    var kind = AbstractObjectKind.WithTagName(objElem.Name.LocalName);
                    var isAnonymousType = kind.IsOneOf(AnonymousStructure.Kind.Instance, ListType.Kind.Instance);

                    var canBePastedIntoTarget = isAnonymousType
                    || (additionalDataGetter[ObjectKey.Parse(objElem.GetAttribute("Key"))] is var additionalData
                            && target.CanImportKind(kind, additionalData, out conversionToUse)
                            && CanPasteKindIn(targetPresenter, conversionToUse == null ? kind : conversionToUse.TargetKind)
                            && (conversionToUse == null ? kind : conversionToUse.TargetKind).IsPasteSupported(target.Object));

                    // Unlike the checks above, this one also applies to anonymous types.
                    canBePastedIntoTarget &= !target.Object.OwnerESpace.IsNewRuntime
                    || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(OmlAttrParser.GetKey(objElem.GetAttribute("OriginalKey")));
                    
                    if (canBePastedIntoTarget)
                    {
                        if (!isAnonymousType)
                        {
                            if(conversionToUse != null)
                            {
                                usesConversion = true;
                            }
                            // Without validObjects requested, one element that passes and is not
                            // an anonymous type is enough to answer true.
                            if (!returnValidObjects)
                            {
                                return true;
                            }
                            hasObjectsMissingTheInterfaceToBePastedInto = true;
                        }
                    }
                    else
                    {
                        // Folder elements stay in the list even when the target rejects them.
                        if (kind is ModelFolder.Kind)
                        {
                            continue;
                        }

                        elementsToRemove?.Add(objElem);
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            // Anonymous types alone never make a paste possible; at least one other element must
            // have passed.
            if(!hasObjectsMissingTheInterfaceToBePastedInto)
            {
                return false;
            }

            elementsToRemove.ForEach(element => element.Remove());
            validObjects = clipboardObjs;
            return true;
        }

        /// <summary>
        /// Text can be pasted when the clipboard has text and the target either takes a text
        /// selection or has some conversion from text.
        /// </summary>
        public static bool CanPasteTextInto(IPasteTarget target, IPresenter targetPresenter)
        {
            return Runtime.Instance.HasClipboardTextData() &&
                   (target is ITextSelectionCommandTarget ||
                    ConversionFromText.GetConversions(target, targetPresenter).Any());
        }


        /// <summary>
        /// With no presenter every kind passes, and structure kinds pass whatever the presenter can
        /// show.
        /// </summary>
        private static bool CanPasteKindIn(IPresenter targetPresenter, AbstractObjectKind kind)
        {
            if(targetPresenter == null)
            {
                return true;
            }
            if(kind is AbstractStructureKind)
            {
                return true;
            }
            return targetPresenter.CanDisplayKind(kind);
        }

        private static readonly ILogger ClipboardLogger = new Logger("cfc3aae3-3559-58ac-b4fa-686033503be7", Runtime.Instance);
        
        /// <summary>
        /// The activation code stored at copy time is checked against the target eSpace's code.
        /// targetPresenter must not be null here, since its Aggregator is read.
        /// </summary>
        private static bool IPPCanPaste(IPasteTarget target, IPresenter targetPresenter, XElementReader clipboardXml)
        {
            var copiedActivationCode = clipboardXml.GetAttribute("ActivationCode");
            var oSpace = target.Object.OwnerESpace.AndCheckNotNull();
            return ServerLicensingInfo.CheckLocalForeignCodes(targetPresenter.Aggregator, oSpace.ActivationCode, copiedActivationCode, ServerLicensingInfoCheckType.CopyPaste, oSpace);
        }

        /// <summary>
        /// Empty clipboard text is reported. Under UseNewSystemTrackedClipboard the paste stops
        /// there with a null result; otherwise the empty text still goes through the conversion.
        /// Without an explicit conversion, the first available one is used.
        /// </summary>
        public static CommandResult PasteTextInto(IPasteTarget target, IPresenter targetPresenter, IConversionFromText conversionToUse)
        {
            DebugExtensions.MustBeTrue(CanPasteTextInto(target, targetPresenter));
            string text = Runtime.Instance.GetClipboardTextData();
            if (text.IsEmpty())
            {
                ReportPasteSkippedWithoutText(target as ICommandTarget);
                if (FeaturesProvider.Values.UseNewSystemTrackedClipboard)
                {
                    return null;
                }
            }
            if(conversionToUse == null)
            {
                conversionToUse = ConversionFromText.GetConversions(target, targetPresenter).First();
            }
            AbstractObject pastedObj = conversionToUse.Convert(text, target);
            return FixPositioningAndGetCommandResult(target, targetPresenter, pastedObj.ToEnumerable());
        }

        /// <summary>
        /// The event goes both to the general log and to telemetry. The telemetry parameters are
        /// built in a lambda, so only when the logger asks for them.
        /// </summary>
        public static void ReportPasteSkippedWithoutText(ICommandTarget target)
        {
            Providers.Instance?.GetGeneralLogger()?.LogOperation("Paste skipped: no text available on the clipboard", $"target: {target?.GetType().Name}");
            ClipboardLogger.Log(LogLevel.Warning, "Paste skipped: no text available on the clipboard", () => new TelemetryParameters
            {
                { "Kind", "PasteSkippedNoText" },
                { "Operation", "Read" },
                { "Implementation", Runtime.Instance.ClipboardImplementation.ToString() },
                { "Target", target?.GetType().Name ?? string.Empty },
            });
        }

        /// <summary>
        /// Goes through For rather than the clipboard getters, so it replaces the cached manager
        /// when these bytes differ. It passes no conversion and a throwaway warnings list.
        /// </summary>
        public static IEnumerable<AbstractObject> DeserializeInto(byte[] bytes, IPasteTarget target, ICommandTarget originalTarget, IPresenter targetPresenter)
        {
            var manager = For(bytes);
            return manager.PasteObjectsInto(target, originalTarget, targetPresenter, new List<string>(), null).Objects.Cast<AbstractObject>();
        }

        /// <summary>
        /// Checks pasteability again to get the pruned element list, then the activation codes, and
        /// returns null if either fails. The importer is attached to the additional-data getter
        /// only for the duration of the import and detached in a finally. Until then, and
        /// afterwards, IsRootOfImport lookups answer yes for every object.
        /// </summary>
        public CommandResult PasteObjectsInto(IPasteTarget target, ICommandTarget originalTarget, IPresenter targetPresenter, ICollection<string> conversionWarnings,
            IKindConversion conversionToUse, CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            // The identity choice offered to the user is mapped back to null, which is what the
            // importer treats as no conversion.
            if (conversionToUse is NoConversion)
            {
                conversionToUse = null;
            }
            bool usesConversion;
            var canBePasted = CanPasteObjectsInto(target, targetPresenter, out usesConversion, out var clipboardObjs, cancellationToken);
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            // Callers are expected to have checked CanPasteObjectsInto already; this only asserts
            // it.
            DebugExtensions.MustBeTrue(canBePasted);

            XElementReader clipboardXml = GetClipboardXml();
            try
            {
                if(!IPPCanPaste(target, targetPresenter, clipboardXml))
                {
                    return null;
                }
                
                // Looks weird, but this is needed since we access this when deserializing the
                // first second pass and need to have the up to date values, that were not available when building
                // this ClipboardManager.
                if(!additionalDataGetter.IsInitialized)
                {
                    var additionalReferenceData = clipboardXml.Element("AdditionalReferenceData").ToXElement();
                    additionalDataGetter.Init(additionalReferenceData);
                }

                // One importer is shared by both passes: the first records created objects and
                // their key mapping, and the second reads them back.
                var importer = new Importer(true) { TargetPresenter = targetPresenter };
                additionalDataGetter.SetImporter(importer);

                try
                {
                    // The first pass creates the objects and loads their critical properties
                    // through the second-pass deserializer. The second pass then loads everything
                    // else and resolves references. It must run after the first because it walks
                    // the importer's ImportedObjects.
                    var firstDeserializer = new FirstPassDeserializer(clipboardObjs, importer, additionalDataGetter);
                    var secondDeserializer = new SecondPassDeserializer(importer, firstDeserializer, additionalDataGetter);
                
                    firstDeserializer.Execute(conversionToUse, target, secondDeserializer, cancellationToken);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        return null;
                    }
                    var objs = secondDeserializer.Execute(target, target.Object, conversionWarnings, cancellationToken);

                    // The SetTarget operation creates references from properties during the import, causing the hidden reference to be forced to be used (check its Usage property), what might cause new folders to be
                    // created.
                    // For prevention, we are re-upgrading it here...
                    // (make sure that this is done in any other place where a property is setted and the hidden reference can change)
                    importer.UpgradeHiddenReferences();

                    // Only the returned root objects are looked at. A pasted object whose folder
                    // is null, or is a folder that was not pasted along with it, is moved to the
                    // original target's folder unless that target is a top-level reference element
                    // or its parent. For example, an object pasted into folder F whose copied
                    // folder was not copied ends up in F, while one whose folder was pasted keeps
                    // it.
                    var newFolders =
                        objs.OfType<AbstractModelFolder>().ToHashSet();
                    
                    var mf = GetModelFolderOf(originalTarget);
                    objs.OfType<IObjectWithModelFolder>().Apply(o =>
                                                                {
                                                                    if(o.Folder == null || (!newFolders.Contains(o.Folder)))
                                                                    {
                                                                        var isTopLevelFolderTarget = originalTarget is ITopLevelReferenceElement or ITopLevelReferenceElementParent;
                                                                        if(!isTopLevelFolderTarget)
                                                                    {
                                                                            o.Folder = mf;
                                                                        }
                                                                    }
                                                                });
                    return FixPositioningAndGetCommandResult(target, targetPresenter, objs);
                }
                finally
                {
                    additionalDataGetter.SetImporter(null);
                }
            }
            finally
            {
                clipboardXml?.Dispose();
            }
        }

        /// <summary>
        /// A folder target is its own folder; an object with a folder gives that folder; anything
        /// else gives null, which clears the folder of objects moved above.
        /// </summary>
        private static AbstractModelFolder GetModelFolderOf(ICommandTarget target)
        {
            if(target is AbstractModelFolder f)
            {
                return f;
            }

            if(target is IObjectWithModelFolder owmf)
            {
                return owmf.Folder;
            }

            return null;
        }

        /// <summary>
        /// Anonymous types are left out of all positioning and of the command result.
        /// </summary>
        private static CommandResult FixPositioningAndGetCommandResult(IPasteTarget target, IPresenter targetPresenter, IEnumerable<AbstractObject> pastedObjects)
        {
            //No anonymous objects here
            pastedObjects = pastedObjects.Where((AbstractObject obj) => !(obj is IAnonymousType));
            
            // In a flow, the nodes added directly to it are shifted so that the smallest X and
            // smallest Y land on the paste point, then arranged. Nodes at (100,50) and (160,90)
            // pasted at (400,300) move to (400,300) and (460,340). The two minimums can come from
            // different nodes.
            if (target.Object is AbstractFlow targetFlow)
            {
                var addedNodes = pastedObjects.OfType<AbstractNode>().Where((AbstractNode node) => node.Parent == targetFlow).ToArray();
                
                if (!addedNodes.IsEmpty())
                {
                    //Reposition the nodes on the last right-click point
                    if (targetPresenter is IFrameworkFlowEditorPresenter flowPresenter)
                    {
                        var pastePoint = flowPresenter.GetMousePositionBeforeOpeningContextMenu();
                        if (pastePoint == null)
                        {
                            //Failsafe for when this result is null e.g. keyboard used to paste
                            pastePoint = flowPresenter.GetViewportDefaultPosition();
                        }

                        int minOriginalX = addedNodes.OrderBy((AbstractNode n) => n.X).First().X;
                        int minOriginalY = addedNodes.OrderBy((AbstractNode n) => n.Y).First().Y;

                        foreach (var node in addedNodes)
                        {
                            node.X = node.X - minOriginalX + pastePoint.First;
                            node.Y = node.Y - minOriginalY + pastePoint.Second;
                        }
                    }

                    // Arranging runs even when the presenter is not a flow editor and no shift was
                    // applied.
                    FlowArrange.ArrangeNodesInFlow(targetFlow, addedNodes);
                }
                
                return GetCommandResult(target, pastedObjects);
            }


            // Pasting into a text widget being edited first removes the selected text. If nothing
            // is left, the pasted widgets go before the text widget, its neighbours are kept as
            // merge candidates and it is deleted. Otherwise the widgets are inserted at the
            // selection start, with the text widget as hf and the two siblings after it as wm and
            // lf.
            if (target is IWidgetWithEditableTextInEditModeCommandTarget textTargetInEditMode &&
                textTargetInEditMode.WidgetWithEditableText is ITextWidget textTarget)
            {
                    
                if(!textTargetInEditMode.SelectedText.IsEmpty())
                {
                    //remove selection
                    textTarget.Text = textTarget.Text.Remove(textTargetInEditMode.SelectionStart, textTargetInEditMode.SelectedText.Length);
                }
                ITextWidget wm, hf, lf;
                if(textTarget.Text.IsEmpty())
                {
                    foreach(var element in pastedObjects.Cast<AbstractWidget>())
                    {
                        element.MoveBeforeSibling(textTarget);
                    }
                    hf = textTarget.AsAbstractWidget.TryGetSiblingWidget(true) as ITextWidget;
                    wm = null;
                    lf = textTarget.AsAbstractWidget.TryGetSiblingWidget(false) as ITextWidget;
                    textTarget.AsAbstractObject.Delete();
                }
                else
                {
                    textTarget.InsertInTheMiddle(textTargetInEditMode.SelectionStart, pastedObjects.Cast<AbstractWidget>());
                    hf = textTarget;
                    wm = hf.AsAbstractWidget.TryGetSiblingWidget(false) as ITextWidget;
                    lf = wm?.AsAbstractWidget.TryGetSiblingWidget(false) as ITextWidget;
                }
                // Absent neighbours are dropped before the merge test. The caret goes after the
                // text of hf and wm; with hf "abc" and wm "de" it lands at offset 5 in the merged
                // widget.
                var widgetsToMerge = new[] {hf, wm, lf}.Where(w => w != null);
                if(widgetsToMerge.CanMergeText(true))
                {
                    var selection = new TextSelection((hf == null ? 0 : hf.Text.Length) +
                                                      (wm == null ? 0 : wm.Text.Length), 0);
                         
                    return CommandResult.Select(widgetsToMerge.MergeText(textTarget).AsAbstractObject, null, selection);
                }
                return GetCommandResult(target, pastedObjects);
            }

            // Only pasted widgets that share the caret widget's parent are moved. For "after",
            // they are moved in reverse so the final order matches the paste. With A, B and C
            // after W, moving C gives W C, then B gives W B C, then A gives W A B C.
            if (target is WidgetCaretPosition targetCaretPosition)
            {
                var widgetsToMove = pastedObjects.Cast<AbstractWidget>().Where(widget =>
                    widget.GetParent() == targetCaretPosition.Widget.GetParent());
                if(targetCaretPosition.After)
                {
                    foreach(var widget in Enumerable.Reverse(widgetsToMove))
                    {
                        widget.MoveAfterSibling(targetCaretPosition.Widget);
                    }
                }
                else
                {
                    foreach(var widget in widgetsToMove)
                    {
                        widget.MoveBeforeSibling(targetCaretPosition.Widget);
                    }
                }
                return GetCommandResult(target, pastedObjects);
            }
            return GetCommandResult(target, pastedObjects);
        }

        /// <summary>
        /// Only objects whose parent is the target count, and with none the result is null. When
        /// all of them are widgets, the one with the highest index in its parent is found. If that
        /// parent is a top-level widget parent, the caret goes after it; in every other case all
        /// added objects are selected.
        /// </summary>
        private static CommandResult GetCommandResult(IPasteTarget target, IEnumerable<AbstractObject> pastedObjects)
        {
            var addedToTarget = pastedObjects.Where(obj=> obj != null && obj.GetParent() == target.Object);
            if(addedToTarget.IsEmpty())
            {
                return null;
            }
            if(addedToTarget.All(obj => obj is AbstractWidget))
            {
                var widgetToFocus = addedToTarget.Cast<AbstractWidget>().OrderBy(widget=> -widget.GetIndexInParentSequence()).First();
                if(widgetToFocus.GetParent() is ITopLevelWidgetParent)
                {
                    return CommandResult.PutCaretAfterWidget(widgetToFocus);
                }
            }
            return CommandResult.Select(addedToTarget);
        }

        /// <summary>
        /// This method returns any list or singleton collections in the paste target for which the clipboard contains an element
        /// of the corresponding type.
        /// A singleton collection is dealt with by deleting the current element.
        /// This will be used to warn the user that existing singletons will be overwritten, even when in Merge mode.
        /// This method will not assert the minimum multiplicity for the resulting collection.
        /// This is so that the user can paste a singleton in Insert mode repeatedly (to replace singletons in several targets)
        /// </summary>
        public IEnumerable<Pair<AbstractObjectKind, CollectionMetadata>> GetSingleElementsInCollectionsToOverride(IPasteTarget target, IKindConversion conversionToUse)
        {
            if(!ContainsValidVersion())
            {
                yield break;
            }
            // There is one entry per top-level element, so the same kind can be checked more than
            // once. When a conversion is requested, or the kind cannot be imported as is, the kind
            // tested is the target kind of the chosen conversion. Elements without any allowed
            // conversion are skipped.
            foreach(var pair in NonAnonTypesClipboardObjectsData)
            {
                AbstractObjectKind kindCopied = pair.First;
                bool canImportWithoutConversion = ModelExtensions.CanImportKindWithoutConversion(target, pair.First, pair.Second);

                if(conversionToUse != null || !canImportWithoutConversion)
                {
                    var conversions =
                        KindConversion.GetAllowedConversions(target, pair.First, pair.Second).ToHashSet();
                    if (conversions.IsEmpty())
                    {
                        continue;
                    }

                    // The requested conversion is used when it is allowed for this element;
                    // otherwise the first one the set enumerates.
                    var conversionChosen = conversionToUse != null && conversions.Contains(conversionToUse)
                        ? conversionToUse
                        : conversions.First();
                    kindCopied = conversionChosen.TargetKind;
                }

                var collection = target.Object.GetChildCollectionMetadataForKind(kindCopied);
                if (collection == null)
                {
                    continue;
                }

                var collectionValue = collection.GetCollection(target.Object);
                // Since && binds tighter than ||, a collection is reported when it is a non-empty
                // singleton, or when the kind has a signature index and the keyed collection
                // already holds an element at that key.
                if (collection.IsSingleton && !collectionValue.IsEmpty()
                    || ((kindCopied.SignatureElementIndex != default(LocalKeyValue))
                        && ((IKeyedCollection) collectionValue).Contains(kindCopied.SignatureElementIndex.ToObjectKey(target.Object.Key))))
                {
                    yield return Pair.Create(kindCopied, collection);
                }
            }
        }

        /// <summary>
        /// A singleton collection loses its single element. Any other reported collection loses the
        /// element stored at the kind's signature key in the target.
        /// </summary>
        public static void DeleteSingleElementsInCollections(IPasteTarget target, IEnumerable<Pair<AbstractObjectKind,CollectionMetadata>> singletonCollections)
        {
            singletonCollections.Apply(collection =>
                                              {
                                                  if(collection.Second.IsSingleton)
                                                   {
                                                       collection.Second.GetCollection(target.Object).AsAbstractObjectEnumerable.Single().Delete();
                                                   }
                                                   else 
                                                   {
                                                       collection.Second.GetCollection(target.Object)[collection.First.SignatureElementIndex.ToObjectKey(target.Object.Key)].Delete();
                                                   }
                                              });
        }
        

        private readonly byte[] clipboardOmlData;

        private Version version;
        private Version lastUpgradeVersion;
        private HashSet<ModelFeature> modelFeatures;
        private int numObjectsInClipboard;
        /// <summary>
        /// Built at parse time from AdditionalObjectData; the reference data is only added at the
        /// first paste through Init.
        /// </summary>
        private ImportAdditionalDataGetter additionalDataGetter;
        // This is used to see what types of objects are present in the clipboard, as well as
        // to save all the data necessary to reexecute a conversion for different objects.
        private Pair<AbstractObjectKind, Func<string, IImportAdditionalData>>[] completeClipboardObjectsData;
        
        /// <summary>
        /// Anonymous structures and list types are left out of this view, so kind queries and
        /// override checks only see the objects the user copied.
        /// </summary>
        private IEnumerable<Pair<AbstractObjectKind, Func<String, IImportAdditionalData>>> NonAnonTypesClipboardObjectsData =>
            from p in completeClipboardObjectsData
            where !p.First.IsOneOf(AnonymousStructure.Kind.Instance, ListType.Kind.Instance)
            select p;

        /// <summary>
        /// If the clipboard is from a different LUV version then
        /// by setting this to true will allow pasting from that version.
        /// </summary>
        public static bool AllowToPasteFromOtherVersions { get; set; }

        /// <summary>
        /// A null lastUpgradeVersion marks the header as not parsed, so the next validity query
        /// reads the clipboard again.
        /// </summary>
        private void ResetClipboardData()
        {
            this.version = null;
            this.lastUpgradeVersion = null;
            this.numObjectsInClipboard = 0;
            this.completeClipboardObjectsData = null;
            this.additionalDataGetter = null;
            this.modelFeatures = null;
        }

        /// <summary>
        /// If the LUV attribute is missing, lastUpgradeVersion stays null and every later query
        /// parses again. If it does not match, lastUpgradeVersion stays set but the other fields
        /// stay empty, so the clipboard reads as invalid. Any exception while parsing is logged and
        /// the fields are reset.
        /// </summary>
        private void RefreshClipboardData(XElementReader clipboardXml)
        {
            ResetClipboardData();
            try
            {
                // With this flag set, the clipboard's own LUV is not read at all, so the equality
                // check below always compares the current LUV with itself.
                if (AllowToPasteFromOtherVersions)
                {
                    // LUV is always effective, regardless of model features used,
                    // to prevent these unknown features from being introduced in existing models.
                    lastUpgradeVersion = LastUpgradeVersion.Value;
                }
                else
                {
                    var luvText = clipboardXml.GetAttribute("LastUpgradeVersion");
                    if (luvText.IsEmpty())
                    {
                        return;
                    }
                    lastUpgradeVersion = new Version(luvText);                    
                }

                // Only allow paste with matching LUVs
                if (!lastUpgradeVersion.IsEqualToLUV())
                {
                    return;
                }
                
                version = new Version(clipboardXml.GetAttribute("Version"));
                // A missing or malformed NumObjects throws, and the catch below resets everything.
                numObjectsInClipboard = int.Parse(clipboardXml.GetAttribute("NumObjects"), Constants.IntegerFormatProvider);
                additionalDataGetter = new ImportAdditionalDataGetter(clipboardXml.Element("AdditionalObjectData").ToXElement());
                // One entry per top-level element, in document order, pairing its kind with the
                // lookup of its own additional data by key.
                completeClipboardObjectsData =
                    clipboardXml.Element("Objects").Elements().Select((XElementReader elem) =>
                                                                  {
                                                                      var objKey = ObjectKey.Parse(elem.GetAttribute("Key"));
                                                                      var tagName = AbstractObjectKind.WithTagName(elem.Name.LocalName);
                                                                      var objKeyToAdditionalDataMap =
                                                                          additionalDataGetter[objKey];
                                                                      return Pair.Create(tagName,
                                                                                         objKeyToAdditionalDataMap);
                                                                  }).ToArray();
                modelFeatures = new HashSet<ModelFeature>();
                var modelFeaturesXml = clipboardXml.Element("ModelFeatures");
                if(modelFeaturesXml == null)
                {
                    return;
                }
                
                modelFeaturesXml.Elements().Apply(elem =>
                                                  {
                                                      var id = elem.GetAttribute("Id");
                                                      var name = elem.GetAttribute("Name");
                                                      // The strings are compared with the "True" that
                                                      // bool.ToString wrote. A Status that fails to parse
                                                      // leaves the enum's default value.
                                                      var predatesCD = elem.GetAttribute("PredatesContinuousDelivery") == "True";
                                                      Enum.TryParse(elem.GetAttribute("Status"), out ModelFeatureStatus status);
                                                      var isExcluded = elem.GetAttribute("IsExcludedFromServer") == "True";
                                                      modelFeatures.Add(new ModelFeature(id, name, predatesCD, status, isExcluded, true));
                                                  });
            }
            catch(Exception ex)
            {
                Providers.Instance.GetGeneralLogger().LogException(ex);
                ResetClipboardData();
            }
        }

        /// <summary>
        /// Managers built from null data hold the empty array and so report no objects.
        /// </summary>
        public bool ContainsObjects => !clipboardOmlData.IsEmpty();

        public bool ContainsValidVersion()
        {
            return ContainsValidVersion(out _, out _);
        }

        /// <summary>
        /// Valid means the LUV matches and every recorded model feature can be loaded. Without a
        /// parsed feature set the unsupported list is empty.
        /// </summary>
        public bool ContainsValidVersion(out bool luvIsValid, out IEnumerable<ModelFeature> unsupportedFeatures)
        {
            DebugExtensions.MustBeTrue(ContainsObjects);
            RefreshClipboardDataIfNeeded();

            luvIsValid = lastUpgradeVersion.IsEqualToLUV();
            unsupportedFeatures = modelFeatures?.Where(f => !ModelFeatures.ModelFeatures.CanBeLoaded(f));
            unsupportedFeatures ??= Enumerable.Empty<ModelFeature>();

            return luvIsValid && unsupportedFeatures.IsEmpty();
        }

        /// <summary>
        /// Parsing happens only while lastUpgradeVersion is null.
        /// </summary>
        private void RefreshClipboardDataIfNeeded()
        {
            if(lastUpgradeVersion == null)
            {
                using(var clipboardXml = GetClipboardXml())
                {
                    RefreshClipboardData(clipboardXml);
                }
            }
        }
        
        /// <summary>
        /// Each call opens a new reader over the same bytes, so callers must dispose it and several
        /// readers can be open at once.
        /// </summary>
        private XElementReader GetClipboardXml()
        {
            return new XElementReader(Oml.CreateXmlReader(new MemoryStream(clipboardOmlData)));
        }
        
        private const string InternalKeyPrefix = "{";
        private const string InternalKeySuffix = "}";
        /// <summary>
        /// For a key whose text is K this gives "{K}"; the parser below strips exactly one
        /// character from each end.
        /// </summary>
        private static string GetInternalReferenceKey(ObjectKey objectKey)
        {
            return InternalKeyPrefix + objectKey + InternalKeySuffix;
        }

        private const string ExternalKeySeparator = "*";
        /// <summary>
        /// The result is "&lt;Base64 id&gt;*&lt;reference key&gt;". The parser splits at the first
        /// "*", so any later "*" stays in the reference key.
        /// </summary>
        private static string GetExternalReferenceKeyForObject(IReferer referer, AbstractObject obj)
        {
            return obj.OwnerESpace.InstanceId.ToBase64() + ExternalKeySeparator +
                    obj.GetReferenceKey(((IObject)referer).AsAbstractObject.OwnerESpace);
        }
        
        /// <summary>
        /// Any other reference key is read as external.
        /// </summary>
        private static bool IsInternalReferenceKey(string referenceKey)
        {
            return referenceKey.StartsWith(InternalKeyPrefix);
        }
        private static ObjectKey GetObjectKeyFromInternalReference(string internalReferenceKey)
        {
            return ObjectKey.Parse(internalReferenceKey.Substring(InternalKeyPrefix.Length, internalReferenceKey.Length - (InternalKeyPrefix.Length + InternalKeySuffix.Length)));
        }
        private static string GetReferenceKeyFromExternalReference(string externalReferenceKey, out Guid externalReferenceOwnerESpaceInstanceId)
        {
            int separatorIndex = externalReferenceKey.IndexOf(ExternalKeySeparator);
            externalReferenceOwnerESpaceInstanceId = OmlAttrParser.GetGuid(externalReferenceKey.Substring(0, separatorIndex));
            return externalReferenceKey.Substring(separatorIndex + ExternalKeySeparator.Length);
        }

        /// <summary>
        /// Parents of top-level reference elements accept a paste even when read-only, except
        /// reference processes; any other target must not be read-only.
        /// </summary>
        private static bool CanBePasteTarget(AbstractObject target)
        {
            if(target is ITopLevelReferenceElementParent)
            {
                return !(target is ReferenceProcess);
            }
            return !target.IsReadOnly;
        }
        
        private sealed partial class PastedAbstractObjectInfo
        {
            public XElement ObjectSourceElement { get; set; }
            public AbstractObject ParentOfPastedObject { get; set; }
        }
        /// <summary>
        /// A non-AbstractObject value met in the first pass, whose attributes and property elements
        /// can only be read in the second pass, once references can be resolved.
        /// </summary>
        struct PastedXmlSerializableInfo
        {
            public XElement ObjectSourceElement;
            public IXmlSerializable Object;
        }

        private sealed partial class FirstPassDeserializer : BaseXElementXmlDeserializer
        {
            private readonly Dictionary<AbstractObject, PastedAbstractObjectInfo> pastedAbstractObjectsInfo;   
            private readonly Importer importer;
            private readonly ICollection<PastedXmlSerializableInfo> pastedXmlSerializablesInfo;
            private readonly ImportAdditionalDataGetter additionalDataGetter;
            private SecondPassDeserializer secondPassDeserializer;

            public FirstPassDeserializer(XElement clipboardObjs, Importer importer, ImportAdditionalDataGetter additionalDataGetter)
            {
                pastedAbstractObjectsInfo = new Dictionary<AbstractObject, PastedAbstractObjectInfo>();
                pastedXmlSerializablesInfo = new List<PastedXmlSerializableInfo>();
                CurrentElement = clipboardObjs;
                this.importer = importer;
                this.additionalDataGetter = additionalDataGetter;
            }
            
            /// <summary>
            /// The same new-runtime and paste-support checks as the pasteability test are applied
            /// again per element. CurrentElement is put back after each element so the deserializer
            /// is left positioned on the Objects container.
            /// </summary>
            public void Execute(IKindConversion conversionToUse, IPasteTarget target, SecondPassDeserializer secondPassDeserializer, CancellationToken cancellationToken = default)
            {
                this.secondPassDeserializer = secondPassDeserializer;
                foreach (XElement objElem in CurrentElement.Elements())
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    XElement prevObjectSourceElement = CurrentElement;
                    try
                    {
                        CurrentElement = objElem;
                        AbstractObjectKind kind = AbstractObjectKind.WithTagName(CurrentElementTagName);
                        ObjectKey objKey = GetOwnKey();
                        var originalKey = OmlAttrParser.GetKey(GetString(FrameworkConstants.Properties.OriginalKey));

                        if ((target.Object.OwnerESpace.IsNewRuntime && FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(originalKey)) || 
                            !kind.IsPasteSupported(target.Object))
                            continue;

                        // The importer calls back LoadCriticalData for each object it creates and
                        // LoadChildren for its subtree, which re-enters LoadObject through the
                        // base deserializer for every child element.
                        importer.ImportInitialObject(objKey, additionalDataGetter[objKey], kind, target, conversionToUse,
                                                     LoadCriticalData,
                                                     //No aggregated objects here, since widgets are not part of this pass
                                                     (AbstractObject obj) => {},
                                                     LoadChildren);
                    }
                    finally
                    {
                        CurrentElement = prevObjectSourceElement;
                    }
                }
            }

            /// <summary>
            /// CurrentElement is captured at creation time, when it is still this object's element.
            /// The parent is loaded before the critical attributes, and the object is recorded
            /// afterwards; Dictionary.Add throws if the same object is recorded twice.
            /// </summary>
            private void LoadCriticalData(AbstractObject obj, AbstractObject parent, Func<string, IImportAdditionalData> sourceAdditionalData, IKindConversion conversionUsed)
            {
                var pastedAbstractObjectInfo = new PastedAbstractObjectInfo { ObjectSourceElement = CurrentElement, ParentOfPastedObject = parent };
                //pass skipValidation as true so that the parent's children count doesn't increase (a "child" might still appear as a child because of a mapped link, anyway, so we can't get too strict)
                obj.LoadParent(parent, true, false);

                {
                    secondPassDeserializer.LoadCriticalPropertyAttributes(pastedAbstractObjectInfo, obj, sourceAdditionalData, conversionUsed);
                }
                pastedAbstractObjectsInfo.Add(obj, pastedAbstractObjectInfo);
            }

            private void LoadChildren(IKindConversion conversionToUse, AbstractObject obj)
            {
                obj.LoadChildren(this);
            }
            
            /// <summary>
            /// Child elements are imported with their own clipboard key and that key's additional
            /// data, so the importer can map the original key to the new one.
            /// </summary>
            protected override AbstractObject LoadObject(string objectTagName, AbstractObject parent)
            {
                var objKey = GetOwnKey();
                return importer.ImportObject(objKey, additionalDataGetter[objKey], AbstractObjectKind.WithTagName(CurrentElementTagName),
                                             (IImportTarget) parent, 
                                             LoadCriticalData,
                                             //No aggregated objects here, since widgets are not part of this pass
                                             (AbstractObject obj) => {},
                                             LoadChildren);
            }

            /// <summary>
            /// The child is imported without a source key or additional data, into the given
            /// collection of the parent.
            /// </summary>
            public AbstractObject CreateChildAndConvert(XElement elem, AbstractObject parent, CollectionIndex collectionIndex)
            {
                CurrentElement = elem;
                return importer.SafeExecuteInOtherTargetCollection(collectionIndex, 
                                                      () => importer.ImportObject(null, _ => null, AbstractObjectKind.WithTagName(CurrentElementTagName),
                                                                                  (IImportTarget) parent, 
                                                                                  LoadCriticalData,
                                                                                  //No aggregated objects here, since widgets are not part of this pass
                                                                                  (AbstractObject obj) => {},
                                                                                  LoadChildren));
            }

            /// <summary>
            /// Imports the element again under another parent, with the element's own additional
            /// data so that the conversions into that parent apply; the source key was already
            /// used by the first import, so the new object gets a fresh one.
            /// </summary>
            public AbstractObject CreateInParentAndConvert(XElement elem, IImportTarget parent, Func<string, IImportAdditionalData> sourceAdditionalData)
            {
                CurrentElement = elem;
                return importer.ImportObject(null, sourceAdditionalData, AbstractObjectKind.WithTagName(CurrentElementTagName),
                                             parent,
                                             LoadCriticalData,
                                             //No aggregated objects here, since widgets are not part of this pass
                                             (AbstractObject obj) => {},
                                             LoadChildren);
            }

            /// <summary>
            /// The first pass only creates objects; loading plain objects or references belongs to
            /// the second pass and is rejected here.
            /// </summary>
            protected override void InnerLoadObject(AbstractObject obj, AbstractObject parent, bool isLazyLoading)
            {
                throw new InvalidOperationException();
            }

            public override Type LoadReference<Type>(IReferer referer, IPropertyMetadata referenceProperty)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Children are loaded now, while the element walk is in progress; the attributes wait
            /// for the second pass, where references can be resolved.
            /// </summary>
            protected override void InnerLoadObject(IXmlSerializable obj)
            {
                DebugExtensions.MustNotBe<AbstractObject>(obj);
                obj.LoadChildren(this);
                
                pastedXmlSerializablesInfo.Add(new PastedXmlSerializableInfo { ObjectSourceElement = CurrentElement, Object = obj });
            }
            
            /// <summary>
            /// A conversion's mappings run from source index to target index, so they are reversed
            /// to find the source collection to read. If a conversion maps source A to target B,
            /// loading target B reads the children stored under A. Indexes without a mapping read
            /// the same index.
            /// </summary>
            public override void LoadChildren(AbstractObject parent, CollectionIndex collectionIndex)
            {
                var conversionUsed = importer.GetConversionUsed(parent);
                var reverseMapping = 
                        ((conversionUsed == null) ? Enumerable.Empty<Pair<CollectionIndex, CollectionIndex>>() : conversionUsed.GetCollectionIndexMappings()).ToDictionary(pair => pair.Second, pair => pair.First);
                var reverseCollectionIndex = reverseMapping.GetValueOrDefault(collectionIndex, collectionIndex);

                Func<AbstractObject> loadChildren =
                    () =>
                    {
                        base.LoadChildren(parent, reverseCollectionIndex);
                        return null;
                    };
                importer.SafeExecuteInOtherTargetCollection(collectionIndex, loadChildren);
            }
            
            public PastedAbstractObjectInfo TryGetPastedObjectInfo(AbstractObject obj)
            {
                return pastedAbstractObjectsInfo.GetValueOrDefault(obj);
            }

            public IEnumerable<PastedXmlSerializableInfo> PastedXmlSerializablesInfo => pastedXmlSerializablesInfo;
        }

        /// <summary>
        /// Answers two lookups: by original object key, from AdditionalObjectData read at
        /// construction, and by referred-object identifier, from AdditionalReferenceData available
        /// only after Init.
        /// </summary>
        private class ImportAdditionalDataGetter : IImportAdditionalDataGetter
        {
            public ImportAdditionalDataGetter(XElement additionalObjectsDataElement)
            {
                foreach (XElement elem in additionalObjectsDataElement.Elements())
                {
                    var originalObjectKey = ObjectKey.Parse(elem.GetAttribute("ObjectKey"));
                    IList<XElement> elements;
                    if(!additionalObjectsData.TryGetValue(originalObjectKey, out elements))
                    {
                        elements = new List<XElement>();
                        additionalObjectsData.Add(originalObjectKey, elements);
                    }
                    elements.Add(elem);
                }
            }
            
            public void SetImporter(Importer importer)
            {
                this.importer = importer;
            }

            public bool IsInitialized => additionalReferencesData != null;
            
            public void Init(XElement additionalReferenceDataElement)
            {
                additionalReferencesData = new Dictionary<AbstractObjectIdentifier, IList<XElement>>();
                foreach (XElement elem in additionalReferenceDataElement.Elements())
                {
                    var originallyReferedObjectIdentifier = new AbstractObjectIdentifier(elem.GetAttribute("OriginallyReferedObjectIdentifier"));
                    IList<XElement> elements;
                    if(!additionalReferencesData.TryGetValue(originallyReferedObjectIdentifier, out elements))
                    {
                        elements = new List<XElement>();
                        additionalReferencesData.Add(originallyReferedObjectIdentifier, elements);
                    }
                    elements.Add(elem);
                }
            }

            /// <summary>
            /// A key with no stored data gives an empty map, so the returned function yields null
            /// for every tag.
            /// </summary>
            private IDictionary<string, IImportAdditionalData> GetImportAdditionalData<TKey>(IDictionary<TKey, IList<XElement>> dictionaryToUse, TKey key)
            {
                if (dictionaryToUse.TryGetValue(key, out var elements))
                {
                    return elements.ToDictionary(elem => elem.Name.LocalName,
                                                 elem => ImportAdditionalDataConfiguration.CreateAdditionalDataFromXElement(elem));
                }
                return new Dictionary<string, IImportAdditionalData>().ToDictionary();
            }
            
            public Func<string, IImportAdditionalData> this[AbstractObjectIdentifier originallyReferedObjectIdentifier]
            {
                get
                {
                    DebugExtensions.MustBeTrue(IsInitialized);
                    var importAdditionalData = GetImportAdditionalData(additionalReferencesData, originallyReferedObjectIdentifier);
                    return tagName => importAdditionalData.GetValueOrDefault(tagName);
                }
            }
            
            /// <summary>
            /// A null key gives a null function rather than an empty one.
            /// </summary>
            public Func<string, IImportAdditionalData> this[ObjectKey originalObjectKey]
            {
                get
                {
                    if(originalObjectKey == null)
                    {
                        return null;
                    }

                    var importAdditionalData = GetImportAdditionalData(additionalObjectsData, originalObjectKey);
                    return tagName =>
                                  {
                                       // IsRootOfImport is answered from the import state, not
                                       // from stored data. Without an importer every object counts
                                       // as a root; with one, only when the original key maps to a
                                       // new key held by a root imported object.
                                       if(tagName == "IsRootOfImport")
                                       {
                                           if (importer == null)
                                           {
                                               //It's not fully imported yet, but it is a root of import, because every imported object is
                                               return IsRootOfImportAdditionalData.Instance;
                                           }
                                           var newKey = importer.TryGetNewKey(originalObjectKey);

                                           if (newKey != null && importer.RootImportedObjects.Any(obj => obj.Key == newKey))
                                           {
                                               return IsRootOfImportAdditionalData.Instance;
                                           }
                                           return null;
                                       }
                                       return importAdditionalData.GetValueOrDefault(tagName);
                                  };
                }
            }

            private readonly IDictionary<ObjectKey, IList<XElement>> additionalObjectsData = new Dictionary<ObjectKey, IList<XElement>>();
            
            private IDictionary<AbstractObjectIdentifier, IList<XElement>> additionalReferencesData;
            private Importer importer;
        }

        private sealed partial class SecondPassDeserializer : BaseXElementXmlDeserializer, IObjectConverter, IObjectAttributeReader, IObjectSimpleAttributeReader, IObjectCriticalPropertiesConverter
        {            
            /// <summary>
            /// Loads the non-critical properties of the objects the first pass created and resolves
            /// their references. The ignore, forced-value and mapping tables let conversions
            /// redirect what each property reads.
            /// </summary>
            public SecondPassDeserializer(Importer importer, FirstPassDeserializer firstPassDeserializer, ImportAdditionalDataGetter additionalDataGetter)
            {
                this.importer = importer;
                this.firstPassDeserializer = firstPassDeserializer;
                this.additionalDataGetter = additionalDataGetter;
            }

            public IImporter Importer => importer;
            
            /// <summary>
            /// The three tables are cleared for every object because a conversion fills them again
            /// for the object it converts. Without a conversion, the object loads its critical
            /// attributes itself.
            /// </summary>
            public void LoadCriticalPropertyAttributes(PastedAbstractObjectInfo pastedObjectInfo, AbstractObject createdObject, Func<string, IImportAdditionalData> additionalData, IKindConversion conversion)
            {
                CurrentElement = pastedObjectInfo.ObjectSourceElement;
                propertiesToIgnore.Clear();
                propertiesForcedValues.Clear();
                mappedProperties.Clear();
                if(conversion == null)
                {
                    createdObject.LoadCriticalPropertyAttributes(this);
                }
                else
                {
                    conversion.ConvertCriticalPropertyAttributes(createdObject, this, additionalData);
                }
            }

            /// <summary>
            /// ImportedObjects is copied to an array because loading references can import more
            /// objects while the loop runs. Objects whose recorded parent is the target are the
            /// roots returned.
            /// </summary>
            public IEnumerable<AbstractObject> Execute(IImportTarget realTarget, AbstractObject target, ICollection<string> conversionWarnings, CancellationToken cancellationToken = default)
            {
                this.conversionWarnings = conversionWarnings;
                var importedObjs = importer.ImportedObjects.ToArray();
                
                var rootObjs = new List<AbstractObject>();

                foreach(var obj in importedObjs)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return Enumerable.Empty<AbstractObject>();
                    }
                    // Should not be null, it always loads everything
                    var pastedObjectInfo = InnerLoad(obj, conversionWarnings).AndCheckNotNull();
                    if(pastedObjectInfo.ParentOfPastedObject == target)
                    {
                        rootObjs.Add(obj);
                    }
                }

                foreach(var xmlSeriaInfo in firstPassDeserializer.PastedXmlSerializablesInfo)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return Enumerable.Empty<AbstractObject>();
                    }
                    CurrentElement = xmlSeriaInfo.ObjectSourceElement;
                    // In case the object contains references in its property attributes
                    xmlSeriaInfo.Object.LoadPropertyAttributes(this);
                    // Same here
                    xmlSeriaInfo.Object.LoadPropertyElements(this);
                }
                
                // The two finalize steps are registered for the target's eSpace and then run right
                // away, after every object and serializable value has been loaded.
                ObjectCloner.AddPendingFinalizesAfterImport(
                    target.OwnerESpace,
                    () => 
                    {
                        importer.FinalizeImportPart1();
                    },
                    () =>
                    {
                        importer.FinalizeImportPart2(realTarget, additionalDataGetter);
                    }
                );
                ObjectCloner.RunPendingFinalizesAfterImport(target.OwnerESpace);
                return rootObjs;
            }


            /// <summary>
            /// Returns null for objects the first pass did not record; nothing is loaded for them.
            /// A converted object gets the additional data stored under its original key.
            /// </summary>
            private PastedAbstractObjectInfo InnerLoad(AbstractObject obj, ICollection<string> conversionWarnings)
            {
                var pastedObjectInfo = firstPassDeserializer.TryGetPastedObjectInfo(obj);
                if(pastedObjectInfo != null)
                {
                    CurrentElement = pastedObjectInfo.ObjectSourceElement;
                    propertiesToIgnore.Clear();
                    propertiesForcedValues.Clear();
                    mappedProperties.Clear();
                    var conversion = importer.GetConversionUsed(obj);
                    if(conversion != null)
                    {
                        obj.ExecuteDuringLoadOrImport(() => conversion.Convert(obj, this, additionalDataGetter[importer.TryGetOriginalKey(obj.Key)], conversionWarnings));
                    }
                    else
                    {
                        LoadDefaultData(obj);
                    }
                }
                return pastedObjectInfo;
            }

            public override Type LoadReference<Type>(IReferer referer, IPropertyMetadata referenceProperty)
            {
                return LoadReference<Type>(referer, referenceProperty, true);

            }

            public Type LoadReferenceWithoutImport<Type>(IReferer referer, IPropertyMetadata referenceProperty) where Type : class, IObject
            {
                return LoadReference<Type>(referer, referenceProperty, false);
            }

            /// <summary>
            /// An empty key gives null. An internal key "{K}" resolves to the object imported from
            /// K. It resolves to null when K's object is not allowed on the target or has no new
            /// key, so the reference is dropped. The import flag only decides whether the reference
            /// is registered with the importer.
            /// </summary>
            private Type LoadReference<Type>(IReferer referer, IPropertyMetadata referenceProperty, bool import) 
                where Type : class, IObject
            {
                var referenceKey = GetString(referenceProperty);
                if(referenceKey.IsEmpty())
                {
                    return null;
                }
                
                Type referedObject = null;
                if(IsInternalReferenceKey(referenceKey))
                {
                    ObjectKey originalObjKey = GetObjectKeyFromInternalReference(referenceKey);
                    if(importer.SourceObjectIsAllowedOnTarget(originalObjKey))
                    {
                        var objKey = importer.TryGetNewKey(originalObjKey);
                        if(objKey == null)
                        {
                            return null;
                        }
                        referedObject = importer.TryGetImportedObject(objKey).AndCheckNotNull() as Type;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    Guid ownerESpaceGuid;
                    AbstractObjectKind originallyReferedObjectKind=null;
                    AbstractObjectIdentifier originallyReferedObjectIdentifier=null;
                    string referredKind;
                    var newRef = OmlAttrParser.ParseReferenceKey(GetReferenceKeyFromExternalReference(referenceKey, out ownerESpaceGuid), out referredKind);
                    
                    // System references are looked up among the referer eSpace's system objects
                    // and return early, after registering the reference themselves.
                    if(newRef is SystemCompoundKey sysRef) 
                    {
                        AbstractObject systemObj;
                        if(referer.AsAbstractObject.OwnerESpace.SystemObjects.TryGetValue(sysRef.Key, out systemObj))
                        {
                            referedObject = systemObj as Type;
                            if(referedObject != null && import)
                            {
                                importer.AddReference(referer, referedObject.AsAbstractObject);
                            }
                        }
                        return referedObject;
                    }
                    else
                    {
                        originallyReferedObjectKind = AbstractObjectKind.WithTagName(referredKind);
                        originallyReferedObjectIdentifier = new AbstractObjectIdentifier(ownerESpaceGuid, newRef);
                        
                        // In a new-runtime eSpace, a reference to an existing signature element
                        // whose original key is listed as unavailable is not created and stays
                        // null.
                        if (!referer.AsAbstractObject.OwnerESpace.IsNewRuntime ||
                            !(originallyReferedObjectIdentifier.TryGetAbstractObject() is ISignatureVisibleReferenceElement sigRef) ||
                            !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(sigRef.OriginalKey))
                        {
                            referer.AsAbstractObject.OwnerESpace.MarkAsInsideCloneIn(() =>
                                                                                     {
                                                                                         referedObject = 
                                                                                             importer.CreateReference(referer, originallyReferedObjectKind, originallyReferedObjectIdentifier,
                                                                                                                      additionalDataGetter[originallyReferedObjectIdentifier]) as Type;
                                                                                     });
                        }
                    }
                }
                
                if(referedObject != null && import)
                {
                    importer.AddReference(referer, referedObject.AsAbstractObject);
                }
                
                return referedObject;
            }

            /// <summary>
            /// An ignored property reads as absent, a forced value wins next, and otherwise the
            /// attribute is read under its mapped source name. After MapProperty(T, S), reading T
            /// returns the element's S attribute.
            /// </summary>
            protected override string InnerGetAttributeString(IPropertyMetadata property)
            {
                var propName = property.Name;
                if(propertiesToIgnore.Contains(propName))
                {
                    return null;
                }
                string value;
                if(propertiesForcedValues.TryGetValue(propName, out value))
                {
                    return value;
                }
                propName = mappedProperties.GetValueOrDefault(propName, propName);
                return CurrentElement.GetAttribute(propName);
            }

            /// <summary>
            /// Loads the non-critical attributes and property elements; the explicit interface
            /// version below loads only the critical attributes.
            /// </summary>
            public void LoadDefaultData(AbstractObject obj)
            {
                obj.LoadPropertyAttributes(this);
                obj.LoadPropertyElements(this);
            }
            
            void IObjectCriticalPropertiesConverter.LoadDefaultData(AbstractObject obj)
            {
                obj.LoadCriticalPropertyAttributes(this);
            }
            // Only called (and only valid) from a conversion that skips children: the defaults of
            // obj come from a live object of the source eSpace, whose attributes are written with
            // this clipboard's serializer and read in place of the pasted element.
            public void LoadDefaultDataFromDifferentSource(IKindConversion currentConversion, AbstractObject obj, AbstractObject source)
            {
                DebugExtensions.MustBeTrue(currentConversion.SkipChildren);

                var pastedElement = CurrentElement;
                try
                {
                    CurrentElement = SerializeAttributesOf(source);
                    // With the same kind, the source's attributes are loaded directly. Otherwise
                    // exactly one allowed conversion from the source kind to obj's kind must
                    // exist, as Single throws on none or several.
                    if (obj.AbstractObjectKind == source.AbstractObjectKind)
                    {
                        obj.LoadCriticalPropertyAttributes(this);
                        obj.LoadPropertyAttributes(this);
                    }
                    else
                    {
                        var sourceAdditionalData = source.AbstractObjectKind.GetImportAdditionalData(source, false);
                        var conversion = KindConversion.GetAllowedConversions((IImportTarget)obj.GetParent(), source.AbstractObjectKind, sourceAdditionalData)
                            .Single(conv => conv.TargetKind == obj.AbstractObjectKind);
                        conversion.ConvertCriticalPropertyAttributes(obj, this, sourceAdditionalData);
                        conversion.Convert(obj, this, sourceAdditionalData, conversionWarnings);
                    }
                }
                finally
                {
                    CurrentElement = pastedElement;
                }
            }

            /// <summary>
            /// The attributes and property elements of a live object (not its children), in the
            /// clipboard format.
            /// </summary>
            private static XElement SerializeAttributesOf(AbstractObject source)
            {
                // Nothing counts as in the clipboard and nothing is registered, so every reference
                // comes out in external form. The anonymous-type queue and reference lists are
                // discarded. The string round trip turns the streamed element into an XElement
                // usable as CurrentElement.
                var serializer = new Serializer(source, (ao, additionalData) => { }, ao => false, new AnonymousTypesInfo(),
                                                new Dictionary<AbstractObject, IList<XAttribute>>(), new SourceSelection(source.ToEnumerable<ServiceStudio.DragDrop.IDraggableObject>(), null),
                                                includeChildren: false);
                return XElement.Parse(serializer.XmlData.ToString());
            }

            // Only called (and only valid) from a conversion that skips children: the element being
            // read is pasted again under newParent and loaded there.
            public void ConvertAgainToNewParent(IKindConversion currentConversion, IImportTarget newParent)
            {
                DebugExtensions.MustBeTrue(currentConversion.SkipChildren);

                var pastedElement = CurrentElement;
                try
                {
                    // The additional data comes from the key of the element being read, and the
                    // new object and its imported children are loaded straight away.
                    var newObj = firstPassDeserializer.CreateInParentAndConvert(pastedElement, newParent, additionalDataGetter[GetOwnKey()]).AndCheckNotNull();
                    RecursiveInnerLoad(newObj, conversionWarnings);
                }
                finally
                {
                    CurrentElement = pastedElement;
                }
            }

            /// <summary>
            /// The current element is imported once more as a new child of obj in the given
            /// collection and loaded together with its imported children.
            /// </summary>
            public void ConvertAgainToNewChild(AbstractObject obj, CollectionIndex childCollectionIndex, ICollection<string> warnings)
            {
                var tmpObj = firstPassDeserializer.CreateChildAndConvert(CurrentElement, obj, childCollectionIndex).AndCheckNotNull();
                RecursiveInnerLoad(tmpObj, warnings);
            }
            /// <summary>
            /// Children are loaded only when the conversion keeps them, and only those this
            /// importer created.
            /// </summary>
            private void RecursiveInnerLoad(AbstractObject obj, ICollection<string> warnings)
            {
                InnerLoad(obj, warnings);
                var conversion = importer.GetConversionUsed(obj);
                if(conversion == null || !conversion.SkipChildren)
                {
                    foreach(var child in obj.DirectChildren)
                    {
                        if(importer.ImportedObjects.Contains(child))
                        {
                            RecursiveInnerLoad(child, warnings);
                        }
                    }
                }
            }
            public void AcknowledgeImportedExpression(AbstractExpression expr)
            {
                importer.AcknowledgeImportedExpression(expr.AndCheckNotNull());
            }

            // IObjectAttributeReader
            public void ForceDefaultFor(IPropertyMetadata property)
            {
                this.propertiesToIgnore.Add(property.Name);
                this.propertiesToIgnore.Add("Previous" + property.Name + "Value.Name");
                this.propertiesToIgnore.Add("Previous" + property.Name + "Value.NameUsedInReference");
            }
            
            /// <summary>
            /// The value is kept as its ToString text and returned as the attribute's value.
            /// </summary>
            public void ForcePropertyValue(IPropertyMetadata property, object value)
            {
                propertiesForcedValues.Add(property.Name, value.ToString());
            }
            
            /// <summary>
            /// The previous-value attributes are mapped with the property, so a mapped reference
            /// also carries the name it had.
            /// </summary>
            public void MapProperty(IPropertyMetadata targetProperty, IPropertyMetadata sourceProperty)
            {
                mappedProperties.Add(targetProperty.Name, sourceProperty.Name);
                mappedProperties.Add("Previous" + targetProperty.Name + "Value.Name", "Previous" + sourceProperty.Name + "Value.Name");
                mappedProperties.Add("Previous" + targetProperty.Name + "Value.NameUsedInReference", "Previous" + sourceProperty.Name + "Value.NameUsedInReference");
            }

            private readonly FirstPassDeserializer firstPassDeserializer;
            private readonly Importer importer;
            private readonly ImportAdditionalDataGetter additionalDataGetter;
            private ICollection<string> conversionWarnings;
            private readonly HashSet<string> propertiesToIgnore = new HashSet<string>();
            private readonly Dictionary<string, string> propertiesForcedValues = new Dictionary<string, string>();
            private readonly Dictionary<string, string> mappedProperties = new Dictionary<string, string>();
            /// <summary>
            /// The second pass only reads attributes and property elements of objects the first
            /// pass created. Any attempt to create objects or load children here is an error.
            /// </summary>
            protected override AbstractObject LoadObject(string objectTagName, AbstractObject parent)
            {
                throw new InvalidOperationException();
            }

            public override bool LoadCacheableChildren(AbstractObject parent, CollectionIndex collectionIndex)
            {
                throw new InvalidOperationException();
            }

            public override void LoadChildren<T>(string aggregatorTagName, Func<T> constructor)
            {
                throw new InvalidOperationException();
            }

            public override void LoadChildren(AbstractObject parent, CollectionIndex collectionIndex)
            {
                throw new InvalidOperationException();
            }

            public override void LoadChildrenInSeparateFragment<T>(string fragment, Func<T> constructor)
            {
                throw new InvalidOperationException();
            }

            public override T GetEnum<T>(IPropertyMetadata property)
            {
                return GetString(property).TryParseEnum<T>();
            }
        }
    }
}
