/*
 * Defines the shared base for web input widgets: the name, the bound Variable expression, the
 * Mandatory expression, width and margins, and two enum layout values. A static constructor builds
 * these in a fixed order: metadata for each property, direct field accessors, collection metadata
 * for the two expression properties, then property descriptors that connect each property to its
 * metadata and getter. Instance constructors set the name and fill in defaults while holding the
 * write lock. The rest moves the same eight fields through three channels: binary serialization
 * for undo, XML attributes, and XML child elements. Variable and Mandatory can be stored either as
 * an attribute or as a child element.
 */
using System.Configuration;
using System.Collections.Generic;
using System.Text;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;

using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation.Enumerations;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractInput : AbstractTopLevelWidgetWithParentEditRecordAndValidation, Interfaces.IWidgetWithVariables
        {
            /// <summary>
            /// These delegates read and write the backing fields directly, without going through
            /// the public properties or SetName. They are assigned once in the static constructor.
            /// </summary>
            private static readonly System.Func<AbstractInput, Expressions.AbstractExpression> _variableGetter;
            private static readonly System.Func<AbstractInput, Expressions.AbstractExpression> _mandatoryGetter;
            private static readonly System.Func<AbstractInput, string> _nameGetter;
            private static readonly System.Func<AbstractInput, string> _widthGetter;
            private static readonly System.Func<AbstractInput, string> _marginLeftGetter;
            private static readonly System.Func<AbstractInput, string> _marginTopGetter;
            private static readonly System.Func<AbstractInput, EffectiveWidthType> _effectiveWidthGetter;
            private static readonly System.Func<AbstractInput, EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            private static readonly System.Action<AbstractInput, Expressions.AbstractExpression> _variableSetter;
            private static readonly System.Action<AbstractInput, Expressions.AbstractExpression> _mandatorySetter;
            private static readonly System.Action<AbstractInput, string> _nameSetter;
            private static readonly System.Action<AbstractInput, string> _widthSetter;
            private static readonly System.Action<AbstractInput, string> _marginLeftSetter;
            private static readonly System.Action<AbstractInput, string> _marginTopSetter;
            private static readonly System.Action<AbstractInput, EffectiveWidthType> _effectiveWidthSetter;
            private static readonly System.Action<AbstractInput, EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            /// <summary>
            /// Metadata objects are passed to the binary writer, the XML loader and the XML saver
            /// to identify each property. Each is built once in the static constructor and shared
            /// by every instance.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata VariablePropertyMetadata;
            public static readonly PropertyMetadata MandatoryPropertyMetadata;
            public static readonly PropertyMetadata WidthPropertyMetadata;
            public static readonly PropertyMetadata MarginLeftPropertyMetadata;
            public static readonly PropertyMetadata MarginTopPropertyMetadata;
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
            /// <summary>
            /// These collection metadata entries tie the Variable and Mandatory collection indexes
            /// to the expression kind type, so those two properties can be held as child expression
            /// nodes.
            /// </summary>
            public static readonly CollectionMetadata VariableCollectionMetadata;
            public static readonly CollectionMetadata MandatoryCollectionMetadata;
            /// <summary>
            /// Each descriptor pairs a property type with its metadata and a getter, plus a setter
            /// where one is given. They are built after the metadata because some of them receive a
            /// metadata object as a direct argument.
            /// </summary>
            public static readonly NamePropertyDescriptor<AbstractInput> NamePropertyDescriptor;
            public static readonly VariableExpressionPropertyDescriptor<AbstractInput> VariablePropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<AbstractInput> MandatoryPropertyDescriptor;
            public static readonly WidthPropertyDescriptor<AbstractInput> WidthPropertyDescriptor;
            public static readonly HorizontalMarginPropertyDescriptor<AbstractInput> MarginLeftPropertyDescriptor;
            public static readonly VerticalMarginPropertyDescriptor<AbstractInput> MarginTopPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<AbstractInput, EffectiveWidthType> EffectiveWidthPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<AbstractInput, EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;
            /// <summary>
            /// Runs once, before the type is first used. The order matters: the Variable and
            /// Mandatory descriptors take VariablePropertyMetadata and MandatoryPropertyMetadata by
            /// value. If those fields were assigned after the descriptors, the descriptors would
            /// hold null. The lambdas such as (o) =&gt; NamePropertyMetadata read their field only
            /// when called, so they do not depend on this order.
            /// </summary>
            static AbstractInput()
            {
                NamePropertyMetadata = new PropertyMetadata(
                    "Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false);

                // Unlike the other metadata, this one receives an extra factory that always
                // returns the local-variable kind instance, whatever argument it is given.
                VariablePropertyMetadata = new PropertyMetadata(
                    "Variable", "Variable", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false
                    , (_) => Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance
                    );

                // The default is the text "False" rather than empty, because Mandatory holds an
                // expression whose source is text.
                MandatoryPropertyMetadata = new PropertyMetadata(
                    "Mandatory", "Mandatory", false, "False", true, false, false, false, false, false, false, false, false, false, false, false, false, false);

                WidthPropertyMetadata = new PropertyMetadata(
                    "Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);

                MarginLeftPropertyMetadata = new PropertyMetadata(
                    "MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);

                MarginTopPropertyMetadata = new PropertyMetadata(
                    "MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);

                // Both Effective* metadata entries pass null as the second argument, where every
                // other entry repeats the property name.
                EffectiveWidthPropertyMetadata = new PropertyMetadata(
                    "EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);

                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata(
                    "EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);

                //----- Property functions -----
                _variableGetter = (obj) => obj._variable;
                // Each getter/setter pair closes over nothing and touches only the field of the
                // instance passed in, so one shared delegate serves all instances.
                _variableSetter = (obj, val) => obj._variable = val;
                _mandatoryGetter = (obj) => obj._mandatory;
                _mandatorySetter = (obj, val) => obj._mandatory = val;

                _nameGetter = (obj) => obj._name;
                _nameSetter = (obj, val) => obj._name = val;

                _widthGetter = (obj) => obj._width;
                _widthSetter = (obj, val) => obj._width = val;

                _marginLeftGetter = (obj) => obj._marginLeft;
                _marginLeftSetter = (obj, val) => obj._marginLeft = val;

                _marginTopGetter = (obj) => obj._marginTop;
                _marginTopSetter = (obj, val) => obj._marginTop = val;

                _effectiveWidthGetter = (obj) => obj._effectiveWidth;
                _effectiveWidthSetter = (obj, val) => obj._effectiveWidth = val;

                _effectiveMarginLeftGetter = (obj) => obj._effectiveMarginLeft;
                _effectiveMarginLeftSetter = (obj, val) => obj._effectiveMarginLeft = val;
                //-----

                //----- Collections Metadata -----
                VariableCollectionMetadata = new CollectionMetadata(
                              BridaNia.Model.Implementation.CollectionIndex.Variable,
                              "Variable", false, false, false, true, false, false, false, null,
                              null, false,
                              typeof(ServiceStudio.Expressions.AbstractExpressionKind),
                              false, false, false, false, true, false, false, false, false, false
                          );
                // Mirrors the Variable collection metadata but uses the Mandatory index. The two
                // entries differ only in one later boolean flag.
                MandatoryCollectionMetadata = new CollectionMetadata(
                             BridaNia.Model.Implementation.CollectionIndex.Mandatory,
                             "Mandatory", false, false, false, true, false, false, false, null,
                             null, false,
                             typeof(ServiceStudio.Expressions.AbstractExpressionKind),
                             false, false, false, false, false, false, false, false, false, false
                         );
                //-----

                //----- Property Descriptors -----
                NamePropertyDescriptor = new NamePropertyDescriptor<AbstractInput>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.NameProperty,
                        "Name", "Name", null, null, false, false, false, true, true, false, false,
                        (obj) => null),
                    (o) => NamePropertyMetadata,
                    (AbstractInput obj) => { return obj.Name; },
                    (AbstractInput obj, string val) => { obj.SetName(val); }
                );

                // The two null arguments mean this descriptor gets no setter delegate. It still
                // carries CollectionIndex.Variable, which InnerLoadChildren and SaveChildren read
                // back through VariablePropertyDescriptor.CollectionIndex.
                VariablePropertyDescriptor = new VariableExpressionPropertyDescriptor<AbstractInput>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.AbstractInputVariableProperty,
                        "Variable", "Variable", null, null, false, false, false, true, true, false, false,
                        (obj) => null),
                    (o) => VariablePropertyMetadata,
                    (AbstractInput obj) => { return obj.Variable; },
                    null,
                    null,
                    BridaNia.Model.Implementation.CollectionIndex.Variable,
                    VariablePropertyMetadata
                );

                // The default-value callback casts the object to AbstractInput and returns its
                // MandatoryDefaultValue. The same value is what InitializeDefaultValues applies.
                MandatoryPropertyDescriptor = new ExpressionPropertyDescriptor<AbstractInput>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.AbstractInputMandatoryProperty,
                        "Mandatory", "Mandatory", null, null, false, false, false, true, true, false, false,
                        (obj) => ((AbstractInput)obj).MandatoryDefaultValue),
                    (o) => MandatoryPropertyMetadata,
                    (AbstractInput obj) => { return obj.Mandatory; },
                    null,
                    null,
                    BridaNia.Model.Implementation.CollectionIndex.Mandatory,
                    MandatoryPropertyMetadata,
                    false
                );


                // The setter assigns the Width property, whereas the Name descriptor's setter goes
                // through SetName. The margin descriptors below follow the Width pattern.
                WidthPropertyDescriptor = new WidthPropertyDescriptor<AbstractInput>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.AbstractInputWidthProperty,
                        "Width", "Width", null, null, false, false, false, true, false, true, false,
                        (obj) => null),
                    (o) => WidthPropertyMetadata,
                    (AbstractInput obj) => { return obj.Width; },
                    (AbstractInput obj, string val) => { obj.Width = val; }
                );

                MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<AbstractInput>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.AbstractInputMarginLeftProperty,
                        "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false,
                        (obj) => null),
                    (o) => MarginLeftPropertyMetadata,
                    (AbstractInput obj) => { return obj.MarginLeft; },
                    (AbstractInput obj, string val) => { obj.MarginLeft = val; }
                );

                MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<AbstractInput>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.AbstractInputMarginTopProperty,
                        "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false,
                        (obj) => null),
                    (o) => MarginTopPropertyMetadata,
                    (AbstractInput obj) => { return obj.MarginTop; },
                    (AbstractInput obj, string val) => { obj.MarginTop = val; }
                );

                // The default comes from EffectiveWidthDefaultValue, the same value
                // InitializeDefaultValues uses to replace Unset.
                EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<AbstractInput, EffectiveWidthType>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.AbstractInputEffectiveWidthProperty,
                        "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false,
                        (obj) => ((AbstractInput)obj).EffectiveWidthDefaultValue),
                    (o) => EffectiveWidthPropertyMetadata,
                    (AbstractInput obj) => { return obj.EffectiveWidth; },
                    (AbstractInput obj, EffectiveWidthType val) => { obj.EffectiveWidth = val; }
                );

                // Built like the EffectiveWidth descriptor, with its default taken from
                // EffectiveMarginLeftDefaultValue.
                EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<AbstractInput, EffectiveMarginLeftType>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.AbstractInputEffectiveWidthProperty,
                        "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false,
                        (obj) => ((AbstractInput)obj).EffectiveMarginLeftDefaultValue),
                    (o) => EffectiveMarginLeftPropertyMetadata,
                    (AbstractInput obj) => { return obj.EffectiveMarginLeft; },
                    (AbstractInput obj, EffectiveMarginLeftType val) => { obj.EffectiveMarginLeft = val; }
                );
                //-----
            }

            /// <summary>
            /// Called only from the two constructors that take a name, while the write lock is
            /// held. Mandatory is always reset. Width and the two enums change only when they are
            /// still empty or Unset. For example, a subclass that already set EffectiveWidth keeps
            /// its value.
            /// </summary>
            private void InitializeDefaultValues()
            {
                // This runs unconditionally, so any Mandatory value present before this call is
                // replaced by the default.
                SetMandatory(MandatoryDefaultValue);
                // Only a null Width is replaced. An empty string counts as a value and stays.
                if (Width == null)
                {
                    Width = WidthDefaultValue;
                }
                // Enums have no null state, so Unset is the marker for "not given". That lets this
                // check distinguish a missing value from a chosen one.
                if (EffectiveWidth == EffectiveWidthType.Unset)
                {
                    EffectiveWidth = EffectiveWidthDefaultValue;
                }
                if (EffectiveMarginLeft == EffectiveMarginLeftType.Unset)
                {
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                }
            }

            /// <summary>
            /// Each of these parent-specific overloads only casts its parent to
            /// IParent&lt;AbstractTopLevelWidget&gt; and forwards to the general constructor.
            /// Adding a new parent kind means adding another one-line overload of this form.
            /// </summary>
            protected AbstractInput(Nodes.AbstractWebContentNode parent, string name)
                : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            protected AbstractInput(CustomPlaceholderWidget parent, string name)
                : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            protected AbstractInput(AbstractCell parent, string name)
                : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            protected AbstractInput(AbstractContainer parent, string name)
                : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            protected AbstractInput(IfBranch parent, string name)
                : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            protected AbstractInput(ListRecords parent, string name)
                : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            protected AbstractInput(Link parent, string name)
                : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            protected AbstractInput(EmailLink parent, string name)
                : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            protected AbstractInput(Placeholder parent, string name)
                : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            protected AbstractInput(PlaceholderArgument parent, string name)
                : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name) { }

            /// <summary>
            /// The base constructor runs first with the parent. Only afterwards are the name and
            /// defaults applied, under this widget's write lock.
            /// </summary>
            protected AbstractInput(Interfaces.IParent<AbstractTopLevelWidget> parent, string name)
                : base(parent)
            {
                // The name and defaults are written inside the lock, so they are set together as
                // one step.
                EnterWriteLock();
                try
                {
                    SetName(name);

                    // Setting the default values for these properties is required here because
                    // widgets these widgets are used by their subclasses which may or not specify these values;
                    // these read-only properties are set to null by default, and since there's no empty string enum we need a way to ensure default values.
                    InitializeDefaultValues();
                }
                finally
                {
                    // Placed in finally so the lock is released even if SetName or a default
                    // setter throws.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Called last in OnAfterInit, so the "input" style is the final value written there.
            /// </summary>
            private void ExtraOnAfterInit()
            {
                Style = "input";
            }

            /// <summary>
            /// The base init runs first, then the cached layout values are invalidated, then the
            /// grid layout is notified. Style is assigned after these, so it replaces any Style set
            /// by the earlier calls.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                // The cache is invalidated before GridLayout.OnAfterWidgetInit, so that call works
                // from fresh layout values.
                InvalidateLayoutCacheProperties();
                GridLayout.OnAfterWidgetInit();
                ExtraOnAfterInit();
            }

            /// <summary>
            /// Only forwards the key to the base. No name is set, no lock is taken and
            /// InitializeDefaultValues is not called, so the fields keep whatever the base and
            /// field initializers leave.
            /// </summary>
            protected AbstractInput(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Same steps as the public-parent constructor, but the base also receives an explicit
            /// object key.
            /// </summary>
            protected internal AbstractInput(Interfaces.IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                    SetName(name);

                    // Setting the default values for these properties is required here because
                    // widgets these widgets are used by their subclasses which may or not specify these values;
                    // these read-only properties are set to null by default, and since there's no empty string enum we need a way to ensure default values.
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds the widget from undo data. It reads the eight fields in exactly the order
            /// Serialize writes them, so reordering either method without the other would assign
            /// values to the wrong fields. No defaults are applied here.
            /// </summary>
            protected AbstractInput(Undo.IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _name);
                reader.Read(out _variable);
                reader.Read(out _mandatory);
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read(out _effectiveWidth);
                reader.Read(out _effectiveMarginLeft);
            }

            /// <summary>
            /// Writes the base state first, then each field that the writer accepts for its
            /// metadata. The order name, variable, mandatory, width, margins, effective values must
            /// match the undo deserializing constructor.
            /// </summary>
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(VariablePropertyMetadata))
                {
                    writer.Write(_variable);
                }
                if (writer.ShouldSerialize(MandatoryPropertyMetadata))
                {
                    writer.Write(_mandatory);
                }
                if (writer.ShouldSerialize(WidthPropertyMetadata))
                {
                    writer.Write(_width);
                }
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata))
                {
                    writer.Write(_marginLeft);
                }
                if (writer.ShouldSerialize(MarginTopPropertyMetadata))
                {
                    writer.Write(_marginTop);
                }
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
                {
                    writer.Write(_effectiveWidth);
                }
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
                {
                    writer.Write(_effectiveMarginLeft);
                }
            }

            /// <summary>
            /// Plain string and enum attributes are read straight into the fields. Variable and
            /// Mandatory take one of two paths. If the loader reports they are stored as child
            /// elements, InnerLoadChildren loads them. Otherwise their attribute text is applied
            /// later through ExecuteDuringLoadOrImport.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // These assignments bypass the property setters and SetName, so they write the raw
                // loaded values into the fields.
                _name = loader.GetString(NamePropertyMetadata);
                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                _effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                _effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);

                // This check is paired with the positive check on the same metadata in
                // InnerLoadChildren. When the loader answers the same way both times, each
                // expression is loaded by exactly one of the two methods.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
                {
                    // If no child element is used to set the expression/SQLExpression in this property,
                    // use the attribute. Must be executed on finish load so the variables are all loaded.
                    ExecuteDuringLoadOrImport(() => { SetVariable(loader.GetString(VariablePropertyMetadata)); });
                }

                if (!loader.LoadExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata))
                {
                    // If no child element is used to set the expression/SQLExpression in this property,
                    // use the attribute. Must be executed on finish load so the variables are all loaded.
                    ExecuteDuringLoadOrImport(() => { SetMandatory(loader.GetString(MandatoryPropertyMetadata)); });
                }
            }

            /// <summary>
            /// The plain attributes are written when the saver accepts them. Variable and Mandatory
            /// are written as attributes only when the saver does not store them as elements and
            /// ShouldSave agrees. SaveChildren handles the opposite case, so each expression is
            /// saved in one form.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                {
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                }
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                }
                if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                {
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                }
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                {
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                }
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
                }
                // Save the Expression or SQLExpression as an attribute or as an element.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata) && saver.ShouldSave(this, VariablePropertyMetadata))
                {
                    saver.AddAttribute(VariablePropertyMetadata, _variable);
                }
                // The Mandatory check repeats the Variable pattern just above with its own
                // metadata, so the two expressions can be stored in different forms.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata) && saver.ShouldSave(this, MandatoryPropertyMetadata))
                {
                    saver.AddAttribute(MandatoryPropertyMetadata, _mandatory);
                }
            }

            /// <summary>
            /// Runs after the base children. A child collection is read only for the expression
            /// properties that the loader reports as stored as elements, using the collection index
            /// carried by each descriptor.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                // The index comes from VariablePropertyDescriptor, which was built with
                // CollectionIndex.Variable. That keeps loading in step with
                // VariableCollectionMetadata.
                if (loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
                {
                    loader.LoadChildren(this, VariablePropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata))
                {
                    loader.LoadChildren(this, MandatoryPropertyDescriptor.CollectionIndex);
                }
            }

            /// <summary>
            /// This is the counterpart of the attribute branch in SavePropertyAttributes. Here the
            /// expression is written as a child node when the saver stores it as an element and
            /// ShouldSave agrees. The current Variable or Mandatory value is passed under its
            /// descriptor's collection index.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                // Both conditions must hold. If the element form is chosen but ShouldSave refuses,
                // nothing is written for Variable, either here or as an attribute.
                if (saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata) && saver.ShouldSave(this, VariablePropertyMetadata))
                {
                    saver.SaveChild(VariablePropertyMetadata, VariablePropertyDescriptor.CollectionIndex, Variable);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata) && saver.ShouldSave(this, MandatoryPropertyMetadata))
                {
                    saver.SaveChild(MandatoryPropertyMetadata, MandatoryPropertyDescriptor.CollectionIndex, Mandatory);
                }
            }
            /// <summary>
            /// Explicit interface implementation: callers reach it only through
            /// IWidgetWithVariables. It wraps the single Variable expression with ToEnumerable, so
            /// the result comes from that one property.
            /// </summary>
            System.Collections.Generic.IEnumerable<ServiceStudio.Expressions.AbstractExpression> Interfaces.IWidgetWithVariables.GetVariables()
            {
                return Variable.ToEnumerable();
            }
        }
    }
}
