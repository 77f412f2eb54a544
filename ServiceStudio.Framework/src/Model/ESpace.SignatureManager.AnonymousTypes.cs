/*
 * Collects the anonymous structures and list types that the module's current valid signatures
 * refer to. Each signature lists (kind, UniqueId) pairs; the kind picks which of the owner
 * module's collections to search, and the UniqueId picks the item within it. Because the getter is
 * an iterator, these lookups run lazily, each time the result is enumerated.
 */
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
            /// Each enumeration reads the valid signatures and the owner's collections as they are
            /// at that moment, so two enumerations can yield different types.
            /// </summary>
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
                        // The UniqueId is compared against each candidate's UniqueId, not its
                        // object key.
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
                                // List types follow the same rule as structures: an id with no
                                // match is skipped, and two lists sharing the id throw.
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
