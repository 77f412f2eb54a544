/*
 * Keeps the child slots of a reference web block and answers which of them can hold a given
 * element type. The slots are three ordered sequences, two unordered collections and four
 * single-valued children. Each slot's private setter records an undo step before it changes the
 * field. Two type-query methods map a requested type to the metadata of the slots that may hold
 * it, one wider and one for direct placement. MergeSequencesOrder aligns the three sequences with
 * the matched foreign block, and ChildCollections lists all nine slots in a fixed order.
 */
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;


namespace ServiceStudio.Model
{
   public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock,
      ServiceStudio.Model.Interfaces.IReferenceWebBlock
   {
      /// <summary>
      /// The sequence and collection slots start as empty containers rather than null, so a new
      /// block can be enumerated before anything is assigned; the single-valued slots below keep
      /// the default null until set.
      /// </summary>
      private ISSSequence<Variables.ReferenceSerializableInputParameter> _inputParameters = Collections.EmptySequence<Variables.ReferenceSerializableInputParameter>();
      private ISSSequence<Variables.ReferenceReferenceParameter> _referenceParameters = Collections.EmptySequence<Variables.ReferenceReferenceParameter>();
      private ISSCollection<Variables.ReferenceCustomRuntimeProperty> _customRuntimeProperties = Collections.EmptyCollection<Variables.ReferenceCustomRuntimeProperty>();
      /// <summary>
      /// The single-valued children each occupy one slot. They can be null, which is their state
      /// until a setter assigns them.
      /// </summary>
      private Variables.ReferenceValidRuntimeProperty _validRuntimeProperty;
      private JavaScript _javaScript;
      private ReferenceWebStyleSheet _styleSheet;
      /// <summary>
      /// Top-level widgets are kept as an ordered sequence. MergeSequencesOrder below reorders it
      /// together with the two parameter sequences.
      /// </summary>
      private ISSSequence<AbstractReferenceTopLevelWidget> _referenceWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
      /// <summary>
      /// Custom events are an unordered collection, so merging never reorders them.
      /// </summary>
      private ISSCollection<ReferenceWebBlockCustomEvent> _customEvents = Collections.EmptyCollection<ReferenceWebBlockCustomEvent>();
      private RichJavaScript _onRenderJavascript;
      #region IChildParent
      
      /// <summary>
      /// The debugger steps over this method. Inside it, the generic parameter is named Type and
      /// hides System.Type, so every typeof(Type) gives the caller's type argument.
      /// </summary>
      [DebuggerNonUserCode]
      public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
      {
         // Each test uses exact type equality, not assignability, so a subclass or implementer
         // that is not listed by name does not match its base branch. Because the listed types are
         // distinct, at most one branch can match. The yield break ends the enumeration right
         // after that branch's metadata. The order of yields inside a branch is the order callers
         // see.
         if (typeof(Type) == typeof(AbstractActionSignature))
         {
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(AbstractStyleSheet))
         {
            yield return StyleSheetCollectionMetadata;
            yield break;
         }
         // For AbstractVariable this wider query also yields CustomEventsCollectionMetadata, but
         // the direct variant below does not. The same extra slot appears in several branches that
         // the direct method handles with fewer entries, such as the parameter interfaces and
         // IObjectWithDefaultValue. For example, AbstractVariable gives five entries here and four
         // in the direct method.
         if (typeof(Type) == typeof(AbstractVariable))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(AbstractWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
         {
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent))
         {
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
         {
            yield return InputParametersCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
         {
            yield return InputParametersCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
         {
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         // IIntermediateObject yields five slots here: the three script and style slots plus
         // widgets and custom events. The direct variant yields only the first three.
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
         {
            yield return JavaScriptCollectionMetadata;
            yield return StyleSheetCollectionMetadata;
            yield return OnRenderJavascriptCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
         {
            yield return JavaScriptCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
         {
            yield return JavaScriptCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
         {
            yield return InputParametersCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
         {
            yield return JavaScriptCollectionMetadata;
            yield return OnRenderJavascriptCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
         {
            yield return InputParametersCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         // IReferenceElement is the only branch that pairs StyleSheetCollectionMetadata with the
         // variable and widget slots. It yields seven of the nine slots; only JavaScript and
         // OnRenderJavascript are missing.
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return StyleSheetCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParameter))
         {
            yield return ReferenceParametersCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         // AbstractInputParameter and the interfaces IInputParameter, IInputOrOutputParameter and
         // IParameter all yield the same pair here: input parameters, then custom events.
         if (typeof(Type) == typeof(Variables.AbstractInputParameter))
         {
            yield return InputParametersCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         // ReferenceGenericInputParameter yields only custom events, never the input-parameter
         // sequence. This type has no branch in the direct variant, so there it falls through to
         // the final check.
         if (typeof(Type) == typeof(Variables.ReferenceGenericInputParameter))
         {
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         // ReferenceSerializableInputParameter is the element type of InputParameters, and it
         // yields only that slot.
         if (typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter))
         {
            yield return InputParametersCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         // The fallback runs only when no branch matched. Because this is an iterator, it runs
         // when the caller first calls MoveNext, not when the method is called, and the sequence
         // then ends with no elements.
         CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      
      /// <summary>
      /// Same type dispatch as the method above, with exact equality and at most one matching
      /// branch. Several branches yield fewer slots here. For example, IInputParameter gives only
      /// InputParametersCollectionMetadata here, against two slots in the wider method. If the
      /// lists for a type are changed, both methods need to be checked together.
      /// </summary>
      [DebuggerNonUserCode]
      public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
      {
         if (typeof(Type) == typeof(AbstractActionSignature))
         {
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(AbstractStyleSheet))
         {
            yield return StyleSheetCollectionMetadata;
            yield break;
         }
         // AbstractVariable maps to the four variable slots only. Custom events are left out,
         // unlike in the wider method.
         if (typeof(Type) == typeof(AbstractVariable))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(AbstractWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
         {
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent))
         {
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         // Parameter-like types map only to the input-parameter sequence here. The custom-events
         // slot yielded by the wider method is dropped.
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
         {
            yield return InputParametersCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
         {
            yield return InputParametersCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
         {
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         // IIntermediateObject yields only the JavaScript, StyleSheet and OnRenderJavascript slots
         // here, in that order.
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
         {
            yield return JavaScriptCollectionMetadata;
            yield return StyleSheetCollectionMetadata;
            yield return OnRenderJavascriptCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
         {
            yield return JavaScriptCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
         {
            yield return JavaScriptCollectionMetadata;
            yield break;
         }
         // IObjectWithDefaultValue shrinks from three slots in the wider method to the
         // input-parameter slot alone.
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
         {
            yield return InputParametersCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
         {
            yield return JavaScriptCollectionMetadata;
            yield return OnRenderJavascriptCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield break;
         }
         // IObjectWithWritableName and IReferedByName still yield all six slots here, custom
         // events included. In contrast, IWatchable and IObjectWithPropertiesReferedByName drop
         // custom events in this method.
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
         {
            yield return InputParametersCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return StyleSheetCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParameter))
         {
            yield return ReferenceParametersCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield break;
         }
         // IWatchable yields five slots here and six in the wider method. The difference is
         // CustomEventsCollectionMetadata.
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
         {
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         // AbstractInputParameter maps to the input-parameter sequence alone, while the wider
         // method also lists custom events.
         if (typeof(Type) == typeof(Variables.AbstractInputParameter))
         {
            yield return InputParametersCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter))
         {
            yield return InputParametersCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
         {
            yield return ReferenceWidgetsCollectionMetadata;
            yield break;
         }
         // Any type without a branch reaches this call, including ReferenceGenericInputParameter.
         // As above, the call happens only on enumeration and yields nothing.
         CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      #endregion
      
      #region Properties
      
      /// <summary>
      /// The setter is private, so only code of this class can replace the whole sequence. The
      /// value is compared with != before anything is recorded, so assigning the current value
      /// creates no undo step. For example, setting the same instance twice records one change.
      /// </summary>
      public ISSSequence<Variables.ReferenceSerializableInputParameter> InputParameters
      {
         get
         {
            return _inputParameters;
         }
         private set
         {
            // A changed value first records an undo step through the getter and setter delegates,
            // then stores the value.
            if ((_inputParameters != value))
            {
               // This call comes before the assignment, so at the moment of the call the supplied
               // getter still reads the old sequence. Swapping the two lines would let the getter
               // observe the new value instead.
               Undo.Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
               _inputParameters = value;
            }
         }
      }
      
      public ISSSequence<Variables.ReferenceReferenceParameter> ReferenceParameters
      {
         get
         {
            return _referenceParameters;
         }
         private set
         {
            if ((_referenceParameters != value))
            {
               Undo.Operations.CreateChangeField(this, _referenceParametersGetter, _referenceParametersSetter);
               _referenceParameters = value;
            }
         }
      }
      
      public ISSCollection<Variables.ReferenceCustomRuntimeProperty> CustomRuntimeProperties
      {
         get
         {
            return _customRuntimeProperties;
         }
         private set
         {
            if ((_customRuntimeProperties != value))
            {
               Undo.Operations.CreateChangeField(this, _customRuntimePropertiesGetter, _customRuntimePropertiesSetter);
               _customRuntimeProperties = value;
            }
         }
      }
      
      /// <summary>
      /// Single-valued child slot. It follows the same record-then-assign rule as the sequence
      /// setters, and null is a possible value.
      /// </summary>
      public Variables.ReferenceValidRuntimeProperty ValidRuntimeProperty
      {
         get
         {
            return _validRuntimeProperty;
         }
         private set
         {
            // The comparison uses the != operator of the declared type before the undo step and
            // assignment.
            if ((_validRuntimeProperty != value))
            {
               Undo.Operations.CreateChangeField(this, _validRuntimePropertyGetter, _validRuntimePropertySetter);
               _validRuntimeProperty = value;
            }
         }
      }
      
      public JavaScript JavaScript
      {
         get
         {
            return _javaScript;
         }
         private set
         {
            if ((_javaScript != value))
            {
               Undo.Operations.CreateChangeField(this, _javaScriptGetter, _javaScriptSetter);
               _javaScript = value;
            }
         }
      }
      
      public ReferenceWebStyleSheet StyleSheet
      {
         get
         {
            return _styleSheet;
         }
         private set
         {
            if ((_styleSheet != value))
            {
               Undo.Operations.CreateChangeField(this, _styleSheetGetter, _styleSheetSetter);
               _styleSheet = value;
            }
         }
      }
      
      /// <summary>
      /// Same undo-then-assign pattern for the widget sequence. Replacing it swaps the whole
      /// container; it does not move individual widgets.
      /// </summary>
      public ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget> ReferenceWidgets
      {
         get
         {
            return _referenceWidgets;
         }
         private set
         {
            if ((_referenceWidgets != value))
            {
               Undo.Operations.CreateChangeField(this, _referenceWidgetsGetter, _referenceWidgetsSetter);
               _referenceWidgets = value;
            }
         }
      }
      
      /// <summary>
      /// Custom events follow the same pattern, but as a collection they take no part in
      /// MergeSequencesOrder.
      /// </summary>
      public ISSCollection<ReferenceWebBlockCustomEvent> CustomEvents
      {
         get
         {
            return _customEvents;
         }
         private set
         {
            if ((_customEvents != value))
            {
               Undo.Operations.CreateChangeField(this, _customEventsGetter, _customEventsSetter);
               _customEvents = value;
            }
         }
      }
      
      /// <summary>
      /// The last single-valued slot. It is listed last in ChildCollections.
      /// </summary>
      public RichJavaScript OnRenderJavascript
      {
         get
         {
            return _onRenderJavascript;
         }
         private set
         {
            if ((_onRenderJavascript != value))
            {
               Undo.Operations.CreateChangeField(this, _onRenderJavascriptGetter, _onRenderJavascriptSetter);
               _onRenderJavascript = value;
            }
         }
      }
      #endregion
      
      #region MergeSequencesOrder
      
      /// <summary>
      /// Reorders this block's three sequences to agree with the matched foreign block, after the
      /// base class has run its own reordering.
      /// </summary>
      internal override void MergeSequencesOrder()
      {
         // Base work runs first, so this override's sequence reordering happens after whatever the
         // base class reorders.
         base.MergeSequencesOrder();
         // Match.ForeignObject is cast directly. If it is not a ReferenceWebBlock, the cast throws
         // InvalidCastException before any sequence is touched.
         ReferenceWebBlock foreignElement = ((ReferenceWebBlock)(Match.ForeignObject));
         // Each sequence is reordered only when SkipProperty returns false for its collection
         // index. A skipped sequence keeps its current order and raises no update.
         if ((Merge.MergeExtensions.SkipProperty(Match, ((BridaNia.Model.Implementation.CollectionIndex)(85))) == false))
         {
            // A null local sequence is skipped. MergeOrderWith's return value decides whether
            // listeners are told. For example, if it returns false for an unchanged order, no
            // ChildMoved update is raised.
            if (((InputParameters != null) 
                        && InputParameters.MergeOrderWith(foreignElement.InputParameters)))
            {
               // Listeners get a ChildMoved notice for the input-parameter slot with null
               // arguments for the moved items, so they cannot tell which children moved.
               OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
         }
         // Reference parameters get the same skip check, null guard and conditional ChildMoved
         // notice, under their own collection index.
         if ((Merge.MergeExtensions.SkipProperty(Match, ((BridaNia.Model.Implementation.CollectionIndex)(168))) == false))
         {
            if (((ReferenceParameters != null) 
                        && ReferenceParameters.MergeOrderWith(foreignElement.ReferenceParameters)))
            {
               OnCollectionUpdate(ReferenceParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
         }
         // The widget sequence is handled last. The two collections and the four single-valued
         // slots have no order to merge and are not visited.
         if ((Merge.MergeExtensions.SkipProperty(Match, ((BridaNia.Model.Implementation.CollectionIndex)(107))) == false))
         {
            if (((ReferenceWidgets != null) 
                        && ReferenceWidgets.MergeOrderWith(foreignElement.ReferenceWidgets)))
            {
               OnCollectionUpdate(ReferenceWidgetsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
         }
      }
      
      #endregion
      
      #region AllCollections
      /// <summary>
      /// Lists all nine slots in declaration order. Enumeration is lazy and yields the same order
      /// on every pass, whether or not a slot is null or empty.
      /// </summary>
      public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
      {
         get
         {
            // Slots come in field order: the three variable kinds and the valid-runtime slot
            // first, then the script and style slots, widgets, custom events, and
            // OnRenderJavascript last.
            yield return InputParametersCollectionMetadata;
            yield return ReferenceParametersCollectionMetadata;
            yield return CustomRuntimePropertiesCollectionMetadata;
            yield return ValidRuntimePropertyCollectionMetadata;
            yield return JavaScriptCollectionMetadata;
            yield return StyleSheetCollectionMetadata;
            yield return ReferenceWidgetsCollectionMetadata;
            yield return CustomEventsCollectionMetadata;
            yield return OnRenderJavascriptCollectionMetadata;
         }
      }
      #endregion
   }
}
