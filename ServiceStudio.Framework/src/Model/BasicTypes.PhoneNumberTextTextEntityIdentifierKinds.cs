/*
 * Declares the kind metadata for three constant database basic types nested in the static
 * BasicTypes class: phone number, text and text entity identifier. Each Kind builds its owning
 * type from an ObjectKey, through the same constructor for loading and for merging. Each Kind
 * accepts only the ESpace kind as a parent and reports fixed tag names, display names and flags.
 * PhoneNumber and Text also define a scope cache and a scope entry, and both of these only forward
 * to their abstract constant DB bases. Object is declared here with AbstractType as its base and
 * IObject as an interface, and it has no members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
    public static partial class BasicTypes
    {
        public sealed partial class PhoneNumber : AbstractConstantDBType
        {
            /// <summary>
            /// The kind definition of a Phone Number
            /// </summary>
            public sealed partial class Kind : AbstractConstantDBTypeKind<Kind>
            {
                /// <see cref="AbstractObjectKind.TagName"/>
                public override string TagName => "BasicTypes.PhoneNumber";

                /// <see cref="AbstractObjectKind.DisplayName"/>
                public override string DisplayName => "Phone Number";

                /// <summary>
                /// Both ExcludeFromAutoDoc and DocSummary return true for this kind, and the same
                /// pairing appears on Text.
                /// </summary>
                public override bool ExcludeFromAutoDoc => true;

                /// <see cref="AbstractObjectKind.CreateInstanceFromLoader"/>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // The loader path and the merge path both call the same key constructor. Any
                    // extra setup added to one factory must also go into the other, or loaded and
                    // merged phone numbers will differ.
                    return new PhoneNumber(key);
                }

                /// <see cref="AbstractObjectKind.CreateInstanceOnMerge"/>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new PhoneNumber(key);
                }

                /// <see cref="AbstractObjectKind.IsAllowedInKind"/>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // The && evaluates the base check first. The parent must also be the
                    // ESpace.Kind.Instance singleton itself, compared by reference. For any other
                    // parent kind the result is false, whatever the base check returns.
                    return BaseIsAllowedInKind(parentKind) &&
                        ReferenceEquals(parentKind, ESpace.Kind.Instance);
                }

                /// <see cref="AbstractObjectKind.BoxingStructureName"/>
                public override string BoxingStructureName
                {
                    get
                    {
                        // This returns "PhoneNumber" without the "BasicTypes." prefix that TagName
                        // carries, so the two names are not interchangeable.
                        return "PhoneNumber";
                    }
                }

                public override bool IsBasicType => true;

                public override bool IsSystemObject => true;
                public override bool DocSummary => true;
                /// <see cref="AbstractObjectKind.SoftwareUnitClass"/>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.BASICTYPE;

                /// <see cref="AbstractObjectKind.Properties"/>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The iterator yields two pairs, in order: the unique id first and the
                        // disabled flag second. Both come from the descriptors and metadata shared
                        // on AbstractType, so a consumer enumerating this gets exactly two
                        // entries. Each read of the property starts a new enumeration.
                        yield return Pair.Create((PropertyDescriptor)AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }

                /// <see cref="AbstractObjectKind.RuntimeProperties"/>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // This kind defines no runtime properties, so callers receive an empty
                        // sequence rather than null.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <see cref="AbstractObjectKind.Children"/>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The metadata collection from the base kind is the only child collection
                        // listed for phone numbers.
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// The constructor accepts only a PhoneNumber and passes it to the base. That lets
            /// Owner cast the base owner field back to PhoneNumber.
            /// </summary>
            private class PhoneNumberScopeCache : AbstractConstantDBTypeScopeCache
            {
                private PhoneNumber Owner
                {
                    get
                    {
                        return (PhoneNumber)owner;
                    }
                }

                public PhoneNumberScopeCache(PhoneNumber owner) : base(owner)
                {
                }

                /// <summary>
                /// AddEntries only calls the base, so this cache holds exactly the entries that
                /// AbstractConstantDBTypeScopeCache adds.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// The constructor forwards parent, context and the phone number to the base entry
            /// unchanged. Owner recovers the typed phone number from OwnerObject.
            /// </summary>
            private class PhoneNumberScopeEntry : AbstractConstantDBTypeScopeEntry
            {
                private PhoneNumber Owner
                {
                    get
                    {
                        return (PhoneNumber)OwnerObject;
                    }
                }

                public PhoneNumberScopeEntry(ScopeEntry parent, AbstractObject context, PhoneNumber owner)
                    : base(parent, context, owner)
                {
                }
            }
        }

        public sealed partial class Text : AbstractConstantDBType
        {
            /// <summary>
            /// The kind definition of a Text
            /// </summary>
            public sealed partial class Kind : AbstractConstantDBTypeKind<Kind>
            {
                /// <see cref="AbstractObjectKind.TagName"/>
                public override string TagName => "BasicTypes.Text";

                /// <see cref="AbstractObjectKind.DisplayName"/>
                public override string DisplayName => "Text";

                public override bool ExcludeFromAutoDoc => true;

                /// <see cref="AbstractObjectKind.CreateInstanceFromLoader"/>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // As with PhoneNumber, the loader and merge factories are identical, so a
                    // change to one should be mirrored in the other.
                    return new Text(key);
                }

                /// <see cref="AbstractObjectKind.CreateInstanceOnMerge"/>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Text(key);
                }

                /// <see cref="AbstractObjectKind.IsAllowedInKind"/>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Text follows the same rule as PhoneNumber: it is allowed only when the base
                    // check passes and the parent is the ESpace kind singleton itself.
                    return BaseIsAllowedInKind(parentKind) &&
                        ReferenceEquals(parentKind, ESpace.Kind.Instance);
                }

                /// <see cref="AbstractObjectKind.BoxingStructureName"/>
                public override string BoxingStructureName
                {
                    get
                    {
                        // The boxing name is "Text", while the tag name is "BasicTypes.Text".
                        return "Text";
                    }
                }

                public override bool IsBasicType => true;

                public override bool IsSystemObject => true;

                /// <summary>
                /// The software unit class declared below for Text is TEXTTYPE, while PhoneNumber
                /// declares BASICTYPE, even though both report IsBasicType as true.
                /// </summary>
                public override bool DocSummary => true;

                /// <see cref="AbstractObjectKind.SoftwareUnitClass"/>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.TEXTTYPE;

                /// <see cref="AbstractObjectKind.Properties"/>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Text yields the same two shared property pairs as PhoneNumber, in the
                        // same order: unique id, then disabled flag.
                        yield return Pair.Create((PropertyDescriptor)AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    }
                }

                /// <see cref="AbstractObjectKind.RuntimeProperties"/>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // As with PhoneNumber, no runtime properties are listed, so callers get an
                        // empty sequence.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <see cref="AbstractObjectKind.Children"/>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The metadata collection is the only child collection listed for Text.
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// The constructor accepts only a Text and hands it to the base, which lets Owner cast
            /// the base owner field back to Text.
            /// </summary>
            private class TextScopeCache : AbstractConstantDBTypeScopeCache
            {
                private Text Owner
                {
                    get
                    {
                        return (Text)owner;
                    }
                }

                public TextScopeCache(Text owner) : base(owner)
                {
                }

                /// <summary>
                /// This adds nothing beyond the base entries, as PhoneNumberScopeCache does.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class TextScopeEntry : AbstractConstantDBTypeScopeEntry
            {
                private Text Owner
                {
                    get
                    {
                        return (Text)OwnerObject;
                    }
                }

                /// <summary>
                /// The constructor passes all three arguments straight to
                /// AbstractConstantDBTypeScopeEntry, and Owner reads OwnerObject back as Text.
                /// </summary>
                public TextScopeEntry(ScopeEntry parent, AbstractObject context, Text owner)
                    : base(parent, context, owner)
                {
                }
            }
        }

        public sealed partial class TextEntityIdentifier : AbstractConstantDBType, IEntityReferenceType
        {
            /// <summary>
            /// The kind definition of a Text Identifier
            /// </summary>
            public sealed partial class Kind : AbstractConstantDBTypeKind<Kind>
            {
                /// <see cref="AbstractObjectKind.TagName"/>
                public override string TagName => "BasicTypes.TextEntityIdentifier";

                /// <see cref="AbstractObjectKind.DisplayName"/>
                public override string DisplayName => "Text Identifier";

                public override bool ExcludeFromAutoDoc => true;

                /// <see cref="AbstractObjectKind.CreateInstanceFromLoader"/>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // The loader and merge factories both call the same key constructor, as in the
                    // other two kinds.
                    return new TextEntityIdentifier(key);
                }

                /// <see cref="AbstractObjectKind.CreateInstanceOnMerge"/>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new TextEntityIdentifier(key);
                }

                /// <see cref="AbstractObjectKind.IsAllowedInKind"/>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // The parent rule matches the other two kinds: only the ESpace kind singleton
                    // is accepted, and the base check must also pass.
                    return BaseIsAllowedInKind(parentKind) &&
                        ReferenceEquals(parentKind, ESpace.Kind.Instance);
                }

                public override bool IsBasicType => true;
                /// <summary>
                /// Among the three kinds in this file, only this one sets IsWeaklyTyped to true.
                /// Its owning type is also the only one of the three that implements
                /// IEntityReferenceType.
                /// </summary>
                public override bool IsWeaklyTyped => true;
            }
        }

        public sealed partial class Object : AbstractType, IObject
        {
        }
    }
}
