/*
 * Holds ESpace's nested helpers for loading a module and tracking module-wide bookkeeping.
 * LicensedFeaturesManager keeps, for each licensed feature, the set of keys of objects that use
 * it. Adds and removes record undo operations unless told not to, and the manager reads from and
 * writes to a "LicensedFeatures" XML element. Loader walks XElementReader elements to build
 * objects, resolves references against objects already loaded or creates placeholders for them,
 * and queues OnAfterLoad calls until each Execute run ends. OmlLoader adapts Loader to OML files:
 * it loads the module and then its module-wide data, and for cacheable collections it reads the
 * separate fragment now or defers it to lazy loading. LostTranslationsManager holds translations
 * whose resource was removed so that a later Rebind can restore them onto a parent object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using BridaNia.Internal.Db;
using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using Action = System.Action;

using FrameworkConstants = ServiceStudio.FrameworkConstants;
using IESpace = ServiceStudio.PluginAPI.Model.IEspace;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, IESpace
    {
        #region Types

        public sealed partial class LicensedFeaturesManager
        {
            /// <summary>
            /// Map from each feature to the keys of the objects that use it. Clear or Load must
            /// have run before Add, Remove or Save use it, because only those two assign it.
            /// </summary>
            private Dictionary<LicensedFeatureClass, HashSet<ObjectKey>> licensedFeaturesObjects;

            /// <summary>
            /// Passed to the undo operations and used by GenerateAuditLicensedFeature to find the
            /// Service Center reference.
            /// </summary>
            private ESpace OwnerEspace { get; set; }
            /// <summary>
            /// Replaces the map with a new empty one, dropping every feature at once without
            /// recording any undo operation.
            /// </summary>
            public void Clear()
            {
                licensedFeaturesObjects = new Dictionary<LicensedFeatureClass, HashSet<BridaNia.ObjectKeys.ObjectKey>>();
            }

            /// <summary>
            /// Both Add(obj) and Remove(obj) pass through here, so one set of rules decides which
            /// features an object maps to, based on its settings at call time. One object can yield
            /// several features: a WebService with integrated authentication and
            /// SSLWithClientCertificates gets WebServices, IntegratedAuthentication, HTTPS and
            /// HTTPSWithClientCertificates. Objects of any other kind yield nothing.
            /// </summary>
            private void AddRemove(AbstractObject obj, Action<LicensedFeatureClass, AbstractObject> op)
            {
                if (obj is WebService webService)
                {
                    op(LicensedFeatureClass.WebServices, obj);
                    if (webService.IntegratedAuthentication)
                        op(LicensedFeatureClass.IntegratedAuthentication, obj);
                    // Plain SSL yields only HTTPS. Client-certificate mode counts as HTTPS as
                    // well, so it records both features.
                    if (webService.HTTPSecurity == HTTPSecurityWithCertificates.SSL)
                    {
                        op(LicensedFeatureClass.HTTPS, obj);
                    }
                    else if (webService.HTTPSecurity == HTTPSecurityWithCertificates.SSLWithClientCertificates)
                    {
                        op(LicensedFeatureClass.HTTPS, obj);
                        op(LicensedFeatureClass.HTTPSWithClientCertificates, obj);
                    }
                }
                if (obj is WebReference webReference && webReference.IntegratedAuthentication)
                {
                    if (webReference.IntegratedAuthentication)
                        op(LicensedFeatureClass.IntegratedAuthentication, obj);
                    if (!StringUtils.IsEmpty(webReference.URL) &&
                        webReference.URL.TrimStart().StartsWith("https", StringComparison.InvariantCultureIgnoreCase))
                        op(LicensedFeatureClass.HTTPS, obj);
                }
                if (obj is Nodes.WebScreen webScreen)
                {
                    // Screens use an inheritance-aware value, and only an explicit Yes counts
                    // here. A value inherited from elsewhere adds nothing for the screen itself.
                    if (webScreen.IntegratedAuthentication == BooleanWithInheritance.Yes)
                        op(LicensedFeatureClass.IntegratedAuthentication, obj);
                    if (webScreen.HTTPSecurity == HTTPSecurityWithCertificatesAndInheritance.SSL)
                    {
                        op(LicensedFeatureClass.HTTPS, obj);
                    }
                    else if (webScreen.HTTPSecurity == HTTPSecurityWithCertificatesAndInheritance.SSLWithClientCertificates)
                    {
                        op(LicensedFeatureClass.HTTPS, obj);
                        op(LicensedFeatureClass.HTTPSWithClientCertificates, obj);
                    }
                }
                if (obj is Flows.WebFlow webFlow)
                {
                    if (webFlow.IntegratedAuthentication)
                        op(LicensedFeatureClass.IntegratedAuthentication, obj);
                    if (webFlow.HTTPSecurity == HTTPSecurityWithCertificates.SSL)
                    {
                        op(LicensedFeatureClass.HTTPS, obj);
                    }
                    else if (webFlow.HTTPSecurity == HTTPSecurityWithCertificates.SSLWithClientCertificates)
                    {
                        op(LicensedFeatureClass.HTTPS, obj);
                        op(LicensedFeatureClass.HTTPSWithClientCertificates, obj);
                    }
                }
            }

            /// <summary>
            /// Adds obj to every feature its kind and settings imply, recording undo for each new
            /// entry.
            /// </summary>
            public void Add(AbstractObject obj)
            {
                AddRemove(obj, Add);
            }

            /// <summary>
            /// Convenience overload that always records undo.
            /// </summary>
            public void Add(LicensedFeatureClass licensedFeature, AbstractObject obj)
            {
                Add(licensedFeature, obj, true);
            }

            /// <summary>
            /// None is ignored, and a feature's set is created the first time it is needed. The
            /// undo operation is created only when the key was actually new, so adding the same
            /// object twice changes nothing and records nothing the second time.
            /// </summary>
            public void Add(LicensedFeatureClass licensedFeature, AbstractObject obj, bool withUndo)
            {
                if (licensedFeature == LicensedFeatureClass.None)
                    return;

                if (!licensedFeaturesObjects.ContainsKey(licensedFeature))
                    licensedFeaturesObjects[licensedFeature] = new HashSet<BridaNia.ObjectKeys.ObjectKey>();

                if (!licensedFeaturesObjects[licensedFeature].Contains(obj.Key))
                {
                    licensedFeaturesObjects[licensedFeature].Add(obj.Key);
                    if (withUndo)
                        AddLicensedFeatureOperation.Create(OwnerEspace, this, licensedFeature, obj);
                }
            }

            /// <summary>
            /// Removes obj from every feature its current settings imply, recording undo for each
            /// entry actually removed.
            /// </summary>
            public void Remove(AbstractObject obj)
            {
                AddRemove(obj, Remove);
            }

            /// <summary>
            /// Convenience overload that always records undo.
            /// </summary>
            public void Remove(LicensedFeatureClass licensedFeature, AbstractObject obj)
            {
                Remove(licensedFeature, obj, true);
            }

            /// <summary>
            /// Does nothing when the feature is None, unknown, or does not contain the key. Sets
            /// that become empty stay in the map, and Save skips them.
            /// </summary>
            public void Remove(LicensedFeatureClass licensedFeature, AbstractObject obj, bool withUndo)
            {
                if (licensedFeature != LicensedFeatureClass.None &&
                    licensedFeaturesObjects.ContainsKey(licensedFeature) &&
                    licensedFeaturesObjects[licensedFeature].Contains(obj.Key))
                {
                    licensedFeaturesObjects[licensedFeature].Remove(obj.Key);
                    if (withUndo)
                        RemoveLicensedFeatureOperation.Create(OwnerEspace, this, licensedFeature, obj);
                }
            }

            /// <summary>
            /// Rebuilds the map from the XML, dropping whatever was there before. Names that
            /// Enum.TryParse rejects are skipped. If a name appears twice, Dictionary.Add throws on
            /// the second occurrence, so that occurrence and all of its objects are dropped and the
            /// first one wins. Keys that fail to parse are skipped one by one.
            /// </summary>
            public void Load(XElementReader reader)
            {
                Clear();
                foreach (var featureElement in reader.Element("LicensedFeatures").Elements("LicensedFeature"))
                {
                    var featureName = featureElement.GetAttribute("LicensedFeatureName");
                    try
                    {
                        if (Enum.TryParse(featureName, out LicensedFeatureClass licensedFeature))
                        {
                            licensedFeaturesObjects.Add(licensedFeature, new HashSet<BridaNia.ObjectKeys.ObjectKey>());
                            foreach (var objectElement in featureElement.Elements("LicensedFeatureObject"))
                            {
                                try
                                {
                                    licensedFeaturesObjects[licensedFeature].Add(BridaNia.ObjectKeys.ObjectKey.Parse(objectElement.Value));
                                }
                                catch (ArgumentException)
                                {
                                    // invalid keys are ignored
                                }
                            }
                        }
                    }
                    catch (ArgumentException)
                    {
                        // duplicated features are ignored
                    }
                }
            }

            /// <summary>
            /// Audit is derived state rather than user edits, so it is rebuilt from scratch each
            /// time and added without undo. The LogMessage reference action is recorded only when a
            /// Service Center reference exists and something refers to that action.
            /// </summary>
            public void GenerateAuditLicensedFeature()
            {
                if (licensedFeaturesObjects.ContainsKey(LicensedFeatureClass.Audit))
                    licensedFeaturesObjects.Remove(LicensedFeatureClass.Audit);

                if (OwnerEspace.References.FirstOrDefault(r => r.IsServiceCenterReference) != null)
                {
                    var logMessageAction = OwnerEspace.ServiceCenterReference.GetAllChildrenOfType<AbstractReferenceAction>()
                        .FirstOrDefault(referenceAction => referenceAction.OriginalKey == FixedKeys.LogMessage);
                    if (logMessageAction != null && logMessageAction.HasReferers)
                        Add(LicensedFeatureClass.Audit, logMessageAction, false);
                }
            }

            /// <summary>
            /// Refreshes Audit first so the saved file reflects current usage. Features whose set
            /// is empty are not written. Load does not read the LicensedFeatureUsageCount
            /// attribute; it only reads the feature name and the keys.
            /// </summary>
            public void Save(Oml.Writer writer)
            {
                GenerateAuditLicensedFeature();
                writer.StartElement("LicensedFeatures");
                foreach (var feature in licensedFeaturesObjects)
                {
                    if (feature.Value.Count == 0)
                        continue;

                    writer.StartElement("LicensedFeature");
                    writer.AddAttribute("LicensedFeatureName", Enum.GetName(typeof(LicensedFeatureClass), feature.Key));
                    var objectKeys = feature.Value;
                    writer.AddAttribute("LicensedFeatureUsageCount", objectKeys.Count.ToString());
                    foreach (var objectKey in objectKeys)
                        writer.AddStringElement("LicensedFeatureObject", objectKey.ToString());
                    writer.EndElement();
                }
                writer.EndElement();
            }
        }

        [DebuggerDisplay("{BridaNia.RuntimeCommon.DebuggerDisplayExtensions.ToString(this)"
            + "+\" \"+this.Name"
            + ",nq}")]
        private abstract partial class Loader<CompoundKeyType> : BaseXmlDeserializer<XElementReader>
            where CompoundKeyType : class
        {
            /// <summary>
            /// Same element as CurrentElement, which Execute and the LoadChildren methods repoint
            /// as loading moves through the tree.
            /// </summary>
            public XElementReader Reader => CurrentElement;
            /// <summary>
            /// The OnAfterLoad queue is created only here, so it lives as long as the loader. Each
            /// Execute drains it at the end.
            /// </summary>
            protected Loader()
            {
                objectsNeedingOnAfterLoadCall = new LinkedList<AbstractObject>();
            }

            #region CustomObjectImplKey getter

            /// <summary>
            /// Used only by GetUpgradedObjectTagName, to read CustomObjectImplKey from the current
            /// element when no object key is given.
            /// </summary>
            protected static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata = new PropertyMetadata("CustomObjectImplKey", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true);

            #endregion

            public ESpace OwnerESpace => ownerESpace;

            public sealed override string CurrentElementTagName => CurrentElement.Name.LocalName;

            protected CollectionIndex CurrentCollectionIndex => currentCollectionIndex;

            /// <summary>
            /// Hook that lets a subclass read a property from a differently named attribute or
            /// child element, given the element's tag. The default keeps the property name.
            /// </summary>
            protected virtual string FilterPropertyName(string elementName, string propertyName)
            {
                return propertyName;
            }

            /// <summary>
            /// User-state properties are not stored in the XML. They come from the runtime for the
            /// object currently being loaded, which InnerLoadObject keeps in currentObj.
            /// </summary>
            protected sealed override string InnerGetAttributeString(IPropertyMetadata property)
            {
                if (property.IsUserState)
                {
                    return Runtime.Instance.GetUserState(currentObj, property.Name);
                }
                return CurrentElement.GetAttribute(FilterPropertyName(CurrentElement.Name.LocalName, property.Name));
            }

            /// <summary>
            /// Reads the element's text, so the child element is expected to exist for every
            /// property that is not user state.
            /// </summary>
            protected sealed override string InnerGetElementString(IPropertyMetadata property)
            {
                if (property.IsUserState)
                {
                    return Runtime.Instance.GetUserState(currentObj, property.Name);
                }
                return CurrentElement.Element(FilterPropertyName(CurrentElement.Name.LocalName, property.Name)).Value;
            }

            /// <summary>
            /// Returns the values of every child element named after the property, in document
            /// order, without FilterPropertyName. If there are none, the array is empty.
            /// </summary>
            public sealed override string[] GetElementValues(IPropertyMetadata property)
            {
                return CurrentElement.Elements(property.Name).Select(elem => elem.Value).ToArray();
            }
            public sealed override string GetElementValue()
            {
                return CurrentElement.Value;
            }

            /// <summary>
            /// True while an Execute action runs. A nested Execute restores the outer value when it
            /// finishes.
            /// </summary>
            public bool Loading => loading;
            
            /// <summary>
            /// Runs one load pass. It points the loader at reader, builds or fetches the owner
            /// module, and seeds loadedObjects with the system objects and the module itself so
            /// references to them resolve without new instances. It then runs action. The finally
            /// block closes the reader when asked and resets the per-pass state, even when action
            /// throws. Only after a successful action does it force-load pending referenced objects
            /// and then call OnAfterLoad on the queued objects.
            /// </summary>
            protected void Execute(CollectionIndex collectionIndex, XElementReader reader, Func<ESpace> ownerESpaceGetter, Action action, bool closeReader)
            {
                CurrentElement = reader;
                currentCollectionIndex = collectionIndex;
                var oldLoading = loading;
                loading = true;
                try
                {
                    ownerESpace = ownerESpaceGetter();
                    loadedObjects = Collections.CreateSSCollection<AbstractObject>();
                    // Seeding here lets LoadReference find system objects in its first lookup
                    // instead of creating placeholders for them.
                    loadedObjects.AddAll(ownerESpace.SystemObjects.AsAbstractObjectEnumerable);
                    loadedObjects.Add(ownerESpace).AndCheckResult();
                    action();
                }
                finally
                {
                    if (closeReader)
                        CurrentElement.Close();

                    CurrentElement = null;
                    collectionIndex = default;
                    loadedObjects = null;
                    ownerESpace = null;
                    loading = oldLoading;
                }

                // Pending referenced objects are completed before any OnAfterLoad runs, so
                // OnAfterLoad sees them loaded.
                ForceLoadOfReferedButNotLoadedObjects();

                // Reads the head on each pass instead of enumerating, so objects queued while
                // OnAfterLoad runs are also handled before Execute returns.
                while (!objectsNeedingOnAfterLoadCall.IsEmpty())
                {
                    var obj = objectsNeedingOnAfterLoadCall.First.Value;
                    objectsNeedingOnAfterLoadCall.RemoveFirst();
                    obj.ExecuteDuringLoadOrImport(() => obj.OnAfterLoad());
                }
            }

            /// <summary>
            /// A generic custom-object tag is mapped to its concrete tag through the implementation
            /// key. The key comes from the current element's CustomObjectImplKey when no object key
            /// is given, and from the OML by object key otherwise. Empty tags, tags that are
            /// already concrete, and tags with no concrete match are returned unchanged.
            /// </summary>
            private string GetUpgradedObjectTagName(string objectTagName, BridaNia.ObjectKeys.ObjectKey key = null)
            {
                if (!StringUtils.IsEmpty(objectTagName) && // tags can be empty on first save of an ecospace (the tag will be added on serialization)
                    !objectTagName.IsConcreteCustomObjectTag() &&
                    AbstractObjectKind.WithTagName(objectTagName) is ICustomObjectKind)
                {
                    Guid customObjectImplKey = key == null ? GetGuid(CustomObjectImplKeyPropertyMetadata) : ownerESpace.oml.GetCustomObjectImplKey(key, ownerESpace.SignatureRegenerationPhaseCompleted);
                    return AbstractObjectKind.GetConcreteCustomObjectTagName(objectTagName, customObjectImplKey) ?? objectTagName;
                }
                return objectTagName;
            }

            /// <summary>
            /// Sets currentObj for the duration so user-state reads target this object, and
            /// restores the previous one afterwards so nested loads of children do not disturb the
            /// parent.
            /// </summary>
            protected override void InnerLoadObject(AbstractObject obj, AbstractObject parent, bool isLazyLoading = false)
            {
                var objectBeingLoaded = currentObj;
                currentObj = obj;
                try
                {
                    base.InnerLoadObject(obj, parent, isLazyLoading);
                    // Calculated-name objects go to the front and the rest to the back. If A and
                    // then B (both calculated-name) are loaded after C, the order is B, A, C.
                    if (obj is IObjectWithCalculatedName)
                    {
                        // objects with a calculated name can't have references on load or they will not be able to know their name
                        objectsNeedingOnAfterLoadCall.AddFirst(obj);
                        return;
                    }
                    objectsNeedingOnAfterLoadCall.AddLast(obj);
                }
                finally
                {
                    currentObj = objectBeingLoaded;
                }
            }

            /// <summary>
            /// Resolves a reference in a fixed order. An empty key gives null. Then, in turn: an
            /// object already loaded in this pass; a pending placeholder, which gains this referer;
            /// an object found by compound key, which is cached in loadedObjects so later lookups
            /// hit the first check; and finally a new placeholder. The cast with "as" yields null
            /// when the found object is not of the requested type.
            /// </summary>
            public sealed override Type LoadReference<Type>(IReferer referer, IPropertyMetadata referenceProperty)
            {
                var refKey = GetString(referenceProperty);
                if (StringUtils.IsEmpty(refKey))
                    return null;

                string objectTagName;
                CompoundKeyType compoundKey;
                var objKey = GetReferenceKey(referer, refKey, out compoundKey, out objectTagName);
                // Upgrading the tag before any lookup means a placeholder is created with the
                // concrete custom-object kind rather than the generic one.
                objectTagName = GetUpgradedObjectTagName(objectTagName, objKey);
                if (loadedObjects.TryGetValue(objKey, out AbstractObject fileStatus))
                {
                    return fileStatus as Type;
                }
                if (TryGetReferedButNotLoadedObject(objKey, out fileStatus))
                {
                    AcknowledgeNewRefererToReferedButNotLoadedObject(fileStatus, referer);
                    return fileStatus as Type;
                }
                if (TryGetAlreadyLoadedObject(compoundKey, referer, out fileStatus))
                {
                    loadedObjects.Add(fileStatus);
                    return fileStatus as Type;
                }
                // With no tag, the reference points at the referer's nearest top-level reference
                // element, which may be the referer itself. Otherwise a fresh instance of the
                // tag's kind is made with the referenced key.
                if (StringUtils.IsEmpty(objectTagName))
                    fileStatus = referer.AsAbstractObject.FindParentOrSelf<ITopLevelReferenceElement>() as AbstractObject;
                else
                    fileStatus = AbstractObjectKind.WithTagName(objectTagName)
                        .CreateInstanceFromLoader(referer.OwnerESpace, objKey);
                AcknowledgeReferedButNotLoadedObject(fileStatus, compoundKey, referer);
                return fileStatus as Type;
            }

            #region Collections

            /// <summary>
            /// With an empty aggregator, the children are the direct child elements of the current
            /// element. Otherwise they are the child elements of the named aggregator element.
            /// </summary>
            public sealed override void LoadChildren<Type>(string aggregatorTagName, Func<Type> constructor)
            {
                Func<XElementReader, IEnumerable<XElementReader>> fragments;
                if (StringUtils.IsEmpty(aggregatorTagName))
                    fragments =
                        elem => elem.Elements();
                else
                    fragments =
                        elem => elem.Element(aggregatorTagName).Elements();
                LoadChildren(fragments, constructor);
            }

            /// <summary>
            /// Restores the current element in the finally block, so a failure inside one
            /// collection leaves the loader positioned on the parent.
            /// </summary>
            public override void LoadChildren(AbstractObject parent, CollectionIndex collectionIndex)
            {
                var elementBeingLoaded = CurrentElement;
                try
                {
                    // Each collection lives in a child element named after its CollectionIndex.
                    CurrentElement = CurrentElement.Element(collectionIndex.ToString());
                    LoadChildrenDirectly(parent, collectionIndex);
                }
                finally
                {
                    CurrentElement = elementBeingLoaded;
                }
            }

            /// <summary>
            /// Loads the children found directly under the current element into parent's
            /// collection; the collection index is current while they load, so their keys can be
            /// derived from it (see GetOwnKey).
            /// </summary>
            protected void LoadChildrenDirectly(AbstractObject parent, CollectionIndex collectionIndex)
            {
                // The outer index is restored afterwards because nested collections call this
                // again with their own index.
                var previousCollectionIndex = currentCollectionIndex;
                currentCollectionIndex = collectionIndex;
                try
                {
                    LoadChildren(parent, elem => elem.Elements());
                }
                finally
                {
                    currentCollectionIndex = previousCollectionIndex;
                }
            }
            
            /// <summary>
            /// Reads the children from another fragment's reader, disposes that reader when done,
            /// and then returns to the element that was current before.
            /// </summary>
            public sealed override void LoadChildrenInSeparateFragment<Type>(string fragment, Func<Type> constructor)
            {
                var currentElem = CurrentElement;
                try
                {
                    using (CurrentElement = ownerESpace.Oml.GetFragmentXmlReader(fragment))
                    {
                        LoadChildren(elem => elem.Elements(), constructor);
                    }
                }
                finally
                {
                    CurrentElement = currentElem;
                }
                
            }
            
            #endregion // Collections

            
            /// <summary>
            /// Expressions are read from child elements unless they are user state, which
            /// InnerGetElementString takes from the runtime instead.
            /// </summary>
            public override bool LoadExpressionOrSQLExpressionAsElement(IPropertyMetadata property)
            {
                return !property.IsUserState;
            }

            /// <summary>
            /// Yields attribute names without their namespace, paired with their values.
            /// </summary>
            public override IEnumerable<KeyValuePair<string, string>> GetAttributes()
            {
                return CurrentElement.Attributes().Select(a => new KeyValuePair<string, string>(a.Name.LocalName, a.Value));
            }
        }

        private partial class OmlLoader : Loader<CompoundKey>
        {
            /// <summary>
            /// Parses the stream into an Oml (with the recover, clone-key and upgrade inputs) and
            /// runs a fresh OmlLoader over it. The trace operation is ended even when loading
            /// throws.
            /// </summary>
            public static void Load(Stream stream, bool recoverMode, BridaNia.ObjectKeys.ObjectKey newKeyForClone,
                string productKey, IInformationForESpaceUpgrade informationForUpgrader, Func<OmlLoader, Oml, BridaNia.ObjectKeys.ObjectKey, ESpace> eSpaceConstructor, bool readOnly, CancellationToken? cancellationToken)
            {
                var oml = new Oml(stream, recoverMode, newKeyForClone, productKey, informationForUpgrader);
                loaderTraceSwitch.StartOperation("Inner load");
                try
                {
                    new OmlLoader().Load(oml, eSpaceConstructor, recoverMode, newKeyForClone, informationForUpgrader, cancellationToken);
                }
                finally
                {
                    loaderTraceSwitch.EndOperation("Inner load");
                }
            }

            /// <summary>
            /// recoverMode is set only for this load and reset to false afterwards, even on
            /// failure, because LoadCacheableChildren and ReportMissingFragment read it.
            /// </summary>
            private void Load(Oml oml, Func<OmlLoader, Oml, BridaNia.ObjectKeys.ObjectKey, ESpace> eSpaceConstructor, bool recoverMode,
                BridaNia.ObjectKeys.ObjectKey newKeyForClone, IInformationForESpaceUpgrade informationForUpgrader, CancellationToken? cancellationToken)
            {
                this.recoverMode = recoverMode;

                try
                {
                    // Passing true for closeReader makes Execute close the module's XML reader
                    // when the pass ends.
                    Execute(CollectionIndex.None, oml.GetESpaceXmlReader(),
                        () => eSpaceConstructor(this, oml, newKeyForClone), () =>
                        {
                            // The module's own attributes, elements and children (as every object is loaded,
                            // with no parent), then the module-wide data that the save writes to fragments
                            // of their own, in the order Saver.Save writes them. The upgrades run afterwards
                            // (Load, Upgrader.Upgrade); Execute calls OnAfterLoad on the loaded objects.
                            InnerLoadObject(ownerESpace, null);
                            ownerESpace.LoadReferers();
                            ownerESpace.LoadVerifyCaches(this);
                            ownerESpace.LoadRebindData(this);
                            ownerESpace.LoadVersions(this);
                            ownerESpace.LoadSignature();
                            ownerESpace.LoadCompilationUnits();
                            ownerESpace.LoadLicensedFeatures();
                        }, true);
                }
                finally
                {
                    this.recoverMode = false;
                }
            }

            #region Collections

            /// <summary>
            /// Reads the Count attribute of the current collection element. For example, Count="3"
            /// calls InitializeCollectionDuringLoad(index, 3); a count of 0 skips initialization.
            /// </summary>
            private void InitializeCollection(AbstractObject parent, CollectionIndex collectionIndex)
            {
                var count = OmlAttrParser.GetInteger(InnerGetAttributeString(FrameworkConstants.Properties.Count));
                if (count != 0)
                {
                    // some collections have no element
                    parent.InitializeCollectionDuringLoad(collectionIndex, count);
                }
            }

            /// <summary>
            /// Same as the base version, but it first initializes the collection from its Count
            /// attribute.
            /// </summary>
            public override void LoadChildren(AbstractObject parent, CollectionIndex collectionIndex)
            {
                var elementBeingLoaded = CurrentElement;
                try
                {
                    CurrentElement = CurrentElement.Element(collectionIndex.ToString());
                    InitializeCollection(parent, collectionIndex);
                    LoadChildrenDirectly(parent, collectionIndex);
                }
                finally
                {
                    CurrentElement = elementBeingLoaded;
                }
            }

            /// <summary>
            /// Returns true when the collection is fully handled now and false when its children
            /// are left for later. HasChildren false gives true. A missing fragment in recover mode
            /// also gives true, with nothing loaded. A missing fragment outside recover mode throws
            /// when the detection feature flag is on; with the flag off it falls through to the
            /// branch below.
            /// </summary>
            public override bool LoadCacheableChildren(AbstractObject parent, CollectionIndex collectionIndex)
            {
                var done = false;
                var originalCurrentElement = CurrentElement;
                try
                {
                    CurrentElement = CurrentElement.Element(collectionIndex.ToString());
                    var hasChildren = GetBoolean(FrameworkConstants.Properties.HasChildren);
                    if (hasChildren)
                    {
                        // The error is logged whenever the fragment is missing, whatever the mode
                        // or the flag.
                        var missingFragment = !OwnerESpace.Oml.HasFragment(parent.Key, collectionIndex);
                        if (missingFragment)
                            ReportMissingFragment(parent, collectionIndex);
                        
                        if (missingFragment && (recoverMode || ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.DetectMissingOmlFragmentsOnLoad))
                        {
                            if (!recoverMode)
                            {
                                throw new Oml.MissingFragmentException(OwnerESpace.Oml.GetFragmentName(parent.Key, collectionIndex));
                            }
                            done = true;
                        }
                        else
                        {
                            // In recover mode, or when lazy loading is disabled, the fragment is
                            // read right away and the count initialized from it.
                            if (recoverMode || OwnerESpace.LazyLoadDisabled)
                            {
                                using (CurrentElement = OwnerESpace.Oml.GetFragmentXmlReader(parent.Key, collectionIndex))
                                {
                                    InitializeCollection(parent, collectionIndex);
                                    LoadChildrenDirectly(parent, collectionIndex);
                                    done = true;
                                }
                                if (OwnerESpace.Oml.HasFragment(parent.Key, collectionIndex))
                                    // In recover mode the fragment exists
                                    OwnerESpace.Oml.DeleteFragment(parent.Key, collectionIndex);
                            }
                            else
                            {
                                // Deferred case: the collection is marked with
                                // AcknowledgeSaveCache(collectionIndex, false) and done stays
                                // false, so the children are not loaded now.
                                parent.AcknowledgeSaveCache(collectionIndex, false);
                            }
                        }
                    }
                    else
                        done = true;
                }
                finally
                {
                    CurrentElement = originalCurrentElement;
                }
                return done;
            }

            private void ReportMissingFragment(AbstractObject parent, CollectionIndex collectionIndex)
            {
                // Telemetry parameters are built in a lambda, so they are computed only if the
                // logger uses them.
                Logger.Log(LogLevel.Error, "Missing OML fragment detected on load",
                    () => new TelemetryParameters()
                    {
                        {"fragment", OwnerESpace.Oml.GetFragmentName(parent.Key, collectionIndex)},
                        {"module", OwnerESpace.Name},
                        {"path", parent.GetTraceMessage(collectionIndex) },
                        {"recoverMode", recoverMode}
                    });
            }

            /// <summary>
            /// Runs a full Execute pass over one collection's fragment, taking the owner from the
            /// parent. References and OnAfterLoad for that batch are therefore settled before
            /// returning, and the fragment reader is closed afterwards.
            /// </summary>
            public void LazyLoadCollection(AbstractObject parent, CollectionIndex collectionIndex)
            {
                loaderTraceSwitch.StartOperation(
                    () => String.Format("Lazy loading of {0} from OML", parent.GetTraceMessage(collectionIndex)));
                try
                {
                    Execute(collectionIndex, parent.OwnerESpace.Oml.GetFragmentXmlReader(parent.Key, collectionIndex),
                        () => parent.OwnerESpace, () =>
                        {
                            // Inside this region InnerLoadObject passes insideLazyLoad, so the
                            // objects loaded here are flagged as lazily loaded.
                            using (LazyLoadRegion)
                            {
                                LoadChildrenDirectly(parent, collectionIndex);
                            }
                        }, true);
                }
                finally
                {
                    loaderTraceSwitch.EndOperation(() =>
                        String.Format("Lazy loading of {0} from OML", parent.GetTraceMessage(collectionIndex)));
                }
            }

            #endregion // Collections

            /// <summary>
            /// A load counts as lazy when the caller says so or when it happens inside a lazy-load
            /// region.
            /// </summary>
            protected override void InnerLoadObject(AbstractObject obj, AbstractObject parent, bool isLazyLoading = false)
            {
                base.InnerLoadObject(obj, parent, isLazyLoading || insideLazyLoad);
            }

            /// <summary>
            /// Picks a key from one of three sources, in order. First is the collection index, when
            /// the object kind uses it inside this parent. Next is the kind's fixed signature
            /// element index, when it is not the default. Otherwise the key comes from
            /// GetOwnKey(parent.Key).
            /// </summary>
            protected override BridaNia.ObjectKeys.ObjectKey GetOwnKey(string objectTagName, AbstractObject parent)
            {
                var abstractObjectInfo = AbstractObjectKind.WithTagName(objectTagName);
                if (abstractObjectInfo.UsesCollectionIndexAsKeyInside(parent, CurrentCollectionIndex))
                {
                    return CurrentCollectionIndex.ToObjectKey(parent.Key);
                }
                if (abstractObjectInfo.SignatureElementIndex != default(LocalKeyValue))
                {
                    return abstractObjectInfo.SignatureElementIndex.ToObjectKey(parent.Key);
                }
                return GetOwnKey(parent.Key);
            }
        }

        private sealed partial class LostTranslationsManager
        {
            /// <summary>
            /// Keyed by translation key, each entry holds the resource name, translation behavior
            /// and translations to restore.
            /// </summary>
            private readonly Dictionary<string, TranslatedResource> lostTranslations;
            private ESpace OwnerESpace { get; }
            public LostTranslationsManager(ESpace ownerESpace)
            {
                lostTranslations = new Dictionary<string, TranslatedResource>();
                OwnerESpace = ownerESpace;
            }

            /// <summary>
            /// Records the undo operation and then adds the entry. Dictionary.Add throws if the key
            /// is already registered.
            /// </summary>
            public void Register(string translationKey, TextResource resource, string defaultLangValue)
            {
                RegisterOperation.Create(this, translationKey);
                lostTranslations.Add(translationKey, new TranslatedResource(translationKey, resource, defaultLangValue));
            }

            /// <summary>
            /// Records the undo operation and then removes the entry.
            /// </summary>
            public void Unregister(string translationKey)
            {
                UnregisterOperation.Create(this, translationKey);
                lostTranslations.Remove(translationKey).AndCheckResult();
            }

            /// <summary>
            /// When the key is known, it unregisters the entry with undo, reapplies the translation
            /// behavior and every saved translation under the resource name on parent, and returns
            /// parent's text resource of that name. For an unknown key it returns null and changes
            /// nothing.
            /// </summary>
            public TextResource Rebind(AbstractObject parent, string translationKey)
            {
                if (lostTranslations.TryGetValue(translationKey, out TranslatedResource translations))
                {
                    Unregister(translationKey);
                    parent.CreateOrUpdateTranslationBehavior(translations.ResourceLocalName, translations.TranslationBehavior);
                    foreach (var translation in translations.Translations)
                        parent.CreateOrUpdateTranslation(translation.Culture, translations.ResourceLocalName, translation.Value);

                    return parent.GetTextResource(translations.ResourceLocalName);
                }

                return null;
            }
        }

        #endregion Types
    }
}
