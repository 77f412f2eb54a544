/*
 * Defines the editor-side CheckBox widget, which renders as an HTML input element bound to a
 * Variable expression. Each creating constructor takes the write lock, sets the name, fills layout
 * defaults and then runs OnAfterInit. OnAfterInit recomputes the effective width and left margin
 * from GridLayout and then forces the style to "checkbox". The widget persists in two ways: a
 * fixed-order binary stream for undo, and XML in which Variable is stored either as an attribute
 * or as a child element. Visitor calls, CSS collection and moves or removals within the parent are
 * passed on to the visitor or to GridLayout.
 */
using System.Linq;
using System.Collections.Generic;
using BridaNia.MetaModel;

using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Serialization;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using ServiceStudio.DragDrop;
using System.Diagnostics;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class CheckBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, ISubmittableWidget, IHtmlElementWidget, ICheckBox, IWidgetWithVariables, IGridChildWidget, IObjectWithSizeProperties, BridaNia.Model.UI.Web.Widgets.ICheckBoxWidget, BridaNia.Model.UI.Web.Widgets.IWebWidget {

            /// <summary>
            /// Fills only values that are unset: Width when null, and the two effective values when
            /// they equal their Empty member, so values already present are kept. In the creating
            /// constructors the effective values set here are replaced right afterwards, because
            /// OnAfterInit calls InvalidateLayoutCacheProperties.
            /// </summary>
            private void InitializeDefaultValues() {
                if (Width == null) {Width = WidthDefaultValue;}
if (EffectiveWidth == EffectiveWidthType.Empty) {EffectiveWidth = EffectiveWidthDefaultValue;}
if (EffectiveMarginLeft == EffectiveMarginLeftType.Empty) {EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;}

            }

            /// <summary>
            /// Each typed overload casts its parent to IParent&lt;AbstractTopLevelWidget&gt; and
            /// hands off to the general constructor, so all parent kinds share one initialisation
            /// path.
            /// </summary>
            public CheckBox(Nodes.AbstractWebContentNode parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }
        
            public CheckBox(WebWidgets.CustomPlaceholderWidget parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }
        
            public CheckBox(WebWidgets.AbstractCell parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }
        
            public CheckBox(WebWidgets.AbstractContainer parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }
        
            public CheckBox(WebWidgets.IfBranch parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }
        
            public CheckBox(WebWidgets.ListRecords parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }
        
            public CheckBox(WebWidgets.Link parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }
        
            public CheckBox(WebWidgets.EmailLink parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }
        
            public CheckBox(WebWidgets.Placeholder parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }
        
            public CheckBox(WebWidgets.PlaceholderArgument parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) {
            }
        
            /// <summary>
            /// Name, defaults and the after-init hook all run under the write lock; the finally
            /// block releases the lock even if any of those steps throws.
            /// </summary>
            public CheckBox(IParent<WebWidgets.AbstractTopLevelWidget> parent, string name) : base(parent) {
                EnterWriteLock();
                try
                {
                    // Init Fields:
                    this.SetName(name);
                
                    InitializeDefaultValues();
                
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        
            /// <summary>
            /// Runs last in OnAfterInit, after base initialisation and the layout recompute, so
            /// every constructor that calls OnAfterInit ends with Style set to "checkbox".
            /// </summary>
            void ExtraOnAfterInit() {
            
                this.Style = "checkbox";
            
            }
        
            /// <summary>
            /// Order matters: base init first, then effective width and margin computed from
            /// GridLayout, then GridLayout is told the widget exists, and the style is applied
            /// last.
            /// </summary>
            public override void OnAfterInit() {
                base.OnAfterInit();
                   
                this.InvalidateLayoutCacheProperties();
                GridLayout.OnAfterWidgetInit();

                ExtraOnAfterInit();
            }
        

            #region Model Constructors
            /// <summary>
            /// Takes only a key: it sets no name or defaults, does not take the write lock and does
            /// not run OnAfterInit.
            /// </summary>
            private CheckBox(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
                
            }
            #endregion
        
        
            /// <summary>
            /// Same sequence as the public general constructor, but the caller supplies the
            /// ObjectKey instead of leaving it to the base.
            /// </summary>
            [ModelAPIConstructor]
            internal CheckBox(IParent<WebWidgets.AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key) {
                EnterWriteLock();
                try
                {
                    // Init Fields:
                    this.SetName(name);
                
                    InitializeDefaultValues();

                    OnAfterInit();
                    
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        
            #region Serialization
        
            /// <summary>
            /// Reads fields in exactly the order Serialize writes them: name, variable, width, left
            /// margin, top margin, effective width, effective left margin. Changing either list
            /// means changing both.
            /// </summary>
            public CheckBox(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                //Deserialize Fields:
                reader.Read(out _name);
                   
                //Deserialize Inherited Fields and Collections:
                {
                reader.Read(out _variable);}
            
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read(out _effectiveWidth);
                reader.Read(out _effectiveMarginLeft);
            }
        
            /// <summary>
            /// Writes the base state first and then each field in the reader's order, each only
            /// when ShouldSerialize accepts its metadata.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {

                base.Serialize(writer);

                //Serialize Fields:
                if (writer.ShouldSerialize(NamePropertyMetadata)) {
                    writer.Write(_name);
                }
                //Serialize Inherited Fields and Collections:
                if (writer.ShouldSerialize(VariablePropertyMetadata)) {
                    writer.Write(_variable);
                }
                if (writer.ShouldSerialize(WidthPropertyMetadata)) {
                    writer.Write(_width);
                }
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata)) {
                    writer.Write(_marginLeft);
                }
                if (writer.ShouldSerialize(MarginTopPropertyMetadata)) {
                    writer.Write(_marginTop);
                }
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata)) {
                    writer.Write(_effectiveWidth);
                }
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata)) {
                    writer.Write(_effectiveMarginLeft);
                }
            }
            #endregion Serialization
        
            /// <summary>
            /// Plain fields are copied directly from attributes. Variable is handled separately:
            /// when the loader reports it as an element, InnerLoadChildren reads it later.
            /// Otherwise the attribute string is passed to SetVariable, deferred through
            /// ExecuteDuringLoadOrImport, rather than assigned to the field.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                this._name = loader.GetString(NamePropertyMetadata);
                this._width = loader.GetString(WidthPropertyMetadata);
                this._marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                this._marginTop = loader.GetString(MarginTopPropertyMetadata);
                this._effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                this._effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                // Load Expression or SQL expression as property or as element
                // If the expression was not load through an element, check if there is a property value
                if(!(loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))) {
                    //This Expression or SQL expression is in BuildFromSource context. In this context, we have to build the expression
                    ExecuteDuringLoadOrImport(() =>    SetVariable(loader.GetString(VariablePropertyMetadata)));
                }
            }
        
            /// <summary>
            /// Saves attributes that ShouldSave accepts. The Variable attribute is written only
            /// when the expression is not saved as an element; SaveChildren covers the opposite
            /// case, so each save takes exactly one of the two paths.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata)) {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, WidthPropertyMetadata)) {
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                }
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata)) {
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                }
                if (saver.ShouldSave(this, MarginTopPropertyMetadata)) {
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                }
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata)) {
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                }
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata)) {
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
                }
                
                // The Expression or the SQL expression should be stored as a property or as an element
                // If the expression is Empty, then there is nothing to save
                if (!saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata)) {
                    if (saver.ShouldSave(this, VariablePropertyMetadata)) {
                        saver.AddAttribute(VariablePropertyMetadata, _variable);
                    }
                }
            }
        
            /// <summary>
            /// Counterpart of LoadPropertyAttributes: loads Variable as a child at its descriptor's
            /// collection index only when it was stored as an element.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                   
                // If the Expression or SQL expression is serialized as an element then the element is loaded as a child
                if (loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata)) {
                    loader.LoadChildren(this, VariablePropertyDescriptor.CollectionIndex);
                }
            }
        
            /// <summary>
            /// Mirror of the element branch in SavePropertyAttributes: writes Variable as a child
            /// only when it is saved as an element and ShouldSave also agrees.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SaveChildren(saver);
                   
                // The Expression or SQL expression is serialized as a child if it should be serialized as an element
                if (saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata)) {
                    if (saver.ShouldSave(this, VariablePropertyMetadata)) {
                        saver.SaveChild(VariablePropertyMetadata, VariablePropertyDescriptor.CollectionIndex, Variable);
                    }
                }
            }
        
            /// <summary>
            /// Double dispatch: passing this to visitor.Visit picks the CheckBox overload. The
            /// method is sealed, so no subclass can change the dispatch.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed void Accept(WidgetVisitor visitor) {
                visitor.Visit(this);
            }
        
            /// <summary>
            /// Lets RecursiveWidgetVisitor run its CheckBox-specific enter step; the returned
            /// VisitorResult goes back to the base traversal.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                return visitor.OnEnter(this);
            }
        
            /// <summary>
            /// Matching exit hook for the recursive traversal.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Presents Variable as a sequence. OnStartingToDelete walks other widgets' variables
            /// through this same interface method.
            /// </summary>
            IEnumerable<AbstractExpression> IWidgetWithVariables.GetVariables() {
            
            
            return this.Variable.ToEnumerable();
            
            }
        
        
            /// <summary>
            /// When this widget has a Variable, every other IWidgetWithVariables under Owner is
            /// visited. Only their ParsedExpression variables have their self-verify caches
            /// cleared; other expression kinds are left alone. Nothing is cleared when Variable is
            /// null.
            /// </summary>
            protected override void OnStartingToDelete() {
                base.OnStartingToDelete();
                   
                if (Variable != null) {
                foreach (var subsetOfVariables in ((ServiceStudio.Model.Interfaces.IObject)Owner).AsAbstractObject.GetAllChildrenOfType<IWidgetWithVariables>().Where(w => w != this).Select(w => w.GetVariables())) {
                subsetOfVariables.Where(v => v is ParsedExpression).Apply(v => v.InvalidateSelfVerifyCache());
            
                
                }
                }
                   
                
            }
        
            [DebuggerNonUserCode]
            public override string HtmlTag {
                [DebuggerNonUserCode]
                get {
                    // The widget is emitted as an HTML input element.
                    return "input";
                
                }
                
            }
        
            /// <summary>
            /// Base CSS properties are added first, then GridLayout adds the ones derived from the
            /// width and margin settings.
            /// </summary>
            public override void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
                base.GetCssPropertiesFromWidgetProperties(dictionary);
                   
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
                
            }

            /// <summary>
            /// Public so layout changes can refresh the cached values. Both effective values come
            /// only from GridLayout; the stored Width and MarginLeft are not read here.
            /// </summary>
            public void InvalidateLayoutCacheProperties() {
                
            
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
            EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            
            }
        
        
            /// <summary>
            /// After the base handles the move, GridLayout gets both the old and the new index to
            /// update its layout state.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent) {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }
        
            /// <summary>
            /// GridLayout is told the former index only after the base removal has completed.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent) {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }
        
        }
    }
}
