/*
 * Adapts the email screen model node to the IEmail interface and supplies the node's tree
 * metadata. Each explicit interface member forwards to the class's own properties, setters or
 * factories, and exposes child collections through lazily-read sequence adapters. The Description
 * and Subject setters share one pattern: compare, take the write lock, record the field change,
 * assign, then raise a property update. Type-to-collection lookups tell tree searches which child
 * collections can hold a given kind of object, either anywhere beneath or as immediate children.
 * Merge ordering, the cached property descriptor list, name lookup and validation extend the base
 * node's behaviour with this node's own members.
 */
using BridaNia.Model;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using static BridaNia.Model.Enumerations.CultureExtensions;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;

namespace ServiceStudio.Model {
	public static partial class NRNodes {
		public sealed partial class EmailScreen : AbstractWebContentNode, BridaNia.Model.UI.IEmail, IInputParametersProvider {
			/// <summary>
			/// Cache for the Properties getter; it stays null until the first read, which builds
			/// and stores the array.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;

			#region IEmail methods

			/// <summary>
			/// Converts the interface key to an object key and builds a serializable input
			/// parameter owned by this screen.
			/// </summary>
			BridaNia.Model.IInputParameter BridaNia.Model.UI.IEmail.CreateInputParameter(String name, BridaNia.Model.IKey key)  {
				return new Variables.SerializableInputParameter(this, AbstractObject.ToObjectKey(key), name);
			}

			BridaNia.Model.ILocalVariable BridaNia.Model.UI.IEmail.CreateLocalVariable(string name, BridaNia.Model.IKey key) {
				return new Variables.LocalVariable(this, AbstractObject.ToObjectKey(key), name);
			}

			/// <summary>
			/// Builds a widget of the requested type through ModelFactory, with this screen as
			/// owner and the converted key.
			/// </summary>
			T BridaNia.Model.UI.IEmail.CreateWidget<T>(string name, BridaNia.Model.IKey key) {
				return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);
			}

			BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.UI.IEmail.InputParameters {
				get {
					// The lambda reads this.InputParameters each time the adapter asks for it, so
					// the adapter follows a replaced collection instead of holding the one present
					// now; the c => c converter hands each element back as its interface type.
					return new SequenceOfModelObjects<BridaNia.Model.IInputParameter, Variables.SerializableInputParameter>(() => this.InputParameters, c => c);
				}
			}

			BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.UI.IEmail.LocalVariables {
				get {
					return new SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => this.LocalVariables, c => c);
				}
			}

			BridaNia.Model.ISequence<BridaNia.Model.UI.IWidget> BridaNia.Model.UI.IEmail.Widgets {
				get {
					// Exposes only top-level widgets; the adapter reads the Widgets collection
					// lazily in the same way as the input parameter adapter.
					return new SequenceOfModelObjects<BridaNia.Model.UI.IWidget, NRWebWidgets.AbstractTopLevelWidget>(() => this.Widgets, c => c);
				}
			}

			/// <summary>
			/// These audit members simply forward to the class's own properties, so any rules in
			/// those setters apply when callers use the interface.
			/// </summary>
			string BridaNia.Model.UI.IEmail.CreatedBy {
				get {
					return this.CreatedBy;
				}
				set {
					this.CreatedBy = value;
				}
			}

			string BridaNia.Model.UI.IEmail.Description {
				get {
					return this.Description;
				}
				set {
					this.Description = value;
				}
			}

			string BridaNia.Model.UI.IEmail.LastMergedBy {
				get {
					return this.LastMergedBy;
				}
				set {
					this.LastMergedBy = value;
				}
			}

			DateTime BridaNia.Model.UI.IEmail.LastMergedDate {
				get {
					return this.LastMergedDate;
				}
				set {
					this.LastMergedDate = value;
				}
			}

			string BridaNia.Model.UI.IEmail.LastModifiedBy {
				get {
					return this.LastModifiedBy;
				}
				set {
					this.LastModifiedBy = value;
				}
			}

			DateTime BridaNia.Model.UI.IEmail.LastModifiedDate {
				get {
					return this.LastModifiedDate;
				}
				set {
					this.LastModifiedDate = value;
				}
			}

			string BridaNia.Model.UI.IEmail.Name {
				get {
					return this.Name;
				}
				set {
					// The name goes through SetName rather than a direct assignment.
					this.SetName(value);
				}
			}

			BridaNia.Model.IExpression BridaNia.Model.UI.IEmail.Subject {
				get {
					// Returns the stored expression object itself as an IExpression; the interface
					// gives no setter, so changes arrive as text through SetSubject.
					return Subject;
				}
			}

			void BridaNia.Model.UI.IEmail.SetSubject(String value) {
				// This call resolves to the class's own single-argument overload taking text, not
				// to the two-argument expression setter in this file.
				this.SetSubject(value);
			}

			#endregion

			T BridaNia.Model.IFlowNode.CreateMetadata<T>(String name, String managedBy) {
				// Metadata gets no key; managedBy is passed to the factory as the sole extra
				// constructor argument.
				return ModelFactory.Create<T>(this, null, name, new Object[] { managedBy });
			}

			void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, String id, String value) {
				// The interface culture enum is converted to a CultureInfo before reaching the
				// class's translation method.
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void BridaNia.Model.IFlowNode.SetTranslationBehavior(String id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
				CreateOrUpdateTranslationBehavior(id, behavior);
			}


			public sealed override AbstractWebContentNodeKind AbstractWebContentNodeKind {
				get {
					// Every email screen reports the same shared kind instance for the Kind type.
					return AbstractWebContentNodeKind<EmailScreen.Kind>.Instance;
				}
			}

			//
			// Description
			//
			private void SetDescription(String value, SetReason reason) {
				// The value is normalised before the comparison, so a value that differs only in
				// what the helper normalises counts as unchanged and records nothing.
				value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
				// String equality compares by value; an equal value skips the lock, the change
				// record and the update notification.
				if (_description != value) {
					// The lock spans the change record, the assignment and the notification, and
					// the finally releases it even if the notification throws.
					EnterWriteLock();
					try {
						// The change is recorded while the field still holds the old value; moving
						// this after the assignment would hand the recorder the new value through
						// the getter.
						Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
						_description = value;
						OnPropertyUpdate(DescriptionPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			//
			// Subject
			//
			private void SetSubject(AbstractExpression value, SetReason reason) {
				// Reference equality, so a different expression object with the same text still
				// counts as a change and is recorded.
				if (!Object.ReferenceEquals(_subject, value)) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _subjectGetter, _subjectSetter, SubjectPropertyDescriptor.PropertyCSharpType);
						_subject = value;
						// When SkipPropertyUpdate says so, only the notification is suppressed;
						// the field is still replaced and the change still recorded.
						if (!SkipPropertyUpdate(value)) {
							OnPropertyUpdate(SubjectPropertyMetadata);
						}
					} finally {
						ExitWriteLock();
					}
				}
			}

			public String Description {
				get {
					return _description;
				}
				set {
					// Property assignments always go through SetDescription with the
					// PropertyChanged reason, so normalisation and change recording apply.
					this.SetDescription(value, SetReason.PropertyChanged);
				}
			}
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) {
				// Double dispatch: the visitor's overload for EmailScreen is chosen from the
				// static type here.
				visitor.Visit(this);
			}
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				if (typeof(Type) == typeof(AbstractStyleSheet)) {
					yield return StyleSheetCollectionMetadata;
				} else if (typeof(Type) == typeof(AbstractVariable)) {
					// Variables may sit directly in local variables or input parameters, or nested
					// somewhere under a widget, so all three are yielded.
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(AbstractWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(Argument)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(CustomEventHandler)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(CustomProperty)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(ExtendedEvent)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(ExtendedProperty)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IClientPlaceholderWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(ICustomEventsConsumer)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(ICustomObject)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IHtmlElementWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IIfWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IInputOrOutputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IInputParametersConsumer)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IInputParametersProvider)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IIntermediateObject)) {
					// Intermediate objects may be found in every collection listed here, including
					// metadata and links, which few other types reach.
					yield return MetadataCollectionMetadata;
					yield return StyleSheetCollectionMetadata;
					yield return LinksCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
					yield return LocalVariablesCollectionMetadata;
					yield return StyleSheetCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return LinksCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return StyleSheetCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithTypeConversions)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IPlaceholderWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IReferableWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IReferedByName)) {
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IReferenceableElement)) {
					yield return StyleSheetCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IWatchable)) {
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(Links.Navigation)) {
					yield return LinksCollectionMetadata;
				} else if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(NRWebWidgets.CustomWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					yield return InputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(WebStyleSheet)) {
					yield return StyleSheetCollectionMetadata;
				} else {
					// No collection is yielded for an unlisted type; the only work is this check
					// on the type.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				if (typeof(Type) == typeof(AbstractStyleSheet)) {
					yield return StyleSheetCollectionMetadata;
				} else if (typeof(Type) == typeof(AbstractVariable)) {
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(AbstractWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IClientPlaceholderWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(ICustomEventsConsumer)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(ICustomObject)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IHtmlElementWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IIfWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IInputOrOutputParameter)) {
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IInputParametersConsumer)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return MetadataCollectionMetadata;
					// Only metadata and style sheets are yielded here, while the nested lookup for
					// this type also lists links, variables, parameters and widgets.
					yield return StyleSheetCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
					yield return LocalVariablesCollectionMetadata;
					yield return StyleSheetCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return LinksCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return StyleSheetCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithWritableName)) {
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IPlaceholderWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IReferableWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(IReferedByName)) {
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IReferenceableElement)) {
					yield return StyleSheetCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
					yield return LocalVariablesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IWatchable)) {
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(Links.Navigation)) {
					yield return LinksCollectionMetadata;
				} else if (typeof(Type) == typeof(NRWebWidgets.CustomWidget)) {
					yield return WidgetsCollectionMetadata;
				} else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					yield return InputParametersCollectionMetadata;
				} else if (typeof(Type) == typeof(WebStyleSheet)) {
					yield return StyleSheetCollectionMetadata;
				} else {
					// As in the nested lookup, unlisted types yield nothing and only pass through
					// this check.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			public ISSSequence<Variables.SerializableInputParameter> InputParameters {
				get {
					return _inputParameters;
				}
				// Replacing the collection records the change only when a different instance is
				// assigned; no property update is raised here.
				private set {
					if (!object.ReferenceEquals(_inputParameters, value)) {
						Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
						_inputParameters = value;
					}
				}
			}

			internal override void MergeSequencesOrder() {
				// The base merge runs first, then this node adds the ordering of its own input
				// parameter collection.
				base.MergeSequencesOrder();

				// The cast throws an InvalidCastException if the matched foreign object is not an
				// EmailScreen.
				EmailScreen currentMatch = (EmailScreen)Match.ForeignObject;

				if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.InputParameters)) {
					// A null collection is skipped; a true result from MergeOrderWith means the
					// order changed and listeners are told that children moved.
					if (InputParameters != null && InputParameters.MergeOrderWith(currentMatch.InputParameters)) {
						OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
					}
				}
			}
			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					// Fixed order of the eight child collections, with the subject expression also
					// treated as a child collection.
					yield return TextResourcesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return StyleSheetCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
					yield return SubjectCollectionMetadata;
				}
			}
			public override IEnumerable<PropertyDescriptor> Properties {
				get {
					// The list is built once, so base properties are taken as they stand at the
					// first read; ToArray stops the Concat from re-running on every later read.
					if (properties == null) {
						properties = base.Properties.Concat(
							DescriptionPropertyDescriptor,
							SubjectPropertyDescriptor
							)
						.ToArray();
					}

					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(String name) {
				// Names are compared with ordinal, case-sensitive string equality, and this node's
				// two descriptors are checked before the base, so they win over a base descriptor
				// of the same name.
				if (name == DescriptionPropertyDescriptor.Name) {
					return DescriptionPropertyDescriptor;
				}
				if (name == SubjectPropertyDescriptor.Name) {
					return SubjectPropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
				// Base checks run first; every message from each check goes to the same addMessage
				// callback.
				base.ValidateProperties(addMessage);
				// Description longer than 2000 characters produces a verify message through
				// addMessage.
				DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
				SubjectPropertyDescriptor.Validate(this, addMessage);
			}
		}
	}
}
