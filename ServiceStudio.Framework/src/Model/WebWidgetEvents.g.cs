using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.ModelFeatures;
using BridaNia.Model.UI.Web.Events;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
namespace ServiceStudio.Model
{
    public static partial class WebWidgetEvents
    {
        public sealed partial class ButtonOnClick :
        AbstractSubmitWidgetOnClickEvent,
        IBuiltinEvent
        {
            private AbstractExpression _confirmationMessage;
            private static readonly Func<ButtonOnClick, Method> _methodGetter;
            private static readonly Func<ButtonOnClick, Validation> _validationGetter;
            private static readonly Func<ButtonOnClick, AbstractExpression> _confirmationMessageGetter;
            private static readonly Action<ButtonOnClick, Method> _methodSetter;
            private static readonly Action<ButtonOnClick, Validation> _validationSetter;
            private static readonly Action<ButtonOnClick, AbstractExpression> _confirmationMessageSetter;
            public static readonly PropertyMetadata MethodPropertyMetadata;
            public static readonly PropertyMetadata ValidationPropertyMetadata;
            public static readonly PropertyMetadata ConfirmationMessagePropertyMetadata;
            public static readonly CollectionMetadata ConfirmationMessageCollectionMetadata;
            internal static readonly EnumPropertyDescriptor<ButtonOnClick, global::BridaNia.Model.Implementation.Enumerations.Method> MethodPropertyDescriptor;
            internal static readonly EnumPropertyDescriptor<ButtonOnClick, global::BridaNia.Model.Implementation.Enumerations.Validation> ValidationPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<ButtonOnClick> ConfirmationMessagePropertyDescriptor;
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            // GetCollectionsThatMayHaveChildrenOfType<Type> and GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>

            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            // Collections properties

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return ConfirmationMessageCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == ConfirmationMessagePropertyDescriptor.CollectionIndex)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == ConfirmationMessagePropertyDescriptor.CollectionIndex)
                {
                    return Collections.ToSSSequence(ConfirmationMessage);
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == ConfirmationMessagePropertyDescriptor.CollectionIndex)
                {
                    return ConfirmationMessage == null;
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            //ExpressionProperties

            public AbstractExpression ConfirmationMessage { get { return _confirmationMessage; } }

            public void SetConfirmationMessage(string value)
            { AbstractExpression.SetExpression(this, ConfirmationMessagePropertyDescriptor, value); }

            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return ConfirmationMessageCollectionMetadata;
                }
            }

            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == ConfirmationMessagePropertyDescriptor.CollectionIndex)
                {
                    return ConfirmationMessage;
                }
                else
                {
                    return base.GetExpression(expressionIndex);
                }
            }

            protected sealed override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ConfirmationMessagePropertyDescriptor)
                {
                    ConfirmationMessage.MustNotBeSet();

                    SetConfirmationMessage(child, SetReason.PropertyChanged);

                    OnAfterChildAdded(child);
                    return;
                }

                base.AddExpression(child);
            }

            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ConfirmationMessagePropertyDescriptor)
                {
                    ConfirmationMessage.MustBeSet();

                    SetConfirmationMessage(null, SetReason.PropertyChanged);

                    return;
                }

                base.RemoveExpression(child);
            }

            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ConfirmationMessagePropertyDescriptor)
                {
                    return ConfirmationMessageCollectionMetadata;
                }

                return base.GetExpressionCollectionId(child);
            }

            // GetRequiredExpressionTypes

            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                if (exprProperty.AsPropertyDescriptor == ConfirmationMessagePropertyDescriptor)
                {
                    return new RequiredTypes(OwnerESpace,
                                             TypeKind.Text);
                }

                return base.GetRequiredExpressionTypes(exprProperty);
            }

            public global::BridaNia.Model.Implementation.Enumerations.Method MethodDefaultValue
            {
                get { return global::BridaNia.Model.Implementation.Enumerations.Method.Submit; }
            }

            public global::BridaNia.Model.Implementation.Enumerations.Validation ValidationDefaultValue
            {
                get { return global::BridaNia.Model.Implementation.Enumerations.Validation.Server; }
            }

            #region PropertyDescriptors, CollectionMetadataDescriptors, TranslationResourcesGetter and Private members

            static ButtonOnClick()
            {
                // Private members

                _methodGetter = (obj) => obj._method;
                _methodSetter = (obj, val) => obj._method = val;

                _validationGetter = (obj) => obj._validation;
                _validationSetter = (obj, val) => obj._validation = val;

                MethodPropertyMetadata = new PropertyMetadata("Method", "Method", false, "Method.Submit", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                ValidationPropertyMetadata = new PropertyMetadata("Validation", "Validation", false, "Validation.Server", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                ConfirmationMessagePropertyMetadata = new PropertyMetadata("ConfirmationMessage", "ConfirmationMessage", false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                _confirmationMessageGetter = (obj) => obj._confirmationMessage;
                _confirmationMessageSetter = (obj, val) => obj._confirmationMessage = val;
                ConfirmationMessageCollectionMetadata = new CollectionMetadata(CollectionIndex.ConfirmationMessage, "ConfirmationMessage", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

                // Reflection
                var methodGetter = (Func<ButtonOnClick, global::BridaNia.Model.Implementation.Enumerations.Method>)(obj => obj.Method);
                var methodSetter = (Action<ButtonOnClick, global::BridaNia.Model.Implementation.Enumerations.Method>)((obj, val) => obj.Method = val);
                var validationGetter = (Func<ButtonOnClick, global::BridaNia.Model.Implementation.Enumerations.Validation>)(obj => obj.Validation);
                var validationSetter = (Action<ButtonOnClick, global::BridaNia.Model.Implementation.Enumerations.Validation>)((obj, val) => obj.Validation = val);
                // Expression Property Descriptor
                var confirmationMessageGetter = (Func<ButtonOnClick, AbstractExpression>)(obj => obj.ConfirmationMessage);
                
                MethodPropertyDescriptor =
                new EnumPropertyDescriptor<ButtonOnClick, global::BridaNia.Model.Implementation.Enumerations.Method>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Method, "Method", "Method", null, null, false, false, false, true, true, false, false, o => ((ButtonOnClick)o).MethodDefaultValue), o => MethodPropertyMetadata, methodGetter, methodSetter);
                ValidationPropertyDescriptor =
                new EnumPropertyDescriptor<ButtonOnClick, global::BridaNia.Model.Implementation.Enumerations.Validation>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Method, "Validation", "Validation", null, null, false, false, false, true, true, false, false, o => ((ButtonOnClick)o).ValidationDefaultValue), o => ValidationPropertyMetadata, validationGetter, validationSetter);
                ConfirmationMessagePropertyDescriptor =
                new ExpressionPropertyDescriptor<ButtonOnClick>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ConfirmationMessage, "ConfirmationMessage", "Confirmation Message", null, null, false, false, false, true, true, true, false, o => null), o => ConfirmationMessagePropertyMetadata, confirmationMessageGetter, null, null, CollectionIndex.ConfirmationMessage, ConfirmationMessagePropertyMetadata, false);
              
            }
            private void InitializeDefaultValues()
            {
                if (Method == default(global::BridaNia.Model.Implementation.Enumerations.Method))
                    Method = MethodDefaultValue;
                if (Validation == default(global::BridaNia.Model.Implementation.Enumerations.Validation))
                    Validation = ValidationDefaultValue;
            }
            #endregion

            public ButtonOnClick(WebWidgets.Button parent) : this((IParent<ButtonOnClick>)parent)
            { }

            [ModelAPIConstructorAttribute]
            public ButtonOnClick(IParent<ButtonOnClick> parent)
            : base(parent.AsAbstractObject)
            {
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                { ExitWriteLock(); }
            }

            #region Members

            private ButtonOnClick(ObjectKey key)
            : base(key)
            {
                //No additional operations
            }

            //button_deserializingConstructor
            public ButtonOnClick(IUndoDeserializer reader)
            : base(reader)
            {
                reader.Read(out _method);
                reader.Read(out _validation);
                reader.Read(out _confirmationMessage);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(MethodPropertyMetadata))
                    writer.Write(_method);
                if (writer.ShouldSerialize(ValidationPropertyMetadata))
                    writer.Write(_validation);
                if (writer.ShouldSerialize(ConfirmationMessagePropertyMetadata))
                    writer.Write(_confirmationMessage);
            }

            // button_loadPropertyAttributes
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _method = loader.GetEnum<global::BridaNia.Model.Implementation.Enumerations.Method>(MethodPropertyMetadata);
                _validation = loader.GetEnum<global::BridaNia.Model.Implementation.Enumerations.Validation>(ValidationPropertyMetadata);

                if (!loader.LoadExpressionOrSQLExpressionAsElement(ConfirmationMessagePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(new Action(() => SetConfirmationMessage(loader.GetString(ConfirmationMessagePropertyMetadata))));
                }
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, MethodPropertyMetadata))
                    saver.AddAttribute(MethodPropertyMetadata, _method);
                if (saver.ShouldSave(this, ValidationPropertyMetadata))
                    saver.AddAttribute(ValidationPropertyMetadata, _validation);

                if (!saver.SaveExpressionOrSQLExpressionAsElement(ConfirmationMessagePropertyMetadata))
                {
                    if (saver.ShouldSave(this, ConfirmationMessagePropertyMetadata))
                        saver.AddAttribute(ConfirmationMessagePropertyMetadata, _confirmationMessage);
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.LoadExpressionOrSQLExpressionAsElement(ConfirmationMessagePropertyMetadata))
                {
                    loader.LoadChildren(this, ConfirmationMessagePropertyDescriptor.CollectionIndex);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(ConfirmationMessagePropertyMetadata))
                {
                    if (saver.ShouldSave(this, ConfirmationMessagePropertyMetadata))
                    {
                        saver.SaveChild(ConfirmationMessagePropertyMetadata, ConfirmationMessagePropertyDescriptor.CollectionIndex, ConfirmationMessage);
                    }
                }
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
				base.CallEventsForMergedProperties(wasSet);
                if (wasSet(MethodPropertyMetadata))
                    OnPropertyUpdate(MethodPropertyMetadata);
                if (wasSet(ValidationPropertyMetadata))
                    OnPropertyUpdate(ValidationPropertyMetadata);
                if (wasSet(ConfirmationMessagePropertyMetadata))
                    OnPropertyUpdate(ConfirmationMessagePropertyMetadata);
            }

            // button_mergeProperties
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var foreign = (ButtonOnClick)Match.ForeignObject;

                if (MergeExtensions.SkipProperty(Match, MethodPropertyMetadata))
                {
                    skippedProperties.Add(MethodPropertyMetadata);
                }
                else
                {
                    SetMethod(foreign.Method, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(Match, ValidationPropertyMetadata))
                {
                    skippedProperties.Add(ValidationPropertyMetadata);
                }
                else
                {
                    SetValidation(foreign.Validation, SetReason.Merge);
                }
            }

            // button_mergeExpressions
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                var foreign = (ButtonOnClick)Match.ForeignObject;

                if (MergeExtensions.SkipProperty(Match, ConfirmationMessagePropertyMetadata, foreign?.ConfirmationMessage))
                {
                    skippedProperties.Add(ConfirmationMessagePropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, ConfirmationMessagePropertyDescriptor, foreign.ConfirmationMessage, MatchTree.ForeignToLocal);
                    if (foreign.ConfirmationMessage != null)
                    {
                        ConfirmationMessage.Match = foreign.ConfirmationMessage.Match;
                        ConfirmationMessage.Match.LocalObject = ConfirmationMessage;
                    }
                }
            }

            // button_applyToTextResources

            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                // expressions
                if (ConfirmationMessage != null)
                {
                    if (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "ConfirmationMessage", ConfirmationMessage))
                    {
                        ConfirmationMessage.ApplyToTextResources(action);
                    }
                }
            }

			// button_asScopeEntry

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {

                return new ButtonOnClickScopeEntry(parent, context, this);

            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ButtonOnClickScopeCache(this);
            }

            // button_createValueForDefaultPropertyOnDoubleClick

            public override bool CreateValueForDefaultPropertyOnDoubleClick
            {
                get { return true; }
            }

            // button_specificPropertyCollection
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                        specificProperties = new List<IPropertyDescriptor> {
                MethodPropertyDescriptor,
                ValidationPropertyDescriptor,
                ConfirmationMessagePropertyDescriptor };

                    return specificProperties;
                }
            }

            // button_propertyCollection
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(ButtonOnClick))
                    {
                        if (inheritedProperties == null)
                            inheritedProperties = new List<IPropertyDescriptor> { 
							DestinationPropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments") };

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            // button_propertyReadOnly
            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                if (base.PropertyIsReadOnly(prop))
                    return true;
                //Validation is set to None if Method is set to Stay in Page.
                return prop == ValidationPropertyDescriptor && Method == global::BridaNia.Model.Implementation.Enumerations.Method.StayInPage;
            }

            // button_refreshState
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(MethodPropertyMetadata))
                {
                    //Validation is set to None if Method is set to Stay in Page.
                    if (Method == global::BridaNia.Model.Implementation.Enumerations.Method.StayInPage)
                        Validation = global::BridaNia.Model.Implementation.Enumerations.Validation.None;

                    //The cache must be cleared because some internal functions may depend on the parameter being in the client or not
                    Arguments.Where(arg => arg.Value != null).Apply(arg => arg.Value.InvalidateSelfVerifyCache());
                }

                if (wasSet(DestinationPropertyMetadata) && reason == RefreshReason.Init)
                {
                    var destination = Destination as IExecutableWebDestination;
                    if (destination != null)
                    //When a new event is created with a destination the method must follow the destination properties (Validation and Ajax Refreshes) 
                    {
                        var screenAction = destination as Flows.WebScreenAction;
                        if (screenAction != null && screenAction.HasAjaxRefreshes)
                            Method = global::BridaNia.Model.Implementation.Enumerations.Method.Ajax;
                        else if (Method == global::BridaNia.Model.Implementation.Enumerations.Method.StayInPage)
                            Method = global::BridaNia.Model.Implementation.Enumerations.Method.Submit;
                    }
                    else if (Method == global::BridaNia.Model.Implementation.Enumerations.Method.Submit)
                    {

                        if (!Arguments.Any(arg => arg.Parameter != null && arg.Parameter.Type != null && !arg.Parameter.Type.IsConstantDbType()) && Destination != GetParent().Owner)
                            Method = global::BridaNia.Model.Implementation.Enumerations.Method.StayInPage;
                    }
                }
            }

            // override GetMethod

            public override global::BridaNia.Model.Implementation.Enumerations.Method GetMethod()
            { return Method; }

            // override GetMethodPropertyDescriptor

            public override PropertyDescriptor GetMethodPropertyDescriptor()
            { return MethodPropertyDescriptor; }

            #endregion
        }
    }
}
