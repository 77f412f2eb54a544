using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    /// <summary>
    /// PropertyDescriptor type for when you want just the shortdescription and summary to be displayed in the PropertyBox.
    /// It does not allow editing, inspection or reference to the property, it only exists to display information in the
    /// PropertyBox.
    /// </summary>
    /// <remarks>Only classes that use ObjectSummaryPropertyDescriptor objects must reference this namespace.</remarks>
    public sealed class ObjectSummaryPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The displayed text is fixed when the entry is built and does not follow later changes to
        /// the summarized object.
        /// </summary>
        private readonly string _propValue;
        private AbstractObject _summaryObject;

        /// <param name="icon">The icon displayed in the left side of the property box.</param>
        /// <param name="name">The name of the property, as displayed in the left side of the property box.</param>
        /// <param name="value">The value of the property, as displayed in the right side of the property box.</param>
        /// <param name="group">The name of the property group to which the object belongs. The group is displayed
        /// only when the user sorts properties by group.</param>
        /// <param name="summaryObject">The object that this property descriptor summarizes.</param>
        public ObjectSummaryPropertyDescriptor(Icon icon, string name, string value, string group, AbstractObject summaryObject)
            : base(new PropertyDescriptorInfo(PropertyType.STATIC, name, value, icon, group,
                                              true, false, true, true, true, false, false, null, null), obj => null)
        {
            _propValue = value;
            SummaryObject = summaryObject;
        }

        /// <summary>
        /// The object that this property descriptor is summarizing.
        /// </summary>
        public AbstractObject SummaryObject
        {
            get { return _summaryObject; }
            private set { _summaryObject = value; }
        }

        /// <summary>
        /// Gets the value stored in this PropertyDescriptor as an object reference.
        /// </summary>
        /// <param name="obj">Object on which this PropertyDescriptor is operating.</param>
        /// <returns>the current value of this PropertyDescriptor</returns>
        public override object GetValue(IObject obj)
        {
            // Ignores the object it is given and always returns the text passed to the
            // constructor.
            return _propValue;
        }

        /// <summary>
        /// ObjectSummaryPropertyDescriptor does not address any property type.
        /// </summary>
        public override Type PropertyCSharpType => null;

        /// <summary>
        /// Tries to set the underlying property to the given value.
        /// </summary>
        /// <param name="obj">Object on which the property is being set.</param>
        /// <param name="propValue">New value.</param>
        /// <returns>A CommandResult object representing the change being made.</returns>
        /// <exception cref="System.InvalidOperationException">ObjectSummaryPropertyDescriptor does not allow editing.</exception>
        public override CommandResult SetValue(IObject obj, object propValue)
        {
            // Every editing, type-check, validation and predefined-value member throws, so callers
            // must not treat this entry as editable or validate it. Only display members such as
            // GetValue, the string representation and the empty verify list are safe to call.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Tells whether the given value be converted into a CIB before trying to do SetValue.
        /// </summary>
        /// <param name="obj">Object on which the property this PropertyDescriptor represents (the one being changed).</param>
        /// <param name="propValue">Value to be converted.</param>
        /// <exception cref="System.InvalidOperationException">ObjectSummaryPropertyDescriptor does not allow editing.</exception>
        public override bool CanConvertToModel(IObject obj, object propValue)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Tells whether the given value is of the same type as the PropertyDescriptor's property.
        /// </summary>
        /// <param name="obj">Object on which the property this PropertyDescriptor represents.</param>
        /// <param name="propValue">Value to be checked.</param>
        /// <exception cref="System.InvalidOperationException">ObjectSummaryPropertyDescriptor does not address any property type.</exception>
        public override bool IsCompatibleWithPropertyType(IObject obj, object propValue)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Does not retrieve associated VerifyMessage instances of this PropertyDescriptor's property.
        /// </summary>
        /// <param name="obj">Object whose property's VerifyMessages are being requested.</param>
        /// <returns>An empty collection.</returns>

        public override IEnumerable<VerifyMessage> GetVisibleAssociatedVerifyMessages(IObject obj)
        {
            // Returns an empty collection instead of throwing, so verify listings can include this
            // entry without special handling.
            return Enumerable.Empty<VerifyMessage>();
        }

        /// <summary>
        /// Gets the predefined values from the given object, ignoring property providers.
        /// </summary>
        /// <param name="obj">Object whose property the current request regards.</param>
        /// <param name="context">The current context for the property.
        /// Can be used to select a different set of items for the property.</param>
        /// <exception cref="System.InvalidOperationException">ObjectSummaryPropertyDescriptor does not support predefined values.</exception>
        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Gets the string representation of the current value of the given object's property.
        /// </summary>
        /// <param name="obj">Object whose property to get the string value of.</param>
        /// <param name="propValue">Value to use when getting the string representation.</param>
        /// <param name="context">The context to use when getting the string representation.</param>
        /// <param name="forPredefinedValue">Whether to get the string representation
        /// to be used as a predefined value in the property box.
        /// </param>
        /// <param name="withExtraInfo">Whether to include extra info like enclosing quotes in the returned string.
        /// </param>
        /// <returns>A string representation of the given object's property.</returns>
        protected override string GetStringRepresentation(IObject obj, object propValue, IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            // The display text is always the stored value, whatever value, context or flags are
            // passed in.
            return _propValue;
        }

        protected override IEnumerable<VerifyMessage> GetMandatoryVerifyMessages(IObject obj)
        {
            // Mandatory checks are not supported; reaching them means the entry was treated as an
            // editable property.
            throw new InvalidOperationException();
        }

        protected override bool SkipMandatoryValidation(IObject obj)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Emptiness has no meaning for a display-only entry.
        /// </summary>
        protected override bool IsEmpty(IObject obj, object value)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Returns the list of atoms that compose the value of the PropertyDescriptor. Each atom represents a different token of the
        /// description, which allows for code editors to highlight the text contained inside a VariableToken.
        /// </summary>
        /// <exception cref="InvalidOperationException"> Since the ObjectSummaryPropertyDescriptor only has summary information inside it is not supposed to
        /// call this method, it should only be implemented for propertyDescriptors that allow to be edited in the PropertyBox.</exception>
        public override ILCSAtomSequence GetLCSAtomSequence(IObject obj, string propValue)
        {
            // Fails because there is no editable value to split into atoms.
            throw new InvalidOperationException();
        }
    }
}
