using ServiceStudio.Merge;
#pragma warning disable 1591
namespace ServiceStudio.Model{
    /// <summary>
    ///  Tutorial component that highlights (on rollup) a given text or part of a screen/page, giving more details.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ModelTypeBuilder", "11.55.210.63015")]
    [System.Serializable]
    public static partial class TutorialWidgets{
        /// <summary auto="true">
        ///  Tutorial frame that is highlighted (rendered expanded) when the corresponding rollup is expanded; also highlights part of the page/screen based on Target.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("ModelTypeBuilder", "11.55.210.63015")]
        [System.Serializable]
        public sealed partial class HighlightContainer : TutorialWidgets.AbstractContainer{
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            
            #region Constructors

            private void InitializeDefaultValues() {
                if( this.Location == default(BridaNia.Model.Implementation.Enumerations.PointerLocation) ) { 
                    this.Location=this.LocationDefaultValue;
                }
            }

            /// <summary>
            /// Factory constructor.
            /// </summary>
            /// <param name="parent">Model script task object containing ScreenActions.</param>
            public HighlightContainer(ScriptNodes.Task parent) :
                    this( (ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>) parent ){
            }

            /// <summary>
            /// Factory constructor.
            /// </summary>
            /// <param name="parent">Model script if object containing ScreenActions.</param>
            public HighlightContainer(TutorialWidgets.IfBranch parent) :
                    this( (ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>) parent ){
            }

            /// <summary>
            /// Factory constructor.
            /// </summary>
            /// <param name="parent">Partial procedure object containing ScreenActions.</param>
            public HighlightContainer(TutorialWidgets.SubTask parent) :
                    this( (ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>) parent ){
            }

            /// <summary>
            /// Factory constructor.
            /// </summary>
            /// <param name="parent">Item in a list containing Screen Actions</param>
            public HighlightContainer(TutorialWidgets.ListItem parent) :
                    this( (ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>) parent ){
            }

            /// <summary>
            /// Factory constructor.
            /// </summary>
            /// <param name="parent">Screen Action container where this HighlightContainer will be added to.</param>
            public HighlightContainer(TutorialWidgets.AbstractContainer parent) :
                    this( (ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>) parent ){
            }

            /// <summary>
            /// Factory constructor.
            /// </summary>
            /// <param name="parent">The IParent of this AbstractContainer.</param>
            public HighlightContainer(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent) :
                    base( parent ){
                this.EnterWriteLock();

                try
                {
                this.InitializeDefaultValues();
                this.OnAfterInit();
                } 
                finally
                {
                    this.ExitWriteLock();
                }
            }
            
            /// <summary>
            /// Constructor to be used when cloning. Don't call OnAfterInit().
            /// </summary>
            /// <param name="key">Key.</param>
            private HighlightContainer(BridaNia.ObjectKeys.ObjectKey key) :
                    base( key ){
            }
    
            /// <summary>
            /// Constructor used when deserializing and loading.
            /// </summary>
            /// <param name="parent">
            /// The parent of this object.
            /// Normally the object that owns the collection that will contain the object constructed here.
            /// E.g., when constructing an If child of a Task,
            /// the parent can be the Task object (whether we are deserializing or loading from XML).
            /// </param>
            /// <param name="key">
            /// The type's or the view's <see cref="BridaNia.ObjectKeys.ObjectKey"/>
            /// appended with I if in the implementation section.
            /// </param>
            [ModelAPIConstructorAttribute]
            internal HighlightContainer(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
            {
                this.EnterWriteLock();

                try
                {
                this.InitializeDefaultValues();
                this.OnAfterInit();
                } 
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Constructor used for making copies.
            /// </summary>
            /// <param name="reader">Binary reader from where the tree is to be read.</param>
            public HighlightContainer(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                reader.Read(out this._target);
                reader.Read(out this._toolTip);
                reader.Read(out BridaNia.Model.Implementation.Enumerations.PointerLocation tempLocation); this._location=tempLocation;
                reader.Read(out this._textPosition);
                reader.Read(out this._folderName);
            }
 
            /// <summary>
            /// Override's base's class method. Serializes this object to the writer
            /// provided. Should be given the writer which serializes the whole
            /// application in order to be able to use ids instead of references
            /// </summary>
            /// <param name="writer">Binary writer where to be serialized in.</param>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);

                if (writer.ShouldSerialize(TargetPropertyMetadata)) writer.Write(this._target);
                if (writer.ShouldSerialize(ToolTipPropertyMetadata)) writer.Write(this._toolTip);
                if (writer.ShouldSerialize(LocationPropertyMetadata)) writer.Write(this._location);
                if (writer.ShouldSerialize(TextPositionPropertyMetadata)) writer.Write(this._textPosition);
                if (writer.ShouldSerialize(FolderNamePropertyMetadata)) writer.Write(this._folderName);
                

            }

            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader){
                base.LoadPropertyAttributes(loader);
                this._location=loader.GetEnum<BridaNia.Model.Implementation.Enumerations.PointerLocation>(LocationPropertyMetadata);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TargetPropertyMetadata)) {
                    this.ExecuteDuringLoadOrImport(() => {
                        this.SetTarget((string) loader.GetString(TargetPropertyMetadata));
                    });
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(ToolTipPropertyMetadata)) {
                    this.ExecuteDuringLoadOrImport(() => {
                        this.SetToolTip((string) loader.GetString(ToolTipPropertyMetadata));
                    });
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TextPositionPropertyMetadata)) {
                    this.ExecuteDuringLoadOrImport(() => {
                        this.SetTextPosition((string) loader.GetString(TextPositionPropertyMetadata));
                    });
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(FolderNamePropertyMetadata)) {
                    this.ExecuteDuringLoadOrImport(() => {
                        this.SetFolderName((string) loader.GetString(FolderNamePropertyMetadata));
                    });
                }

            }
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver){
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, LocationPropertyMetadata)) {
                    saver.AddAttribute(LocationPropertyMetadata, this._location);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(TargetPropertyMetadata)) {
                    if (saver.ShouldSave(this, TargetPropertyMetadata)) {
                        saver.AddAttribute(TargetPropertyMetadata, this._target);
                    }
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(ToolTipPropertyMetadata)) {
                    if (saver.ShouldSave(this, ToolTipPropertyMetadata)) {
                        saver.AddAttribute(ToolTipPropertyMetadata, this._toolTip);
                    }
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(TextPositionPropertyMetadata)) {
                    if (saver.ShouldSave(this, TextPositionPropertyMetadata)) {
                        saver.AddAttribute(TextPositionPropertyMetadata, this._textPosition);
                    }
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(FolderNamePropertyMetadata)) {
                    if (saver.ShouldSave(this, FolderNamePropertyMetadata)) {
                        saver.AddAttribute(FolderNamePropertyMetadata, this._folderName);
                    }
                }
            }

            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);              
                if (loader.LoadExpressionOrSQLExpressionAsElement(TargetPropertyMetadata)) {
                    loader.LoadChildren(this, TargetPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(ToolTipPropertyMetadata)) {
                    loader.LoadChildren(this, ToolTipPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(TextPositionPropertyMetadata)) {
                    loader.LoadChildren(this, TextPositionPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(FolderNamePropertyMetadata)) {
                    loader.LoadChildren(this, FolderNamePropertyDescriptor.CollectionIndex);
                }
            }

            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(TargetPropertyMetadata) &&
                    saver.ShouldSave(this, TargetPropertyMetadata)) {
                    saver.SaveChild(TargetPropertyMetadata, TargetPropertyDescriptor.CollectionIndex, this.Target);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(ToolTipPropertyMetadata) &&
                    saver.ShouldSave(this, ToolTipPropertyMetadata)) {
                    saver.SaveChild(ToolTipPropertyMetadata, ToolTipPropertyDescriptor.CollectionIndex, this.ToolTip);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(TextPositionPropertyMetadata) &&
                    saver.ShouldSave(this, TextPositionPropertyMetadata)) {
                    saver.SaveChild(TextPositionPropertyMetadata, TextPositionPropertyDescriptor.CollectionIndex, this.TextPosition);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(FolderNamePropertyMetadata) &&
                    saver.ShouldSave(this, FolderNamePropertyMetadata)) {
                    saver.SaveChild(FolderNamePropertyMetadata, FolderNamePropertyDescriptor.CollectionIndex, this.FolderName);
                }
            }
            
            #endregion

            #region Standard Visitor

            /// <summary>
            /// Method Accept for this object.
            /// Called when we use the double dispatching scheme, usually in the cases where
            /// we build a visitor, like a validator or a compiler or a C# model creator.
            /// </summary>
            /// <param name="visitor">Object visitor (used on the double dispatching scheme).</param>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor){
                visitor.Visit(this);
            }

            #endregion
    
            #region RecursiveVisitor
    
            /// <summary>
            /// Used in Widgets and Flows RecursiveVisitor version of OnEnter.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Used in Widgets and Flows RecursiveVisitor version of OnExit.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            /// <summary>
            /// A list of all css Classes that need to be added to this object.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public override string[] CssClasses
            {
               [global::System.Diagnostics.DebuggerNonUserCode]
               get
                {
                    return BridaNia.RuntimeCommon.EmptyArray<string>.Instance;
                }
            }

            #region OnPropertyIsSet

            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if(wasSet(TargetPropertyMetadata))
                {
                    this.OnPropertyUpdate(TargetPropertyMetadata);
                }
                if(wasSet(ToolTipPropertyMetadata))
                {
                    this.OnPropertyUpdate(ToolTipPropertyMetadata);
                }
                if(wasSet(LocationPropertyMetadata))
                {
                    this.OnPropertyUpdate(LocationPropertyMetadata);
                }
                if(wasSet(TextPositionPropertyMetadata))
                {
                    this.OnPropertyUpdate(TextPositionPropertyMetadata);
                }
                if(wasSet(FolderNamePropertyMetadata))
                {
                    this.OnPropertyUpdate(FolderNamePropertyMetadata);
                }
                
            }

            #endregion

            #region Merge

            /// <summary>
            /// Merges this objects properties with it's Match objects properties, skipping properties that were already set
            /// </summary>
            /// <param name="skippedProperties"></param>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                HighlightContainer foreignObject = (HighlightContainer)this.Match.ForeignObject;
                if (this.Match.SkipProperty(LocationPropertyMetadata))
                {
                    skippedProperties.Add(LocationPropertyMetadata);
                }
                else
                {
                    this.SetLocation(foreignObject.Location, SetReason.Merge);
                }
                
            }
            
            internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                HighlightContainer foreignObject = (HighlightContainer)this.Match.ForeignObject;
                if (this.Match.SkipProperty(TargetPropertyMetadata, foreignObject?.Target))
                {
                    skippedProperties.Add(TargetPropertyMetadata);
                }
                else
                {
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, TargetPropertyDescriptor, foreignObject.Target , this.MatchTree.ForeignToLocal);
                    //If there's an expression, set it's match
                    if (foreignObject.Target != null)
                    {
                        Target.Match = foreignObject.Target.Match; 
                        Target.Match.LocalObject = Target;
                    }
                }
                if (this.Match.SkipProperty(ToolTipPropertyMetadata, foreignObject?.ToolTip))
                {
                    skippedProperties.Add(ToolTipPropertyMetadata);
                }
                else
                {
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ToolTipPropertyDescriptor, foreignObject.ToolTip , this.MatchTree.ForeignToLocal);
                    //If there's an expression, set it's match
                    if (foreignObject.ToolTip != null)
                    {
                        ToolTip.Match = foreignObject.ToolTip.Match; 
                        ToolTip.Match.LocalObject = ToolTip;
                    }
                }
                if (this.Match.SkipProperty(TextPositionPropertyMetadata, foreignObject?.TextPosition))
                {
                    skippedProperties.Add(TextPositionPropertyMetadata);
                }
                else
                {
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, TextPositionPropertyDescriptor, foreignObject.TextPosition , this.MatchTree.ForeignToLocal);
                    //If there's an expression, set it's match
                    if (foreignObject.TextPosition != null)
                    {
                        TextPosition.Match = foreignObject.TextPosition.Match; 
                        TextPosition.Match.LocalObject = TextPosition;
                    }
                }
                if (this.Match.SkipProperty(FolderNamePropertyMetadata, foreignObject?.FolderName))
                {
                    skippedProperties.Add(FolderNamePropertyMetadata);
                }
                else
                {
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, FolderNamePropertyDescriptor, foreignObject.FolderName , this.MatchTree.ForeignToLocal);
                    //If there's an expression, set it's match
                    if (foreignObject.FolderName != null)
                    {
                        FolderName.Match = foreignObject.FolderName.Match; 
                        FolderName.Match.LocalObject = FolderName;
                    }
                }
                
            }

            #endregion     

            #region Translations

            internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (this.Target != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Target", Target))
                {
                    this.Target.ApplyToTextResources(action);
                }
                if (this.ToolTip != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "ToolTip", ToolTip))
                {
                    this.ToolTip.ApplyToTextResources(action);
                }
                if (this.TextPosition != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "TextPosition", TextPosition))
                {
                    this.TextPosition.ApplyToTextResources(action);
                }
                if (this.FolderName != null && this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "FolderName", FolderName))
                {
                    this.FolderName.ApplyToTextResources(action);
                }
                
            }

            #endregion
            #region Scope

            /// <summary>
            /// All of the scope entries for this object
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new TutorialWidgets.HighlightContainer.HighlightContainerScopeEntry(parent, context, this);
            }
            
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new TutorialWidgets.HighlightContainer.HighlightContainerScopeCache(this);
            }
            
            #endregion            

            #region Property Descriptors

            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get {
                    if(specificProperties == null)
                    {
                        specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>{
                            TargetPropertyDescriptor,
                            ToolTipPropertyDescriptor,
                            LocationPropertyDescriptor,
                            TextPositionPropertyDescriptor,
                            FolderNamePropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }

            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock(typeof(HighlightContainer))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion

            #region PropertyIsUserVisible

            /// <summary>
            /// This method must be return if a property is visible in the GUI.
            /// This method should be overridden.
            /// </summary>
            /// <param name="prop">Property descriptor being used to access the property.</param>
            /// <returns>flag indicating if the property is visible or not in the GUI.</returns>
            internal override bool PropertyIsUserVisible(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
            {
                if (ReferenceEquals(prop, TextPositionPropertyDescriptor))
                {
                    return this.Location == BridaNia.Model.Implementation.Enumerations.PointerLocation.TextActionPlacement;
                }
                else if (ReferenceEquals(prop, FolderNamePropertyDescriptor))
                {
                    return Location == BridaNia.Model.Implementation.Enumerations.PointerLocation.TreeNode;
                }
                return base.PropertyIsUserVisible(prop);
            }

            #endregion
            #region Property Metadata

            /// <summary auto="true">
            /// Expression inside Target
            /// </summary>
            public static readonly PropertyMetadata TargetPropertyMetadata = new PropertyMetadata("Target", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary auto="true">
            /// Expression inside ToolTip
            /// </summary>
            public static readonly PropertyMetadata ToolTipPropertyMetadata = new PropertyMetadata("ToolTip", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary auto="true">
            /// Metadata for property Location
            /// </summary>
            public static readonly PropertyMetadata LocationPropertyMetadata = new PropertyMetadata("Location", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary auto="true">
            /// Expression inside TextPosition
            /// </summary>
            public static readonly PropertyMetadata TextPositionPropertyMetadata = new PropertyMetadata("TextPosition", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary auto="true">
            /// Expression inside FolderName
            /// </summary>
            public static readonly PropertyMetadata FolderNamePropertyMetadata = new PropertyMetadata("FolderName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            #endregion

            #region Collection Metadata

            /// <summary auto="true">
            /// Expression inside Target
            /// </summary>
            public static readonly CollectionMetadata TargetCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Target, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            /// <summary auto="true">
            /// Expression inside ToolTip
            /// </summary>
            public static readonly CollectionMetadata ToolTipCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ToolTip, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            /// <summary auto="true">
            /// Expression inside TextPosition
            /// </summary>
            public static readonly CollectionMetadata TextPositionCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.TextPosition, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            /// <summary auto="true">
            /// Expression inside FolderName
            /// </summary>
            public static readonly CollectionMetadata FolderNameCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.FolderName, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            #endregion
            #region Getters and Setters

            #region Expression Setters



            #endregion
            #region Getter/Setter Definitions

            private static readonly System.Func<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression > _targetGetter =
                (TutorialWidgets.HighlightContainer obj) => { return obj._target; };
            private static readonly System.Action<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression > _targetSetter =
                (TutorialWidgets.HighlightContainer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._target = val; };
            private static readonly System.Func<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression > _toolTipGetter =
                (TutorialWidgets.HighlightContainer obj) => { return obj._toolTip; };
            private static readonly System.Action<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression > _toolTipSetter =
                (TutorialWidgets.HighlightContainer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._toolTip = val; };
            private static readonly System.Func<TutorialWidgets.HighlightContainer, BridaNia.Model.Implementation.Enumerations.PointerLocation> _locationGetter =
                (TutorialWidgets.HighlightContainer obj) => { return obj._location; };
            private static readonly System.Action<TutorialWidgets.HighlightContainer, BridaNia.Model.Implementation.Enumerations.PointerLocation> _locationSetter =
                (TutorialWidgets.HighlightContainer obj, BridaNia.Model.Implementation.Enumerations.PointerLocation val) => { obj._location = val; };
            private static readonly System.Func<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression > _textPositionGetter =
                (TutorialWidgets.HighlightContainer obj) => { return obj._textPosition; };
            private static readonly System.Action<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression > _textPositionSetter =
                (TutorialWidgets.HighlightContainer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._textPosition = val; };
            private static readonly System.Func<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression > _folderNameGetter =
                (TutorialWidgets.HighlightContainer obj) => { return obj._folderName; };
            private static readonly System.Action<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression > _folderNameSetter =
                (TutorialWidgets.HighlightContainer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._folderName = val; };
            #endregion
            #endregion
            #region Property Descriptor Definitions
            /// <summary auto="true">
            /// Property Descriptor of the Target
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<TutorialWidgets.HighlightContainer> TargetPropertyDescriptor = new ExpressionPropertyDescriptor<TutorialWidgets.HighlightContainer>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.NonChildAbstractExpression, "Target", "Target", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}, null),
                (TutorialWidgets.HighlightContainer o) => { return TargetPropertyMetadata; },
                (TutorialWidgets.HighlightContainer obj) => { return obj.Target; }, null, null, BridaNia.Model.Implementation.CollectionIndex.Target, TargetPropertyMetadata, false);
            /// <summary auto="true">
            /// Property Descriptor of the ToolTip
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<TutorialWidgets.HighlightContainer> ToolTipPropertyDescriptor = new ExpressionPropertyDescriptor<TutorialWidgets.HighlightContainer>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.NonChildAbstractExpression, "ToolTip", "ToolTip", null, null, false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}, null),
                (TutorialWidgets.HighlightContainer o) => { return ToolTipPropertyMetadata; },
                (TutorialWidgets.HighlightContainer obj) => { return obj.ToolTip; }, null, null, BridaNia.Model.Implementation.CollectionIndex.ToolTip, ToolTipPropertyMetadata, false);
            /// <summary auto="true">
            /// Property Descriptor of the Location
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<TutorialWidgets.HighlightContainer, BridaNia.Model.Implementation.Enumerations.PointerLocation> LocationPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<TutorialWidgets.HighlightContainer, BridaNia.Model.Implementation.Enumerations.PointerLocation>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PointerLocation, "Location", "Location", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => {return  (BridaNia.Model.Implementation.Enumerations.PointerLocation) ((TutorialWidgets.HighlightContainer)obj).LocationDefaultValue;}, null),
                (TutorialWidgets.HighlightContainer o) => { return LocationPropertyMetadata; }, 
                (TutorialWidgets.HighlightContainer obj) => { return obj.Location; }, 
                (TutorialWidgets.HighlightContainer obj, BridaNia.Model.Implementation.Enumerations.PointerLocation val) => { obj.Location = val; });
            /// <summary auto="true">
            /// Property Descriptor of the TextPosition
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<TutorialWidgets.HighlightContainer> TextPositionPropertyDescriptor = new ExpressionPropertyDescriptor<TutorialWidgets.HighlightContainer>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.NonChildAbstractExpression, "TextPosition", "Text Position", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}, null),
                (TutorialWidgets.HighlightContainer o) => { return TextPositionPropertyMetadata; },
                (TutorialWidgets.HighlightContainer obj) => { return obj.TextPosition; }, null, null, BridaNia.Model.Implementation.CollectionIndex.TextPosition, TextPositionPropertyMetadata, false);
            /// <summary auto="true">
            /// Property Descriptor of the FolderName
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<TutorialWidgets.HighlightContainer> FolderNamePropertyDescriptor = new ExpressionPropertyDescriptor<TutorialWidgets.HighlightContainer>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.NonChildAbstractExpression, "FolderName", "Folder Name", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}, null),
                (TutorialWidgets.HighlightContainer o) => { return FolderNamePropertyMetadata; },
                (TutorialWidgets.HighlightContainer obj) => { return obj.FolderName; }, null, null, BridaNia.Model.Implementation.CollectionIndex.FolderName, FolderNamePropertyMetadata, false);
            #endregion
            #region ScopeCache
            
            /// <summary auto="true">
            /// ScopeCache created by <see cref="HighlightContainer"/>.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ModelTypeBuilder", "11.55.210.63015")]
            private partial class HighlightContainerScopeCache : TutorialWidgets.AbstractContainer.AbstractContainerScopeCache
            {
                public HighlightContainerScopeCache(TutorialWidgets.HighlightContainer container) : base(container)
                {
                }
            }

            #endregion    

            #region ScopeEntry

            /// <summary auto="true">
            ///   An entry in the scope, which roughly corresponds to the parents of an element.
            ///
            ///  Tutorial frame that is highlighted (rendered expanded) when the corresponding rollup is expanded; also highlights part of
            ///  the page/screen based on Target.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ModelTypeBuilder", "11.55.210.63015")]
            private new partial class HighlightContainerScopeEntry : TutorialWidgets.AbstractContainer.AbstractContainerScopeEntry
            {

                /// <summary>
                /// An entry in the scope, which roughly corresponds to the parents of an element.
                /// 
                /// Tutorial frame that is highlighted (rendered expanded) when the corresponding rollup is expanded; also highlights part of
                /// the page/screen based on Target.
                /// </summary>
                /// <param name="parent">The node representing the containing object.</param>
                /// <param name="self">The node representing the object itself.</param>
                /// <param name="context">The AbstractObject that requested this entry.</param>
                public HighlightContainerScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, HighlightContainer self) : base(parent, context, self)
                {
                }
            }
            #endregion
        }
    }
}
#pragma warning restore 1591
