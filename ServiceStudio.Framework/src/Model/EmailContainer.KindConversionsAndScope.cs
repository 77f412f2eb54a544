/*
 * Describes the email container element type to the model: its kind supplies names, an email-only
 * restriction, the Screen software unit class, the ordered property, runtime-property and
 * child-collection metadata, and three factory methods that build EmailContainer instances. Two
 * conversion classes pair this kind with the reference email container kind, one in each
 * direction, and both reach the kinds through their shared Instance properties. Two private scope
 * classes give the container a scope cache and scope entry. Each narrows its Owner to
 * EmailContainer, and the cache adds no entries beyond those of its base.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation.Keys;


using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using System.ComponentModel;
using BridaNia.Model;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.Scope;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// <para>Creates an email container.</para>
        /// <para>An email container is a widget that defines layout-building areas in an email, including child layout blocks (containers, columns, and rows) and child content blocks (images, tables, links, arbitrary texts, email placeholders, etc.).</para>
        /// </summary>
        public sealed partial class EmailContainer : AbstractContainer, IEmailContainer
        {
            /// <summary>
            /// Defines the kind for the EmailContainer element type.
            /// </summary>
            public sealed partial class Kind : AbstractContainerKind<Kind>
            {
                /// <seealso cref="AbstractObjectKind.TagName"/>
                public override string TagName
                {
                    // Unlike DisplayName and DocName, which both return the plain word Container,
                    // the tag name carries the WebWidgets prefix, so it is the value that tells
                    // this element type apart from other containers.
                    get { return "WebWidgets.EmailContainer"; }
                }
                /// <seealso cref="AbstractObjectKind.DisplayName"/>
                public override string DisplayName
                {
                    get { return "Container"; }
                }
                /// <summary>
                /// The loader and merge paths both start from an existing ObjectKey and use the
                /// key-only constructor, so neither is given a parent here.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new EmailContainer(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new EmailContainer(key);
                }
                /// <seealso cref="AbstractObjectKind.CreateInstanceInParent"/>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    // The cast makes the null argument string-typed, which fixes the constructor
                    // overload used; what a null string means is decided inside that constructor.
                    return new EmailContainer(parent, (string)null);
                }
                /// <seealso cref="AbstractObjectKind.OnlyAllowedInEmail"/>
                public override bool OnlyAllowedInEmail
                {
                    // Returning true marks this kind as usable only inside an email.
                    get { return true; }
                }
                /// <seealso cref="AbstractObjectKind.DocName"/>
                public override string DocName
                {
                    get { return "Container"; }
                }
                /// <seealso cref="AbstractObjectKind.SoftwareUnitClass"/>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    // Classified as a Screen software unit rather than a unit class of its own.
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.Screen; }
                }
                /// <seealso cref="AbstractObjectKind.Properties"/>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Each descriptor is cast to the base PropertyDescriptor so every pair has
                        // the same element type, and pairs are yielded lazily in this order.
                        // Custom style comes from AbstractWidget, while the rest are descriptors
                        // inherited by this class.
                        yield return Pair.Create((PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)HeightPropertyDescriptor, HeightPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AlignPropertyDescriptor, AlignPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)StylePropertyDescriptor, StylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)DisplayPropertyDescriptor, DisplayPropertyMetadata);
                        // The effective width and effective margin-left pairs come after, and
                        // separate from, the raw Width and MarginLeft pairs listed above.
                        yield return Pair.Create((PropertyDescriptor)EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }
                /// <seealso cref="AbstractObjectKind.RuntimeProperties"/>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Exactly one runtime property is exposed: the name Id, the flag true and
                        // the type string Text.
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }
                /// <seealso cref="AbstractObjectKind.Children"/>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Three child collections are declared, in this order: metadata, child
                        // widgets and extended properties.
                        yield return MetadataCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Oversees the conversion of the element type EmailContainer to ReferenceEmailContainer.
            /// </summary>
            public sealed partial class FromEmailContainerToReferenceEmailContainerConversion : FromReferenceableElementToReferenceElementConversion<FromEmailContainerToReferenceEmailContainerConversion>
            {
                /// <seealso cref="KindConversion.SourceKind"/>
                public override AbstractObjectKind SourceKind
                {
                    // The source is this container kind and the target is the reference kind. The
                    // reverse conversion below swaps the two, so changing one kind here means
                    // changing its mirror there.
                    get { return AbstractContainerKind<Kind>.Instance; }
                }
                /// <seealso cref="KindConversion.TargetKind"/>
                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractReferenceContainerKind<ReferenceEmailContainer.Kind>.Instance; }
                }
            }

            /// <summary>
            /// Oversees the conversion of the element type ReferenceEmailContainer to EmailContainer.
            /// </summary>
            public sealed partial class FromReferenceEmailContainerToEmailContainerConversion : AutoRegistryKindConversion<FromReferenceEmailContainerToEmailContainerConversion>
            {
                /// <seealso cref="KindConversion.SourceKind"/>
                public override AbstractObjectKind SourceKind
                {
                    // Unlike the forward conversion, this one derives from
                    // AutoRegistryKindConversion rather than the referenceable-to-reference base
                    // class.
                    get { return AbstractReferenceContainerKind<ReferenceEmailContainer.Kind>.Instance; }
                }
                /// <seealso cref="KindConversion.TargetKind"/>
                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractContainerKind<Kind>.Instance; }
                }
            }

            private class EmailContainerScopeCache : AbstractContainerScopeCache
            {
                private new EmailContainer Owner
                {
                    // The only constructor takes an EmailContainer and hands it to the base, so
                    // this cast reads back the same owner as its derived type.
                    get { return (EmailContainer)owner; }
                }

                public EmailContainerScopeCache(EmailContainer owner)
                    : base(owner)
                { }

                protected override void AddEntries()
                {
                    // Only delegates to the base class, so the cache holds exactly the entries
                    // AbstractContainerScopeCache adds. Email-specific entries would be added
                    // after this call.
                    base.AddEntries();
                }
            }

            private class EmailContainerScopeEntry : AbstractContainerScopeEntry
            {
                private new EmailContainer Owner
                {
                    // Reads OwnerObject, where the cache reads the owner field, and narrows it to
                    // EmailContainer in the same way.
                    get { return (EmailContainer)OwnerObject; }
                }

                /// <summary>
                /// The parent entry, the context object and the owner go to the base constructor
                /// unchanged, and no further state is set here.
                /// </summary>
                public EmailContainerScopeEntry(ScopeEntry parent, AbstractObject context, EmailContainer owner)
                    : base(parent, context, owner)
                { }
            }
        }
    }
}
