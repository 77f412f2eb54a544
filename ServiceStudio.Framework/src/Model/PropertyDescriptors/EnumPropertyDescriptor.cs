/*
 * Exposes an enum-typed model property as a list of choices, a text label and a cycle of next
 * values. The enum members are narrowed by enum type and by object before they are offered.
 * SetValue applies the same DefaultValueBehavior rules, so a value hidden from the list is refused
 * through other paths too. Labels come from ModelEnumUtils, except for join types on query
 * conditions and inherited theme grids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class EnumPropertyDescriptor<ObjectType, EnumType> : PropertyDescriptor<ObjectType, EnumType>, IEnumPropertyDescriptor
        where ObjectType : AbstractObject
    {
        public EnumPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, EnumType> propertyGetter, Action<ObjectType, EnumType> propertySetter) : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj)
        {
            // Offers choices in every case except one: a JoinType on a QueryCondition that is not
            // user visible or has no left or right table. Other enum types and other objects
            // always get true.
            return typeof(EnumType) != typeof(JoinType) || !(obj is QueryCondition query) || IsUserVisible(query) && (query.LeftTable != null && query.RightTable != null);
        }

        // When type is an IIntermediateObject, GetEnumValues(ObjectType) will never be called
        private EnumType[] GetEnumValues(AbstractObject obj)
        {
            // For intermediate object types the unfiltered member list is returned, and obj is
            // never cast to ObjectType.
            if (typeof(IIntermediateObject).IsAssignableFrom(typeof(ObjectType)))
            {
                return ModelEnumUtils<EnumType>.GetEnumValues();
            }
            else
            {
                return GetEnumValues((ObjectType)obj);
            }
        }

        protected virtual EnumType[] GetEnumValues(ObjectType obj)
        {
            // Starts from all members and removes some according to EnumType; each filter narrows
            // the result of the one before it. The casts assume obj is an AjaxRefresh for
            // AjaxRefreshAnimationEffectType and an IWebReferenceObjectWithSerializationAttributes
            // for DefaultValueBehavior; any other object raises InvalidCastException.
            EnumType[] values = ModelEnumUtils<EnumType>.GetEnumValues();
            if (typeof(EnumType) == typeof(AjaxRefreshAnimationEffectType))
            {
                // If the record is associated with the Ajax REFRESH it cannot be bound to RowNumber
                if (((global::ServiceStudio.Model.Nodes.AjaxRefresh)(object)obj).RowNumber != null)
                {
                    values = values.Where((EnumType value) => !value.Equals(BridaNia.Model.Implementation.Enumerations.AjaxRefreshAnimationEffectType.RecordActionRowNumber)).ToArray();
                }
            }
            else if (typeof(EnumType) == typeof(DefaultValueBehavior))
            {
                IWebReferenceObjectWithSerializationAttributes sObj = (IWebReferenceObjectWithSerializationAttributes)(object)obj;

                // Example: a non-nillable element with MinOccurs "1" loses both NotAllowedNull and
                // NotAllowedEmpty. MinOccurs is compared as text, so only the exact string "0"
                // keeps NotAllowedEmpty.
                if (!sObj.Nillable)
                {
                    values = values.Where((EnumType value) => !value.Equals(DefaultValueBehavior.NotAllowedNull)).ToArray();
                }
                if (sObj.MinOccurs != "0")
                {
                    values = values.Where((EnumType value) => !value.Equals(DefaultValueBehavior.NotAllowedEmpty)).ToArray();
                }
            }
            else if (typeof(EnumType) == typeof(JQueryVersion) && !Runtime.Instance.DebugMode)
            {
                // Outside debug mode this jQuery release is hidden from the choices; in debug mode
                // all releases are listed.
                values = values.Where((EnumType value) => !value.Equals(JQueryVersion.Rel1_11_2)).ToArray();
            }

            return values;
        }

        protected override CommandResult SetValue(ObjectType obj, EnumType propValue)
        {
            // Rejects the same combinations that GetEnumValues filters out, before the base class
            // stores the value.
            if (typeof(EnumType) == typeof(DefaultValueBehavior))
            {
                IWebReferenceObjectWithSerializationAttributes sObj = (IWebReferenceObjectWithSerializationAttributes)(object)obj;
                // DefaultValueBehavior type cannot be NotAllowedNull when the parameter/attribute is nillable or NotAllowedEmpty if minoccurs is different than 0
                (!sObj.Nillable && propValue.Equals(DefaultValueBehavior.NotAllowedNull) || (sObj.MinOccurs != "0" && propValue.Equals(DefaultValueBehavior.NotAllowedEmpty))).MustBeFalse();
            }
            return base.SetValue(obj, propValue);
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            EnumType[] enumValues = GetEnumValues(obj);
            return Array.ConvertAll(enumValues, val => ToPresenter(obj, val, null));
        }

        protected override string InnerGetStringRepresentation(ObjectType obj, EnumType propValue, global::ServiceStudio.PluginAPI.Model.IContext context,
            bool forPredefinedValue, bool withExtraInfo)
        {
            // JoinType.None, and any JoinType on an object that is not a QueryCondition, fall
            // through to the plain display name at the end.
            if (typeof(EnumType) == typeof(JoinType) && !propValue.Equals(JoinType.None))
            {
                if (obj is QueryCondition condition)
                {
                    if (IsUserVisible(condition))
                    {
                        return condition.GetJoinTypeDisplayName((JoinType)(object)propValue);
                    }
                    else
                    {
                        // A condition that is not user visible shows the previous display name for
                        // the join type instead of the current one.
                        return condition.GetPreviousJoinTypeDisplayName((JoinType)(object)propValue);
                    }
                }
            }
            else if (typeof(EnumType) == typeof(GridType) && propValue.Equals(GridType.Inherited))
            {
                ITheme iTheme = obj as ITheme;
                // Assumes obj is an ITheme. Walks up the BaseTheme chain past themes that also
                // inherit, and stops at a theme flagged HasLoop so a cyclic chain ends. Example: A
                // inherits from B, B inherits from C, and C uses a fixed grid; the label is C's
                // grid name plus " (from C)".
                ITheme parentTheme = iTheme.BaseTheme;

                while (parentTheme != null && !parentTheme.HasLoop && parentTheme.UseGrid == GridType.Inherited)
                {
                    parentTheme = parentTheme.BaseTheme;
                }

                if (parentTheme != null)
                {
                    return ModelEnumUtils<GridType>.GetDisplayName(parentTheme.UseGrid) + " (from " + parentTheme.Name + ")";
                }
                else
                {
                    // No ancestor was found, so the label is empty.
                    return "";
                }

            }
            return ModelEnumUtils<EnumType>.GetDisplayName(propValue);
        }

        public object GetNextValue(AbstractObject obj, object value)
        {
            // Cycles through the filtered values. With [X, Y, Z] and Z current, (2 + 1) % 3 gives
            // X. A value missing from the list has index -1 and yields the first value.
            EnumType[] allValues = GetEnumValues(obj);
            var pos = Array.IndexOf(allValues, (EnumType) value);
            return allValues[(pos + 1) % allValues.Length];
        }

        public bool CanGetNextValue => true;

        public PropertyDescriptor AsPropertyDescriptor => this;
    }
}
