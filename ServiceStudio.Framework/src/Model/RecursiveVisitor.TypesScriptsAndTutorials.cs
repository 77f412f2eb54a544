/*
 * Routes the visitor's enter and exit callbacks up a chain of more general overloads. It covers
 * built-in data types, generic types, entity diagrams, script and tutorial flows, script nodes,
 * tutorial widgets, themes, test values and test flows. Each OnEnter overload casts its argument
 * to one broader type and returns whatever that type's overload returns, and each OnExit does the
 * same without a result. Because every overload is virtual, a subclass can handle a node at any
 * level, and anything it leaves alone falls through to the broader handler. Each OnExit forwards
 * to the same type as its matching OnEnter, so entry and exit climb the same path.
 */
namespace ServiceStudio.Model
{
    #pragma warning disable 1591

    public abstract partial class RecursiveVisitor
    {
        /// <summary>
        /// DebuggerNonUserCode marks the method as non-user code, so with Just My Code enabled the
        /// debugger steps over these one-line forwarders instead of stopping at every level of the
        /// chain.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.DateTime obj)
        {
            // The explicit cast is what moves the call to a different overload. Overloads are
            // picked from the argument's static type at compile time, so passing obj uncast would
            // bind to this same method and recurse until the stack overflows.
            return this.OnEnter((AbstractConstantDBType)obj);
        }

        /// <summary>
        /// Exit counterpart of the DateTime entry hook. It forwards to the same
        /// AbstractConstantDBType overload, so a subclass handling both callbacks at that level
        /// sees DateTime on the way in and on the way out.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.DateTime obj)
        {
            // Nothing is returned on exit, so this path cannot change the VisitorResult that the
            // entry chain produced; only side effects of overridden overloads matter here.
            this.OnExit((AbstractConstantDBType)obj);
        }

        /// <summary>
        /// Date, Time, PhoneNumber, Email, Currency, the three BasicTypes identifier types and
        /// EntityIdentifierType all forward to AbstractConstantDBType. One override there handles
        /// all of them unless a more specific override intercepts first.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.Date obj)
        {
            // Overload choice depends on the static type at the call site. A caller holding a Date
            // in a variable typed AbstractConstantDBType calls that overload directly and skips
            // this method and any override of it.
            return this.OnEnter((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.Date obj)
        {
            this.OnExit((AbstractConstantDBType)obj);
        }

        /// <summary>
        /// A subclass overriding this method should call base.OnEnter(obj) to keep the
        /// AbstractConstantDBType handling for Time. Returning its own value instead stops the
        /// chain at this level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.Time obj)
        {
            return this.OnEnter((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.Time obj)
        {
            this.OnExit((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.PhoneNumber obj)
        {
            // The VisitorResult is passed back untouched, so whichever overload in the chain
            // returns without forwarding decides the result for PhoneNumber as well.
            return this.OnEnter((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.PhoneNumber obj)
        {
            this.OnExit((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.Email obj)
        {
            return this.OnEnter((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.Email obj)
        {
            this.OnExit((AbstractConstantDBType)obj);
        }

        /// <summary>
        /// BinaryData skips AbstractConstantDBType and goes straight to AbstractDatabaseType, so an
        /// override of the AbstractConstantDBType overload never sees binary data through this
        /// path.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.BinaryData obj)
        {
            return this.OnEnter((AbstractDatabaseType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.BinaryData obj)
        {
            this.OnExit((AbstractDatabaseType)obj);
        }

        /// <summary>
        /// Object forwards directly to AbstractType, bypassing both database-type levels that the
        /// other basic types in this file pass through.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.Object obj)
        {
            return this.OnEnter((AbstractType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.Object obj)
        {
            this.OnExit((AbstractType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.Currency obj)
        {
            return this.OnEnter((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.Currency obj)
        {
            this.OnExit((AbstractConstantDBType)obj);
        }

        /// <summary>
        /// Example: with no overrides, entering a LongIntegerEntityIdentifier calls this method,
        /// which calls OnEnter(AbstractConstantDBType). Whatever VisitorResult that overload and
        /// its own forwards yield comes back here unchanged.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.LongIntegerEntityIdentifier obj)
        {
            return this.OnEnter((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.LongIntegerEntityIdentifier obj)
        {
            this.OnExit((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.EntityIdentifier obj)
        {
            return this.OnEnter((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.EntityIdentifier obj)
        {
            this.OnExit((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.TextEntityIdentifier obj)
        {
            return this.OnEnter((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.TextEntityIdentifier obj)
        {
            this.OnExit((AbstractConstantDBType)obj);
        }

        /// <summary>
        /// UnknownRecord and UnknownList share AbstractURLSerializableType as their next level, but
        /// UnknownRecordList goes to AbstractSerializableType instead. An override meant for all
        /// three unknown types therefore cannot rely on the AbstractURLSerializableType level
        /// alone.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.UnknownRecord obj)
        {
            return this.OnEnter((AbstractURLSerializableType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.UnknownRecord obj)
        {
            this.OnExit((AbstractURLSerializableType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.UnknownList obj)
        {
            return this.OnEnter((AbstractURLSerializableType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.UnknownList obj)
        {
            this.OnExit((AbstractURLSerializableType)obj);
        }

        /// <summary>
        /// Unlike the other two unknown types, this one jumps to AbstractSerializableType, so an
        /// AbstractURLSerializableType override does not receive UnknownRecordList from this
        /// overload.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BasicTypes.UnknownRecordList obj)
        {
            return this.OnEnter((AbstractSerializableType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BasicTypes.UnknownRecordList obj)
        {
            this.OnExit((AbstractSerializableType)obj);
        }

        /// <summary>
        /// EntityIdentifierType is declared outside the BasicTypes namespace but joins the same
        /// AbstractConstantDBType path as the BasicTypes identifier types above.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(EntityIdentifierType obj)
        {
            return this.OnEnter((AbstractConstantDBType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(EntityIdentifierType obj)
        {
            this.OnExit((AbstractConstantDBType)obj);
        }

        /// <summary>
        /// AbstractGenericType is the shared middle level for all six GenericTypes overloads below.
        /// It in turn forwards to AbstractType, the same level BasicTypes.Object reaches.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractGenericType obj)
        {
            return this.OnEnter((AbstractType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractGenericType obj)
        {
            this.OnExit((AbstractType)obj);
        }

        /// <summary>
        /// Example: with a subclass overriding only OnEnter(AbstractGenericType), entering a
        /// GenericType runs this method and then the override. Unless the override calls base, the
        /// AbstractType overload is not reached for it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(GenericTypes.GenericType obj)
        {
            return this.OnEnter((AbstractGenericType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(GenericTypes.GenericType obj)
        {
            this.OnExit((AbstractGenericType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(GenericTypes.RecordGenericType obj)
        {
            return this.OnEnter((AbstractGenericType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(GenericTypes.RecordGenericType obj)
        {
            this.OnExit((AbstractGenericType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(GenericTypes.RecordListGenericType obj)
        {
            return this.OnEnter((AbstractGenericType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(GenericTypes.RecordListGenericType obj)
        {
            this.OnExit((AbstractGenericType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(GenericTypes.LongIntegerEntityIdentifierGenericType obj)
        {
            return this.OnEnter((AbstractGenericType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(GenericTypes.LongIntegerEntityIdentifierGenericType obj)
        {
            this.OnExit((AbstractGenericType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(GenericTypes.EntityIdentifierGenericType obj)
        {
            return this.OnEnter((AbstractGenericType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(GenericTypes.EntityIdentifierGenericType obj)
        {
            this.OnExit((AbstractGenericType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(GenericTypes.TextEntityIdentifierGenericType obj)
        {
            return this.OnEnter((AbstractGenericType)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(GenericTypes.TextEntityIdentifierGenericType obj)
        {
            this.OnExit((AbstractGenericType)obj);
        }

        /// <summary>
        /// EntityDiagram is handled as a flow, DiagramEntity as a node and Relationship as a link.
        /// An override on AbstractFlow, AbstractNode or AbstractLink therefore also sees these
        /// diagram objects.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Flows.EntityDiagram obj)
        {
            return this.OnEnter((AbstractFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(Flows.EntityDiagram obj)
        {
            this.OnExit((AbstractFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.DiagramEntity obj)
        {
            return this.OnEnter((AbstractNode)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(Nodes.DiagramEntity obj)
        {
            this.OnExit((AbstractNode)obj);
        }

        /// <summary>
        /// The unqualified AbstractLink here is not TutorialWidgets.AbstractLink, which needs its
        /// namespace prefix. The two link overloads are separate hooks, and overriding one does not
        /// affect the other.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Links.Relationship obj)
        {
            return this.OnEnter((AbstractLink)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(Links.Relationship obj)
        {
            this.OnExit((AbstractLink)obj);
        }

        /// <summary>
        /// ScriptTaskOutputParameter is routed as a generic output parameter. Overrides of
        /// Variables.AbstractGenericOutputParameter receive it unless this level is overridden.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Variables.ScriptTaskOutputParameter obj)
        {
            return this.OnEnter((Variables.AbstractGenericOutputParameter)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(Variables.ScriptTaskOutputParameter obj)
        {
            this.OnExit((Variables.AbstractGenericOutputParameter)obj);
        }

        /// <summary>
        /// AbstractScriptActionFlow is the hub of the script hierarchy. UserScriptAction,
        /// TaskPreparation, AbstractTaskFlow and AbstractTaskValidations all forward here, and it
        /// hands on to Flows.AbstractFlowWithScope.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptFlows.AbstractScriptActionFlow obj)
        {
            return this.OnEnter((Flows.AbstractFlowWithScope)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptFlows.AbstractScriptActionFlow obj)
        {
            this.OnExit((Flows.AbstractFlowWithScope)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptFlows.UserScriptAction obj)
        {
            return this.OnEnter((ScriptFlows.AbstractScriptActionFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptFlows.UserScriptAction obj)
        {
            this.OnExit((ScriptFlows.AbstractScriptActionFlow)obj);
        }

        /// <summary>
        /// TaskPreparation reaches the script action level in one hop, without passing any of the
        /// task-flow or validation levels.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptFlows.TaskPreparation obj)
        {
            return this.OnEnter((ScriptFlows.AbstractScriptActionFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptFlows.TaskPreparation obj)
        {
            this.OnExit((ScriptFlows.AbstractScriptActionFlow)obj);
        }

        /// <summary>
        /// AbstractTaskFlow gathers tutorials and tutorial blocks before they join the script
        /// action level, so it is the narrowest single override in this file that covers both.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptFlows.AbstractTaskFlow obj)
        {
            return this.OnEnter((ScriptFlows.AbstractScriptActionFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptFlows.AbstractTaskFlow obj)
        {
            this.OnExit((ScriptFlows.AbstractScriptActionFlow)obj);
        }

        /// <summary>
        /// AbstractTutorial groups Tutorial and ContextualTutorial. TutorialBlock skips this level
        /// and goes straight to AbstractTaskFlow, so an AbstractTutorial override does not see
        /// tutorial blocks.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptFlows.AbstractTutorial obj)
        {
            return this.OnEnter((ScriptFlows.AbstractTaskFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptFlows.AbstractTutorial obj)
        {
            this.OnExit((ScriptFlows.AbstractTaskFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptFlows.TutorialBlock obj)
        {
            return this.OnEnter((ScriptFlows.AbstractTaskFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptFlows.TutorialBlock obj)
        {
            this.OnExit((ScriptFlows.AbstractTaskFlow)obj);
        }

        /// <summary>
        /// Example trace for a Tutorial with nothing overridden: OnEnter(Tutorial) calls the
        /// AbstractTutorial overload, then AbstractTaskFlow, then AbstractScriptActionFlow, then
        /// Flows.AbstractFlowWithScope. That is four forwarding hops inside this file before the
        /// call leaves it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptFlows.Tutorial obj)
        {
            return this.OnEnter((ScriptFlows.AbstractTutorial)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptFlows.Tutorial obj)
        {
            this.OnExit((ScriptFlows.AbstractTutorial)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptFlows.ContextualTutorial obj)
        {
            return this.OnEnter((ScriptFlows.AbstractTutorial)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptFlows.ContextualTutorial obj)
        {
            this.OnExit((ScriptFlows.AbstractTutorial)obj);
        }

        /// <summary>
        /// AbstractTaskValidations gathers TaskValidations and AppliesTo into a branch of the
        /// script hierarchy that is separate from the task flows.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptFlows.AbstractTaskValidations obj)
        {
            return this.OnEnter((ScriptFlows.AbstractScriptActionFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptFlows.AbstractTaskValidations obj)
        {
            this.OnExit((ScriptFlows.AbstractScriptActionFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptFlows.TaskValidations obj)
        {
            return this.OnEnter((ScriptFlows.AbstractTaskValidations)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptFlows.TaskValidations obj)
        {
            this.OnExit((ScriptFlows.AbstractTaskValidations)obj);
        }

        /// <summary>
        /// AppliesTo follows the validations path rather than the task-flow path, so overrides on
        /// AbstractTaskFlow or AbstractTutorial are not reached for it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptFlows.AppliesTo obj)
        {
            return this.OnEnter((ScriptFlows.AbstractTaskValidations)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptFlows.AppliesTo obj)
        {
            this.OnExit((ScriptFlows.AbstractTaskValidations)obj);
        }

        /// <summary>
        /// ScriptActionCallback, AbstractThemeValues and AbstractTheme go directly to
        /// AbstractObject, with no intermediate level in this file.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptActionCallback obj)
        {
            return this.OnEnter((AbstractObject)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptActionCallback obj)
        {
            this.OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// ExecuteScriptAction, Validate, AbstractPointer, ClearPointers and ExecuteTutorialBlock
        /// all forward straight to AbstractNode. ScriptNodes.Task takes a different route through
        /// Nodes.AbstractContentNode.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptNodes.ExecuteScriptAction obj)
        {
            return this.OnEnter((AbstractNode)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptNodes.ExecuteScriptAction obj)
        {
            this.OnExit((AbstractNode)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptNodes.Validate obj)
        {
            return this.OnEnter((AbstractNode)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptNodes.Validate obj)
        {
            this.OnExit((AbstractNode)obj);
        }

        /// <summary>
        /// AbstractPointer adds one level above Pointer and DragDropPointer. ClearPointers does not
        /// pass through it, so pointer overrides here do not see ClearPointers.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptNodes.AbstractPointer obj)
        {
            return this.OnEnter((AbstractNode)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptNodes.AbstractPointer obj)
        {
            this.OnExit((AbstractNode)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptNodes.Pointer obj)
        {
            return this.OnEnter((ScriptNodes.AbstractPointer)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptNodes.Pointer obj)
        {
            this.OnExit((ScriptNodes.AbstractPointer)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptNodes.DragDropPointer obj)
        {
            return this.OnEnter((ScriptNodes.AbstractPointer)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptNodes.DragDropPointer obj)
        {
            this.OnExit((ScriptNodes.AbstractPointer)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptNodes.ClearPointers obj)
        {
            return this.OnEnter((AbstractNode)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptNodes.ClearPointers obj)
        {
            this.OnExit((AbstractNode)obj);
        }

        /// <summary>
        /// Task is the only script node in this file that forwards to Nodes.AbstractContentNode
        /// instead of AbstractNode. Overrides on AbstractContentNode see it, while its sibling
        /// script nodes bypass that level.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptNodes.Task obj)
        {
            return this.OnEnter((Nodes.AbstractContentNode)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptNodes.Task obj)
        {
            this.OnExit((Nodes.AbstractContentNode)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ScriptNodes.ExecuteTutorialBlock obj)
        {
            return this.OnEnter((AbstractNode)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ScriptNodes.ExecuteTutorialBlock obj)
        {
            this.OnExit((AbstractNode)obj);
        }

        /// <summary>
        /// BuiltinScriptAction is routed as an action signature, so overrides of the
        /// AbstractActionSignature overload receive it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(BuiltinScriptAction obj)
        {
            return this.OnEnter((AbstractActionSignature)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(BuiltinScriptAction obj)
        {
            this.OnExit((AbstractActionSignature)obj);
        }

        /// <summary>
        /// Every tutorial widget in this file reaches AbstractTutorialWidget, either directly or
        /// through AbstractTopLevelWidget. From here the chain continues to
        /// AbstractNonReferenceWidget.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractTutorialWidget obj)
        {
            return this.OnEnter((AbstractNonReferenceWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractTutorialWidget obj)
        {
            this.OnExit((AbstractNonReferenceWidget)obj);
        }

        /// <summary>
        /// Most tutorial widgets pass through AbstractTopLevelWidget. The exceptions are IfBranch,
        /// SubTask and ListItem, which go straight to AbstractTutorialWidget.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.AbstractTopLevelWidget obj)
        {
            return this.OnEnter((AbstractTutorialWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.AbstractTopLevelWidget obj)
        {
            this.OnExit((AbstractTutorialWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.Text obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.Text obj)
        {
            this.OnExit((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.InlineExpression obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.InlineExpression obj)
        {
            this.OnExit((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// If and IfBranch take different paths: If is a top-level widget, while IfBranch skips
        /// that level. A top-level override therefore sees If objects but not IfBranch objects.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.If obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.If obj)
        {
            this.OnExit((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.IfBranch obj)
        {
            return this.OnEnter((AbstractTutorialWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.IfBranch obj)
        {
            this.OnExit((AbstractTutorialWidget)obj);
        }

        /// <summary>
        /// Same split as If and IfBranch: SubTasksContainer passes AbstractTopLevelWidget, but
        /// SubTask does not.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.SubTasksContainer obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.SubTasksContainer obj)
        {
            this.OnExit((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.SubTask obj)
        {
            return this.OnEnter((AbstractTutorialWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.SubTask obj)
        {
            this.OnExit((AbstractTutorialWidget)obj);
        }

        /// <summary>
        /// List is top-level, while ListItem skips that level and lands directly on
        /// AbstractTutorialWidget.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.List obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.List obj)
        {
            this.OnExit((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.ListItem obj)
        {
            return this.OnEnter((AbstractTutorialWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.ListItem obj)
        {
            this.OnExit((AbstractTutorialWidget)obj);
        }

        /// <summary>
        /// AbstractContainer adds a level between ToolTipContainer or HighlightContainer and
        /// AbstractTopLevelWidget, so handling shared by both containers can go here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.AbstractContainer obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.AbstractContainer obj)
        {
            this.OnExit((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// Example: with nothing overridden, OnEnter(ToolTipContainer) passes AbstractContainer,
        /// AbstractTopLevelWidget and AbstractTutorialWidget before calling the
        /// AbstractNonReferenceWidget overload. An override at any of those levels can handle it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.ToolTipContainer obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractContainer)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.ToolTipContainer obj)
        {
            this.OnExit((TutorialWidgets.AbstractContainer)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.HighlightContainer obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractContainer)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.HighlightContainer obj)
        {
            this.OnExit((TutorialWidgets.AbstractContainer)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.Icon obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.Icon obj)
        {
            this.OnExit((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.Comment obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.Comment obj)
        {
            this.OnExit((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// TutorialWidgets.AbstractLink is the link base for PDFLink, Link and TutorialLink. It is
        /// distinct from the AbstractLink that Relationship forwards to.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.AbstractLink obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.AbstractLink obj)
        {
            this.OnExit((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.PDFLink obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractLink)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.PDFLink obj)
        {
            this.OnExit((TutorialWidgets.AbstractLink)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.Link obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractLink)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.Link obj)
        {
            this.OnExit((TutorialWidgets.AbstractLink)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.TutorialLink obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractLink)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.TutorialLink obj)
        {
            this.OnExit((TutorialWidgets.AbstractLink)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TutorialWidgets.Image obj)
        {
            return this.OnEnter((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TutorialWidgets.Image obj)
        {
            this.OnExit((TutorialWidgets.AbstractTopLevelWidget)obj);
        }

        /// <summary>
        /// AbstractThemeValues groups ThemeValues and ReferenceThemeValues. The themes use the
        /// parallel AbstractTheme level instead, so values and themes can be handled separately, or
        /// together at AbstractObject.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractThemeValues obj)
        {
            return this.OnEnter((AbstractObject)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractThemeValues obj)
        {
            this.OnExit((AbstractObject)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ThemeValues obj)
        {
            return this.OnEnter((AbstractThemeValues)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ThemeValues obj)
        {
            this.OnExit((AbstractThemeValues)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ReferenceThemeValues obj)
        {
            return this.OnEnter((AbstractThemeValues)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ReferenceThemeValues obj)
        {
            this.OnExit((AbstractThemeValues)obj);
        }

        /// <summary>
        /// Theme and ReferenceTheme both forward here. AbstractTheme and AbstractThemeValues meet
        /// only at the AbstractObject overload.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractTheme obj)
        {
            return this.OnEnter((AbstractObject)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractTheme obj)
        {
            this.OnExit((AbstractObject)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Theme obj)
        {
            return this.OnEnter((AbstractTheme)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(Theme obj)
        {
            this.OnExit((AbstractTheme)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ReferenceTheme obj)
        {
            return this.OnEnter((AbstractTheme)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ReferenceTheme obj)
        {
            this.OnExit((AbstractTheme)obj);
        }

        /// <summary>
        /// AbstractExternalAttributeValue is the shared level for TestAttributeValue and
        /// ExpectedRecordAttributeValue before the general AbstractAttributeValue overload.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractExternalAttributeValue obj)
        {
            return this.OnEnter((AbstractAttributeValue)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(AbstractExternalAttributeValue obj)
        {
            this.OnExit((AbstractAttributeValue)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TestAttributeValue obj)
        {
            return this.OnEnter((AbstractExternalAttributeValue)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TestAttributeValue obj)
        {
            this.OnExit((AbstractExternalAttributeValue)obj);
        }

        /// <summary>
        /// ExpectedRecord goes to AbstractPredefinedRecord, a different path from
        /// ExpectedRecordAttributeValue, so the two types reach different overrides.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ExpectedRecord obj)
        {
            return this.OnEnter((AbstractPredefinedRecord)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ExpectedRecord obj)
        {
            this.OnExit((AbstractPredefinedRecord)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ExpectedRecordAttributeValue obj)
        {
            return this.OnEnter((AbstractExternalAttributeValue)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(ExpectedRecordAttributeValue obj)
        {
            this.OnExit((AbstractExternalAttributeValue)obj);
        }

        /// <summary>
        /// Test flows join the flow hierarchy at Flows.AbstractStandaloneActionFlow. That is a
        /// different entry point from the script flows, which use Flows.AbstractFlowWithScope.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TestFlows.AbstractTestFlow obj)
        {
            return this.OnEnter((Flows.AbstractStandaloneActionFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TestFlows.AbstractTestFlow obj)
        {
            this.OnExit((Flows.AbstractStandaloneActionFlow)obj);
        }

        /// <summary>
        /// AbstractTestCase adds one level above AbstractTestFlow. A subclass overriding only this
        /// pair is not called when OnEnter or OnExit is invoked with the AbstractTestFlow overload
        /// directly.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TestFlows.AbstractTestCase obj)
        {
            return this.OnEnter((TestFlows.AbstractTestFlow)obj);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public virtual void OnExit(TestFlows.AbstractTestCase obj)
        {
            // As everywhere in this file, the exit chain ends on the same level as the entry
            // chain, so an override pair on AbstractTestFlow sees test cases on both callbacks.
            this.OnExit((TestFlows.AbstractTestFlow)obj);
        }
    }
}
