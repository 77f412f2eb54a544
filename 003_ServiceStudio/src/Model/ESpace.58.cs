using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography;
using BridaNia.RuntimeCommon.Cryptography.Insecure;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;

using CTypeKind = BridaNia.Model.Implementation.Signatures.CompoundTypeKind;

namespace ServiceStudio.Model {
    public sealed partial class ESpace {

        private sealed partial class SignatureManager {

            public XDocument Save() {
                Oml.Writer writer = new Oml.Writer();
                writer.StartElement("Signature");
                writer.AddAttribute("ElementsOrderVersion", ModelConstants.CurrentElementsOrderVersion.ToString());
                writer.AddAttribute("CreatedByTool", owner.CreatedByTool.ToString());
                writer.AddAttribute("ESpaceType", owner.ESpaceType.ToString());

                // Ids are joined in OriginalKey order so the hash stays the same however the
                // signature collection is enumerated. For example, ids "a" and "b" give "a|b", and
                // the hashed text is the module type, a bar, then that string.
                String signatureValues = ValidSignatureValues.OrderBy(i => i.OriginalKey).Select(i => i.Id).StrCat("|");
                // With no valid signatures the hash attribute is left out entirely, so readers
                // must treat a missing CompatibilitySignatureHash as an empty module, not as an
                // error.
                if (!signatureValues.IsEmpty()) {
                    Guid compatibilitySignatureHash = MD5GuidHelper.ToGuidUsingDefaultEncoding(owner.ESpaceType + "|" + signatureValues);
                    writer.AddAttribute("CompatibilitySignatureHash", compatibilitySignatureHash.ToBase64());
                }

                // This element is always written empty; it is kept so the document layout stays
                // the same.
                writer.StartElement("AnonymousTypesNames");
                writer.EndElement();

                writer.StartElement("ElementSignatures");
                // Output the signatures sorted by OriginalKey
                ValidSignatureValues.Select(i => i.RefersToElementSignature)
                                    .Where(e => e != null)
                                    .OrderBy(e => e.OriginalKey)
                                    .Apply(sig => writer.AddElement(sig.Save()));

                ValidSignatureValues.Select(i => i.AnonymousAndPrimitiveTypeReferenceSignature)
                                    .Where(e => e != null)
                                    .OrderBy(e => e.OriginalKey)
                                    .Apply(sig => writer.AddElement(sig.Save()));

                // Anonymous type signatures come after the element signatures and are ordered by
                // UniqueId, so the document is stable between saves.
                AnonymousTypes
                    .OrderBy(t => t.UniqueId)
                    .Select(t => GetSignature(t))
                    .Apply(sig => writer.AddElement(sig.Save()));

                writer.EndElement(); // </ElementSignatures>

                writer.StartElement("ServiceStudioData");

                writer.StartElement("ReferedAnonymousTypesByObject");
                // Signatures with no referred anonymous types get no entry. The types of each one
                // are written as keys separated by spaces.
                foreach (SignatureInfo info in ValidSignatureValues.OrderBy(i => i.OriginalKey)) {
                    IEnumerable<Pair<CTypeKind, Guid>> referedAnonymousTypes = info.ReferedAnonymousTypes;
                    if (referedAnonymousTypes.IsEmpty()) {
                        continue;
                    }
                    writer.StartElement("ReferedAnonymousTypes");
                    writer.AddAttribute("OriginalKey", info.OriginalKey.ToString());
                    writer.AddAttribute("Types", referedAnonymousTypes.Select(p => p.BuildAnonymousTypeKey()).StrCat(" "));
                    writer.EndElement();
                }
                writer.EndElement();

                writer.StartElement("TopLevelReferenceableElementsWithInvalidSignature");
                // Keys are sorted as strings, ordinally or culturally per the default string
                // order, so the list order does not depend on collection order.
                foreach (string compoundKey in InvalidSignatureCompoundKeys.Select(k => k.ToString()).OrderBy(s => s)) {
                    writer.StartElement("TopLevelReferenceableElementWithInvalidSignature");
                    writer.AddAttribute("CompoundKey", compoundKey);
                    writer.EndElement();
                }
                writer.EndElement();

                writer.StartElement("TopLevelReferenceableElementsThatDontNeedSignature");
                foreach (string compoundKey in NotNeededSignaturesCompoundKeys.Select(k => k.ToString()).OrderBy(s => s)) {
                    writer.StartElement("TopLevelReferenceableElementThatDoesntNeedSignature");
                    writer.AddAttribute("CompoundKey", compoundKey);
                    writer.EndElement();
                }
                writer.EndElement();

                writer.EndElement(); // </ServiceStudioData>

                writer.EndElement(); // </Signature>

                return writer.SaveToDocument();
            }
        }

        private sealed partial class SoftwareUnitsManager {
            private sealed partial class ExpressionSUVisitor : ExpressionElementVisitor {
                public ExpressionSUVisitor(SoftwareUnitsManager manager) {
                    this.manager = manager;
                }

                public override VisitorResult OnEnter(CallFunction element) {
                    global::ServiceStudio.Expressions.ParsedExpression expression = element.OwnerExpression;
                    // Calls made from a data set's implicit parameter, or with nothing resolved,
                    // are not counted as expression references.
                    if ((element.ReferedObject != null) &&
                        !(expression.GetParent() is DataSetImplicitParameter)) {
                        manager.Add(SoftwareUnitClass.Expression);
                    }
                    return base.OnEnter(element);
                }
            }

            public string FillRow(SoftwareUnitClass refererClass, string name, string parent) {
                return BaseSoftwareUnitsTableManager.FillRow(Id, refererClass.ToString(), name, parent, IsExternal.ToString());
            }

            /// <summary>
            /// Only classes with a nonzero reference count are reported.
            /// </summary>
            private List<string> GetUnitClassesFromReferences() {
                return softwareElemsReferences.
                        Where(e => e.Value != 0).
                        Select(e => { return e.Key; }).
                        Select<SoftwareUnitClass, string>(s => { return s.ToString(); }).ToList();
            }

            /// <summary>
            /// Merges the classes from the end-to-end test manager with this manager's own;
            /// duplicates are removed, and the first occurrence keeps its place.
            /// </summary>
            public List<string> GetClassesFromReferences() {
                List<string> classesRef = E2eTestsSoftwareUnitsManager.GetClassesFromReferences();
                List<string> idsRefs = GetUnitClassesFromReferences();
                classesRef.AddRange(idsRefs);

                return classesRef.Distinct().ToList();
            }

            public IEnumerable<string> GetOrderedClassesFromReferences() {
                Dictionary<string, List<Id>> unitClasses = E2eTestsSoftwareUnitsManager.GetOrderedClassesFromReferences();
                // The comparison handles null ids itself: a null id sorts before any other, so the
                // sort never hands a null to the plain compare.
                var keys = new SortedDictionary<string, List<Id>>(unitClasses, Comparer<string>.Create(StringComparer.Ordinal.Compare));
                var unsortedClasses = new List<string>();
                foreach (var kvp in keys) {
                    try {
                        kvp.Value.Sort(
                            (a, b) => {
                                // special cases: a or b = null/empty (this is the case we generate SUs with className = "..." and id = 0)
                                if (IDExtensions.Compare(a, null) == 0) {
                                    return -1;
                                }
                                if (IDExtensions.Compare(b, null) == 0) {
                                    return 1;
                                }
                                
                                return IDExtensions.Compare(a, b);
                            });
                        // Each id becomes a row with no referer class and a null parent.
                        unsortedClasses.AddRange(kvp.Value.Select(_ => CreateSUStringFromClassAndId(kvp.Key, _)));
                    } catch (InvalidCastException) {
                        continue;
                    }
                }

                return unsortedClasses;
            }

            private string CreateSUStringFromClassAndId(String unitClass, Id unitId) {

                return new SoftwareUnitsTableRowBuilder {
                    UnitId = unitId.ToString(),
                    ObjectName = unitClass,
                    RefererClass = SoftwareUnitClass.None.ToString(),
                    Parent = Id.NULL.ToString(),
                    IsExternal = IsExternal.ToString()
                }.ToRow();
            }

            private Dictionary<SoftwareUnitClass, int> softwareElemsReferences = new Dictionary<SoftwareUnitClass, int>();
        }

        public partial class ToolbarCache<DesiredType> where DesiredType : class, Interfaces.IObject {
        }

    }
}
