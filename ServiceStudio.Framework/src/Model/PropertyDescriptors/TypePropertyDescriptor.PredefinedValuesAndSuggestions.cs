/*
 * Describes a type-valued property and builds the list of choices a user picks a type from. The
 * list starts with suggestions from type suggestion providers found among the siblings of the
 * edited object, or in the Prepare flow of its parent or screen. Then come the "Basic Types",
 * "Other", "Entity Identifiers", "Entities" and "Structures" categories; each is filtered by
 * TypeIsAllowedInProperty and added only when it has members. The public listing method then keeps
 * only real values that pass CanConvertToModel, which is how hidden types get dropped. The class
 * also resolves deferred type factories, decorates display names, and validates the chosen type's
 * definition.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;

using BasicTypes = ServiceStudio.Model.BasicTypes;
using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model.PropertyDescriptors {
    public sealed class TypePropertyDescriptor<ObjectType, TypeClass> : GeneralReferedByNamePropertyDescriptor<ObjectType, TypeClass>, ITypePropertyDescriptor
        where ObjectType : AbstractObject, Interfaces.IObjectWithPropertiesReferedByName
        where TypeClass : AbstractType {

        public TypePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, TypeClass> propertyGetter, Action<ObjectType, TypeClass> propertySetter, Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter) :
            base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter) {
        }

        /// <summary>
        /// A Func&lt;AbstractType&gt; is accepted without checks because ConvertToModel invokes it
        /// later. A value that is not a TypeClass, including null, is rejected. A type the user
        /// cannot see is accepted on an editable property only when the static AllowHiddenTypes
        /// switch allows it, unless that type is anonymous.
        /// </summary>
        protected override bool CanConvertToModel(ObjectType obj, object propValue) {
            if (propValue is Func<AbstractType>) {
                return true;
            }
            else if (!(propValue is TypeClass)) {
                return false;
            }
            else if (!obj.PropertyIsReadOnly(this) && !(propValue == null && obj.AsAbstractObject.PropertyIsOptional(this)) &&
                !((TypeClass) propValue).IsUserVisible && !(propValue is Interfaces.IAnonymousType)) {
                return global::ServiceStudio.Model.PropertyDescriptors.TypePropertyDescriptor.AllowHiddenTypes;
            }
            return true;
        }

        protected override Interfaces.IReferedByName ConvertToModel(ObjectType obj, object propValue) {
            // Deferred factories are invoked here, so the type is produced only when the value is
            // committed. Every other value goes through the base by-name lookup.
            if (propValue is Func<AbstractType> getTypeFunc) {
                return getTypeFunc();
            }
            return base.ConvertToModel(obj, propValue);
        }

        PropertyDescriptor ITypePropertyDescriptor.AsPropertyDescriptor => this;

        /// <summary>
        /// Always true, so a type property always offers a choice list regardless of providers.
        /// </summary>
        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj) {
            return true;
        }

        public override Type PropertyCSharpType => typeof(TypeClass);

        /// <summary>
        /// Starts from the eSpace's basic types and narrows them with filters applied in sequence.
        /// Generic and entity-identifier basic types stay visible only in debug mode. The unknown
        /// record and list types are always removed. The result is ordered by kind Order, and the
        /// sort is stable, so equal kinds keep their source order.
        /// </summary>
        private static IEnumerable<AbstractType> GetBasicTypes(Interfaces.IObject context) {

            IEnumerable<AbstractType> basicTypes = context.AsAbstractObject.OwnerESpace.BasicTypes;

            if (!Runtime.Instance.DebugMode) {
                basicTypes = basicTypes.Where(type => !(type is AbstractGenericType) &&
                    !(type is BasicTypes.EntityIdentifier) && !(type is BasicTypes.LongIntegerEntityIdentifier) && !(type is BasicTypes.TextEntityIdentifier));
            }

            basicTypes = basicTypes.Where(type => !(type is BasicTypes.UnknownRecord) && !(type is BasicTypes.UnknownRecordList) && !(type is BasicTypes.UnknownList));

            var entityAttribute = context as AbstractEntityAttribute;

            // Identifier attributes may only use types whose underlying type appears in
            // ValidIdentifierTypes.
            if (entityAttribute != null && entityAttribute.IsIdentifierAttribute) {
                basicTypes = basicTypes.Where(type => AbstractEntityAttribute.ValidIdentifierTypes.Contains(type.UnderlyingType));
            }

            if (context is Interfaces.ICustomObject) {
                basicTypes = basicTypes.Where(type => !(type is Interfaces.IEntityReferenceType));
            }

            // A local variable inside an email screen only gets types that can have a default
            // value for the variable's kind.
            if (context is Variables.LocalVariable &&
                ((PluginAPI.Model.IModelObject) context).IsOrIsInside<NRNodes.EmailScreen>()) {
                basicTypes = basicTypes.Where(type => type.CanHaveDefaultValue(((Interfaces.IObject) context).AsAbstractObject.AbstractObjectKind));
            }

            return basicTypes.OrderBy(type => type.AbstractObjectKind.Order);
        }

        /// <summary>
        /// OfType drops basic types that the generic TypeClass cannot hold. BasicTypes.Object is
        /// offered only when showObjectType is set.
        /// </summary>
        private static IEnumerable<TypeClass> GetBasicTypesForSuggestions(AbstractObject obj, bool showObjectType) {
            IEnumerable<TypeClass> typesForSuggestions = GetBasicTypes(obj).OfType<TypeClass>();
            if (!showObjectType) {
                typesForSuggestions = typesForSuggestions.Where(type => !(type is BasicTypes.Object));
            }

            typesForSuggestions = typesForSuggestions.Where(obj.TypeIsAllowedInProperty);
            return typesForSuggestions;
        }

        /// <summary>
        /// IsSubclassOf is strict, so this yields structures only when TypeClass is a proper base
        /// of AbstractStructure. If TypeClass is AbstractStructure itself, the result is empty.
        /// </summary>
        private IEnumerable<TypeClass> GetStructuresForSuggestions(AbstractObject obj) {
            var eSpace = obj.OwnerESpace;
            if (typeof(AbstractStructure).IsSubclassOf(typeof(TypeClass))) {
                IEnumerable<TypeClass> types;
                // Inside a custom client, structures come from that client's subtree instead of
                // the whole eSpace.
                var customClient = obj is Model.Interfaces.ICustomObject theCustomObj ? CustomClient.GetCustomClientParent(theCustomObj) : null;
                if(customClient != null) {
                    types = ((AbstractObject) (object) customClient).GetAllChildrenOfType<AbstractStructure>().Cast<TypeClass>();
                } else {
                    types = eSpace.GetAllChildrenOfType<AbstractStructure>().Cast<TypeClass>();
                }

                // Ordering by the element itself uses the default comparer of TypeClass.
                return types.OrderBy(type => type);
            }

            return Enumerable.Empty<TypeClass>();
        }

        /// <summary>
        /// Same strict base-class test as for structures, but it always reads entities from the
        /// whole eSpace.
        /// </summary>
        private IEnumerable<TypeClass> GetEntitiesForSuggestions(AbstractObject obj) {
            var eSpace = obj.OwnerESpace;
            if (typeof(AbstractEntity).IsSubclassOf(typeof(TypeClass))) {
                return eSpace.GetAllChildrenOfType<AbstractEntity>().Cast<TypeClass>().OrderBy(type => type);
            }

            return Enumerable.Empty<TypeClass>();
        }

        /// <summary>
        /// Yields nothing inside a custom client. Three cases apply: an attribute of a static
        /// entity gets only identifiers of static entities not restricted in queries; an object
        /// that is not an attribute gets all identifiers; any other attribute gets identifiers of
        /// entities not restricted in queries.
        /// </summary>
        private static IEnumerable<TypeClass> GetEntityIdentifierTypesForSuggestions(AbstractObject obj) {
            var isCustomClient = obj is Model.Interfaces.ICustomObject theCustomObj && CustomClient.GetCustomClientParent(theCustomObj) != null;
            var eSpace = obj.OwnerESpace;
            if (typeof(EntityIdentifierType).IsSubclassOf(typeof(TypeClass)) && !isCustomClient) {
                var entityAttribute = obj as AbstractEntityAttribute;

                if (entityAttribute is { } && entityAttribute.GetParent().IsStaticEntity) {
                    return eSpace
                        .GetAllChildrenOfType<EntityIdentifierType>()
                        .Where(entityId => entityId.Parent.IsStaticEntity && !entityId.Parent.IsRestrictedInQueries)
                        .Cast<TypeClass>()
                        .OrderBy(type => type);
                } else if(entityAttribute == null) {
                    return eSpace
                        .GetAllChildrenOfType<EntityIdentifierType>()
                        .Cast<TypeClass>()
                        .OrderBy(type => type);
                }
                else {
                    return eSpace
                        .GetAllChildrenOfType<EntityIdentifierType>()
                        .Where(entityId => !entityId.Parent.IsRestrictedInQueries)
                        .Cast<TypeClass>()
                        .OrderBy(type => type);
                }
            }

            return Enumerable.Empty<TypeClass>();
        }

        /// <summary>
        /// An iterator, so nothing is computed until enumerated. Each placeholder is yielded only
        /// when TypeClass can hold it, for example when TypeClass is ListType or one of its bases
        /// for the list placeholder.
        /// </summary>
        private static IEnumerable<AbstractType> GetOtherSuggestions(AbstractObject obj, bool showListType, bool showRecordType) {
            var eSpace = obj.OwnerESpace;
            var isCustomClient = obj is Model.Interfaces.ICustomObject theCustomObj && CustomClient.GetCustomClientParent(theCustomObj) != null;

            if (showListType && typeof(TypeClass).IsAssignableFrom(typeof(ListType))) {
                // virtual _UnknownList type
                yield return BasicTypes.GetUnknownListType(eSpace);
            }
            if(showRecordType && !isCustomClient && typeof(TypeClass).IsAssignableFrom(typeof(AnonymousStructure))) {
                // virtual _UnknownRecord type
                yield return BasicTypes.GetUnknownRecordType(eSpace);
            }
        }

        /// <summary>
        /// Category headers are not real values and pass through. Each real value must survive
        /// CanConvertToModel, which assumes obj is an ObjectType.
        /// </summary>
        public IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(Interfaces.IObject obj, bool showListType, bool showObjectType, bool showBasicTypes, bool showRecordType) {
            return this.InnerGetPredefinedValuesIgnoringProviders(obj, showListType, showObjectType, showBasicTypes, showRecordType)
                       .Where(value => !value.IsRealValue || this.CanConvertToModel((ObjectType) obj, value.Object));
        }

        /// <summary>
        /// Builds the list in display order: provider suggestions first, then the fixed categories,
        /// with each header placed just before its members.
        /// </summary>
        private IEnumerable<PredefinedValue> InnerGetPredefinedValuesIgnoringProviders(Interfaces.IObject obj, bool showListType, bool showObjectType, bool showBasicTypes, bool showRecordType) {
            List<PredefinedValue> result = new List<PredefinedValue>();

            // First, suggestions from children
            AbstractObject parent = obj.AsAbstractObject.GetParent();

            // Client actions have no parent and it's not possible to find children suggestions in them
            if(!(obj is Model.Interfaces.ICustomObject theCustomObj && CustomClient.GetCustomClientParent(theCustomObj) != null) && !(parent is ESpace)) {
                // Suggestions from every scope are gathered first, then sorted together under a
                // single header.
                List<PredefinedValue> suggestions = new List<PredefinedValue>();
                List<AbstractObject> parentsList = new List<AbstractObject>();
                // A parent without a Prepare facility is used directly. A parent whose Preparation
                // is null contributes no scope at all.
                if(!(parent is Interfaces.IObjectWithPreparation parentWithPreparation)) {
                    // The Prepare flow doesn't exist yet. No need to calculate ScreenInput/ScreenOutputs from the parent
                    parentsList.Add(parent);
                } else if(parentWithPreparation is { Preparation: not null }) {
                    // The Prepare flow exists. Calculate ScreenInput/ScreenOutputs from Prepare in the parent's scope
                    parentsList.Add(parentWithPreparation.Preparation.AsAbstractObject);
                }
                // A screen action flow can add a second scope, the owning screen's Prepare, after
                // its own.
                if (parent is Flows.AbstractScreenActionFlow screenActionFlow) {
                    // Actions don't have a Prepare flow
                    // Calculate ScreenInput/ScreenOutputs from Prepare in Screen's scope
                    if (screenActionFlow.GetParent() is Interfaces.IObjectWithPreparation screenWithPrepare && screenWithPrepare.Preparation != null) {
                        parentsList.Add(screenWithPrepare.Preparation.AsAbstractObject);
                    }
                }

                // The edited object is excluded so it never suggests its own type. The inner
                // lambda parameter p shadows the loop variable and refers to each provider.
                foreach (AbstractObject p in parentsList) {
                    p.GetAllChildrenOfType<Interfaces.ITypeSuggestionsProvider>()
                     .Where(p => p != obj)
                     .Apply(p => suggestions.AddRange(p.GetTypeSuggestions<TypeClass>(showListType, obj.UseClientEntitiesPreferably())));
                }

                // The header is added only when there is at least one suggestion, and entries are
                // sorted by display text.
                if (suggestions.Any()) {
                    result.Add(SuggestionsCategory);
                    result.AddRange(suggestions.OrderBy(s => s.StringRepresentation));
                }
            }

            // The types sequence is enumerated twice, once by Any and once by AddRange, and each
            // entry is wrapped through ToPresenter.
            void addTypes(AbstractObject parentObj, string categoryName, IEnumerable<AbstractType> categoryTypes) {
                var types = categoryTypes.Where(parentObj.TypeIsAllowedInProperty);
                if (types.Any()) {
                    result.Add(PredefinedValue.CreateCategory(categoryName));
                    result.AddRange(types.Select(type => ToPresenter(parentObj, type)));
                }
            }

            var currObj = obj.AsAbstractObject;
            if (showBasicTypes) {
                addTypes(currObj, "Basic Types", GetBasicTypesForSuggestions(currObj, showObjectType));

                // An email-screen local variable stops after basic types, so Other, Entity
                // Identifiers, Entities and Structures are all skipped.
                if (obj is Variables.LocalVariable && ((PluginAPI.Model.IModelObject) obj).IsOrIsInside<NRNodes.EmailScreen>()) {
                    return result;
                }

                addTypes(currObj, "Other", GetOtherSuggestions(currObj, showListType, showRecordType));

                addTypes(currObj, "Entity Identifiers", GetEntityIdentifierTypesForSuggestions(currObj));
            } else {
                // Without basic types, entity identifiers are also left out; only the placeholder
                // types precede entities and structures.
                addTypes(currObj, "Other", GetOtherSuggestions(currObj, showListType, showRecordType));
            }

            // Entities and then structures always close the list when they have members.
            addTypes(currObj, "Entities", GetEntitiesForSuggestions(currObj));
            addTypes(currObj, "Structures", GetStructuresForSuggestions(currObj));
            // We don't add the 'Client Actions' category, because a Client Action can only have a
            // reference to another *client* action. Those are suggested in the category 'Built-Ins' when
            // the context is inside a Client Action object.

            return result;
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(Interfaces.IObject obj, global::ServiceStudio.PluginAPI.Model.IContext context) {
            // JSONDeserialize turns off basic types and the record placeholder. The object flag
            // then has no effect, because it is only read for basic types.
            if (obj is Nodes.JSONDeserialize) {
                return this.GetPredefinedValuesIgnoringProviders(obj, true, true, false, false);
            }

            return this.GetPredefinedValuesIgnoringProviders(obj, true, true, true, true);
        }

        /// <summary>
        /// Returns the sequence unchanged so each category header stays directly above its own
        /// members, as built.
        /// </summary>
        protected override IEnumerable<PredefinedValue> SortPredefinedValues(IEnumerable<PredefinedValue> predefinedValues) {
            return predefinedValues;
        }

        /// <summary>
        /// Outside the choice list, a TypeClass shows its DisplayName. Inside the list, the base
        /// representation is used and then decorated.
        /// </summary>
        protected override string GetStringRepresentation(Interfaces.IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo) {
            string typeDisplayName;
            if (!forPredefinedValue && propValue is TypeClass typePropValue) {
                typeDisplayName = typePropValue.DisplayName;
            }
            else {
                typeDisplayName = base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
            }

            if (forPredefinedValue) {
                var eSpace = obj.AsAbstractObject.OwnerESpace;
                // Placeholders are matched by reference and get a trailing "...". For example, a
                // placeholder shown as "List" becomes "List...".
                if (ReferenceEquals(propValue, BasicTypes.GetUnknownListType(eSpace)) || ReferenceEquals(propValue, BasicTypes.GetUnknownRecordType(eSpace))) {
                    typeDisplayName = typeDisplayName + "...";
                }
                else if (propValue != null && !((AbstractObject) propValue).IsUserVisible) {
                    typeDisplayName += " (Hidden)";
                }
            }

            return typeDisplayName;
        }

        void ITypePropertyDescriptor.Validate(Interfaces.IObject obj, Action<VerifyMessage> addMessage, bool recursive) {
            // Forwards the untyped interface call by casting obj to ObjectType.
            this.Validate((ObjectType) obj, addMessage, recursive);
        }

        /// <summary>
        /// An empty value produces no messages.
        /// </summary>
        public void Validate(ObjectType obj, Action<VerifyMessage> addMessage, bool recursive = true) {
            TypeClass value = (TypeClass) this.GetValue(obj);
            if (this.IsEmpty(obj, value)) {
                return;
            }
            // With recursion, addMessage is wrapped so only the first message is forwarded. The
            // captured flag first suppresses every later message from the nested checks.
            if (recursive) {
                Action<VerifyMessage> origAddMessage = addMessage;
                bool first = true;
                addMessage = delegate (VerifyMessage msg) {
                    if (first) {
                        first = false;
                        origAddMessage(msg);
                    }
                };
            }

            // The type validates its own definition and reports against this property.
            value.ValidateTypeDefinition(obj, this, addMessage, recursive);
        }
    }
}
