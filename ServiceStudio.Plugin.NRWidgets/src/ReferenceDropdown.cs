/*
 * Exposes a read-only view of a dropdown widget through IDropdownSignature alone, with each member
 * reading one DropdownDescriptor property on this instance or the widgets of its single content
 * placeholder. It has no setters and no parent-based constructor; its Kind builds instances only
 * from a key, for loading or merging, and reports the DropdownDescriptor singleton as its
 * descriptor.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model.UI.Mobile;
using System;
using System.Collections.Generic;
using ServiceStudio.Undo;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System.Linq;
using Plugins = BridaNia.Model.Plugins;
using MetaModel = BridaNia.MetaModel;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferenceDropdown: ReferenceCustomWidget, IDropdownSignature
    {
        /// <summary>
        /// Private; reached only from Kind's loader and merge factories, passing a null descriptor.
        /// </summary>
        private ReferenceDropdown(ObjectKey key): base(key, (CustomObjectDescriptor) null)
        {
        }

        public ReferenceDropdown(IUndoDeserializer reader): base(reader)
        {
        }

        /// <summary>
        /// Variable, Mandatory, Enabled, EmptyValue and Style are read through GetExpression, while
        /// List, Labels and Values go through GetValue; each result is cast to the model's
        /// expression type.
        /// </summary>
        BridaNia.Model.IExpression IDropdownSignature.Variable
            => (BridaNia.Model.IExpression) DropdownDescriptor.VariableProperty.GetExpression(this);

            BridaNia.Model.IExpression IDropdownSignature.List
            => (BridaNia.Model.IExpression) DropdownDescriptor.ListProperty.GetValue(this);

            /// <summary>
            /// DropdownMode is the one member returned as a typed enumeration value straight from
            /// GetValue, with no cast.
            /// </summary>
            Enumerations.DropdownMode IDropdownSignature.DropdownMode
            => DropdownDescriptor.DropdownModeProperty.GetValue(this);

            BridaNia.Model.IExpression IDropdownSignature.Labels
            => (BridaNia.Model.IExpression) DropdownDescriptor.LabelsProperty.GetValue(this);

            BridaNia.Model.IExpression IDropdownSignature.Values
            => (BridaNia.Model.IExpression) DropdownDescriptor.ValuesProperty.GetValue(this);

            BridaNia.Model.IExpression IDropdownSignature.Mandatory
            => (BridaNia.Model.IExpression) DropdownDescriptor.MandatoryProperty.GetExpression(this);

            BridaNia.Model.IExpression IDropdownSignature.Enabled
            => (BridaNia.Model.IExpression) DropdownDescriptor.EnabledProperty.GetExpression(this);

            BridaNia.Model.IExpression IDropdownSignature.EmptyValue
            => (BridaNia.Model.IExpression) DropdownDescriptor.EmptyValueProperty.GetExpression(this);

            BridaNia.Model.IExpression IDropdownSignature.Style
            => (BridaNia.Model.IExpression) DropdownDescriptor.StyleProperty.GetExpression(this);

        /// <summary>
        /// Single() throws unless exactly one placeholder exists, so Widgets fails on a dropdown
        /// with none or several; the cast also requires that placeholder to be an IContent.
        /// </summary>
        IContentSignature GetContent() => (IContent) ((ICustomWidget) this).Placeholders.Single();

        IEnumerable<IMobileWidgetSignature> IDropdownSignature.Widgets => GetContent().Widgets;

        IEnumerable<IExtendedPropertySignature> IDropdownSignature.ExtendedProperties
            => ExtendedPropertiesSequence;

        /// <summary>
        /// Set once from Kind.Instance, shared by every ReferenceDropdown.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind { get; } = Kind.Instance;

        public new class Kind: ReferenceCustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceDropdown(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceDropdown(key);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ReferenceDropdown";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<DropdownDescriptor>.Instance;
        }
    }
}
