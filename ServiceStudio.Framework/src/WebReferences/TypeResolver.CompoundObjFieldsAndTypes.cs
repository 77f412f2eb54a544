/*
 * Maps the fields of a web reference's compound object to model types, and lists the compound
 * types nested directly in a record or record list. ListCompoundObjFields removes duplicate fields
 * by name, then resolves each field's type through GetType. It passes the field's attributes, any
 * matching attribute metadata and the structure's original namespace. ListCompoundObjTypes yields
 * only attribute or element types that are compound. Both methods are lazy iterators.
 */
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection.CodeDom;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.WebReferences {
    sealed partial class TypeResolver {
        IEnumerable<Pair<CodeMemberField, AbstractType>> ListCompoundObjFields<ObjType>(Pair<ObjType, string> compoundObj, WebTypeInfo structureInfo) {
            HashSet<string> fieldsAlreadyYielded = new();
            List<CodeMemberField> fields = new();
            // Walking in reverse and inserting at the front keeps the last field of each name. For
            // example, fields A, B, A2 (where A2 is also named A) give B, A2.
            foreach (CodeMemberField f in Enumerable.Reverse(GetCompoundObjFields(compoundObj.Second))) {
                if (fieldsAlreadyYielded.Add(f.Name)) {
                    fields.Insert(0, f);
                }
            }
            foreach (CodeMemberField cmf in fields) {
                MemberInfo attrMemberInfo = null;
                // For a field named Items, attribute metadata is looked up under Item first, then
                // Items. All other fields get none.
                if (cmf.Name == "Items" && structureInfo != null) {
                    if (structureInfo.Attributes.Keys.Contains("Item")) {
                        attrMemberInfo = structureInfo.Attributes["Item"];
                    } else if (structureInfo.Attributes.Keys.Contains("Items")) {
                        attrMemberInfo = structureInfo.Attributes["Items"];
                    }
                }
                string externalObjNamespace = "";
                // Objects that are not web reference structures resolve with an empty namespace.
                if (compoundObj.First is WebReferenceStructure wrStructure) {
                    externalObjNamespace = wrStructure.OriginalNamespace;
                }
                yield return Pair.Create(cmf, GetType(compoundObj.Second, cmf.Type, cmf.CustomAttributes, attrMemberInfo, externalObjNamespace));
            }
        }

        IEnumerable<AbstractType> ListCompoundObjTypes(AbstractType type) {
            if (type is IRecordType recordType) {
                foreach (var a in recordType.GetAttributes()) {
                    if (a.AttributeType is ICompoundType) {
                        yield return a.AttributeType;
                    }
                }
            }
            // A type that is both a record and a record list yields from both branches.
            if (type is IRecordListType recordListType) {
                AbstractType elemType = recordListType.ElementType;
                if (elemType is ICompoundType) {
                    yield return elemType;
                }
            }
        }
    }
}
