/*
 * Lets the property box take the name of a static record that does not exist yet, under a property
 * whose name and display name are both ModelConstants.Entity_StaticRecordDelimiter. Reads and
 * writes go through the base wrapper around the original name descriptor. On the first set with no
 * loaded wrapped object, MakeConcrete builds a new StaticRecord under the entity and wraps the
 * record itself, so the value set through the original descriptor lands on that record. Predefined
 * values and editors are off, inline editing is on.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using System.Collections.Generic;
using IContext = ServiceStudio.PluginAPI.Model.IContext;
using ModelConstants = BridaNia.Model.Implementation.ModelConstants;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    /// <summary>
    /// A wrapper property descriptor for dealing with new static record names, that is, static record names
    /// that have not yet been created.
    /// </summary>
    public sealed class NewStaticRecordNameWrapperPropertyDescriptor : WrapperPropertyDescriptor<AbstractEntity, AbstractStaticRecord, string>
    {
        /// <summary>
        /// Cast to IParent&lt;StaticRecord&gt; in MakeConcrete; an entity without that interface
        /// makes the cast throw.
        /// </summary>
        private readonly AbstractEntity _entity;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="entity">The entity that will own the new static record.</param>
        /// <param name="propertyDescriptor">The (unique) original property descriptor we're wrapping</param>
        public NewStaticRecordNameWrapperPropertyDescriptor(AbstractEntity entity, PropertyDescriptor<AbstractStaticRecord, string> propertyDescriptor)
            : base(        new PropertyDescriptorInfo(propertyDescriptor.PropertyType, ModelConstants.Entity_StaticRecordDelimiter,
                                                     ModelConstants.Entity_StaticRecordDelimiter, null, PresenterConstants.PropertyGroups.VALUE,
                                                    false, false, false, true, true, false, false, null, null), propertyDescriptor, null)
        {
            _entity = entity;
        }

        protected override void OnBeforeSetValue(ref object value)
        {
            // Defers creating the record until a value is actually written; a wrapped record that
            // is no longer loaded is replaced as well.
            if (WrappedObject is null || !WrappedObject.IsLoaded)
                MakeConcrete();
        }

        public override void MakeConcrete()
        {
            // Asserts the same condition OnBeforeSetValue tests, so this is only valid while no
            // loaded record is wrapped.
            DebugExtensions.MustBeTrue(WrappedObject is null || !WrappedObject.IsLoaded);

            var staticRecord = new StaticRecord((IParent<StaticRecord>)_entity, "");
            staticRecord.FillLabelOrderAndIsActive();

            // The record itself is wrapped, unlike the attribute value wrapper, because the
            // wrapped descriptor works on AbstractStaticRecord.
            WrappedObject = staticRecord;
        }

        protected override bool HasPredefinedValuesIgnoringProviders(IObject obj)
        {
            return false;
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
        {
            // Reached only if a caller ignores HasPredefinedValuesIgnoringProviders returning
            // false.
            throw new InvalidOperationException();
        }

        public override bool CanConvertToModel(IObject obj, object propValue)
        {
            // Every value is accepted for conversion.
            return true;
        }

        public override bool ShowEditors(IObject obj)
        {
            return false;
        }

        public override bool HasInlineEditing => true;
    }
}
