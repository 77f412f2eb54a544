/*
 * Handles the Image widget's six expression-backed properties (Label, URL, Filename,
 * EntityIdentifier, Width and Height) in three places: removing an expression, looking up its
 * collection metadata, and computing the type an expression must have. Any other property falls
 * through to the base widget. The three methods test the descriptors with == in the same order, so
 * their branches must be kept in step. Required types are worked out per property and then passed
 * through a partial hook that can narrow the EntityIdentifier result.
 */
#nullable disable
using System;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Image : AbstractTopLevelWidget
        {
            //Remove Expression

            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                // The child's associated property tells which of the widget's slots the expression
                // fills, so it is matched against each descriptor.
                PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;

                if (property == LabelPropertyDescriptor)
                {
                    // Each branch calls MustBeSet on the current value and then sets that property
                    // to null with PropertyChanged as the reason.
                    Label.MustBeSet();
                    SetLabel(null, SetReason.PropertyChanged);
                }
                else if (property == URLPropertyDescriptor)
                {
                    URL.MustBeSet();
                    SetURL(null, SetReason.PropertyChanged);
                }
                else if (property == FilenamePropertyDescriptor)
                {
                    Filename.MustBeSet();
                    SetFilename(null, SetReason.PropertyChanged);
                }
                else if (property == EntityIdentifierPropertyDescriptor)
                {
                    EntityIdentifier.MustBeSet();
                    SetEntityIdentifier(null, SetReason.PropertyChanged);
                }
                else if (property == WidthPropertyDescriptor)
                {
                    Width.MustBeSet();
                    SetWidth(null, SetReason.PropertyChanged);
                }
                else if (property == HeightPropertyDescriptor)
                {
                    Height.MustBeSet();
                    SetHeight(null, SetReason.PropertyChanged);
                }
                else
                {
                    // Expressions on properties that Image does not declare are removed by the
                    // base widget.
                    base.RemoveExpression(child);
                }
            }

            /// <summary>
            /// Finds the collection metadata for the property that an expression is attached to,
            /// using the same descriptor tests as RemoveExpression.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == LabelPropertyDescriptor)
                {
                    return LabelCollectionMetadata;
                }
                else if (property == URLPropertyDescriptor)
                {
                    return URLCollectionMetadata;
                }
                else if (property == FilenamePropertyDescriptor)
                {
                    return FilenameCollectionMetadata;
                }
                else if (property == EntityIdentifierPropertyDescriptor)
                {
                    return EntityIdentifierCollectionMetadata;
                }
                else if (property == WidthPropertyDescriptor)
                {
                    return WidthCollectionMetadata;
                }
                else if (property == HeightPropertyDescriptor)
                {
                    return HeightCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }

            // Get Required Expression Types

            partial void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result);

            /// <summary>
            /// Runs after the per-property requirement is chosen. It narrows EntityIdentifier from
            /// any Identifier to the identifier type of the Attribute's parent. With no Attribute,
            /// the generic Identifier requirement stays.
            /// </summary>
            partial void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
            {
                if (Attribute != null && exprProperty == EntityIdentifierPropertyDescriptor)
                {
                    // GetParent is called on Attribute, which the check above has shown to be
                    // non-null.
                    result = new RequiredTypes(new AbstractType[] { Attribute.GetParent().IdentifierType });
                }
            }

            /// <summary>
            /// Picks a type kind for each known property, lets the base decide for the others, then
            /// applies the override hook.
            /// </summary>
            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                PropertyDescriptor property = exprProperty.AsPropertyDescriptor;
                RequiredTypes result;
                if (property == LabelPropertyDescriptor)
                {
                    // Label, URL, Filename, Width and Height all require Text, so Width and Height
                    // take text expressions rather than numbers.
                    result = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else if (property == URLPropertyDescriptor)
                {
                    result = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else if (property == FilenamePropertyDescriptor)
                {
                    result = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else if (property == EntityIdentifierPropertyDescriptor)
                {
                    // This generic requirement holds only when no Attribute is set. Otherwise the
                    // hook at the end replaces it.
                    result = new RequiredTypes(OwnerESpace, TypeKind.Identifier);
                }
                else if (property == WidthPropertyDescriptor)
                {
                    result = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else if (property == HeightPropertyDescriptor)
                {
                    result = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else
                {
                    result = base.GetRequiredExpressionTypes(exprProperty);
                }

                // The hook receives every property, but it changes the result only for
                // EntityIdentifier.
                GetRequiredExpressionTypesOverride(exprProperty, ref result);
                return result;
            }

            /// <summary>
            /// Each default property returns default() of its enum type, which is that type's zero
            /// value.
            /// </summary>
            public ImageType TypeDefaultValue
            {
                get { return default(ImageType); }
            }

            public EffectiveWidthType EffectiveWidthDefaultValue
            {
                get { return default(EffectiveWidthType); }
            }

            public EffectiveMarginLeftType EffectiveMarginLeftDefaultValue
            {
                get { return default(EffectiveMarginLeftType); }
            }
        }
    }
}
