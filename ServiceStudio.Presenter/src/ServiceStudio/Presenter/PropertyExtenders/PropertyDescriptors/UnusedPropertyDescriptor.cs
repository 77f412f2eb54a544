/*
 * Shows a wrapped property of an element that is no longer in use as a dimmed row under a parent
 * descriptor, with no editors and no inline editing. Such an element is, for example, an argument
 * whose parameter has gone. For an argument, the suggestions can include an offer to recreate the
 * missing parameter, and picking that offer calls the parameters provider instead of setting a
 * value. Setting null deletes the wrapped element. The description and an optional indentation are
 * fixed when the descriptor is built.
 */
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public class UnusedPropertyDescriptor<ObjectType, WrappedObjectType, PropType> : WrapperPropertyDescriptor<ObjectType, WrappedObjectType, PropType>, IChildObjectPropertyDescriptor, IUnusedArgumentPropertyDescriptor
        where ObjectType : IObject where WrappedObjectType : AbstractObject
    {
        /// <summary>
        /// A null indentation keeps the base class indentation; the default value function always
        /// returns null.
        /// </summary>
        public UnusedPropertyDescriptor(PropertyDescriptor<WrappedObjectType, PropType> wrappedProp, string name, string displayName, string description, string group, PropertyDescriptor parentPropertyDescriptor, WrappedObjectType wrappedObj, int? indentation = null) :
            base(new PropertyDescriptorInfo(wrappedProp.PropertyType, name, displayName, icon: null, group, isReadOnly: false, isUserState: false, isSynthesized: false, isUserVisible: true, isVisibleInProperties: true, isOptional: false, hasCascadeDelete: false, defaultValue: _ => null),
            wrappedProp, wrappedObj)
        {
            ParentPropertyDescriptor = parentPropertyDescriptor;
            _description = description;
            _indentation = indentation;
        }

        public override bool HasInlineEditing => false;

        public override bool AllowsEdition => false;

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
        {
            // Starts from the additional possible values, so the add-parameter offer is appended
            // after them.
            var defaultSuggestions = AdditionalPossibleValues;

            // The offer appears only when the object consumes input parameters, the wrapped
            // element is an Argument, and a provider exists that may add a parameter.
            if ((obj is IInputParametersConsumer consumer) && (WrappedObject is Argument argument))
            {
                var provider = consumer.ParametersProvider;
                if (provider != null && provider.MayAddNewParameter)
                {
                    var kind = provider.ParametersKind;
                    // For a previous name Amount, the label reads: The parameter "Amount" of type
                    // "<kind display name>" will be added. The suggestion's value is the kind
                    // itself, which SetValue recognises.
                    defaultSuggestions = defaultSuggestions.Concat(
                        new PredefinedValue($@"The parameter ""{argument.PreviousParameterValue.PreviousName}"" of type ""{kind.DisplayName}"" will be added",
                            kind.Icon, kind)
                    );
                }
            }

            return defaultSuggestions;
        }

        public override CommandResult SetValue(IObject obj, object propValue)
        {
            // A kind value means the add-parameter suggestion was picked.
            if (propValue is AbstractObjectKind)
            {
                var argument = WrappedObject as Argument;
                // The parameter is recreated under its previous name with the argument value's
                // type, or with the eSpace's Text type when the value has none.
                argument.ParentInputParametersConsumer.ParametersProvider.AddNewParameter(argument.PreviousParameterValue.PreviousName, argument.Value.Type == null ? BasicTypes.GetTextType(argument.OwnerESpace) : argument.Value.Type.Type);
                // Returns null here without going through the base set.
                return null;
            }

            return base.SetValue(obj, propValue);
        }

        protected override CommandResult OnAfterSetValue(object value, CommandResult result)
        {
            // Clearing the value deletes the wrapped element and drops the reference to it.
            if (value == null)
            {
                WrappedObject.Delete();
                WrappedObject = null;
            }

            return result;
        }

        #region IChildObjectPropertyDescriptor
        public override PropertyDescriptor ParentPropertyDescriptor { get; }
        #endregion

        public override string GetDescriptionOverride(IObject obj, string original)
        {
            return _description;
        }

        readonly string _description;

        public override bool ShowEditors(IObject obj)
        {
            return false;
        }

        public override bool ShowDimmed(IObject obj)
        {
            return true;
        }

        /// <summary>
        /// Never a ghost: the row always stands for an existing element.
        /// </summary>
        public override bool IsGhostPropertyDescriptor => false;

        public CollectionIndex CollectionIndex => CollectionIndex.UnavailableParameterElement;

        private readonly int? _indentation;

        /// <summary>
        /// The indentation given at construction, when there is one, overrides the base class
        /// indentation.
        /// </summary>
        public override int Indentation => _indentation.HasValue ? _indentation.Value : base.Indentation;
    }
}
