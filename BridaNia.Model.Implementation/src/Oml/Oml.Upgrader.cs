/*
 * Upgrades a loaded Oml model in place so that content saved by an older format matches what the
 * current model code expects. Upgrade runs a fixed sequence of guarded steps. MinimumVersionOf
 * checks test the model against version thresholds, and CheckUpgrader checks test a named feature
 * against a version. Each step that passes either edits fragment XML through the Oml helpers or
 * sets Needs* flags on thiz, which record follow-up work such as regenerating signatures or
 * rebuilding referers. The anonymous-structure step moves structure elements into their own
 * fragment, creates one list type per distinct structure key, updates the versions fragment, and
 * rewrites reference keys. Keys for generated structures and list types come from GetGeneratedKey,
 * which remembers each key it derives so that separate steps produce matching references.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using IInformationForESpaceUpgrade = BridaNia.Model.Implementation.Oml.Upgrader.IInformationForESpaceUpgrade;
using UpgraderFeatures = BridaNia.Model.Implementation.Oml.Upgrader.UpgraderFeatures;
using LuvlyFeatures = BridaNia.Model.Implementation.Oml.Upgrader.LuvlyFeatures;
using KeyUpgrader = BridaNia.Model.Implementation.Oml.Upgrader.KeyUpgrader;

#endregion

namespace BridaNia.Model.Implementation.Oml {

    public sealed partial class Oml : IDisposable {

        private static partial class Upgrader {

            #region Main Method

            /// <summary>
            /// Applies the upgrade steps strictly in source order, and some steps depend on earlier
            /// ones: RequiresUpgrader below names DataSet_AnonymousTypes_oml, whose step runs just
            /// before it. A new step therefore belongs after the steps it relies on.
            /// informationForUpgrade is only passed through to Upgrade_Utils.
            /// </summary>
            public static void Upgrade(Oml thiz, IInformationForESpaceUpgrade informationForUpgrade)
            {
                var needsModelFoldersUpgrade = CheckUpgrader(thiz, LuvlyFeatures.ModelFolders, new Version(11, 0, 0, 9999));
                if (needsModelFoldersUpgrade)
                    UpgradeModelFolders(thiz);
                // Stops the whole upgrade before any later step runs. Header and Version use
                // null-conditional access, so missing header data reaches the exception as null
                // instead of failing here.
                if (MinimumVersionOf(thiz, new Version(6, 0, 0, 0)))
                    throw new UnsupportedOlderVersion(thiz.Header?.Name, thiz.Header?.Version?.ToString());
                if (MinimumVersionOf(thiz, new Version(6, 0, 0, 1)))
                {
                    // These assignments only raise flags on thiz, and nothing in this method acts
                    // on them. No step here sets a flag back to false, so several steps asking for
                    // the same follow-up work combine harmlessly.
                    thiz.NeedsSignatureRegeneration = true;
                    thiz.NeedsFullSave = true;
                    thiz.NeedsFullVerify = true;
                }
                // Copies the ActivationCode attribute from a fragment read by its string-table id
                // into the header. It assigns whatever GetAttribute returns.
                if (MinimumVersionOf(thiz, new Version(6, 0, 0, 90)))
                    thiz.Header.ActivationCode = GetFragmentFromFragmentId(thiz, StringTable.Get(60245)).GetAttribute(Oml.CommonVocabulary.ActivationCode);
                if (MinimumVersionOf(thiz, new Version(6, 0, 0, 91)))
                {
                    thiz.NeedsSignatureRegeneration = true;
                    thiz.NeedsFullSave = true;
                }
                if (MinimumVersionOf(thiz, new Version(6, 0, 0, 98)))
                {
                    thiz.NeedsSignatureRegeneration = true;
                    thiz.NeedsFullVerify = true;
                }
                if (MinimumVersionOf(thiz, new Version(6, 0, 1, 2)))
                    thiz.NeedsSignatureRegeneration = true;
                if (MinimumVersionOf(thiz, new Version(6, 0, 1, 25)))
                    thiz.NeedsReferersRebuild = true;
                if (MinimumVersionOf(thiz, new Version(6, 9, 9, 2)))
                    thiz.NeedsSignatureRegeneration = true;
                if (MinimumVersionOf(thiz, new Version(6, 9, 10, 9)))
                    thiz.NeedsFullVerify = true;
                if (MinimumVersionOf(thiz, new Version(7, 9, 0, 14)))
                    thiz.NeedsReferersRebuild = true;
                if (MinimumVersionOf(thiz, new Version(7, 9, 99, 99)))
                {
                    // The same object has its CustomRuntimeProperties collection renamed twice,
                    // once for each target index. Each target collection then receives its own
                    // UpgradeCollection move.
                    UpgradeCollectionName(thiz, Uid._00000b_0000_0000_0000_0000_0000_4940_a5ed,
                                            CollectionIndex.CustomRuntimeProperties.ToString(),
                                            CollectionIndex.NodesShownInESpaceTree);
                    UpgradeCollectionName(thiz, Uid._00000b_0000_0000_0000_0000_0000_4940_a5ed,
                                            CollectionIndex.CustomRuntimeProperties.ToString(),
                                            CollectionIndex.References);
                    UpgradeCollection(thiz, Uid._00000b_0000_0000_0000_0000_0000_95cd_6624,
                                        Uid._00000b_0000_0000_0000_0000_0000_9480_f323, CollectionIndex.NodesShownInESpaceTree);
                    UpgradeCollection(thiz, Uid._00000b_0000_0000_0000_0000_0000_c11e_2e9d,
                                        Uid._00000b_0000_0000_0000_0000_0000_b6e6_b2f0, CollectionIndex.References);
                }
                if (MinimumVersionOf(thiz, new Version(8, 0, 1, 0)))
                    thiz.NeedsReferersRebuild = true;
                // Delegates to Upgrade_Utils, handing it the upgrade information that Upgrade
                // received.
                if (CheckUpgrader(thiz, LuvlyFeatures.DAL_QueryDateTime_oml, new Version("8.99")))
                    Upgrade_Utils.AddBridaNiaAdvancedEngineeringFacetToQueryEntities(thiz, informationForUpgrade);
                if (MinimumVersionOf(thiz, new Version(8, 0, 1, 7)))
                    thiz.NeedsLicensedFeaturesListRebuild = true;
                if (MinimumVersionOf(thiz, new Version(8, 0, 1, 8)))
                    thiz.NeedsSignatureRegeneration = true;
                if (CheckUpgrader(thiz, LuvlyFeatures.DAL_DBMSAll_oml, new Version("8.99")))
                    thiz.WithMainESpaceXml(element =>
                                            {
                                                // Only direct children of the main eSpace element
                                                // lose PartialType. The null-conditional Remove
                                                // skips children that have no such attribute.
                                                foreach(var child in element.Elements())
                                                    child.Attribute(Oml.CommonVocabulary.PartialType)?.Remove();
                                            });
                if (CheckUpgrader(thiz, LuvlyFeatures.DAL_QueryDateTime_oml, new Version("8.99")))
                    Upgrade_Utils.AddBridaNiaAdvancedEngineeringFacetToQueryEntities(thiz, informationForUpgrade);
                if (CheckUpgrader(thiz, LuvlyFeatures.DataSet_AnonymousTypes_oml, new Version("8.99")))
                {
                    // The old ListTypes_st fragment is deleted before
                    // UpgradeMissingAnonymousStructureName rebuilds list types, so the rebuilt
                    // ListTypes content does not sit next to it.
                    if (thiz.HasFragment(Oml.Vocabulary.ListTypes_st))
                        thiz.DeleteFragment(Oml.Vocabulary.ListTypes_st);

                    UpgradeMissingAnonymousStructureName(thiz);
                    // The structure and reference rewrites above change names and keys, so
                    // bindings, referers, expressions and signatures are all flagged for
                    // recomputation.
                    thiz.NeedsRebindDataRebuild = true;
                    thiz.NeedsReferersRebuild = true;
                    thiz.NeedsExpressionsReparse = true;
                    thiz.NeedsSignatureRegeneration = true;
                }
                if (CheckUpgrader(thiz, LuvlyFeatures.DataSet_QueryIndexes_oml, new Version("8.99")))
                {
                    // Declares that this step needs the anonymous-types step, which has already
                    // run a few lines above in this same pass.
                    RequiresUpgrader(thiz, LuvlyFeatures.DataSet_AnonymousTypes_oml, new Version(8, 99));
                    ConvertQueryAndAggregateUniqueListIndexes(thiz);
                    thiz.NeedsGlobalNameClashing = true;
                    thiz.NeedsSignatureRegeneration = true;
                }
                if (CheckUpgrader(thiz, LuvlyFeatures.Themes_FluidGrids_oml, new Version("8.99")))
                    UpgradeProperty(thiz, Uid._00000b_0000_0000_0000_0000_0000_be94_5fd8,
                                                    Uid._00000b_0000_0000_0000_0000_0000_fbfd_d70d,
                                                    BridaNia.Model.Front.UIPatternKindEnum.Mobile.ToString());

                if (CheckUpgrader(thiz, UpgraderFeatures.TypeSystem_TypeEditor_oml, new Version(9, 99)))
                    ChangeTypeOfGlobalAndLocalVariables(thiz);
                if (CheckUpgrader(thiz, UpgraderFeatures.LongIntegerSupport, new Version(9, 99)))
                {
                    thiz.NeedsGlobalNameClashing = true;
                    thiz.WithEachFragmentXml(element =>
                                            {
                                                // Only elements named
                                                // IntegrationStudioXmlVocabulary.Model are touched;
                                                // every other element returned by the callback is
                                                // left as it is.
                                                if (element.Name != XName.Get(IntegrationStudioXmlVocabulary.Model))
                                                    return;

                                                // bool.ToString gives "True", so lowering it stores
                                                // the literal "true" in the attribute.
                                                element.SetAttributeValue(Oml.CommonVocabulary.UseNewSafeCompilation, true.ToString().ToLowerInvariant());
                                            });
                    thiz.NeedsFullVerify = true;
                }
                if (CheckUpgrader(thiz, LuvlyFeatures.ModelChanges_CustomCacheableCollections, new Version("9.99")))
                {
                    // Upgrade Custom Cacheables mapping
                    DefaultUpgradeCollectionName(thiz, CollectionIndex.CustomActions);
                    DefaultUpgradeCollectionName(thiz, CollectionIndex.CustomActionFlows);
                    DefaultUpgradeCollectionName(thiz, CollectionIndex.CustomProperties);
                    DefaultUpgradeCollectionName(thiz, CollectionIndex.EventHandlers);
                    DefaultUpgradeCollectionName(thiz, CollectionIndex.ExtendedEvents);
                }
                if (CheckUpgrader(thiz, LuvlyFeatures.ModelChanges_CallbacksFlows, new Version("9.99")))
                {
                    // Moves the custom action flows whose Extended attribute equals True into the
                    // callback flows collection.
                    UpgradeCollectionElement(thiz, CollectionIndex.CustomActionFlows, CollectionIndex.CustomCallbackFlows, e => e.GetAttribute(OmlClientAction.Attribute.Extended) == True);
                    var extendedActionFlowsIds = new[] { new Guid(Uid._00000b_0000_0000_0000_0000_0000_ae57_d99a) };
                    // Ids are parsed into Guid on both sides, so the match is by value whatever
                    // the letter case or accepted Guid format of the stored string.
                    UpgradeCollectionElement(thiz, CollectionIndex.CustomActionFlows, CollectionIndex.CustomCallbackFlows,
                            x => extendedActionFlowsIds.Contains(new Guid(x.Attribute(Oml.CommonVocabulary.Id).Value)));
                    UpgradeCollection(thiz, Uid._00000b_0000_0000_0000_0000_0000_e921_54fb,
                            Uid._00000b_0000_0000_0000_0000_0000_a7db_8070, CollectionIndex.CustomCallbackFlows);
                    thiz.NeedsRebindDataRebuild = true;
                }
                // Runs on every upgrade without a version or feature guard, because the method
                // checks the References fragment itself before changing anything.
                UpgradeDeprecatedSanitizationExtension(thiz);
                if (CheckUpgrader(thiz, LuvlyFeatures.DataActions, new Version(9, 99)))
                    UpgradeFormat(thiz, Uid._00000b_0000_0000_0000_0000_0000_cb68_8de8, s => "'" + Regex.Escape(s.Value.Trim('\'')) + "'");
                if (MinimumVersionOf(thiz, new Version(9, 10, 0, 1)))
                {
                    thiz.NeedsGlobalNameClashing = true;
                    thiz.NeedsRebindDataRebuild = true;
                }
                if (CheckUpgrader(thiz, UpgraderFeatures.ExceptionHandling_Rename, new Version(9, 99)))
                {
                    UpgradeCollection(thiz, Uid._00000b_0000_0000_0000_0000_0000_e3e9_ec67,
                                            Uid._00000b_0000_0000_0000_0000_0000_fba3_5b31, CollectionIndex.FlowExceptionHandler);
                    thiz.NeedsReferersRebuild = true;
                }
                if (CheckUpgrader(thiz, LuvlyFeatures.ModelChanges_RenameScreenActions, new Version(9, 99)))
                {
                    UpgradeCollection(thiz, Uid._00000b_0000_0000_0000_0000_0000_d613_1aa0, Uid._00000b_0000_0000_0000_0000_0000_bfef_060a, CollectionIndex.NodesShownInESpaceTree);
                    UpgradeCollection(thiz, Uid._00000b_0000_0000_0000_0000_0000_b45f_f838, Uid._00000b_0000_0000_0000_0000_0000_692b_bdc3, CollectionIndex.NodesShownInESpaceTree);
                    UpgradeCollection(thiz, Uid._00000b_0000_0000_0000_0000_0000_e040_dfcd, Uid._00000b_0000_0000_0000_0000_0000_d613_1aa0, CollectionIndex.ClientActionFlows);
                }
                if (CheckUpgrader(thiz, LuvlyFeatures.ListFirst_Removed, new Version(10, 0, 1, 0)))
                    UpgradeProperty(thiz, Uid._00000b_0000_0000_0000_0000_0000_4ae1_b957,
                                                    Uid._00000b_0000_0000_0000_0000_0000_4e61_5158,
                                                    CommonVocabulary.Sanitization);
                if (CheckUpgrader(thiz, UpgraderFeatures.UnusedVariablesAndParameters, new Version(10, 0, 1, 0)))
                    thiz.NeedsFullVerify = true;
                // Rewrites reference-key attributes into list-type or anonymous-structure
                // references; JsonVarReferencesToIds documents the rule.
                if (MinimumVersionOf(thiz, new Version(10, 0, 0, 307)))
                    JsonVarReferencesToIds(thiz);
                if(CheckUpgrader(thiz, LuvlyFeatures.RemoveAllowInClientActions, new Version(10, 0, 1, 0))){
                    RemoveAllowInClientActions(thiz);
                    thiz.NeedsSignatureRegeneration = true;
                }
                if (CheckUpgrader(thiz, UpgraderFeatures.InvalidateSignatureOnUniqueIdChange, new Version(10, 99)))
                    thiz.NeedsSignatureRegeneration = true;
                if (CheckUpgrader(thiz, LuvlyFeatures.ImprovedReferences_ExcludeIndexFromCompatibility, new Version(10, 99, 0, 0)))
                    thiz.SetNeedsSignatureRegeneration();
                if (CheckUpgrader(thiz, UpgraderFeatures.AddAnonymousStructuresToExternalDependencies, new Version(10, 99)))
                    thiz.NeedsSignatureRegeneration = true;
                // The property is only upgraded or added when a References fragment exists. Its
                // value is always the Espace name, and the merge lambda keeps that new value.
                if (CheckUpgrader(thiz, LuvlyFeatures.EnumForEspaceType, new Version(10, 99, 0, 0)) && thiz.HasFragment(Oml.Vocabulary.References))
                    UpgradeOrAddProperty(thiz, Uid._00000b_0000_0000_0000_0000_0000_b2c4_f332, _ => EsType.Espace.ToString(), (r, v) => v, Oml.Vocabulary.References, GetFragmentFromFragmentId(thiz, Oml.Vocabulary.References));
                if (CheckUpgrader(thiz, LuvlyFeatures.RenameSegmentationKind, new Version(10, 99, 0, 0)) && thiz.HasFragment(Oml.Vocabulary.References))
                    UpgradeProperty(thiz, Uid._00000b_0000_0000_0000_0000_0000_7a8f_adfc, Uid._00000b_0000_0000_0000_0000_0000_7745_2aed, SegmentationKind.BuildingBlock.ToString());
                if (CheckUpgrader(thiz, LuvlyFeatures.AddMandatoryToCompatibilitySignature, new Version(10, 99)))
                    thiz.NeedsSignatureRegeneration = true;
                if (CheckUpgrader(thiz, UpgraderFeatures.ResourcesDeployActionAndPathAreIncludedOnCompatibilitySignature, new Version(10, 99)))
                    thiz.NeedsSignatureRegeneration = true;
                if (CheckUpgrader(thiz, LuvlyFeatures.TypeSafeCustomObjects, new Version(10, 99)))
                    thiz.UpgradeTypeSafeCustomObjects(false);
                if (CheckUpgrader(thiz, UpgraderFeatures.AddStructureAndEntityNameToCompatibilitySignature, new Version(10, 99)))
                    thiz.NeedsSignatureRegeneration = true;
                if (CheckUpgrader(thiz, UpgraderFeatures.AddScreenNamesToCompatibilitySignature, new Version(11, 0)))
                    thiz.NeedsSignatureRegeneration = true;
                if (CheckUpgrader(thiz, UpgraderFeatures.RenameMarginAuto, new Version(11,0,0,9999)))
                    UpgradeRenameMarginAuto(thiz);
                if (CheckUpgrader(thiz, UpgraderFeatures.FillReferenceTypeInReference, new Version(12, 0)))
                {
                    UpgradeAddReferenceTypeToReference(thiz);
                }
                if (CheckUpgrader(thiz, UpgraderFeatures.AddESpaceTypeToSignature, new Version(12, 0)))
                {
                    UpgradeAddESpaceTypeToSignature(thiz);
                }
                if (CheckUpgrader(thiz, UpgraderFeatures.RemoveSystemRolesOnLibrary, new Version(12, 0)))
                {
                    UpgradeRemoveSystemRolesOnLibrary(thiz);
                }
                // Runs only for eSpace types that SegmentationUtil reports as new runtime, even
                // when the feature check itself passes.
                if (CheckUpgrader(thiz, UpgraderFeatures.ForceNameclashWithClientVariablesNamespace, new Version(12, 0)) && SegmentationUtil.IsNewRuntime(thiz.Header.ESpaceType))
                {
                    thiz.NeedsGlobalNameClashing = true;
                    thiz.NeedsRebindDataRebuild = true;
                }
                if (CheckUpgrader(thiz, UpgraderFeatures.RenameCreateOrUpdateAll, new Version(12, 0)))
                {
                    thiz.NeedsGlobalNameClashing = true;
                }
            }

            #endregion

            /// <summary>
            /// Passes AllowInClientActions_st to RemoveProperty. Upgrade flags signature
            /// regeneration right after calling this.
            /// </summary>
            private static void RemoveAllowInClientActions(Oml thiz)
            {
                RemoveProperty(thiz, CommonVocabulary.AllowInClientActions_st);
            }

            /// <summary>
            /// Visits each element the fragment walk provides and rewrites its reference key in
            /// place through UpgradeListTypeReference.
            /// </summary>
            private static void JsonVarReferencesToIds(Oml thiz)
            {
                thiz.WithEachFragmentXml(element =>
                {
                    // ListTypes_st elements keep their key in ListTypes_rk, while all other
                    // elements use ReferenceKey. Those same ListTypes_st elements are also the
                    // only ones rewritten into list-type references; the rest become
                    // anonymous-structure references.
                    var referenceKeyAttributeName = element.Name == Vocabulary.ListTypes_st
                        ? Vocabulary.ListTypes_rk
                        : CommonVocabulary.ReferenceKey;

                    var referenceKeyAttribute = element.Attribute(referenceKeyAttributeName);
                    // Elements without the chosen attribute are left unchanged.
                    if (referenceKeyAttribute == null)
                        return;

                    referenceKeyAttribute.Value = UpgradeListTypeReference(thiz, element, referenceKeyAttribute.Value, element.Name == Vocabulary.ListTypes_st);
                });
            }

            /// <summary>
            /// Removes the deprecated sanitization extension key from attribute values. It does so
            /// only when some element in the References fragment has an attribute whose whole value
            /// equals that key.
            /// </summary>
            private static void UpgradeDeprecatedSanitizationExtension(Oml thiz)
            {
                var deprecatedExtensionKey = BridaNia.RuntimeCommon.Constants.SanitizationExtensionKeyDeprecated.ToString();

                // Without the HasFragment check, GetFragmentFromFragmentId would be asked for a
                // References fragment the model does not have. The FirstOrDefault test is an exact
                // whole-value match on any attribute of any reference.
                if (thiz.HasFragment(CollectionIndex.References.ToString()) &&
                    GetFragmentFromFragmentId(thiz, CollectionIndex.References.ToString()).Elements().ToList()
                        .FirstOrDefault(reference => reference.Attributes().Any(attribute => attribute.Value == deprecatedExtensionKey)) != null)
                {
                    // Values that merely contain the key also qualify here. Replace drops every
                    // occurrence of the key and leaves the surrounding text, so "abcKEY" becomes
                    // "abc" when the key is "KEY".
                    UpgradeAttributeValues(thiz, StringTable.Get(61073),
                        value => value.Contains(deprecatedExtensionKey),
                        value => value.Replace(BridaNia.RuntimeCommon.Constants.SanitizationExtensionKeyDeprecated.ToString(), string.Empty));
                }
            }

            /// <summary>
            /// Turns old-style structure elements into the AnonymousStructures fragment and gives
            /// each distinct structure key a generated list type. It records both collections in
            /// the versions fragment, suffixes names found in a reserved set, and finally points
            /// reference keys at the generated list types.
            /// </summary>
            private static void UpgradeMissingAnonymousStructureName(Oml thiz)
            {
                var addedAnonymousStructures = false;
                var anonymousStructures = new List<XElement>();
                var listTypes = new List<XElement>();
                var needsSave = false;
                // Acts as a seen-set keyed by structure key, compared through ObjectKeyComparer.
                // It makes sure the fragment pass and the whole-model pass below create at most
                // one list type per structure.
                var structureKeys = new Dictionary<ObjectKey, CompoundKey>(ObjectKeyComparer.Instance);

                // Every change made to this versions element is held in memory until it is written
                // back once, near the end of the method.
                var versions = GetFragmentFromFragmentId(thiz, StringTable.Get(61060));
                var oldStructuresVersion = versions.Element(StringTable.Get(61181));

                // The old fragment is migrated only if its versions entry exists, carries the
                // expected version value, and the fragment itself is loaded. Otherwise the method
                // goes straight to the whole-model pass.
                if (oldStructuresVersion != null &&
                    oldStructuresVersion.GetAttribute(StringTable.Get(61169)) == StringTable.Get(61157) &&
                    thiz.fragments.ContainsKey(StringTable.Get(61181)))
                {
                    UpgradeCollectionName(thiz, StringTable.Get(61181), CollectionIndex.AnonymousStructures.ToString(), CollectionIndex.None);
                    UpgradeElementName(thiz, StringTable.Get(61153), StringTable.Get(61146), StringTable.Get(61181));
                    UpgradeFragmentCollectionName(thiz, StringTable.Get(61127), CollectionIndex.Attributes.ToString(), StringTable.Get(61181));
                    UpgradeElementName(thiz, StringTable.Get(60991), StringTable.Get(60969), StringTable.Get(61181));

                    // The fragment is re-keyed in the fragments dictionary. It is removed while Id
                    // still holds the old key, then added under the new one; Add throws if an
                    // AnonymousStructures fragment is already present.
                    var fragment = thiz.fragments[StringTable.Get(61181)];
                    thiz.fragments.Remove(fragment.Id);
                    fragment.Id = CollectionIndex.AnonymousStructures.ToString();
                    thiz.fragments.Add(fragment.Id, fragment);

                    var fragmentElement = GetFragmentFromFragmentId(thiz, fragment.Id);
                    // For each attribute element, the name is copied into another attribute, or,
                    // when there is no name, a non-empty label is copied instead. A fixed marker
                    // attribute is added. A non-empty type other than one excluded value is stored
                    // again with a prefix.
                    foreach (var attribute in fragmentElement.Descendants(StringTable.Get(60969)))
                    {
                        var name = attribute.GetAttribute(StringTable.Get(60941));
                        if (name != null)
                        {
                            attribute.AddAttribute(StringTable.Get(60938), name);
                        }
                        else
                        {
                            var label = attribute.GetAttribute(StringTable.Get(60929));
                            if (!StringUtils.IsEmpty(label))
                                attribute.AddAttribute(StringTable.Get(61032), label);
                        }
                        attribute.AddAttribute(StringTable.Get(61009), StringTable.Get(61157));

                        var type = attribute.GetAttribute(StringTable.Get(60994));
                        if (!StringUtils.IsEmpty(type) && type != StringTable.Get(61368))
                            attribute.SetAttributeValue(StringTable.Get(61370), StringTable.Get(61359) + type);
                    }

                    // ToList takes a snapshot before the loop removes the elements, so detaching
                    // them does not disturb the enumeration.
                    anonymousStructures = fragmentElement.Elements(StringTable.Get(61146)).ToList();
                    CollectionsExtensions.Apply(anonymousStructures, structure =>
                    {
                        // Detaches the structure from the fragment element and marks that
                        // anonymous structures must be written back below.
                        structure.Remove();
                        addedAnonymousStructures = true;

                        // Each removed structure is kept in anonymousStructures. A list type is
                        // created only the first time its key is seen.
                        var detachedKey = OmlAttrParser.GetKey(structure.GetAttribute(StringTable.Get(61288)));
                        if (!structureKeys.ContainsKey(detachedKey))
                        {
                            structureKeys.Add(detachedKey, new ChildCompoundKey(RootCompoundKey.Instance, CollectionIndex.ListTypes.ToLocalKeyValue(), GetGeneratedListTypeKey(detachedKey)));
                            listTypes.Add(CreateListType(structure));
                        }
                    });
                    // Saves the renamed fragment without the detached structures.
                    SetFragmentXml(thiz, fragment.Id, fragmentElement);
                }

                // Scans the whole model for structure elements the fragment pass did not register,
                // so structures outside that fragment also get list types.
                ForEachXmlElement(thiz, element =>
                {
                    if (element.Name != StringTable.Get(61146))
                        return;

                    var structureKey = OmlAttrParser.GetKey(element.GetAttribute(StringTable.Get(61288)));
                    if (structureKeys.ContainsKey(structureKey))
                        return;

                    structureKeys.Add(structureKey, new ChildCompoundKey(RootCompoundKey.Instance, CollectionIndex.ListTypes.ToLocalKeyValue(), GetGeneratedListTypeKey(structureKey)));
                    listTypes.Add(CreateListType(element));
                }, false);

                // The detached structures are added back through a writer for the same
                // AnonymousStructures fragment id. The versions entry for that collection is
                // created if it is missing and then stamped with the version value.
                if (addedAnonymousStructures)
                {
                    using (Writer w = thiz.GetFragmentXmlWriter(CollectionIndex.AnonymousStructures.ToString()))
                        foreach (var structure in anonymousStructures)
                            w.AddElement(structure);

                    var anonymousStructuresVersion = versions.Element(CollectionIndex.AnonymousStructures.ToString());
                    if (anonymousStructuresVersion == null)
                    {
                        anonymousStructuresVersion = new XElement(CollectionIndex.AnonymousStructures.ToString());
                        versions.Add(anonymousStructuresVersion);
                    }
                    anonymousStructuresVersion.SetAttributeValue(StringTable.Get(61169), StringTable.Get(61157));
                    needsSave = true;
                }

                // Writes every list type collected by both passes, then appends a ListTypes entry
                // carrying the same version value to the versions element.
                if (!CollectionsExtensions.IsEmpty(listTypes))
                {
                    using (Writer w = thiz.GetFragmentXmlWriter(CollectionIndex.ListTypes.ToString()))
                        foreach (var listType in listTypes)
                            w.AddElement(listType);

                    var listTypesVersion = new XElement(CollectionIndex.ListTypes.ToString());
                    listTypesVersion.SetAttributeValue(StringTable.Get(61169), StringTable.Get(61157));
                    versions.Add(listTypesVersion);
                    needsSave = true;
                }

                // Versions is saved once, and only when one of the two branches above changed it.
                if (needsSave)
                {
                    using (Writer w = thiz.GetFragmentXmlWriter(StringTable.Get(61060)))
                        w.AddElement(versions);
                }

                // Names in this set receive the suffix from AppendSuffix. Names outside it, and
                // empty names, stay unchanged.
                var reservedNames = new HashSet<string>(new[] {
                    StringTable.Get(61353), StringTable.Get(61339), StringTable.Get(61319),
                    StringTable.Get(61423), StringTable.Get(61399), StringTable.Get(61244)
                });
                UpgradeAttribute(thiz, StringTable.Get(61221), StringTable.Get(60938), (element, name) => AppendSuffix(name, reservedNames.Contains(name)));
                UpgradeAttribute(thiz, StringTable.Get(61204), StringTable.Get(61032), (element, name) => AppendSuffix(name, reservedNames.Contains(name)));

                // Last step: every ReferenceKey in the model is rewritten to point at the
                // generated list types.
                ForEachXmlElement(thiz, element =>
                {
                    var referenceKeyAttribute = element.Attribute(CommonVocabulary.ReferenceKey);
                    if (referenceKeyAttribute == null)
                        return;

                    referenceKeyAttribute.Value = UpgradeListTypeReference(thiz, element, referenceKeyAttribute.Value, true);
                }, false);
            }

            /// <summary>
            /// Builds a list-type element from a structure. Its key is the generated list-type key
            /// for the structure key, and its reference is a prefixed compound key under
            /// AnonymousStructures. Because generated keys are remembered, repeated calls for the
            /// same structure give the same list-type key.
            /// </summary>
            private static XElement CreateListType(XElement structure)
            {
                var listType = new XElement(StringTable.Get(61297));
                var structureKey = OmlAttrParser.GetKey(structure.GetAttribute(StringTable.Get(61288)));
                var listTypeKey = GetGeneratedListTypeKey(structureKey);
                var anonymousStructureKey = new ChildCompoundKey(RootCompoundKey.Instance,
                    CollectionIndex.AnonymousStructures.ToLocalKeyValue(), structureKey);

                listType.SetAttributeValue(StringTable.Get(61288), listTypeKey);
                listType.SetAttributeValue(StringTable.Get(61284), StringTable.Get(61272) + anonymousStructureKey);
                return listType;
            }

            /// <summary>
            /// Maps an existing reference key to a generated list-type reference, or to an
            /// anonymous-structure reference, depending on toListType. Both results share the same
            /// derived structure key.
            /// </summary>
            private static string UpgradeListTypeReference(Oml thiz, XElement element, string referenceKey, bool toListType)
            {
                // Empty reference keys are returned unchanged.
                if (StringUtils.IsEmpty(referenceKey))
                    return referenceKey;

                var compoundKey = OmlAttrParser.ParseReferenceKey(referenceKey, out _);
                var childCompoundKey = compoundKey as ChildCompoundKey;

                bool isAnonymousStructure;
                ObjectKey key;
                // A child compound key is decided from its collection index alone. Any other key
                // is resolved to the element it refers to, which is then judged by its element
                // name and read for its key attribute.
                if (childCompoundKey != null)
                {
                    isAnonymousStructure = childCompoundKey.ChildPart.CollectionIndex == CollectionIndex.AnonymousStructures.ToLocalKeyValue();
                    key = childCompoundKey.ChildPart.ObjectKey;
                }
                else
                {
                    var referredElement = thiz.GetReferedElement(compoundKey, element);
                    isAnonymousStructure = referredElement.Name == StringTable.Get(61252);
                    key = ObjectKey.Parse(referredElement.GetAttribute(StringTable.Get(57521)));
                }

                // A key that already names an anonymous structure is kept. Any other key is first
                // mapped to its generated structure key, and the list-type key is always derived
                // from the result.
                var anonymousStructureKey = isAnonymousStructure ? key : GetGeneratedStructureKey(key);
                var listTypeKey = GetGeneratedListTypeKey(anonymousStructureKey);

                if (toListType)
                    return StringTable.Get(57517) + new ChildCompoundKey(RootCompoundKey.Instance,
                        CollectionIndex.ListTypes.ToLocalKeyValue(), listTypeKey);

                return StringTable.Get(57511) + new ChildCompoundKey(RootCompoundKey.Instance,
                    CollectionIndex.AnonymousStructures.ToLocalKeyValue(), anonymousStructureKey);
            }

            /// <summary>
            /// Returns name unchanged when it is empty or append is false; otherwise it adds the
            /// fixed suffix.
            /// </summary>
            private static string AppendSuffix(string name, bool append)
            {
                if (StringUtils.IsEmpty(name) || !append)
                    return name;

                return name + StringTable.Get(57491);
            }

            /// <summary>
            /// Derives a structure key through GetGeneratedKey with Constants.StructureSufix.
            /// </summary>
            private static ObjectKey GetGeneratedStructureKey(ObjectKey key) {
                return GetGeneratedKey(ly, key, Constants.StructureSufix);
            }

            /// <summary>
            /// Derives a list-type key through GetGeneratedKey with Constants.ListTypeSufix.
            /// Because the suffix differs, the list-type key for a given input differs from its
            /// structure key.
            /// </summary>
            private static ObjectKey GetGeneratedListTypeKey(ObjectKey key) {
                return GetGeneratedKey(lz, key, Constants.ListTypeSufix);
            }

            /// <summary>
            /// Builds a new key from the text of the input key, a fixed separator and the suffix,
            /// and stores it in generatedKeys. Later calls with the same key and dictionary return
            /// the stored key instead of building another one.
            /// </summary>
            private static ObjectKey GetGeneratedKey(Dictionary<ObjectKey, ObjectKey> generatedKeys, ObjectKey key, string suffix)
            {
                if (!generatedKeys.TryGetValue(key, out var generatedKey))
                {
                    generatedKey = KeyUpgrader.GetNewKeyFromString(KeyToString(key) + StringTable.Get(57576) + suffix);
                    // Storing the key here makes CreateListType and UpgradeListTypeReference agree
                    // on the keys they write, whichever of them runs first.
                    generatedKeys[key] = generatedKey;
                }

                return generatedKey;
            }
        }
    }
}
