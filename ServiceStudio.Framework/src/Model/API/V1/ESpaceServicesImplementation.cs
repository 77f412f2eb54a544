/*
 * Implements the model API's module services on top of the concrete model types: modules are
 * loaded, created or cloned from oml bytes after a permission check, screens and emails are
 * instantiated from templates and placed in a flow, and cross-module references are added,
 * refreshed or renamed. Many methods cast the API interfaces straight to concrete classes such as
 * ESpace, Reference and AbstractObject, so they expect objects built by this model. Refreshing
 * dependencies runs in stages: read signature hashes from the source modules, keep the reference
 * elements whose hashes differ, add their sources to a temporary module, then merge that module
 * into the target through a MatchTree. Key and command services are fetched from ServicesProvider
 * on each use rather than stored in fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation.Keys.ModelAPI.V1;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.Model.UI;
using ServiceStudio.Model;
using System;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Clone;
using ServiceStudio.Framework.ModelAPI;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using IReferenceSignature = BridaNia.Model.IReference;
using Nodes = global::ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model.API.V1
{
    internal class ESpaceServicesImplementation : Service, IESpaceServices
    {
        /// <summary>
        /// Horizontal position past which PositionNode stops extending the last row and starts a
        /// new one.
        /// </summary>
        private const int MaxX = 18000;

        /// <summary>
        /// The class has no instance fields, so this one shared instance can serve every call.
        /// </summary>
        internal static readonly ESpaceServicesImplementation Instance = new ESpaceServicesImplementation();

        public void CheckOpenPermissions(byte[] oml, String secretKey, String productKey, Boolean isForCloning)
        {
            ServicesProvider.Instance.GetService<ICommandServices>().CheckOpenPermissions(oml, secretKey, productKey, isForCloning);
        }

        public IESpace LoadESpace(byte[] oml, string secretKey, string productKey, IServerInformationForUpgrade serverInformationForUpgrade)
        {
            // The permission check runs first with isForCloning false, before any upgrade
            // information is built or the bytes are loaded.
            CheckOpenPermissions(oml, secretKey, productKey, false);

            InformationForEspaceUpgrade informationForEspaceUpgrade = null;
            // Upgrade information is optional: with no server information, null is passed to
            // LoadUnregistered.
            if (serverInformationForUpgrade != null)
            {
                informationForEspaceUpgrade = InformationForEspaceUpgrade.Create(serverInformationForUpgrade);
            }

            return ESpace.LoadUnregistered(oml, productKey, informationForEspaceUpgrade);
        }

        public IESpace CreateESpace(global::BridaNia.Model.Enumerations.SegmentationKind kind, string name, string activationCode, bool isTemplatesBundleESpace, IKey eSpaceKey)
        {
            // Reserved keys are rejected before any module is created.
            KeyServices.CheckIsNotReservedKey(eSpaceKey);
            // keyAlreadyExists is true only when the caller supplies a key.
            var keyAlreadyExists = eSpaceKey != null;
            return ESpace.CreateForModelAPI(eSpaceKey.Convert(), kind, name, activationCode, isTemplatesBundleESpace, keyAlreadyExists);
        }

        public IESpace CloneESpace(byte[] oml, string activationCode, string secretKey, string productKey, IKey eSpaceKey)
        {
            KeyServices.CheckIsNotReservedKey(eSpaceKey);
            // Cloning uses the same permission check as loading, but with isForCloning set to
            // true.
            CheckOpenPermissions(oml, secretKey, productKey, true);

            var keyAlreadyExists = eSpaceKey != null;
            var eSpace = ESpace.InnerClone(new MemoryStream(oml), null, null, null, false,
                null, eSpaceKey.Convert(),
                true,
                false,
                keyAlreadyExists);
            // The clone keeps its own activation code when none is given and takes the given one
            // when it has none; GetActivationCode throws if both are set and differ.
            eSpace.ActivationCode = GetActivationCode(eSpace.ActivationCode, activationCode);
            return eSpace;
        }

        /// <summary>
        /// Single-screen version of InstantiateScreens: the optional key is wrapped in a
        /// one-element sequence, and a null key gives the helper a null key list.
        /// </summary>
        public static IWebScreen InstantiateScreen(IScreen templateScreen, IUIFlow targetFlow, IKey newScreenKey)
        {
            var templateWebScreen = templateScreen as IWebScreen;
            var targetWebFlow = targetFlow as IWebFlow;
            var newKeys = newScreenKey?.ToEnumerable();

            var instantiationHelper = CreateTemplateInstantiationHelperForScreenInstantiation(templateScreen.ToEnumerable(), newKeys);
            var instantiatedScreen = templateWebScreen.Instantiate(targetWebFlow, instantiationHelper);

            // T is IScreen, so only other screens count as siblings for layout; PositionNode
            // leaves the node itself out, so it works whether or not the new screen is already
            // listed in the flow.
            PositionNode<IScreen>(targetFlow, (IScreen)instantiatedScreen);

            return instantiatedScreen;
        }

        /// <summary>
        /// Template screens and new keys go to one TemplateInstantiationHelper, which creates each
        /// copy through IUIFlow.CreateScreen on the target flow.
        /// </summary>
        public static IEnumerable<IWebScreen> InstantiateScreens(IEnumerable<IScreen> templateScreens, IUIFlow targetFlow, IEnumerable<IKey> newScreensKeys)
        {
            var templateWebScreens = templateScreens.Select(t => t as IWebScreen);
            var targetWebFlow = targetFlow as IWebFlow;

            var instantiationHelper = CreateTemplateInstantiationHelperForScreenInstantiation(templateScreens, newScreensKeys);
            var instantiatedScreen = templateWebScreens.Instantiate(targetWebFlow, instantiationHelper);
            // Screens are placed one at a time, and each placement reads the positions of nodes
            // already placed, so a batch fills the last row left to right and wraps when it passes
            // MaxX.
            instantiatedScreen.Apply(
                screen => PositionNode<IScreen>(targetFlow, (IScreen)screen));

            return instantiatedScreen;
        }


        /// <summary>
        /// Same flow as InstantiateScreen, but the email template is used without a web cast and
        /// copies are created through IUIFlow.CreateEmail.
        /// </summary>
        public static IEmail InstantiateEmail(IEmail templateEmail, IUIFlow targetFlow, IKey newEmailKey)
        {
            var targetWebFlow = targetFlow as IWebFlow;
            var newKeys = newEmailKey?.ToEnumerable();

            var instantiationHelper = CreateTemplateInstantiationHelperForEmailInstantiation(templateEmail.ToEnumerable(), newKeys);
            var instantiatedEmail = templateEmail.Instantiate(targetWebFlow, instantiationHelper);

            // T is inferred as IEmail here, so emails are laid out only relative to other emails,
            // not to screens.
            PositionNode(targetFlow, instantiatedEmail);

            return instantiatedEmail;
        }

        public static IEnumerable<IEmail> InstantiateEmails(IEnumerable<IEmail> templateEmails, IUIFlow targetFlow, IEnumerable<IKey> newEmailsKeys)
        {
            var targetWebFlow = targetFlow as IWebFlow;

            var instantiationHelper = CreateTemplateInstantiationHelperForEmailInstantiation(templateEmails, newEmailsKeys);
            var instantiatedEmail = templateEmails.Instantiate(targetWebFlow, instantiationHelper);
            instantiatedEmail.Apply(
                email => PositionNode(targetFlow, email));

            return instantiatedEmail;
        }


        /// <summary>
        /// Places a node after the last node of the same type: the bottom row is found by the
        /// largest vertical position, and within that row the rightmost node by the largest
        /// horizontal position. For example, with siblings at (800,800), (2573,800) and (800,2573),
        /// maxY is 2573, maxX in that row is 800, and the node goes to (2573,2573). If maxX were
        /// 18500, the node would start a new row at (800, 2573+1773).
        /// </summary>
        private static void PositionNode<T>(IUIFlow flow, T flowNode) where T: class, IUIFlowNode
        {
            // OfType<T> limits siblings to the node's own type, and reference inequality leaves
            // out the node being placed.
            var siblings = flow.Nodes.OfType<T>().Where(s => s != flowNode).ToArray();

            if (siblings.Length == 0)
            {
                // If there's no siblings, just position it in the flow. The UI might move it automatically.
                flowNode.HorizontalPosition = 800;
                flowNode.VerticalPosition = 800;
            }
            else
            {
                //Find sibling with max Y
                var maxY = siblings.Max(n => n.VerticalPosition);
                //From the siblings with max Y, find the one with max X
                var maxX = siblings.Where(n => n.VerticalPosition == maxY).Max(n => n.HorizontalPosition);
                //If max X exceeds the limit, create a new line
                if (maxX > MaxX)
                {
                    flowNode.HorizontalPosition = 800;
                    flowNode.VerticalPosition = maxY + 1773;
                }
                //Otherwise, put it near the sibling with max X
                else
                {
                    flowNode.HorizontalPosition = maxX + 1773;
                    flowNode.VerticalPosition = maxY;
                }
            }
        }

        /// <summary>
        /// Repoints a screen from one entity to another in two passes: data sets at any depth get a
        /// ReplacementPlan that maps old to new, then execute-action nodes calling an entity action
        /// are pointed to the new entity's action.
        /// </summary>
        public static void ReplaceEntity(IScreen screen, IEntitySignature oldEntity, IEntitySignature newEntity)
        {
            foreach (Nodes.AbstractDataSet dataSet in ((AbstractObject)screen).GetAllChildrenOfType<Nodes.AbstractDataSet>())
            {
                var replacement = new Nodes.AbstractDataSet.ReplacementPlan(dataSet);
                replacement.MapEntity((AbstractEntity)oldEntity, (AbstractEntity)newEntity);
                replacement.Execute();
            }

            foreach (var execAction in
                ((AbstractObject)screen).GetAllChildrenOfType<Nodes.AbstractExecuteAction>().Where(
                    n =>
                    {
                        var iEntityAction = n.Action as IEntityAction;
                        return iEntityAction != null;
                    }))
            {
                // The replacement action is matched only by kind; if the new entity has no action
                // of that kind, the node keeps its current action.
                var entityAction = ((AbstractEntity)newEntity).EntityActions.FirstOrDefault(
                    a => a.AbstractEntityActionKind == execAction.Action.AsAbstractObject.AbstractObjectKind);
                if (entityAction != null)
                {
                    execAction.Action = entityAction;
                }
            }
        }

        /// <summary>
        /// Reads only the oml header, so the key is available without loading the whole module.
        /// </summary>
        public IKey GetESpaceKey(byte[] oml)
        {
            return Oml.GetOmlHeader(oml).Key.Convert();
        }
        public void PrepareForCommandExecution(IESpace eSpace)
        {
            ((ESpace)eSpace).PrepareForSave();
        }
        /// <summary>
        /// Changes which module a reference points to, then rebuilds what depends on that key in
        /// the owning module: unique ids of all types are invalidated and reference element
        /// signature hashes and all signatures are regenerated. The key is set first so the rebuild
        /// sees the new value.
        /// </summary>
        public void SetReferenceModuleKey(IReference reference, IKey moduleKey)
        {
            var refer = (Reference)reference;
            var eSpace = refer.OwnerESpace;

            refer.ReferenceKey = moduleKey.Convert();

            eSpace.GetAllChildrenOfType<AbstractType>().Apply(t => t.InvalidateUniqueId());
            eSpace.RegenerateAllReferenceElementsSignatureHashes();
            eSpace.RegenerateAllSignatures();
        }

        public IEnumerable<IFlowNode> GetTargets(IFlowNode node)
        {
            // The model API's nodes are the model's nodes; their outgoing links give the targets.
            return ((AbstractNode)node).Links.Select(l => (IFlowNode)l.TargetNode);
        }

        /// <summary>
        /// A dependency source must be public, belong to another module and be valid; each failed
        /// condition is reported through DebugExtensions with the given message.
        /// </summary>
        private static void CheckIsValidDependency(IESpace targetESpace, IShareable sourceObj)
        {
            var sourceElem = (ITopLevelReferenceableElement) sourceObj;
            DebugExtensions.MustBeTrue(sourceElem.Public, $"Cannot add dependency to {sourceObj.GetModelInterfaceName()} {sourceElem.AsAbstractObject.Name} because it is not public.");
            targetESpace.MustNotBe(sourceObj.GetESpace(), "The source object cannot be from the same eSpace");
            DebugExtensions.MustBeTrue(sourceObj.IsValid, $"Cannot add dependency to {sourceObj.GetModelInterfaceName()} {sourceElem.AsAbstractObject.Name} because it has validation errors");
        }

        /// <summary>
        /// Validates the source, adds it as a reference in the target and returns the reference
        /// element cast to the source's signature type.
        /// </summary>
        public static SignatureT AddDependency<ConcreteT, SignatureT>(IESpace targetESpace, IShareable<ConcreteT, SignatureT> sourceObj)
            where ConcreteT : SignatureT
            where SignatureT : IObjectSignature
        {
            CheckIsValidDependency(targetESpace, sourceObj);
            return (SignatureT)AddAsReferenceToAnotherESpace((ITopLevelReferenceableElement)sourceObj, (ESpace)targetESpace);
        }

        /// <summary>
        /// Reuses a visible reference element with the same global key, so repeated adds return the
        /// existing one. A hidden match is deleted and a fresh reference element is created in its
        /// place.
        /// </summary>
        private static ServiceStudio.Model.Interfaces.IObject AddAsReferenceToAnotherESpace(ITopLevelReferenceableElement sourceElem, ESpace targetESpace)
        {
            var existingReference = targetESpace.GetAllChildrenOfType<ITopLevelReferenceElement>().FirstOrDefault(e => e.GlobalKey.Equals(sourceElem.GlobalKey));
            if (existingReference != null)
            {
                if (existingReference.Hidden)
                {
                    existingReference.Delete();
                }
                else
                {
                    return existingReference;
                }
            }

            return sourceElem.AddAsReferenceToAnotherESpace<ServiceStudio.Model.Interfaces.IObject>(targetESpace);
        }

        /// <summary>
        /// Checks every object before any reference is touched, then merges them all in one pass
        /// through the private overload.
        /// </summary>
        public static void RefreshDependencies(IESpace targetESpace, IEnumerable<IShareable> sourceObjs)
        {
            sourceObjs.Apply(o => CheckIsValidDependency(targetESpace, o));
            RefreshDependencies(targetESpace, sourceObjs.Cast<ITopLevelReferenceableElement>());
        }

        /// <summary>
        /// Saves the module first so the signature is read from oml that matches its current state.
        /// </summary>
        private static XElement GetSignature(IESpace eSpace)
        {
            ((IModule) eSpace).Save(true);
            return ((ESpace) eSpace).Oml.GetSignature();
        }

        /// <summary>
        /// Updates the target's references to the given source modules. Only reference elements
        /// whose stored full signature hash differs from the source's current hash are merged
        /// again. Afterwards the name, description, icon and jQuery version of each affected
        /// reference are copied from its source module.
        /// </summary>
        public static void RefreshDependencies(IESpace targetESpace, IEnumerable<IESpace> sourceESpaces)
        {
            // The target may not be one of its own sources.
            DebugExtensions.MustBeFalse(sourceESpaces.Contains(targetESpace), "None of the source eSpaces can be the target eSpace");
            
            //all source eSpaces must be valid
            var invalidESpaces = sourceESpaces.Where(e => !e.IsValid);
            // Invalid sources are rejected together, with their names joined by ", " in the
            // message.
            DebugExtensions.MustBeEmpty(invalidESpaces, "Cannot refresh dependencies to invalid eSpaces. The following eSpaces have errors: " + invalidESpaces.Select(e => e.Name).StrCat(", "));

            // Distinct lets the same module object be passed twice without a duplicate key in
            // ToDictionary; each source must be a concrete ESpace.
            var sourceESpacesByKey = sourceESpaces.Distinct().Cast<ESpace>().ToDictionary(e => e.Key, e => e);

            // hashes caches the full signature hash of each source element by global key.
            // processedESpaces makes sure each source module is saved and read at most once.
            var hashes = new Dictionary<IGlobalKey, Guid>();
            var processedESpaces = new HashSet<IESpace>();

            // The enclosing Reference's key names the source module; null means that module is not
            // among the sources.
            ESpace GetSourceESpace(ITopLevelReferenceElement refElem)
            {
                var trueRefererKey = refElem.AsAbstractObject.FindParent<Reference>().ReferenceKey;
                sourceESpacesByKey.TryGetValue(trueRefererKey, out var sourceESpace);
                return sourceESpace;
            }

            // Returns a cached hash or loads every element hash of the owning source module in one
            // go. Null means there is no source module, the module was already read without this
            // key, or the element is missing from its signature.
            Guid? GetHash(ITopLevelReferenceElement refElem)
            {
                if (hashes.TryGetValue(refElem.GlobalKey, out var hash)) return hash;

                var eSpace = GetSourceESpace(refElem);
                // A module that was already processed but did not yield this key will not yield it
                // on a second read, so it is not saved again.
                if (eSpace == null || processedESpaces.Contains(eSpace)) return null;

                processedESpaces.Add(eSpace);
                var signatures = GetSignature(eSpace).Element("ElementSignatures").Elements();
                foreach (var elementSignature in signatures)
                {
                    // The global key is rebuilt from the source module's key and the element's
                    // OriginalKey attribute, matching the keys used by the reference elements.
                    var key = new GlobalObjectKey(eSpace.Key, ObjectKey.Parse(elementSignature.GetAttribute("OriginalKey")));
                    hash = Base64.GuidFromBase64(elementSignature.GetAttribute("FullSignatureHash"));
                    hashes.Add(key.Convert(), hash);
                }

                if (hashes.TryGetValue(refElem.GlobalKey, out hash)) return hash;
                return null;
            }


            // An element counts as changed when no source hash is found or the hashes differ.
            // Missing elements are later dropped by the null and Public filter.
            bool ReferenceElementChangedHash(ITopLevelReferenceElement refElem)
            {
                var hashInReferencedESpace = GetHash(refElem);
                var actalHash = refElem.FullSignatureHash;
                return !hashInReferencedESpace.HasValue || hashInReferencedESpace.Value != actalHash;
            }

            //get only references used in target eSpace
            var referencesUsedInTargetESpace = targetESpace.References.Where(r => sourceESpaces.Any(e => e.Key.Equals(r.ModuleKey))).Cast<Reference>();

            // The pipeline is lazy: hashes are collected, and source modules saved, only when the
            // private RefreshDependencies enumerates it. It maps each changed reference element to
            // its source element and keeps only public ones.
            var referencesEnumerable = referencesUsedInTargetESpace.SelectMany(r => r.GetAllChildrenOfType<ITopLevelReferenceElement>()).
                // Only take elements that have to be updated
                Where(ReferenceElementChangedHash).
                Select(refElem =>
                {
                    var eSpace = GetSourceESpace(refElem);
                    if (eSpace == null) return null;
                    return eSpace.GetAllChildrenOfType<ITopLevelReferenceableElement>().First(e => e.GlobalKey.Equals(refElem.GlobalKey)); //source
                }).
                Where(e => e is {Public: true});

            // Merges the chosen source elements into the target through a temporary module.
            RefreshDependencies(targetESpace, referencesEnumerable);

            // referencesUsedInTargetESpace is a lazy query over targetESpace.References, so this
            // loop sees the references as they are after the merge.
            foreach (IReferenceSignature referenceSignature in referencesUsedInTargetESpace)
            {
                // The lookup succeeds because the query above keeps only references whose module
                // key belongs to a source module.
                var source = sourceESpacesByKey[referenceSignature.ModuleKey.Convert()];
                referenceSignature.Name = source.Name;
                referenceSignature.Description = source.Description;
                referenceSignature.Icon = source.Image; // the module's icon, as IESpace.Icon gives it
                // Converts between the two JQueryVersion enums by underlying value.
                referenceSignature.JQueryVersion = (BridaNia.Model.Enumerations.JQueryVersion)source.JQueryVersion;
            }
        }

        /// <summary>
        /// Does nothing for an empty input. Otherwise the sources are sorted by their default
        /// ordering and added as references to a temporary module of the target's type. A MatchTree
        /// between the target and that module then merges them, and the temporary module is
        /// disposed at the end.
        /// </summary>
        private static void RefreshDependencies(IESpace targetESpace, IEnumerable<ITopLevelReferenceableElement> sourceElements)
        {
            var sortedSources = sourceElements.ToList();
            if (sortedSources.Any())
            {
                sortedSources.Sort();
                var target = (ESpace)targetESpace;
                using (var fakeESpace = ESpace.CreateForRefreshReferences(target.ESpaceType, false))
                {
                    var list = new List<AbstractObject>();
                    foreach (var sourceElem in sortedSources)
                    {
                        list.Add(AddAsReferenceToAnotherESpace(sourceElem, fakeESpace).AsAbstractObject);
                    }

                    using (var matchTree = new MatchTree(target, fakeESpace))
                    {
                        matchTree.IsProgrammaticMerge = true;
                        matchTree.TreatMergeAsModification = true;

                        foreach (var abstractObject in list)
                        {
                            // Each added element's match is marked as checked so that it takes
                            // part in the merge.
                            abstractObject.Match.SetIsChecked(true, true, true);
                        }

                        matchTree.Merge();
                    }
                }
            }
        }

        public string ComputeActivationCode(string currentCode, string newCode)
        {
            return GetActivationCode(currentCode, newCode);
        }

        /// <summary>
        /// An empty new code keeps the current one. Current "A" with new "A" gives "A", and an
        /// empty current code with new "B" gives "B". Current "A" with new "B" throws
        /// InvalidOperationException.
        /// </summary>
        internal string GetActivationCode(string currentCode, string newCode)
        {
            if (newCode.IsEmpty()) return currentCode;
            if (!currentCode.IsEmpty() && newCode != currentCode)
            {
                throw new InvalidOperationException(
                    "It is not possible to change the Activation Code of an eSpace. You must use IPP cleaner for that");
            }
            return newCode;
        }

        /// <summary>
        /// Runs in two passes: first it collects the names of the given modules and, by global key,
        /// of their public top-level referenceable elements and named referenceable children. Then
        /// it renames every reference and reference element in those modules that matches a
        /// collected key. Only modules in the set act as name sources.
        /// </summary>
        public void RefreshReferenceElementsNames(IEnumerable<IESpace> eSpaces)
        {
            var spaces = eSpaces.Cast<ESpace>().ToArray();

            var eSpaceNames = new Dictionary<ObjectKey, string>();
            var elementNames = new Dictionary<GlobalObjectKey, string>();

            foreach (var eSpace in spaces)
            {
                eSpaceNames[eSpace.Key] = eSpace.Name;

                foreach (AbstractObject refElem in eSpace.GetAllChildrenOfType<ITopLevelReferenceableElement>().Where(e => e.Public))
                {
                    // Unnamed elements are skipped, so a blank name never overwrites an existing
                    // one.
                    if (refElem.Name.IsEmpty()) continue;

                    elementNames[refElem.GetGlobalObjectKey()] = refElem.Name;

                    foreach (AbstractObject child in refElem.GetAllChildrenOfType<IReferenceableElement>())
                    {
                        if (child.Name.IsEmpty()) continue;

                        elementNames[child.GetGlobalObjectKey()] = child.Name;
                    }
                }
            }

            foreach (var espace in spaces)
            {
                foreach (var reference in espace.References)
                {
                    var reference1 = (Reference)reference;

                    // A reference to a module outside the set keeps its name.
                    if (eSpaceNames.TryGetValue(reference1.ReferenceKey, out var newName))
                    {
                        reference1.SetName(newName);
                    }

                    foreach (AbstractObject refElem in reference1.GetAllChildrenOfType<IReferenceElement>())
                    {
                        if (elementNames.TryGetValue(refElem.GetGlobalObjectKey(), out var newElemName))
                        {
                            // these RE sub-elements have an IObjectWithWritableName and an IObjectWithWritableOriginalName
                            // in theory there are other REs with one but not the other, so we cover both cases
                            if (refElem is IObjectWithWritableName writableNameElement)
                            {
                                writableNameElement.SetName(newElemName);
                            }

                            if (refElem is IObjectWithWritableOriginalName writableOriginalNameElement)
                            {
                                writableOriginalNameElement.OriginalName = newElemName;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The decision comes from the loaded module's oml header; the secret key is optional and
        /// passed through as given.
        /// </summary>
        public bool IsAllowed(IESpace eSpace, ModuleOperations operation, string secretKey = null)
        {
            return ((ESpace) eSpace).Oml.Header.IsAllowed(operation, secretKey);
        }

        private static TemplateInstantiationHelper CreateTemplateInstantiationHelperForScreenInstantiation(IEnumerable<IScreen> templateScreens, IEnumerable<IKey> newScreenKeys)
        {
            // The delegate creates an empty screen in the parent flow, passing the converted key
            // or null when no key is given.
            TemplateInstantiationHelper.CreateInstanceDelegate createScreen = (parent, key) => (AbstractObject)((IUIFlow) parent).CreateScreen(null, key == null ? null : key.Convert());
            return CreateTemplateInstantiationHelper(templateScreens, newScreenKeys, createScreen);
        }

        private static TemplateInstantiationHelper CreateTemplateInstantiationHelperForEmailInstantiation(IEnumerable<IEmail> templateEmails, IEnumerable<IKey> newEmailKeys)
        {
            TemplateInstantiationHelper.CreateInstanceDelegate createEmail = (parent, key) => (AbstractObject)((IUIFlow) parent).CreateEmail(null, key == null ? null : key.Convert());
            return CreateTemplateInstantiationHelper(templateEmails, newEmailKeys, createEmail);
        }

        /// <summary>
        /// Templates must be AbstractObject instances; a null key sequence stays null instead of
        /// becoming empty.
        /// </summary>
        private static TemplateInstantiationHelper CreateTemplateInstantiationHelper<T>(IEnumerable<T> templateObjects, IEnumerable<IKey> newObjectsKeys,
            TemplateInstantiationHelper.CreateInstanceDelegate createInstance) where T : IObjectSignature
        {
            return new TemplateInstantiationHelper(templateObjects.Cast<AbstractObject>(),
                newObjectsKeys?.Select(k => k.Convert()), createInstance);
        }



        /// <summary>
        /// The limit comes from the module kind's metadata, not from any single module.
        /// </summary>
        public int NameLimit()
        {
            return AbstractObjectKind<ESpace.Kind>.Instance.NameLimit;
        }


        public void DocSave(IESpace eSpace, StringWriter writer, Boolean indent, Boolean addRefererCount, Boolean addGeneralHash, Boolean docSummary, Boolean includeActivationCode)
        {
            ((ESpace)eSpace).DocSave(writer, indent: true, addRefererCount: true, addGeneralHash: true, docSummary: false, includeActivationCode: true);
        }

        public IEnumerable<IESpace> LoadedESpaces
        {
            get
            {
                return ESpaceInstances.LoadedESpaces;
            }            
        }

        public String FixName(String name)
        {
            return name.FixName(false);
        }

        /// <summary>
        /// Looked up on every access rather than cached.
        /// </summary>
        static IKeyServices KeyServices => ServicesProvider.Instance.GetService<IKeyServices>();

        /// <summary>
        /// Tries each format in turn: the oml header, then the extension service, then loading as a
        /// solution, then as an application. A failure moves on to the next attempt. On success
        /// error is null; if every attempt fails, the message is set and null is returned.
        /// </summary>
        public string GetActivationCode(byte[] fileContent, out string error)
        {
            try
            {
                try
                {
                    var header = Oml.GetOmlHeader(fileContent);
                    error = null;
                    return header.ActivationCode;
                }
                catch
                {
                    // An exception here leaves the inner catch and is handled by the outer catch,
                    // which goes on to the solution attempt.
                    var activationCode = ServicesProvider.Instance.GetService<IExtensionServices>().GetActivationCode(fileContent);
                    error = null;
                    return activationCode;
                }
            }
            catch
            {
                try
                {
                    var solution = ServicesProvider.Instance.GetService<IApplicationServices>().LoadSolution(fileContent, null, null);
                    error = null;
                    return solution.ActivationCode;
                }
                catch
                {
                    try
                    {
                        var application = ServicesProvider.Instance.GetService<IApplicationServices>().LoadApplication(fileContent, null, null);
                        error = null;
                        return application.ActivationCode;
                    }
                    catch
                    {
                        error = "Binary data not recognized as an oml, xif, oap, or osp";
                        return null;
                    }                                        
                }
            }    
        }

        /// <summary>
        /// Three-way merge from a common base. If conflicts are found it returns false without
        /// calling Merge; otherwise it merges and returns true.
        /// </summary>
        public bool Merge(IESpace myESpace, IESpace otherESpace, IESpace baseESpace)
        {
            using (var matchTree = new MatchTree(myESpace, otherESpace, baseESpace))
            {
                matchTree.IsProgrammaticMerge = true;
                matchTree.TreatMergeAsModification = true;
                if (matchTree.HasConflicts)
                {
                    return false;
                }
                matchTree.Merge();
                return true;
            }
        }

        public BridaNia.Model.IObject MoveObject(BridaNia.Model.IObject source, BridaNia.Model.IObject newParent)
        {
            // The new parent must implement IImportTarget.
            return ObjectCloner.MoveObject((AbstractObject)source, (IImportTarget) newParent);
        }
    }
}
