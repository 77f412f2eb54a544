/*
 * Implements the model extension service. Two lookups bridge plugin-facing structure and type
 * interfaces to the concrete entity model. A naming heuristic guesses a basic attribute type from
 * a new name: GetBasicTypeKindForName tests the name against keyword groups in a fixed order and
 * returns the first match, and IsImageAttributeName feeds its binary-data rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using IType = ServiceStudio.PluginAPI.Model.IType;
using ServiceStudio.Expressions;
using GoldParser;
using ServiceStudio.PluginAPI.Services;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using TypeKind = BridaNia.Model.Plugins.TypeKind;

namespace ServiceStudio.UIProviders
{
    public sealed class ModelExtensionsProvider : IModelExtensionsProvider
    {
        string IModelExtensionsProvider.GetNullIdentifier(IStructureType structure) {
            // Yields null for any structure that is not an AbstractEntity, including a null one.
            return (structure as AbstractEntity)?.GetNullIdentifier();
        }

        IEnumerable<IStructureType> IModelExtensionsProvider.GetSelfAndAllExtendedEntities(IStructureType structure)
        {
            // A non-entity is wrapped by ToEnumerable, so callers get a sequence either way.
            return structure is AbstractEntity entity ? entity.GetSelfAndAllExtendedEntities().Cast<IStructureType>() : structure.ToEnumerable();
        }

        public IStructureType GetIdentifierReferencedStructure(IType identifierType)
        {
            // Null unless the type is an entity reference; the explicit cast throws
            // InvalidCastException if that reference's Parent is not an IStructureType.
            return (IStructureType)(identifierType as IEntityReferenceType)?.Parent;
        }


        /// <summary>
        /// These long forms match as a trailing segment, while the short forms on the next line
        /// must equal the whole name, ignoring case.
        /// </summary>
        static readonly string[] imageEndNames = { "Picture", "Image", "Thumbnail", "Photo" };
        static readonly string[] imageExactNames = { "Pic", "Img", "Thumb" };

        public global::BridaNia.Model.Plugins.TypeKind GetBasicTypeKindForName(string newName)
        {
            // EndsWith here is case-sensitive: "CustomerId" returns the default value, the same as
            // no match, while "CustomerID" goes on to the later rules. Only the bare name "id", in
            // any case, skips this early return.
            if (newName.ToLower() != "id" && newName.EndsWith("Id"))
                return default(TypeKind);
            
            // Boolean keywords are tested first, so a name matching one is never typed as a date,
            // number or text.
            if (newName.ContainsSegment("Is")
                || newName.ContainsSegment("Was")
                || newName.ContainsSegment("Has")
                || newName.StartsWithSegment("Set")
                || newName.StartsWithSegment("Reset")
                || newName.StartsWithSegment("Can")
                || newName.StartsWithSegment("Should")
                || newName.StartsWithSegment("Show")
                || newName.StartsWithSegment("Hide")
                || newName.StartsWithSegment("Enable")
                || newName.StartsWithSegment("Disable")
                || newName.EndsWithSegment("Enabled")
                || newName.EndsWithSegment("Disabled")
                || newName.StartsWithSegment("Remember")
                || newName.StartsWithSegment("Forget")
                || newName.ContainsSegment("Bool")
                || newName.ContainsSegment("Boolean")
                || newName.ContainsSegment("Flag")
                || newName.StartsWithSegment("Allow")
                || newName.StartsWithSegment("Deny")
                || newName.StartsWithSegment("Needs")
                || newName.ContainsSegment("Needed")
                || newName.StartsWithSegment("Requires")
                || newName.ContainsSegment("Required")
                || newName.StartsWithSegment("Find")
                || newName.ContainsSegment("Found")
                || newName.EqualsIgnoreCase("Ok")
                || newName.EqualsIgnoreCase("Success")
                || newName.ContainsSegment("Cancel") || newName.ContainsSegment("Cancelled") || newName.ContainsSegment("Canceled")
                || newName.ContainsSegment("Exists")
                || newName.ContainsSegment("Already")
                || newName.ContainsSegment("ReadOnly"))
                return TypeKind.Boolean;
            // The "On" suffix is case-sensitive, so "CreatedOn" becomes DateTime. Because this
            // runs before the Date rule, such names never reach Date.
            if (newName.ContainsSegment("DateTime") || newName.ContainsSegment("Instant") || newName.EndsWith("On"))
                return TypeKind.DateTime;
            if (newName.ContainsSegment("Date") || newName.ContainsSegment("Day") || newName.ContainsSegment("Birthdate") || newName.ContainsSegment("Birthday"))
                return TypeKind.Date;
            if (newName.ContainsSegment("Time"))
                return TypeKind.Time;
            if (newName.ContainsSegment("Phone") || newName.ContainsSegment("Telephone") || newName.ContainsSegment("Mobile") || newName.ContainsSegment("Fax"))
                return TypeKind.PhoneNumber;
            // The bare name "id" ends up here unless an earlier rule matched it.
            if (newName.ContainsSegment("LongInt") || newName.ContainsSegment("LongInteger") || newName.ToLower() == "id")
                return TypeKind.LongInteger;
            // Since && binds tighter than ||, only the Order keyword depends on "By" being absent;
            // every other keyword stands alone.
            if (newName.ContainsSegment("Count") || newName.ContainsSegment("Counter") || newName.ContainsSegment("Total") ||
                newName.ContainsSegment("Number") || newName.ContainsSegment("Index") || newName.ContainsSegment("Year") ||
                newName.ContainsSegment("Month") || newName.ContainsSegment("Integer") || newName.ContainsSegment("Level") ||
                newName.ContainsSegment("Quantity") || newName.ContainsSegment("Timeout") || newName.ContainsSegment("Order") &&
                !newName.ContainsSegment("By") || newName.ContainsSegment("Nbr") || newName.ContainsSegment("Max") || newName.ContainsSegment("Min") ||
                newName.EndsWithSegment("Length"))
                return TypeKind.Integer;
            if (newName.ContainsSegment("Email"))
                return TypeKind.Email;
            if (newName.ContainsSegment("Price") || newName.ContainsSegment("Amount") || newName.ContainsSegment("Salary") ||
                newName.ContainsSegment("Revenue") || newName.ContainsSegment("Income"))
                return TypeKind.Currency;
            if (newName.ContainsSegment("Decimal") || newName.ContainsSegment("Percentage") ||
                newName.Equals("rate", StringComparison.InvariantCultureIgnoreCase) ||
                newName.ContainsSegment("Mileage"))
                return TypeKind.Decimal;
            // Names with a Name segment skip the binary rule and fall through to the Text check or
            // the default.
            if (!newName.ContainsSegment("Name"))
            {
                if (newName.ContainsSegment("Binary")
                    || newName.ContainsSegment("File")
                    || IsImageAttributeName(newName))
                    return TypeKind.BinaryData;
            }
            if (newName.ContainsSegment("Text"))
                return TypeKind.Text;

            return default(TypeKind);
        }

        public bool IsImageAttributeName(string attribute)
        {
            // For example, "PIC" matches a short form, and a name whose last segment is Photo
            // matches a long form.
            return imageExactNames.Any(img => attribute.Equals(img, StringComparison.InvariantCultureIgnoreCase))
                 || imageEndNames.Any(img => attribute.EndsWithSegment(img));
        }
    }
}
