/*
 * Holds the fixed description of one model property: its type, names, icon, group, visibility and
 * behaviour flags, default-value factory and optional model feature. Every setter is private, so
 * values are set once, through a constructor. A string-based constructor turns an icon path into
 * an Icon and falls back to a shared default icon, then chains to the Icon-based one.
 * ReadOnlyPropertyDescriptorInfo fixes most flags to describe a read-only, synthesized property.
 */
using System;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors {
    public class PropertyDescriptorInfo {
        public PropertyType PropertyType { get; private set; }

        public string Name { get; private set; }

        public string DisplayName { get; private set; }

        public Icon Icon { get; private set; }

        public string Group { get; private set; }

        public bool IsReadOnly { get; private set; }

        public bool IsUserState { get; private set; }

        public bool IsSynthesized { get; private set; }

        public bool IsUserVisible { get; private set; }

        public bool IsVisibleInProperties { get; private set; }

        public bool IsOptional { get; private set; }

        public bool HasCascadeDelete { get; private set; }

        /// <summary>
        /// Computes the default for a given object when called. It may be null, as
        /// ReadOnlyPropertyDescriptorInfo passes it.
        /// </summary>
        public Func<IObject, Object> DefaultValue { get; private set; }

        public ModelFeature ModelFeature { get; private set; }

        // This constructor is to be called from the metamodel, and take strings as parameters since it is the metamodel that contains them
        public PropertyDescriptorInfo( PropertyType propertyType, string name, string displayName, string icon, string group,
                                       bool isReadOnly, bool isUserState, bool isSynthesized, bool isUserVisible, bool isVisibleInProperties, bool isOptional, bool hasCascadeDelete, Func<IObject, Object> defaultValue, ModelFeature modelFeature = null )
            : this( propertyType, name, displayName, StringUtils.IsEmpty( icon ) ? "ServiceStudio.Common/Images/Properties.ico".ToIcon() : icon.ToIcon(),
                    group,
                    isReadOnly, isUserState, isSynthesized, isUserVisible, isVisibleInProperties, isOptional, hasCascadeDelete, defaultValue, modelFeature ) { }

        // This constructor is to be called from any other class where we have already the resources in memory
        public PropertyDescriptorInfo( PropertyType propertyType, string name, string displayName, Icon icon, string group,
                                       bool isReadOnly, bool isUserState, bool isSynthesized, bool isUserVisible, bool isVisibleInProperties, bool isOptional, bool hasCascadeDelete, Func<IObject, Object> defaultValue, ModelFeature modelFeature = null ) {
            PropertyType = propertyType;
            Name = name;
            DisplayName = displayName;
            Icon = icon;
            Group = group;
            IsReadOnly = isReadOnly;
            IsUserState = isUserState;
            IsSynthesized = isSynthesized;
            IsUserVisible = isUserVisible;
            IsVisibleInProperties = isVisibleInProperties;
            IsOptional = isOptional;
            HasCascadeDelete = hasCascadeDelete;
            DefaultValue = defaultValue;
            ModelFeature = modelFeature;
        }
    }

    public class ReadOnlyPropertyDescriptorInfo : PropertyDescriptorInfo {
        public ReadOnlyPropertyDescriptorInfo( PropertyType propType, string name, string displayName = null, bool isVisibleInProperties = true )
            : base( propType, name, displayName ?? name, (string) null, null,
                    true, false, true, isVisibleInProperties, isVisibleInProperties, false, false, null ) { }
    }
}
