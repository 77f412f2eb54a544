/*
 * Supplies default enter and exit hooks for walking model objects, with one pair per model type.
 * Each typed hook casts its argument to its parent type and calls that type's hook. The calls
 * climb the type hierarchy until they reach the AbstractObject pair, where OnEnter returns
 * VisitorResult.Continue and OnExit does nothing. A derived visitor overrides the hook for
 * whichever level of the hierarchy it cares about, and every more specific type without its own
 * override lands there. The static type of the argument fixes at compile time which overload runs,
 * so the caller picks the entry point of each chain.
 */
using System.Diagnostics;

using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model {
	public abstract partial class RecursiveVisitor {
		/// <summary>
		/// Defaults to false for every visitor, and a derived visitor overrides this property to
		/// report true to the code that reads it. None of the hooks in this class consults it, so
		/// changing it alters no hook's result.
		/// </summary>
		public virtual bool NeedsChildrenInOrder => false;

		/// <summary>
		/// Root of every OnEnter chain: all typed overloads in this class eventually forward here,
		/// so with no overrides any model object gets VisitorResult.Continue. Overriding this one
		/// method changes the default for every type at once, unless a more specific override stops
		/// the chain before it arrives. A caller holding an object typed only as AbstractObject
		/// reaches this overload directly and skips every typed override. DebuggerNonUserCode makes
		/// the debugger step over these forwarding hooks.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractObject obj) { return VisitorResult.Continue; }
		/// <summary>
		/// Root of every OnExit chain. It does nothing, so an exit hook has an effect only where a
		/// derived visitor overrides some overload on the path from the visited type up to here.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractObject obj) { }

		/// <summary>
		/// The cast to AbstractObject makes the call bind to the base overload. Without it,
		/// overload resolution would pick OnEnter(TextResources) again, and the method would call
		/// itself until the stack overflowed. Every forwarder below relies on the same cast. An
		/// override of a typed hook that does not call base cuts the chain, so broader overrides
		/// further up no longer see that type.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(TextResources obj) { return OnEnter((AbstractObject)(obj)); }
		/// <summary>
		/// Exit forwarders mirror the enter chain step for step but return void, so an OnExit
		/// override has no result to pass back along this path.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual void OnExit(TextResources obj) { OnExit((AbstractObject)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(JavaScript obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(JavaScript obj) { OnExit((AbstractObject)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(InteractionScript obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(InteractionScript obj) { OnExit((AbstractObject)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(RichJavaScript obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(RichJavaScript obj) { OnExit((AbstractObject)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(EspaceConfigurations obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(EspaceConfigurations obj) { OnExit((AbstractObject)(obj)); }

		/// <summary>
		/// AbstractStyleSheet is the shared level for the four web style sheet kinds below. One
		/// override here covers WebStyleSheet, InvisibleWebStyleSheet and both Reference variants
		/// whenever they have no override of their own.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractStyleSheet obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractStyleSheet obj) { OnExit((AbstractObject)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(WebStyleSheet obj) { return OnEnter((AbstractStyleSheet)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(WebStyleSheet obj) { OnExit((AbstractStyleSheet)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(InvisibleWebStyleSheet obj) { return OnEnter((AbstractStyleSheet)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(InvisibleWebStyleSheet obj) { OnExit((AbstractStyleSheet)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceWebStyleSheet obj) { return OnEnter((AbstractStyleSheet)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceWebStyleSheet obj) { OnExit((AbstractStyleSheet)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceInvisibleWebStyleSheet obj) { return OnEnter((AbstractStyleSheet)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceInvisibleWebStyleSheet obj) { OnExit((AbstractStyleSheet)(obj)); }

		/// <summary>
		/// The style sheet image and resource references forward straight to AbstractObject, not to
		/// AbstractStyleSheet, so an override of the style sheet hooks does not see them.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceStyleSheetImage obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceStyleSheetImage obj) { OnExit((AbstractObject)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceStyleSheetResource obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceStyleSheetResource obj) { OnExit((AbstractObject)(obj)); }

		/// <summary>
		/// ESpace and InitialMetadata have no intermediate level and forward directly to
		/// AbstractObject.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ESpace obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ESpace obj) { OnExit((AbstractObject)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(InitialMetadata obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(InitialMetadata obj) { OnExit((AbstractObject)(obj)); }

		/// <summary>
		/// ModelFolder and ReferenceModelFolder both pass through this level. TestCaseFolder does
		/// not, because its hooks go directly to AbstractObject.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractModelFolder obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractModelFolder obj) { OnExit((AbstractObject)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ModelFolder obj) { return OnEnter((AbstractModelFolder)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ModelFolder obj) { OnExit((AbstractModelFolder)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceModelFolder obj) { return OnEnter((AbstractModelFolder)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceModelFolder obj) { OnExit((AbstractModelFolder)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(TestCaseFolder obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(TestCaseFolder obj) { OnExit((AbstractObject)(obj)); }

		/// <summary>
		/// Custom events forward to the AbstractActionSignature overload rather than to
		/// AbstractObject. A visitor that overrides the action signature hooks therefore also
		/// receives every custom event, including both web block variants below.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractCustomEvent obj) { return OnEnter((AbstractActionSignature)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractCustomEvent obj) { OnExit((AbstractActionSignature)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(WebBlockCustomEvent obj) { return OnEnter((AbstractCustomEvent)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(WebBlockCustomEvent obj) { OnExit((AbstractCustomEvent)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceWebBlockCustomEvent obj) { return OnEnter((AbstractCustomEvent)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceWebBlockCustomEvent obj) { OnExit((AbstractCustomEvent)(obj)); }

		/// <summary>
		/// AbstractVariable gathers every variable and parameter kind in this class. An override
		/// here sees local variables, site properties, query parameters and all input and output
		/// parameters, unless a narrower override intercepts them first.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractVariable obj) { return OnEnter((AbstractObject)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractVariable obj) { OnExit((AbstractObject)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractScopedVariable obj) { return OnEnter((AbstractVariable)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractScopedVariable obj) { OnExit((AbstractVariable)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractGlobalVariable obj) { return OnEnter((AbstractVariable)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractGlobalVariable obj) { OnExit((AbstractVariable)(obj)); }

		/// <summary>
		/// Client variables skip AbstractGlobalVariable and join at AbstractVariable. Overriding
		/// the global variable hooks therefore catches SiteProperty and SessionVariable but not
		/// ClientVariable.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractGlobalClientVariable obj) { return OnEnter((AbstractVariable)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractGlobalClientVariable obj) { OnExit((AbstractVariable)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractVariableWithoutStorage obj) { return OnEnter((AbstractScopedVariable)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractVariableWithoutStorage obj) { OnExit((AbstractScopedVariable)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractReferenceParameter obj) { return OnEnter((AbstractVariableWithoutStorage)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractReferenceParameter obj) { OnExit((AbstractVariableWithoutStorage)(obj)); }

		/// <summary>
		/// Worked chain for a ReferenceParameter with no overrides: it goes through
		/// AbstractReferenceParameter, AbstractVariableWithoutStorage, AbstractScopedVariable and
		/// AbstractVariable, then reaches AbstractObject, which returns Continue. That is five
		/// forwarding calls in total.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceParameter obj) { return OnEnter((AbstractReferenceParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceParameter obj) { OnExit((AbstractReferenceParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceReferenceParameter obj) { return OnEnter((AbstractReferenceParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceReferenceParameter obj) { OnExit((AbstractReferenceParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractNonBuiltinRuntimeProperty obj) { return OnEnter((AbstractVariableWithoutStorage)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractNonBuiltinRuntimeProperty obj) { OnExit((AbstractVariableWithoutStorage)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractCustomRuntimeProperty obj) { return OnEnter((AbstractNonBuiltinRuntimeProperty)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractCustomRuntimeProperty obj) { OnExit((AbstractNonBuiltinRuntimeProperty)(obj)); }

		/// <summary>
		/// CustomRuntimeProperty climbs through AbstractCustomRuntimeProperty and
		/// AbstractNonBuiltinRuntimeProperty before reaching AbstractVariableWithoutStorage. Both
		/// runtime property families meet the reference parameters at that level.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(CustomRuntimeProperty obj) { return OnEnter((AbstractCustomRuntimeProperty)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(CustomRuntimeProperty obj) { OnExit((AbstractCustomRuntimeProperty)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceCustomRuntimeProperty obj) { return OnEnter((AbstractCustomRuntimeProperty)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceCustomRuntimeProperty obj) { OnExit((AbstractCustomRuntimeProperty)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractValidRuntimeProperty obj) { return OnEnter((AbstractNonBuiltinRuntimeProperty)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractValidRuntimeProperty obj) { OnExit((AbstractNonBuiltinRuntimeProperty)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ValidRuntimeProperty obj) { return OnEnter((AbstractValidRuntimeProperty)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ValidRuntimeProperty obj) { OnExit((AbstractValidRuntimeProperty)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceValidRuntimeProperty obj) { return OnEnter((AbstractValidRuntimeProperty)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceValidRuntimeProperty obj) { OnExit((AbstractValidRuntimeProperty)(obj)); }

		/// <summary>
		/// Input, output and local variable kinds all meet at
		/// AbstractScopedVariableWithDefaultValue, which itself forwards to AbstractScopedVariable.
		/// The storage-less kinds reach AbstractScopedVariable by the other branch.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractScopedVariableWithDefaultValue obj) { return OnEnter((AbstractScopedVariable)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractScopedVariableWithDefaultValue obj) { OnExit((AbstractScopedVariable)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractInputParameter obj) { return OnEnter((AbstractScopedVariableWithDefaultValue)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractInputParameter obj) { OnExit((AbstractScopedVariableWithDefaultValue)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractSerializableInputParameter obj) { return OnEnter((AbstractInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractSerializableInputParameter obj) { OnExit((AbstractInputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractGenericInputParameter obj) { return OnEnter((AbstractInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractGenericInputParameter obj) { OnExit((AbstractInputParameter)(obj)); }

		/// <summary>
		/// SyntheticInputParameter goes directly to AbstractInputParameter and skips the
		/// serializable and generic intermediate levels.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(SyntheticInputParameter obj) { return OnEnter((AbstractInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(SyntheticInputParameter obj) { OnExit((AbstractInputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractOutputParameter obj) { return OnEnter((AbstractScopedVariableWithDefaultValue)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractOutputParameter obj) { OnExit((AbstractScopedVariableWithDefaultValue)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractGenericOutputParameter obj) { return OnEnter((AbstractOutputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractGenericOutputParameter obj) { OnExit((AbstractOutputParameter)(obj)); }

		/// <summary>
		/// Query parameters forward straight to AbstractVariable and never pass through the scoped
		/// levels, so overrides of AbstractScopedVariable do not see them.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractQueryParameter obj) { return OnEnter((AbstractVariable)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractQueryParameter obj) { OnExit((AbstractVariable)(obj)); }

		/// <summary>
		/// The JavaScript parameters attach at the plain input and output levels, so a visitor
		/// overriding AbstractInputParameter or AbstractOutputParameter receives them.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(JSInputParameter obj) { return OnEnter((AbstractInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(JSInputParameter obj) { OnExit((AbstractInputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(JSOutputParameter obj) { return OnEnter((AbstractOutputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(JSOutputParameter obj) { OnExit((AbstractOutputParameter)(obj)); }

		/// <summary>
		/// SiteProperty and SessionVariable share AbstractGlobalVariable, so one override there
		/// handles both before AbstractVariable is reached.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(SiteProperty obj) { return OnEnter((AbstractGlobalVariable)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(SiteProperty obj) { OnExit((AbstractGlobalVariable)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(SessionVariable obj) { return OnEnter((AbstractGlobalVariable)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(SessionVariable obj) { OnExit((AbstractGlobalVariable)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ClientVariable obj) { return OnEnter((AbstractGlobalClientVariable)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ClientVariable obj) { OnExit((AbstractGlobalClientVariable)(obj)); }

		/// <summary>
		/// Generic, reference generic and web reference generic input parameters all share
		/// AbstractGenericInputParameter, so a single override there treats the three alike.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(GenericInputParameter obj) { return OnEnter((AbstractGenericInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(GenericInputParameter obj) { OnExit((AbstractGenericInputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceGenericInputParameter obj) { return OnEnter((AbstractGenericInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceGenericInputParameter obj) { OnExit((AbstractGenericInputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(WebReferenceGenericInputParameter obj) { return OnEnter((AbstractGenericInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(WebReferenceGenericInputParameter obj) { OnExit((AbstractGenericInputParameter)(obj)); }

		/// <summary>
		/// CustomActionInput passes through AbstractSerializableInputParameter, while
		/// CustomActionOutput below passes through AbstractSerializableOutputParameter. The order
		/// in which the overloads are declared in the class does not affect which one a call binds
		/// to.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(CustomActionInput obj) { return OnEnter((AbstractSerializableInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(CustomActionInput obj) { OnExit((AbstractSerializableInputParameter)(obj)); }

		/// <summary>
		/// The three generic output kinds share AbstractGenericOutputParameter, the same way the
		/// generic inputs share their own generic level.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(GenericOutputParameter obj) { return OnEnter((AbstractGenericOutputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(GenericOutputParameter obj) { OnExit((AbstractGenericOutputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceGenericOutputParameter obj) { return OnEnter((AbstractGenericOutputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceGenericOutputParameter obj) { OnExit((AbstractGenericOutputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(WebReferenceGenericOutputParameter obj) { return OnEnter((AbstractGenericOutputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(WebReferenceGenericOutputParameter obj) { OnExit((AbstractGenericOutputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(CustomActionOutput obj) { return OnEnter((AbstractSerializableOutputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(CustomActionOutput obj) { OnExit((AbstractSerializableOutputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(SerializableInputParameter obj) { return OnEnter((AbstractSerializableInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(SerializableInputParameter obj) { OnExit((AbstractSerializableInputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceSerializableInputParameter obj) { return OnEnter((AbstractSerializableInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceSerializableInputParameter obj) { OnExit((AbstractSerializableInputParameter)(obj)); }

		/// <summary>
		/// URL serializable parameters join at AbstractInputParameter, not at
		/// AbstractSerializableInputParameter, so overriding the serializable input hooks does not
		/// reach them.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractURLSerializableInputParameter obj) { return OnEnter((AbstractInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractURLSerializableInputParameter obj) { OnExit((AbstractInputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(URLSerializableInputParameter obj) { return OnEnter((AbstractURLSerializableInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(URLSerializableInputParameter obj) { OnExit((AbstractURLSerializableInputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractConstantDBInputParameter obj) { return OnEnter((AbstractInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractConstantDBInputParameter obj) { OnExit((AbstractInputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ConstantDBInputParameter obj) { return OnEnter((AbstractConstantDBInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ConstantDBInputParameter obj) { OnExit((AbstractConstantDBInputParameter)(obj)); }

		/// <summary>
		/// Activity outputs and process outputs each have their own abstract level under
		/// AbstractOutputParameter. One override of AbstractOutputParameter covers both families,
		/// along with the serializable and generic outputs.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractActivityOutput obj) { return OnEnter((AbstractOutputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractActivityOutput obj) { OnExit((AbstractOutputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ActivityOutput obj) { return OnEnter((AbstractActivityOutput)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ActivityOutput obj) { OnExit((AbstractActivityOutput)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceActivityOutput obj) { return OnEnter((AbstractActivityOutput)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceActivityOutput obj) { OnExit((AbstractActivityOutput)(obj)); }

		/// <summary>
		/// Worked chain for ProcessInput: it goes through AbstractProcessInput,
		/// AbstractConstantDBInputParameter, AbstractInputParameter,
		/// AbstractScopedVariableWithDefaultValue, AbstractScopedVariable and AbstractVariable
		/// before AbstractObject. That is seven forwarding calls, and any of those levels can
		/// intercept it.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractProcessInput obj) { return OnEnter((AbstractConstantDBInputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractProcessInput obj) { OnExit((AbstractConstantDBInputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ProcessInput obj) { return OnEnter((AbstractProcessInput)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ProcessInput obj) { OnExit((AbstractProcessInput)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceProcessInput obj) { return OnEnter((AbstractProcessInput)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceProcessInput obj) { OnExit((AbstractProcessInput)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractProcessOutput obj) { return OnEnter((AbstractOutputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractProcessOutput obj) { OnExit((AbstractOutputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ProcessOutput obj) { return OnEnter((AbstractProcessOutput)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ProcessOutput obj) { OnExit((AbstractProcessOutput)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceProcessOutput obj) { return OnEnter((AbstractProcessOutput)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceProcessOutput obj) { OnExit((AbstractProcessOutput)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(AbstractSerializableOutputParameter obj) { return OnEnter((AbstractOutputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(AbstractSerializableOutputParameter obj) { OnExit((AbstractOutputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(SerializableOutputParameter obj) { return OnEnter((AbstractSerializableOutputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(SerializableOutputParameter obj) { OnExit((AbstractSerializableOutputParameter)(obj)); }

		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(ReferenceSerializableOutputParameter obj) { return OnEnter((AbstractSerializableOutputParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(ReferenceSerializableOutputParameter obj) { OnExit((AbstractSerializableOutputParameter)(obj)); }

		/// <summary>
		/// LocalVariable forwards to AbstractScopedVariableWithDefaultValue, the same level as the
		/// input and output parameter families, so an override there sees locals together with
		/// parameters.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(LocalVariable obj) { return OnEnter((AbstractScopedVariableWithDefaultValue)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(LocalVariable obj) { OnExit((AbstractScopedVariableWithDefaultValue)(obj)); }

		/// <summary>
		/// SimpleQueryParameter reaches AbstractVariable through AbstractQueryParameter in two
		/// calls, then AbstractObject in a third.
		/// </summary>
		[DebuggerNonUserCode]
		public virtual VisitorResult OnEnter(SimpleQueryParameter obj) { return OnEnter((AbstractQueryParameter)(obj)); }
		[DebuggerNonUserCode]
		public virtual void OnExit(SimpleQueryParameter obj) { OnExit((AbstractQueryParameter)(obj)); }
	}
}
