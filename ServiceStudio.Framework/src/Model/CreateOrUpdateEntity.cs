namespace ServiceStudio.Model
{
    public static partial class EntityActions
    {
                public sealed partial class CreateOrUpdateEntity : AbstractCreateEntity, ServiceStudio.Model.Interfaces.IEntityActionUpdate
                {
                    public sealed new partial class Kind : AbstractCreateEntityKind<Kind>
                    {
                        #region Getters

                        public override string DisplayName { get { return "CreateOrUpdateEntity Entity Action"; } }
                        public override string TagName { get { return "EntityActions.CreateOrUpdateEntity"; } }
                        public override bool ExcludeFromAutoDoc { get { return true; } }
        
                        #endregion
        
                        #region Create

                        /// <summary>
                        /// Both the loader and merge paths build the same concrete type from the
                        /// given key.
                        /// </summary>
                        }
                        #endregion
        
                        #region Documentation

                        public override string DocName { get { return "CreateOrUpdateEntity"; } }
                        #endregion

                        #region Properties

                        #endregion
                    }

                    #region Scope Cache

                    private sealed partial class CreateOrUpdateEntityScopeCache : global::ServiceStudio.Model.EntityActions.CreateEntity.CreateEntityScopeCache
                    {
                        public CreateOrUpdateEntityScopeCache(CreateOrUpdateEntity owner)
                            : base(owner)
                        {
                        }

                        protected override void AddEntries()
                        {
                            base.AddEntries();
                            // Registers, under the shared child-elements key, the variable kinds
                            // the designer may offer here; a kind left out of this array is not
                            // offered.
                            AddTypedScopeEntry(new AbstractTypedScopeEntry<AbstractVariable>(this, CreateOrUpdateEntity.AllChildElementsTypedScopeEntryHashKey,
                                                                new ServiceStudio.Controller.Messages.DefinitionItemKind[] {
                                                                    ServiceStudio.Controller.Messages.DefinitionItemKind.StructureItem, 
                                                                    ServiceStudio.Controller.Messages.DefinitionItemKind.Structure,
                                                                    ServiceStudio.Controller.Messages.DefinitionItemKind.InputParameter,
                                                                    ServiceStudio.Controller.Messages.DefinitionItemKind.OutputParameter,
                                                                    ServiceStudio.Controller.Messages.DefinitionItemKind.LocalVariable,
                                                                    ServiceStudio.Controller.Messages.DefinitionItemKind.ServiceActionLocalVariable, ServiceStudio.Controller.Messages.DefinitionItemKind.ApiLocalVariable,
                                                                    ServiceStudio.Controller.Messages.DefinitionItemKind.TableRecordLocalVariable }));
                            // A second entry keyed "S" accepts only structures, typed as
                            // referenced data structures.
                            AddTypedScopeEntry(new AbstractTypedScopeEntry<ServiceStudio.Model.Interfaces.IReferencedDataStructure>(this, "S", new ServiceStudio.Controller.Messages.DefinitionItemKind[] { ServiceStudio.Controller.Messages.DefinitionItemKind.Structure }));

                        }
                    }

                    #endregion

                    #region Scope Entry

                    private sealed partial class CreateOrUpdateEntityScopeEntry : global::ServiceStudio.Model.EntityActions.CreateEntity.CreateEntityScopeEntry
                    {
                        private CreateOrUpdateEntity Owner { get { return (CreateOrUpdateEntity)OwnerObject; } }

                        public bool? ReplaceListFlag
                        {
                            get
                            {
                                // When the source is a collection of a simple type, the flag is
                                // reported as null rather than the stored value; any other source
                                // exposes the stored flag.
                                if (!Owner.SourceIsSimpleTypeList || !Owner.SourceIsCollection)
                                {
                                    return Owner.ReplaceListFlag;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                    }

                    #endregion
        
                    /// <summary>
                    /// Walks the writable children in order: with no current variable it starts at
                    /// the values child; after the values child of the list structure it moves into
                    /// the source element; otherwise the base order applies.
                    /// </summary>
                    internal override AbstractVariable NextWritableChildElement(AbstractVariable currentVariable, Structure structureForNavigation){
                        Structure list;
                        VariableItem valuesChild;
                        // Both out values are needed below, so the helper runs on every call, even
                        // when the result comes from the base class.
                        CreateValidStructureHelper(out list, out valuesChild);

                        if (currentVariable == null) {
                            return valuesChild;
                        }
                        else if (structureForNavigation == list && currentVariable == valuesChild)
                        {
                            // The source element is wrapped in a one-element array because the
                            // search takes a set of candidates.
                            return FindWritableVariable(new AbstractVariable[] { SourceElement }, structureForNavigation);
                        }
                        else 
                        {
                            // By Default, goes to the next child of the input parameter
                            return base.NextWritableChildElement(currentVariable, structureForNavigation);
                        }
                    }
        
                    #region Properties
                    
                    internal bool? ReplaceListFlag
                    {
                        get
                        {
                           // The cast to a nullable bool lets a missing value come back as null
                           // instead of throwing.
                           return (bool?)GetValueOfProperty(Kind.PropertyIdCreateOrUpdateEntityReplaceListFlag);
                        }
                        set
                        {
                            // A null assignment is stored as false, so the property never holds
                            // null once set through this setter.
                            object val = value.GetValueOrDefault(false);
                            // The write is skipped entirely for a simple-type collection source,
                            // keeping the stored flag unchanged; this matches the getter of the
                            // scope entry, which hides the flag in that case.
                            if (!SourceIsSimpleTypeList || !this.SourceIsCollection)
                            {
                                SetValueOfProperty(Kind.PropertyIdCreateOrUpdateEntityReplaceListFlag, val);
                            }
                        }
                    }

                    /// <summary>
                    /// Hides the base member so reads and writes go to the create-or-update
                    /// property id rather than the inherited one.
                    /// </summary>
                    internal new bool StopDataChange
                    {
                        get
                        {
                            // Unlike the flag above, this cast needs a stored bool; a null value
                            // would throw here.
                            return (bool)GetValueOfProperty(Kind.PropertyIdCreateOrUpdateEntityStopDataChange);
                        }
                        set
                        {
                            SetValueOfProperty(Kind.PropertyIdCreateOrUpdateEntityStopDataChange, value);
                        }
                    }

                    #endregion

                    #region Scope

                    protected override ServiceStudio.Scope.ScopeCache CreateScopeCache() {
                        return new CreateOrUpdateEntityScopeCache(this);
                    }

                    protected override ServiceStudio.Scope.ScopeEntry CreateScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                        return new CreateOrUpdateEntityScopeEntry(parent, context, this);
                    }

                    #endregion
                }
    }
}
