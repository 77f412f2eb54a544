/*
 * Models two web widget events: a link click event that carries an HTTP-style Method, a Validation
 * mode and a ConfirmationMessage expression, and a built-in OnChange Ajax event. LinkOnClick
 * stores its three properties in backing fields and moves them through binary undo serialization,
 * XML attributes or child elements, merging from a matched foreign model, and a refresh step that
 * keeps Method and Validation consistent after user edits. Its property descriptors live in static
 * lists built lazily on first use and shared by all instances. Those lists are ordered once,
 * through CustomizePropertiesOrder, before they are cached. OnChange adapts its arguments,
 * metadata, text resources and destination to the IBuiltinEvent and IOnChange interfaces,
 * dispatches visitors, and answers which child collections may hold children of a given type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Model;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Enumerations;
using Method = BridaNia.Model.Implementation.Enumerations.Method;
using Validation = BridaNia.Model.Implementation.Enumerations.Validation;
using BridaNia.Model.UI.Web.Events;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using System.Diagnostics;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.Expressions;

namespace ServiceStudio.Model
{
    public static partial class WebWidgetEvents
    {
        #region LinkOnClick
        /// <summary>
        /// The LinkOnClick event triggers when a link is clicked or pressed.
        /// </summary>
        public sealed partial class LinkOnClick : AbstractSubmitWidgetOnClickEvent, BridaNia.Model.UI.Web.Events.ILinkOnClick
        {
            /// <summary>
            /// Static cache of the descriptors this class declares itself. It is built on the first
            /// read of SpecificPropertyCollection and then shared by every instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Static cache of the descriptors taken from the base event: Destination and the
            /// Arguments children wrapper. It is built inside PropertyCollection under the type
            /// lock.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Static cache of the full ordered descriptor list: inherited entries, then specific
            /// ones, reordered by CustomizePropertiesOrder. It is built once and returned to every
            /// instance afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Constructors
            #region Main constructor

            /// <summary>
            /// Forwards a Link parent to the IParent constructor, so a link-owned event goes
            /// through the same locking, default initialization and OnAfterInit path.
            /// </summary>
            public LinkOnClick(
                WebWidgets.Link parent
                ):this((IParent<WebWidgetEvents.LinkOnClick>)parent)
            {
            }

            /// <summary>
            /// Base constructor that will set the given parent and set the properties to their default value.
            /// <param name="parent">
            /// Parent of the current object.
            /// </param>
            /// </summary>
            /// <remarks>
            /// Within this constructor, the follow steps should happen: 
            /// 1. Call base method with the correct parameters.
            /// 2. Initialize default values for all properties that weren't set.
            /// 3. Call AfterInit method.
            /// </remarks>
            [ModelAPIConstructorAttribute]
            public LinkOnClick (
                    IParent<LinkOnClick> parent)
              : base(parent.AsAbstractObject)
            
            {
                // The write lock covers both default initialization and OnAfterInit. The finally
                // block releases it even when either call throws.
                EnterWriteLock();
                try
                {
                    // Runs before OnAfterInit, so after-init logic already sees Method and
                    // Validation replaced with their defaults wherever they were still Undefined.
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
    /// <summary>
    /// Private constructor with just the <see cref="ObjectKey"/> set.
    /// </summary>
    /// <param name="key">Object Key</param>
            private LinkOnClick(ObjectKey key)
              : base(key)
            {
            }
            #endregion

            #region Undo constructor

            /// <summary>
            /// Constructor used to restore the value of all properties when undo deletes an instance of this object.
            /// </summary>
            /// <param name="reader">
            /// Original values of all the object's properties.
            /// </param>
            public LinkOnClick(IUndoDeserializer reader):base(reader)
            {
                // Reads straight into the backing fields, bypassing the Method and Validation
                // property setters. The order Method, Validation, ConfirmationMessage matches the
                // order Serialize writes them after the base data, so inserting a property means
                // changing both places at the same position.
                reader.Read<BridaNia.Model.Implementation.Enumerations.Method>(out this._method);
                reader.Read<BridaNia.Model.Implementation.Enumerations.Validation>(out this._validation);
                reader.Read<AbstractExpression>(out this._confirmationMessage);
            }
            #endregion

            #endregion

            #region Serialization
            /// <summary>
            /// Writes the base data first, then each of the three properties only when the writer's
            /// ShouldSerialize accepts its metadata. The write order is the one the undo
            /// constructor reads back.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if(writer.ShouldSerialize(MethodPropertyMetadata))
                {
                    writer.Write(_method);
                }
                if(writer.ShouldSerialize(ValidationPropertyMetadata))
                {
                    writer.Write(_validation);
                }
                if(writer.ShouldSerialize(ConfirmationMessagePropertyMetadata))
                {
                    writer.Write(_confirmationMessage);
                }
            }
            #region Xml Serialization

            /// <summary>
            /// Method and Validation are always read as enum attributes. ConfirmationMessage is
            /// read from an attribute only when the loader reports that the expression is not
            /// stored as a child element; in the element case InnerLoadChildren loads it instead.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _method = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.Method>(MethodPropertyMetadata);
                _validation = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.Validation>(ValidationPropertyMetadata);
                if(!loader.LoadExpressionOrSQLExpressionAsElement(ConfirmationMessagePropertyMetadata))
                {
                    // The attribute holds text while the field holds an AbstractExpression, so the
                    // value goes through SetConfirmationMessage inside ExecuteDuringLoadOrImport
                    // instead of being assigned to _confirmationMessage directly.
                    ExecuteDuringLoadOrImport(() => SetConfirmationMessage(loader.GetString(ConfirmationMessagePropertyMetadata)));
                }
            }

            /// <summary>
            /// Mirrors LoadPropertyAttributes. Method and Validation are written as attributes when
            /// ShouldSave allows it; ConfirmationMessage is written as an attribute only when it is
            /// not saved as a child element.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if(saver.ShouldSave(this, MethodPropertyMetadata))
                {
                    saver.AddAttribute(MethodPropertyMetadata, _method);
                }
                if(saver.ShouldSave(this, ValidationPropertyMetadata))
                {
                    saver.AddAttribute(ValidationPropertyMetadata, _validation);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(ConfirmationMessagePropertyMetadata))
                {
                    if(saver.ShouldSave(this, ConfirmationMessagePropertyMetadata))
                    {
                        saver.AddAttribute(ConfirmationMessagePropertyMetadata, _confirmationMessage);
                    }
                }
            }

            /// <summary>
            /// Second half of expression loading. After the base children, the ConfirmationMessage
            /// collection is loaded only when the expression is stored as an element, which matches
            /// the attribute branch skipped in LoadPropertyAttributes.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(ConfirmationMessagePropertyMetadata))
                {
                    loader.LoadChildren(this, ConfirmationMessagePropertyDescriptor.CollectionIndex);
                }

            }

            /// <summary>
            /// Saves the confirmation message as a child element only when element form is chosen
            /// and ShouldSave agrees. For a given answer from
            /// SaveExpressionOrSQLExpressionAsElement, this and the attribute branch in
            /// SavePropertyAttributes write the value in at most one form.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(ConfirmationMessagePropertyMetadata) && saver.ShouldSave(this, ConfirmationMessagePropertyMetadata))
                {
                    saver.SaveChild(ConfirmationMessagePropertyMetadata, ConfirmationMessagePropertyDescriptor.CollectionIndex, ConfirmationMessage);
                }
            }
            #endregion

            #endregion

            #region Public members


            partial void InitializeDefaultValues();

            /// <summary>
            /// This method is used to initialize all property values based on the property metadata.            
            /// </summary>
            /// <remarks>
            /// Called by the constructor to set initial values of all properties that are not set during construction.
            /// Only properties with a default value are initialized. 
            /// </remarks>
            partial void InitializeDefaultValues()
            {
                // Replaces only Undefined values, so a Method or Validation already set before
                // this runs is kept. For example, a fresh event whose Method is Undefined receives
                // MethodDefaultValue, while one already set to POST stays POST.
                if (Method == BridaNia.Model.Implementation.Enumerations.Method.Undefined)
                {
                    Method = MethodDefaultValue;
                }
                if (Validation == BridaNia.Model.Implementation.Enumerations.Validation.Undefined)
                {
                    Validation = ValidationDefaultValue;
                }

            }

            #endregion

            /// <summary>
            /// After a merge, raises OnPropertyUpdate for each of the three properties that wasSet
            /// reports as merged. This happens after the base class has raised events for its own
            /// properties.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(MethodPropertyMetadata))
                {
                    OnPropertyUpdate(MethodPropertyMetadata);
                }
                if (wasSet(ValidationPropertyMetadata))
                {
                    OnPropertyUpdate(ValidationPropertyMetadata);
                }
                if (wasSet(ConfirmationMessagePropertyMetadata))
                {
                    OnPropertyUpdate(ConfirmationMessagePropertyMetadata);
                }
            }

            /// <summary>
            /// Copies Method and Validation from the matched foreign object, tagged
            /// SetReason.Merge, unless MergeExtensions.SkipProperty says to keep the local value.
            /// Skipped properties are added to skippedProperties so the caller knows which ones
            /// were left alone.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                

                // The cast requires Match.ForeignObject to be a LinkOnClick; any other type throws
                // InvalidCastException before either property is merged.
                LinkOnClick foreignObject = (LinkOnClick)this.Match.ForeignObject;
                if (MergeExtensions.SkipProperty(Match, MethodPropertyMetadata))
                {
                    skippedProperties.Add(MethodPropertyMetadata);
                }
                else
                {
                    SetMethod(foreignObject.Method, SetReason.Merge);
                }                
                                                
                if (MergeExtensions.SkipProperty(Match, ValidationPropertyMetadata))
                {
                    skippedProperties.Add(ValidationPropertyMetadata);
                }
                else
                {
                    SetValidation(foreignObject.Validation, SetReason.Merge);
                }                
                                
            }
            
            /// <summary>
            /// ConfirmationMessage is merged here rather than in MergeRegularProperties because it
            /// is an expression object whose references must be mapped from the foreign model to
            /// the local one.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions( skippedProperties);
                LinkOnClick foreignObject = (LinkOnClick)this.Match.ForeignObject;
                
                // SkipProperty also receives the foreign expression itself, which is null when the
                // foreign side has no confirmation message or there is no foreign object.
                if (MergeExtensions.SkipProperty(Match, ConfirmationMessagePropertyMetadata, foreignObject?.ConfirmationMessage))
                {
                    skippedProperties.Add(ConfirmationMessagePropertyMetadata);
                }
                else
                {
                    // Copies the foreign expression into this object, passing each referenced
                    // object through MatchTree.ForeignToLocal so that the copy refers to local
                    // objects instead of foreign ones.
                    AbstractExpression.SetExpression(this, ConfirmationMessagePropertyDescriptor, foreignObject.ConfirmationMessage, (o) => this.MatchTree.ForeignToLocal((AbstractObject)o));
                    if (foreignObject.ConfirmationMessage != null)
                    {
                        // When an expression was copied, the new local expression takes over the
                        // foreign expression's Match and is set as that match's LocalObject. This
                        // links the pair for the merge steps that follow.
                        this.ConfirmationMessage.Match = foreignObject.ConfirmationMessage.Match;
                        this.ConfirmationMessage.Match.LocalObject = this.ConfirmationMessage;
                    }
                
                }
            }


			/// <summary>
			/// After the base resources, visits the confirmation message's text resources only when
			/// a message exists and the object kind reports translation resources for the
			/// ConfirmationMessage property.
			/// </summary>
			internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (ConfirmationMessage != null && this.AbstractObjectKind.HasTranslationResources(
                    this, TextResourceType.Property, "ConfirmationMessage", ConfirmationMessage))
                {
                    this.ConfirmationMessage.ApplyToTextResources(action);
                }  
            }


			/// <summary>
			/// Creates the scope entry for this object in the context of a scope chain.
			/// </summary>
			/// <param name="parent">
			/// Parent scope of where this entry should be installed.
			/// </param>
			/// <param name="context">
			/// Context object of the scope entry.
			/// </param>
			/// <returns>
			/// The scope entry for this object.
			/// </returns>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				// Each call returns a new LinkOnClickScopeEntry under the given parent scope and
				// context, with this event as its object.
				return new LinkOnClickScopeEntry(parent, context, this);
			}

			/// <summary>
			/// The top-level scope cache for this event is a LinkOnClickScopeCache bound to this
			/// instance.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new LinkOnClickScopeCache(this);
			}

           
            #region Protected members

            /// <summary>
            /// Builds the three own descriptors once, in the order Method, Validation,
            /// ConfirmationMessage, and returns the same static list on every later call.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> { MethodPropertyDescriptor, ValidationPropertyDescriptor, ConfirmationMessagePropertyDescriptor };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Collection of all the property descriptors.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object, so callers arriving concurrently at first use
                    // build and share one inherited list and one combined list.
                    lock (typeof(WebWidgetEvents.LinkOnClick))
                    {
                        if (inheritedProperties == null)
                        {
                            // The inherited part is fixed to Destination plus an Arguments
                            // children wrapper. CustomizePropertiesOrder looks this wrapper up by
                            // CollectionIndex.Arguments and needs it to be present.
                            inheritedProperties = new List<IPropertyDescriptor> { AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments") };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The list is reordered before it is cached, so every later caller
                            // gets the customized order without recomputing it.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Validation becomes read-only whenever Method is ReplaceCurrent. RefreshState also
            /// forces Validation to None in that case, so the user cannot edit a value that is
            /// being pinned.
            /// </summary>
            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                if (base.PropertyIsReadOnly(prop))
                {
                    return true;
                }
                return prop == ValidationPropertyDescriptor && Method == Method.ReplaceCurrent;
            }

            /// <summary>
            /// Refresh the state of this aspect.
            /// </summary>
            /// <param name="reason">Reason to refresh this aspect.</param>
            /// <param name="wasSet">Delegate used to determine if a property was explicit set.</param>
            /// <param name="additionalDataGetter">Provides additional information for the import.</param>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // The base refresh runs first; the steps below react only to properties that
                // wasSet reports as explicitly set.
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(MethodPropertyMetadata))
                {
                    // Whenever Method was set, ReplaceCurrent resets Validation to None, and the
                    // argument and destination caches below are invalidated for every Method
                    // value.
                    if (Method == BridaNia.Model.Implementation.Enumerations.Method.ReplaceCurrent)
                    {
                        Validation = Validation.None;
                    }

                    // Each argument that has a value drops its cached self-verification result, so
                    // it is checked again under the new Method.
                    Arguments.Where(arg => arg.Value != null).Apply(arg => arg.Value.InvalidateSelfVerifyCache());
                    // When the destination is a screen action, its cached is-called-by-Ajax
                    // results are invalidated recursively, because those results are not refreshed
                    // by anything else here.
                    if (Destination is Flows.WebScreenAction webScreenAction)
                    {
                        webScreenAction.RecursiveInvalidateIsCalledByAjaxCaches();
                    }
                }

                // Runs only when the user changed Destination. A screen action with Ajax refreshes
                // forces POST. Any other executable web destination keeps its Method, except that
                // ReplaceCurrent is reset to Undefined.
                if (wasSet(AbstractSubmitWidgetOnClickEvent.DestinationPropertyMetadata) && reason == RefreshReason.RefreshedByUser)
                {
                    var destination = (Destination as IExecutableWebDestination);
                    if (destination != null)
                    {
                        if (destination is Flows.WebScreenAction localAction && localAction.HasAjaxRefreshes)
                        {
                            Method = Method.POST;
                        }
                        else if (Method == Method.ReplaceCurrent)
                        {
                            Method = Method.Undefined;
                        }
                    }
                    else if (Method == Method.Undefined)
                    {
                        // Reached when Destination is not an IExecutableWebDestination (including
                        // null) and Method is Undefined. Method becomes ReplaceCurrent only if no
                        // argument has a parameter with a non-constant DB type and Destination is
                        // not the parent's owner. For example, with no arguments and a destination
                        // elsewhere, Method becomes ReplaceCurrent.
                        if (!Arguments.Any(arg => arg.Parameter != null && arg.Parameter.Type != null && !arg.Parameter.Type.IsConstantDbType())
                            && Destination != GetParent().Owner)
                        {
                            Method = Method.ReplaceCurrent;
                        }
                    }
                }
            }
            #endregion

             #region Private methods

            /// <summary>
            /// Gets the HTML method of this event.
            /// </summary>
            /// <returns>HTML method of this event bound to its property.</returns>
            public override BridaNia.Model.Implementation.Enumerations.Method GetMethod()
            {
                // Exposes the Method property through the base event's contract, so shared
                // submit-event code can read it without knowing this class.
                return Method;
            }

            /// <summary>
            /// Gets this instance's method property descriptor.
            /// </summary>
            /// <returns>Method property descriptor.</returns>
            public override PropertyDescriptor GetMethodPropertyDescriptor()
            {
                // Returns the static Method descriptor, letting base code refer to this class's
                // Method property by descriptor.
                return MethodPropertyDescriptor;
            }

            /// <summary>
            /// After the base ordering, applies two MoveAfter steps in sequence: first pairing
            /// Destination with ConfirmationMessage, then the Arguments wrapper with Destination.
            /// The second step works on the result of the first, so swapping the two lines changes
            /// the final order.
            /// </summary>
            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                base.CustomizePropertiesOrder(properties);

                // First throws InvalidOperationException when the list has no Arguments wrapper.
                // PropertyCollection always adds one to the inherited list before calling this
                // method.
                var childrenWrapperPropertyDescriptor = properties.OfType<ChildrenWrapperPropertyDescriptor>()
                    .First(p => p.CollectionIndex == BridaNia.Model.Implementation.CollectionIndex.Arguments);

                properties.MoveAfter(AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor, ConfirmationMessagePropertyDescriptor);
                properties.MoveAfter(childrenWrapperPropertyDescriptor, AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor);
            }
            #endregion

            /// <summary>
            /// Static accessors for the Method backing field that read and write _method directly,
            /// without going through the Method property.
            /// </summary>
            private static readonly Func<LinkOnClick, BridaNia.Model.Implementation.Enumerations.Method> _methodGetter = obj => obj._method;

            private static readonly Action<LinkOnClick, BridaNia.Model.Implementation.Enumerations.Method> _methodSetter = (obj, val) => obj._method = val;

            /// <summary>
            /// Same direct field access for the Validation backing field, _validation.
            /// </summary>
            private static readonly Func<LinkOnClick, BridaNia.Model.Implementation.Enumerations.Validation> _validationGetter = obj => obj._validation;

            private static readonly Action<LinkOnClick, BridaNia.Model.Implementation.Enumerations.Validation> _validationSetter = (obj, val) => obj._validation = val;

        // Static metadata: Method
          
          public static readonly PropertyMetadata MethodPropertyMetadata = new PropertyMetadata(
                "Method",
                "Method",
                false,
                "Method.Navigate",
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                  null);
        // Static metadata: Validation
          
          public static readonly PropertyMetadata ValidationPropertyMetadata = new PropertyMetadata(
                "Validation",
                "Validation",
                false,
                "Validation.None",
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                  null);
        // Static metadata: ConfirmationMessage
        
        public static readonly PropertyMetadata ConfirmationMessagePropertyMetadata = new PropertyMetadata(
              "ConfirmationMessage",
              "ConfirmationMessage",
              false,
              String.Empty,
              true,
              false,
              false,
              false,
              false,
              false,
              false,
              false,
              false,
              false,
              false,
              false,
              false,
              false,
                null);

            /// <summary>
            /// Same direct field access for the confirmation message's backing field,
            /// _confirmationMessage.
            /// </summary>
            private static readonly Func<LinkOnClick, AbstractExpression> _confirmationMessageGetter = obj => obj._confirmationMessage;

            private static readonly Action<LinkOnClick, AbstractExpression> _confirmationMessageSetter = (obj, val) => obj._confirmationMessage = val;
        
        // Collection metadata
        public static readonly CollectionMetadata ConfirmationMessageCollectionMetadata = new CollectionMetadata(
            BridaNia.Model.Implementation.CollectionIndex.ConfirmationMessage,
            "ConfirmationMessage",
            false,
            false,
            false,
            true,
            false,
            false,
            false,
            null,
            null,
            false,
            typeof(ServiceStudio.Expressions.AbstractExpressionKind),
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false);

        // Property descriptors for all the non inherited properties
            /// <summary>
            /// Non Inherited Property Descriptor: Method
            /// </summary>
            public static EnumPropertyDescriptor <LinkOnClick, BridaNia.Model.Implementation.Enumerations.Method> MethodPropertyDescriptor = 
              new EnumPropertyDescriptor<LinkOnClick, BridaNia.Model.Implementation.Enumerations.Method>(
                new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.EnumValue,
                    "Method",
                    "Method",
                    null,
                    null,
                    false, false, false, true, true, false, false,
                    (obj) => ((WebWidgetEvents.LinkOnClick)obj).MethodDefaultValue,
                    null),
                (o) => MethodPropertyMetadata,
                obj => obj.Method,
                (obj, val) => obj.Method = val);
    
            /// <summary>
            /// Non Inherited Property Descriptor: Validation
            /// </summary>
            public static EnumPropertyDescriptor <LinkOnClick, BridaNia.Model.Implementation.Enumerations.Validation> ValidationPropertyDescriptor = 
              new EnumPropertyDescriptor<LinkOnClick, BridaNia.Model.Implementation.Enumerations.Validation>(
                new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.EnumValue,
                    "Validation",
                    "Validation",
                    null,
                    null,
                    false, false, false, true, true, false, false,
                    (obj) => ((WebWidgetEvents.LinkOnClick)obj).ValidationDefaultValue,
                    null),
                (o) => ValidationPropertyMetadata,
                obj => obj.Validation,
                (obj, val) => obj.Validation = val);
    
            /// <summary>
            /// Non Inherited Property Descriptor: ConfirmationMessage
            /// </summary>
            public static ExpressionPropertyDescriptor<WebWidgetEvents.LinkOnClick> ConfirmationMessagePropertyDescriptor =
                new ExpressionPropertyDescriptor<WebWidgetEvents.LinkOnClick>(
                  new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Object,
                    "ConfirmationMessage",
                    "Confirmation Message",
                    null,
                    null,
                    false, false, false, true, true, true, false,
                    (obj) => null,
                    null),
                  (o) => WebWidgetEvents.LinkOnClick.ConfirmationMessagePropertyMetadata,
                  (obj) => obj.ConfirmationMessage,
                  null,
                  null,
                  BridaNia.Model.Implementation.CollectionIndex.ConfirmationMessage,
                  WebWidgetEvents.LinkOnClick.ConfirmationMessagePropertyMetadata,
                  false);
}
#endregion

        #region OnChange
        /// <summary>
        /// The OnChange event triggers when a change is made to the user input.
        /// </summary>
        public sealed partial class OnChange : AbstractBuiltinAjaxEvent, BridaNia.Model.UI.Web.Events.IOnChange
        {
            /// <summary>
            /// Exposes Arguments through IBuiltinEvent by filtering with OfType, so any element
            /// that does not implement IArgument is left out rather than causing an error.
            /// </summary>
            IEnumerable<IArgument> IBuiltinEvent.Arguments
            {
                get
                {
                    return Arguments.OfType<IArgument>();
                }
            }

            /// <summary>
            /// Wraps the Metadata collection in a SequenceOfModelObjects. It passes a delegate that
            /// reads this.Metadata rather than the collection itself, together with an identity
            /// mapping.
            /// </summary>
            ISequence<IMetadata> IBuiltinEvent.Metadata
            {
                get
                {
                    return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
                }
            }

            IEnumerable<ITextResource> IBuiltinEvent.TextResources
            {
                get
                {
                    // A null TextResources owner or a null Resources list both produce an empty
                    // sequence, so interface callers never receive null.
                    var translationResourcesOwner = this.TextResources;
                    return translationResourcesOwner?.Resources ?? Enumerable.Empty<ITextResource>(); 
                }
            }

            T IBuiltinEvent.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates metadata of type T with this event as the owner, passing the given name
                // and managedBy values and null as the second argument.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void IBuiltinEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the interface's Culture enum to a CultureInfo before delegating to the
                // model's own translation method.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IBuiltinEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #region IOnChange Members

            BridaNia.Model.IObject BridaNia.Model.UI.Web.Events.IOnChange.Destination
            {   
                get
                {
                    return (BridaNia.Model.IObject)Destination;
                }

                set
                {
                    // The incoming IObject is converted with TryCast to IExecutableWebDestination
                    // before assignment, and the property name "Destination" is passed along with
                    // it.
                    Destination = this.TryCast<IExecutableWebDestination>(value, "Destination");
                }
            }
            #endregion

            #region Public members

            public sealed override AbstractBuiltinAjaxEventKind AbstractBuiltinAjaxEventKind
            {
                get
                {
                    // Returns the single shared kind instance for OnChange instead of creating a
                    // new one per event.
                    return WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.OnChange.Kind>.Instance;
                }
            }

            public IParent<WebWidgetEvents.OnChange> Parent
            {
                get
                {
                    // Casts the generic parent to IParent<OnChange>, so the parent object must
                    // implement that interface for this property to work.
                    return (IParent<WebWidgetEvents.OnChange>)GetParent();
                }
            }

            public sealed override void Execute(ParentDependentAction action)
            {
                // Double dispatch: the action receives both the typed parent and this event, so it
                // can pick a behavior for this exact pairing.
                action.Execute(Parent, this);
            }

            /// <summary>
            /// Used for creating a visitor. This is a method from the Visitable pattern and is used by <see cref="Visitor"/>
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor)
            {
                // Calls the Visit overload for OnChange, which is chosen at compile time from this
                // concrete type.
                visitor.Visit(this);
            }

            /// <summary>
            /// Used for creating a recursive visitor. This is a method from the Visitable pattern and is used by <see cref="RecursiveVisitor"/>
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Calls the OnEnter overload for OnChange; the visitor's result decides how the
                // recursive walk continues.
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Used for creating a recursive visitor. This is a method from the Visitable pattern and is used by <see cref="RecursiveVisitor"/>
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// This method returns the possible collections enums of children of a given type.
            /// </summary>
            /// <typeparam name="Type">The type of the possible children.</typeparam>
            /// <returns>An enum of <see cref="CollectionMetadata"/> of the possible collections for the given type.</returns>
            /// <remarks>
            /// Derived objects must implement this method by returning all the possible collections of children of a given type.
            /// Thoses collections coulb be in the children of this object as well as in children of children and so on.
            /// This method is used as an optimization by the serializer. </remarks>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                
                // Each recognized type yields its collections and stops. Most types map only to
                // Arguments, while IIntermediateObject also yields Metadata, listed before
                // Arguments. Because this is an iterator, none of these checks run until the
                // result is enumerated. For example, asking for Argument yields only
                // ArgumentsCollectionMetadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    
                    yield break;
                }
                
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    
                    yield break;
                }
                
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    
                    yield break;
                }
                
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    
                    yield break;
                }
                
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    
                    yield break;
                }
                // Reached only for a type matched by none of the checks above. The method then
                // yields nothing, and the call runs only if enumeration gets this far.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// This method returns the possible collections enums of children of a given type that are 
            /// directly in children collections of this element.
            /// </summary>
            /// <typeparam name="Type">The type of the possible children.</typeparam>
            /// <returns>An enum of <see cref="CollectionMetadata"/> of the possible collections for the given type or empty if there are 
            /// no such children.</returns>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() 
            {
                // For every listed type, gives the same answers as
                // GetCollectionsThatMayHaveChildrenOfType, including Metadata first for
                // IIntermediateObject.
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    
                    yield break;
                }
                
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    
                    yield break;
                }
                
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    
                    yield break;
                }
                
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    
                    yield break;
                }
                
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    
                    yield break;
                }
                // As in the indirect version, an unmatched type yields nothing and is handed to
                // CheckIfTypeIsInTypesForESpaceElementSelector when enumeration reaches this
                // point.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// This method returns the child collection of this object.
            /// </summary>
            /// <returns>An enum of the  <see cref="CollectionMetadata"/> of the child collections.</returns>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Yields the three child collections in a fixed order: TextResources,
                    // Arguments, then Metadata.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    
                }
            }

            #endregion
        }
        #endregion
    }
}
