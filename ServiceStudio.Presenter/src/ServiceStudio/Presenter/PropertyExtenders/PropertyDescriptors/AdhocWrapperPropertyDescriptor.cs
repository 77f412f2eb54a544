/*
 * Adds a property to an object that the object does not itself carry. Three optional delegates can
 * replace how the value is read, convert the value before it is set, and run after it is set. When
 * a delegate is absent, the base wrapper behaviour is used. The collection index given at
 * construction can't be changed from outside.
 */
using System;

using BridaNia.Model.Implementation;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class AdhocWrapperPropertyDescriptor : WrapperPropertyDescriptor<AbstractObject, AbstractObject, object>, IAdhocWrapperPropertyDescriptor, IWrapperPropertyDescriptor, IChildObjectPropertyDescriptor
    {
        /// <summary>
        /// When set, this replaces the base read entirely, and the object passed to GetValue is
        /// ignored.
        /// </summary>
        private readonly Func<object> _valueGetter;
        /// <summary>
        /// Runs after the base pre-set step, so it receives the value as the base left it.
        /// </summary>
        private readonly Func<object, object> _valueConverter;
        /// <summary>
        /// Runs before the base after-set handling. This class does not change the command result.
        /// </summary>
        private readonly Action _valueSetHandler;

        private CollectionIndex _collectionIndex;

        /// <summary>
        /// Defines a new wrapper property that is adhoc - that the wrapped object does not usually have this property, it is completely overriden and replaced by this wrapper
        /// </summary>
        public AdhocWrapperPropertyDescriptor(AbstractObject wrappedObj, PropertyDescriptor propertyDescriptor, string group, CollectionIndex index, Func<object> valueGetter = null, Func<object, object> valueConverter = null, Action valueSetHandler = null) : base(new PropertyDescriptorInfo(propertyDescriptor.PropertyType, propertyDescriptor.Name, propertyDescriptor.GetDisplayName(wrappedObj), null, group, false, false, false, true, true, false, false, null, null), propertyDescriptor, wrappedObj)
        {
            CollectionIndex = index;
            _valueGetter = valueGetter;
            _valueConverter = valueConverter;
            _valueSetHandler = valueSetHandler;
        }

        public CollectionIndex CollectionIndex
        {
            get
            {
                return _collectionIndex;
            }
            private set
            {
                _collectionIndex = value;
            }
        }

        /// <summary>
        /// The property is shown when either the wrapper or the wrapped property is visible; both
        /// are not needed.
        /// </summary>
        public override bool ShowInProperties(bool visibleWrapper, bool visibleWrapped)
        {
            return visibleWrapper || visibleWrapped;
        }

        public sealed override object GetValue(IObject obj)
        {
            if (_valueGetter != null)
            {
                return _valueGetter();
            }
            return base.GetValue(obj);
        }

        protected override void OnBeforeSetValue(ref object value)
        {
            base.OnBeforeSetValue(ref value);
            // The converter's output becomes the value that is actually set.
            if (_valueConverter != null)
            {
                value = _valueConverter(value);
            }
        }

        protected override CommandResult OnAfterSetValue(object value, CommandResult result)
        {
            // With no handler given, this step is skipped.
            _valueSetHandler?.Invoke();
            return base.OnAfterSetValue(value, result);
        }
    }
}
