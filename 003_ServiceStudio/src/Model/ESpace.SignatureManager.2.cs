using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
    partial class ESpace
    {
        private sealed partial class SignatureManager
        {
            /// <summary>
            /// Writes the Signature element with its attributes, the ordered element signatures,
            /// and the ServiceStudioData bookkeeping lists, in that fixed order.
            /// </summary>
            public void SaveSignatures(Oml.Writer writer)
            {
                writer.StartElement("Signature");
                writer.AddAttribute("ElementsOrderVersion", ModelConstants.CurrentElementsOrderVersion.ToString());
                writer.AddAttribute("CreatedByTool", owner.CreatedByTool.ToString());
                writer.AddAttribute("ESpaceType", owner.ESpaceType.ToString());
                // Signatures are joined in OriginalKey order, so the same set of valid signatures
                // always gives the same string whatever the dictionary order. An empty set gives
                // an empty string and no hash attribute.
                String validSignaturesString = ValidSignatureValues.OrderBy(s => s.OriginalKey).Select(sig => sig.OriginalSignature).StrCat("|");
                if (!StringUtils.IsEmpty(validSignaturesString))
                {
                    // save previous signature - it's used in the upgrade mechanism - don't delete this attribute.
                    Guid compatibilitySignature = MD5GuidHelper.ToGuidUsingDefaultEncoding(owner.ESpaceType.ToString() + "|" + validSignaturesString);
                    // The hash covers the module type plus the joined signatures, so changing the
                    // type or any signature changes the stored Guid.
                    writer.AddAttribute("CompatibilitySignatureHash", Base64.ToBase64(compatibilitySignature));
                }

                // DONT DELETE THIS CODE - it will be removed in upcomming raps, just need to update the files out of inestable and service studio can't save signature element anymore, so it needs to be deleted
                writer.StartElement("AnonymousTypesNames");
                writer.EndElement();

                writer.StartElement("ElementSignatures");
                // order signatures by compound key
                ValidSignatureValues.Select(sig => sig.FullSignature).Where(sig => !sig.SignaturesInducingSignatures.IsEmpty()).OrderBy(sig => sig.CompoundKey).Apply(sig => writer.AddElement(sig.Save()));
                // Signatures that induce other signatures are written first (line above), then the
                // rest; each group is sorted by CompoundKey, so saving the same model twice gives
                // identical output.
                ValidSignatureValues.Select(sig => sig.FullSignature).Where(sig => sig.SignaturesInducingSignatures.IsEmpty()).OrderBy(sig => sig.CompoundKey).Apply(sig => writer.AddElement(sig.Save()));
                // Anonymous types come after all element signatures, sorted by UniqueId, so the
                // file order does not depend on the order signatures reference them.
                AnonymousTypes.OrderBy(t => t.UniqueId).Select(t => GetSignature(t)).Apply(sig => writer.AddElement(sig.Save()));
                writer.EndElement();

                writer.StartElement("ServiceStudioData");

                // <ReferedAnonymousTypesByObject><ReferedAnonymousTypes OriginalKey="1" Types="<type1><uniqueId1> <type2><uniqueId2>"/></ReferedAnonymousTypesByObject>
                writer.StartElement("ReferedAnonymousTypesByObject");
                // Only signatures that refer to at least one anonymous type get an element; the
                // rest are skipped.
                foreach (SignatureInfo signatureInfo in ValidSignatureValues.OrderBy(s => s.OriginalKey))
                {
                    IEnumerable<Pair<CompoundTypeKind, Guid>> objReferedAnonymousTypesSignature = signatureInfo.ReferedAnonymousTypes;
                    if (!objReferedAnonymousTypesSignature.IsEmpty())
                    {
                        writer.StartElement("ReferedAnonymousTypes");
                        writer.AddAttribute("OriginalKey", signatureInfo.OriginalKey.ToString());
                        // Each entry is the kind name directly followed by the Guid with no
                        // separator, and entries are separated by single spaces, e.g. "List" + a
                        // Guid, then a space, then the next pair.
                        writer.AddAttribute("Types", objReferedAnonymousTypesSignature.Select((ReferedElement) => ReferedElement.First.ToString() + ReferedElement.Second.ToString()).StrCat(" "));
                        writer.EndElement();
                    }
                }
                writer.EndElement();
                writer.StartElement("TopLevelReferenceableElementsWithInvalidSignature");
                // Keys are sorted as strings, not by key value, so the written order follows text
                // comparison.
                foreach (String compoundKey in InvalidSignatureCompoundKeys.Select(key => key.ToString()).OrderBy(s => s))
                {
                    writer.StartElement("TopLevelReferenceableElementWithInvalidSignature");
                    writer.AddAttribute("CompoundKey", compoundKey);
                    writer.EndElement();
                }
                writer.EndElement();
                writer.StartElement("TopLevelReferenceableElementsThatDontNeedSignature");
                foreach (String compoundKey in NotNeededSignaturesCompoundKeys.Select(key => key.ToString()).OrderBy(s => s))
                {
                    writer.StartElement("TopLevelReferenceableElementThatDoesntNeedSignature");
                    writer.AddAttribute("CompoundKey", compoundKey);
                    writer.EndElement();
                }
                writer.EndElement();
                // These three closings end ServiceStudioData, ElementSignatures' sibling container
                // and the Signature element opened at the start; the Start/End calls must stay
                // balanced.
                writer.EndElement();
                writer.EndElement();
            }

            public IEnumerable<IAnonymousType> AnonymousTypes
            {
                get
                {
                    // Distinct keeps a type that several signatures share from being yielded more
                    // than once.
                    IEnumerable<Pair<CompoundTypeKind, Guid>> referedAnonymousTypes = ValidSignatureValues.SelectMany(s => s.ReferedAnonymousTypes).Distinct();
                    foreach (Pair<CompoundTypeKind, Guid> pair in referedAnonymousTypes)
                    {
                        CompoundTypeKind type = pair.First;
                        Guid uniqueId = pair.Second;
                        switch (type)
                        {
                            case CompoundTypeKind.AnonymousStructure:
                                // SingleOrDefault throws if two structures share a UniqueId; a
                                // referenced id with no match is skipped, not reported.
                                AnonymousStructure s = owner.AnonymousStructures.SingleOrDefault(s2 => s2.UniqueId == uniqueId);
                                if (s != null)
                                    yield return s;
                                break;
                            case CompoundTypeKind.List:
                                ListType l = owner.ListTypes.SingleOrDefault(l2 => l2.UniqueId == uniqueId);
                                if (l != null)
                                    yield return l;
                                break;
                            default:
                                // Any new CompoundTypeKind must get a case here or enumerating
                                // this property throws.
                                throw new InvalidOperationException("There's a case missing in this switch");
                        }
                    }
                }
            }
        }
    }
}
