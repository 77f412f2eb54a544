/*
 * Defines the stored properties of the SendEmail flow node and how they are persisted: four
 * address expressions (From, To, CC, BCC), a store-content flag, the linked email screen with its
 * previous name, and custom naming options. Every setter first passes the old value, the new value
 * and the property name to AbstractObject.HandlePropertySet and keeps its return value. It then
 * either hands the value to ModelPropertySetHandler.SetValue with the property's metadata or
 * assigns the field directly, and finally calls a partial hook. Each metadata object built here
 * carries getter and setter lambdas that call back into these members, so code driven by metadata
 * goes through the same setter path. Serialize and Load handle three XML modes, and in all three
 * Load routes the loaded address values back through SetFrom, SetTo, SetCC and SetBCC. The
 * remaining members list child collection metadata per requested interface and expose used
 * parameter names and identifier-bearing objects.
 */
using System;
using System.Text;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using C5;
using BridaNia.Internal.Db;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.TextResources;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using System.Xml.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Properties;
using BridaNia.Model.Implementation.Keys;
using static BridaNia.Internal.Db.DataTypeMapping;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Extensions.ESCE;
namespace ServiceStudio.Model
{
public static partial class Nodes
{
    public sealed partial class SendEmail : AbstractNode, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.ISendEmailNode, IReferedInScope, IReferedByName, IBreakpointable, IWatchable, IObjectWithWritableName, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IReferer
    {
        #region Properties
        /// <summary>
        /// Holds the From address expression; SetFrom writes it through
        /// ModelPropertySetHandler.SetValue by reference rather than by direct assignment.
        /// </summary>
        private ServiceStudio.Expressions.AbstractExpression _from;

        public void SetFrom(
            ServiceStudio.Expressions.AbstractExpression value)
        {
            // The value that reaches the field is whatever HandlePropertySet returns, not
            // necessarily the caller's argument.
            value = AbstractObject.HandlePropertySet(this,
                _from, value,
                "From");
            // SetValue receives the field by ref together with FromPropertyMetadata and performs
            // the write; its result is what OnFromSet receives as its previousValue argument.
            var dataType = ModelPropertySetHandler<Nodes.SendEmail, ServiceStudio.Expressions.AbstractExpression>.SetValue(
                this, value, FromPropertyMetadata, ref _from);
            OnFromSet(dataType);
        }

        /// <summary>
        /// Partial hook for another part of the class; when no part implements it, the call in
        /// SetFrom has no effect.
        /// </summary>
        partial void OnFromSet(ServiceStudio.Model.DataTypes.AbstractDataType previousValue);

        /// <summary>
        /// Static partial hook that receives the freshly built From metadata by ref, so another
        /// part of the class can adjust or replace it.
        /// </summary>
        static partial void OnFromPropertyMetadataCreated(ref PropertyMetadata metadata);

        /// <summary>
        /// Builds the From metadata: a multiline string expression in the Email Options category,
        /// hidden from the property grid, with no default value. The getter and setter lambdas cast
        /// the target to SendEmail, so using this metadata on any other object type throws
        /// InvalidCastException.
        /// </summary>
        private static PropertyMetadata CreateFromPropertyMetadata()
        {
            PropertyMetadata result = new ModelPropertyMetadata(ServiceStudio.DefaultWidgets.Application.CommonPropertyTypesV1.COMMONPROPERTYTYPES_EXPRESSIONMULTILINESTRING,
                category: "Email Options",
                name: "From",
                backgroundColorUI: Color.FromArgb(214, 216, 244),
                backgroundColorSecureUI: Color.FromArgb(214, 216, 244),
                description: "The email address this email will be sent from. It may also include the sender name (for example: \"John Doe <john.doe@mail.example>\").",
                defaultValue: null,
                getter: o => ((Nodes.SendEmail)o).From,
                setter: (o, v) => ((Nodes.SendEmail)o).SetFrom((ServiceStudio.Expressions.AbstractExpression)v),
                hideFromPropertyGrid: true);
            // Runs after construction, so whatever the hook assigns through the ref is what gets
            // returned.
            OnFromPropertyMetadataCreated(ref result);
            return result;
        }

        /// <summary>
        /// Holds the To address expression, written through SetTo.
        /// </summary>
        private ServiceStudio.Expressions.AbstractExpression _to;

        /// <summary>
        /// Same sequence as SetFrom: HandlePropertySet, then ModelPropertySetHandler.SetValue on
        /// _to with ToPropertyMetadata, then the OnToSet hook.
        /// </summary>
        public void SetTo(
            ServiceStudio.Expressions.AbstractExpression value)
        {
            value = AbstractObject.HandlePropertySet(this,
                _to, value,
                "To");
            var dataType = ModelPropertySetHandler<Nodes.SendEmail, ServiceStudio.Expressions.AbstractExpression>.SetValue(
                this, value, ToPropertyMetadata, ref _to);
            OnToSet(dataType);
        }

        partial void OnToSet(ServiceStudio.Model.DataTypes.AbstractDataType previousValue);

        static partial void OnToPropertyMetadataCreated(ref PropertyMetadata metadata);

        /// <summary>
        /// Builds the To metadata with the same type, category, colours and hidden flag as From;
        /// only the name, description and accessor lambdas differ.
        /// </summary>
        private static PropertyMetadata CreateToPropertyMetadata()
        {
            PropertyMetadata result = new ModelPropertyMetadata(ServiceStudio.DefaultWidgets.Application.CommonPropertyTypesV1.COMMONPROPERTYTYPES_EXPRESSIONMULTILINESTRING,
                category: "Email Options",
                name: "To",
                backgroundColorUI: Color.FromArgb(214, 216, 244),
                backgroundColorSecureUI: Color.FromArgb(214, 216, 244),
                description: "The list of email addresses the email will be sent to.",
                defaultValue: null,
                getter: o => ((Nodes.SendEmail)o).To,
                setter: (o, v) => ((Nodes.SendEmail)o).SetTo((ServiceStudio.Expressions.AbstractExpression)v),
                hideFromPropertyGrid: true);
            OnToPropertyMetadataCreated(ref result);
            return result;
        }

        /// <summary>
        /// Holds the CC address expression, written through SetCC.
        /// </summary>
        private ServiceStudio.Expressions.AbstractExpression _cc;

        /// <summary>
        /// Follows the SetFrom sequence with _cc, CCPropertyMetadata and the OnCCSet hook.
        /// </summary>
        public void SetCC(
            ServiceStudio.Expressions.AbstractExpression value)
        {
            value = AbstractObject.HandlePropertySet(this,
                _cc, value,
                "CC");
            var dataType = ModelPropertySetHandler<Nodes.SendEmail, ServiceStudio.Expressions.AbstractExpression>.SetValue(
                this, value, CCPropertyMetadata, ref _cc);
            OnCCSet(dataType);
        }

        partial void OnCCSet(ServiceStudio.Model.DataTypes.AbstractDataType previousValue);

        static partial void OnCCPropertyMetadataCreated(ref PropertyMetadata metadata);

        /// <summary>
        /// CC metadata, identical in shape to the From and To metadata apart from name, description
        /// and accessors.
        /// </summary>
        private static PropertyMetadata CreateCCPropertyMetadata()
        {
            PropertyMetadata result = new ModelPropertyMetadata(ServiceStudio.DefaultWidgets.Application.CommonPropertyTypesV1.COMMONPROPERTYTYPES_EXPRESSIONMULTILINESTRING,
                category: "Email Options",
                name: "CC",
                backgroundColorUI: Color.FromArgb(214, 216, 244),
                backgroundColorSecureUI: Color.FromArgb(214, 216, 244),
                description: "The list of email addresses the email will be sent to in the CC field.",
                defaultValue: null,
                getter: o => ((Nodes.SendEmail)o).CC,
                setter: (o, v) => ((Nodes.SendEmail)o).SetCC((ServiceStudio.Expressions.AbstractExpression)v),
                hideFromPropertyGrid: true);
            OnCCPropertyMetadataCreated(ref result);
            return result;
        }

        /// <summary>
        /// Holds the BCC address expression, written through SetBCC.
        /// </summary>
        private ServiceStudio.Expressions.AbstractExpression _bcc;

        /// <summary>
        /// Follows the SetFrom sequence with _bcc, BCCPropertyMetadata and the OnBCCSet hook.
        /// </summary>
        public void SetBCC(
            ServiceStudio.Expressions.AbstractExpression value)
        {
            value = AbstractObject.HandlePropertySet(this,
                _bcc, value,
                "BCC");
            var dataType = ModelPropertySetHandler<Nodes.SendEmail, ServiceStudio.Expressions.AbstractExpression>.SetValue(
                this, value, BCCPropertyMetadata, ref _bcc);
            OnBCCSet(dataType);
        }

        partial void OnBCCSet(ServiceStudio.Model.DataTypes.AbstractDataType previousValue);

        static partial void OnBCCPropertyMetadataCreated(ref PropertyMetadata metadata);

        /// <summary>
        /// BCC metadata, same shape as the other three address properties.
        /// </summary>
        private static PropertyMetadata CreateBCCPropertyMetadata()
        {
            PropertyMetadata result = new ModelPropertyMetadata(ServiceStudio.DefaultWidgets.Application.CommonPropertyTypesV1.COMMONPROPERTYTYPES_EXPRESSIONMULTILINESTRING,
                category: "Email Options",
                name: "BCC",
                backgroundColorUI: Color.FromArgb(214, 216, 244),
                backgroundColorSecureUI: Color.FromArgb(214, 216, 244),
                description: "The list of email addresses the email will be sent to in the BCC field.",
                defaultValue: null,
                getter: o => ((Nodes.SendEmail)o).BCC,
                setter: (o, v) => ((Nodes.SendEmail)o).SetBCC((ServiceStudio.Expressions.AbstractExpression)v),
                hideFromPropertyGrid: true);
            OnBCCPropertyMetadataCreated(ref result);
            return result;
        }

        /// <summary>
        /// Backing value for the node name; Serialize writes it in SSStream mode only when it is
        /// not null.
        /// </summary>
        private string _name;

        private bool _storeContent;
        /// <summary>
        /// Each read first calls CheckState, then returns the field.
        /// </summary>
        public bool StoreContent
        {
            get
            {
                CheckState();
                return _storeContent;
            }
        }

        public void SetStoreContent(
            bool value)
        {
            // Unlike the expression setters, this one assigns the field directly after
            // HandlePropertySet instead of going through ModelPropertySetHandler.
            value = AbstractObject.HandlePropertySet(this,
                _storeContent, value,
                "StoreContent");
            bool previousValue = _storeContent;
            // The field is written before OnPropertySet is consulted, so the new value is stored
            // even when the hook is not called.
            _storeContent = value;
            // OnStoreContentSet runs only when AbstractObject.OnPropertySet returns true for the
            // old and new values, and it receives the old value.
            if (AbstractObject.OnPropertySet(previousValue, value))
                OnStoreContentSet(previousValue);
        }

        partial void OnStoreContentSet(bool previousValue);

        static partial void OnStoreContentPropertyMetadataCreated(ref PropertyMetadata metadata);

        /// <summary>
        /// Created once, when the class's static members are initialized, and shared by all
        /// SendEmail instances.
        /// </summary>
        public static PropertyMetadata StoreContentPropertyMetadata { get; } = CreateStoreContentPropertyMetadata();

        /// <summary>
        /// The only metadata in this part that is shown in the property grid. Its default is a
        /// delegate reading the instance's StoreContentDefaultValue, the same value Serialize
        /// compares against before writing the flag.
        /// </summary>
        private static PropertyMetadata CreateStoreContentPropertyMetadata()
        {
            PropertyMetadata result = new ModelPropertyMetadata(ServiceStudio.DefaultWidgets.Application.CommonPropertyTypesV1.COMMONPROPERTYTYPES_BOOLEAN,
                category: "Email Options",
                name: "StoreContent",
                backgroundColorUI: Color.FromArgb(214, 216, 244),
                backgroundColorSecureUI: Color.FromArgb(214, 216, 244),
                description: "Informs if the email HTML should be stored on the emails table, to be viewed by developers in the email preview screens.",
                defaultValue: (o) => ((Nodes.SendEmail)o).StoreContentDefaultValue,
                getter: o => ((Nodes.SendEmail)o).StoreContent,
                setter: (o, v) => ((Nodes.SendEmail)o).SetStoreContent((bool)v),
                hideFromPropertyGrid: false);
            OnStoreContentPropertyMetadataCreated(ref result);
            return result;
        }

        private Nodes.EmailScreen _emailScreen;
        /// <summary>
        /// Returns the linked email screen, first calling LoadReference when IsRefPartiallyLoaded
        /// reports that the stored reference is only partially loaded.
        /// </summary>
        public Nodes.EmailScreen EmailScreen
        {
            get
            {
                CheckState();
                // LoadReference is given the stored object itself and the field is returned
                // afterwards, so callers receive that same instance after any loading step.
                if (this.IsRefPartiallyLoaded(_emailScreen))
                    LoadReference(_emailScreen);
                return _emailScreen;
            }
        }

        /// <summary>
        /// Both direct callers and the metadata setter lambda for EmailScreen land here.
        /// </summary>
        public void SetEmailScreen(
            Nodes.EmailScreen value)
        {
            value = AbstractObject.HandlePropertySet(this,
                _emailScreen, value,
                "EmailScreen");
            // Here the SetValue result is typed as EmailScreen, matching OnEmailScreenSet's
            // parameter, whereas the address setters pass an AbstractDataType to their hooks.
            var dataType = ModelPropertySetHandler<Nodes.SendEmail, Nodes.EmailScreen>.SetValue(
                this, value, EmailScreenPropertyMetadata, ref _emailScreen);
            OnEmailScreenSet(dataType);
        }

        partial void OnEmailScreenSet(ServiceStudio.Model.Nodes.EmailScreen previousValue);

        static partial void OnEmailScreenPropertyMetadataCreated(ref PropertyMetadata metadata);

        public static PropertyMetadata EmailScreenPropertyMetadata { get; } = CreateEmailScreenPropertyMetadata();

        /// <summary>
        /// Metadata for a reference resolved by name (COMMONPROPERTYTYPES_OBJECTREFERENCEBYNAME),
        /// hidden from the property grid and defaulting to null.
        /// </summary>
        private static PropertyMetadata CreateEmailScreenPropertyMetadata()
        {
            PropertyMetadata result = new ModelPropertyMetadata(ServiceStudio.DefaultWidgets.Application.CommonPropertyTypesV2.COMMONPROPERTYTYPES_OBJECTREFERENCEBYNAME,
                category: "Email Options",
                name: "EmailScreen",
                backgroundColorUI: Color.FromArgb(214, 216, 244),
                backgroundColorSecureUI: Color.FromArgb(214, 216, 244),
                description: "The screen on which this send email node will be tied to, in order to provide a way to test and edit content of the email that will be sent.",
                defaultValue: null,
                getter: o => ((Nodes.SendEmail)o).EmailScreen,
                setter: (o, v) => ((Nodes.SendEmail)o).SetEmailScreen((Nodes.EmailScreen)v),
                hideFromPropertyGrid: true);
            OnEmailScreenPropertyMetadataCreated(ref result);
            return result;
        }

        /// <summary>
        /// Holds a PreviousValue; GetUsedParameters reports its PreviousName, and Serialize writes
        /// it in SSStream mode with no null check.
        /// </summary>
        private PreviousValue _previousEmailScreenValue;

        public void SetPreviousEmailScreenValue(
            PreviousValue value)
        {
            // Same setter sequence as the address expressions, with
            // PreviousEmailScreenValuePropertyMetadata and the OnPreviousEmailScreenValueSet hook.
            value = AbstractObject.HandlePropertySet(this,
                _previousEmailScreenValue, value,
                "PreviousEmailScreenValue");
            var dataType = ModelPropertySetHandler<Nodes.SendEmail, PreviousValue>.SetValue(
                this, value, PreviousEmailScreenValuePropertyMetadata, ref _previousEmailScreenValue);
            OnPreviousEmailScreenValueSet(dataType);
        }

        partial void OnPreviousEmailScreenValueSet(ServiceStudio.Model.DataTypes.AbstractDataType previousValue);

        static partial void OnPreviousEmailScreenValuePropertyMetadataCreated(ref PropertyMetadata metadata);

        private static PropertyMetadata CreatePreviousEmailScreenValuePropertyMetadata()
        {
            // The extra property PreviousValues_ValidValues is set to the name "EmailScreen",
            // tying this previous-value record to the EmailScreen property.
            PropertyMetadata result = new ModelPropertyMetadata(ServiceStudio.DefaultWidgets.Application.CommonPropertyTypesV2.COMMONPROPERTYTYPES_PREVIOUSVALUES,
                category: "Email Options",
                name: "PreviousEmailScreenValue",
                backgroundColorUI: Color.FromArgb(214, 216, 244),
                backgroundColorSecureUI: Color.FromArgb(214, 216, 244),
                description: "Previous emails screens names.",
                defaultValue: null,
                getter: o => ((Nodes.SendEmail)o).PreviousEmailScreenValue,
                setter: (o, v) => ((Nodes.SendEmail)o).SetPreviousEmailScreenValue((PreviousValue)v),
                hideFromPropertyGrid: true,
                extraProperties: new Dictionary<string, string>{
                    { ExtraPropertyNames.PreviousValues_ValidValues, "EmailScreen" }});
            OnPreviousEmailScreenValuePropertyMetadataCreated(ref result);
            return result;
        }

        private string _customName;
        /// <summary>
        /// Each read calls CheckState first, then returns the field unchanged, which may be null.
        /// </summary>
        public string CustomName
        {
            get
            {
                CheckState();
                return _customName;
            }
        }

        public void SetCustomName(
            string value)
        {
            // Assigns directly after HandlePropertySet and calls OnCustomNameSet with the old
            // string only when OnPropertySet returns true; the field is written either way.
            value = AbstractObject.HandlePropertySet(this,
                _customName, value,
                "CustomName");
            string previousValue = _customName;
            _customName = value;
            if (AbstractObject.OnPropertySet(previousValue, value))
                OnCustomNameSet(previousValue);
        }

        partial void OnCustomNameSet(string previousValue);

        static partial void OnCustomNamePropertyMetadataCreated(ref PropertyMetadata metadata);

        public static PropertyMetadata CustomNamePropertyMetadata { get; } = CreateCustomNamePropertyMetadata();

        /// <summary>
        /// Plain string metadata in the Custom Naming category, hidden from the grid, with no
        /// default.
        /// </summary>
        private static PropertyMetadata CreateCustomNamePropertyMetadata()
        {
            PropertyMetadata result = new ModelPropertyMetadata(ServiceStudio.DefaultWidgets.Application.CommonPropertyTypesV1.COMMONPROPERTYTYPES_STRING,
                category: "Custom Naming",
                name: "CustomName",
                backgroundColorUI: Color.FromArgb(214, 216, 244),
                backgroundColorSecureUI: Color.FromArgb(214, 216, 244),
                description: "The value of the Custom Name property",
                defaultValue: null,
                getter: o => ((Nodes.SendEmail)o).CustomName,
                setter: (o, v) => ((Nodes.SendEmail)o).SetCustomName((string)v),
                hideFromPropertyGrid: true);
            OnCustomNamePropertyMetadataCreated(ref result);
            return result;
        }

        private bool _customNameIsSuffix;
        /// <summary>
        /// Each read calls CheckState first.
        /// </summary>
        public bool CustomNameIsSuffix
        {
            get
            {
                CheckState();
                return _customNameIsSuffix;
            }
        }

        public void SetCustomNameIsSuffix(
            bool value)
        {
            // Same direct-assignment pattern as SetCustomName: the field always takes the handled
            // value, and OnCustomNameIsSuffixSet runs only when OnPropertySet returns true.
            value = AbstractObject.HandlePropertySet(this,
                _customNameIsSuffix, value,
                "CustomNameIsSuffix");
            bool previousValue = _customNameIsSuffix;
            _customNameIsSuffix = value;
            if (AbstractObject.OnPropertySet(previousValue, value))
                OnCustomNameIsSuffixSet(previousValue);
        }

        partial void OnCustomNameIsSuffixSet(bool previousValue);

        static partial void OnCustomNameIsSuffixPropertyMetadataCreated(ref PropertyMetadata metadata);

        public static PropertyMetadata CustomNameIsSuffixPropertyMetadata { get; } = CreateCustomNameIsSuffixPropertyMetadata();

        private static PropertyMetadata CreateCustomNameIsSuffixPropertyMetadata()
        {
            // Its default is the constant false, given as a delegate; Serialize uses the same
            // literal false when deciding whether to write the flag.
            PropertyMetadata result = new ModelPropertyMetadata(ServiceStudio.DefaultWidgets.Application.CommonPropertyTypesV1.COMMONPROPERTYTYPES_BOOLEAN,
                category: "Custom Naming",
                name: "CustomNameIsSuffix",
                backgroundColorUI: Color.FromArgb(214, 216, 244),
                backgroundColorSecureUI: Color.FromArgb(214, 216, 244),
                description: "If set to true, the Custom Name will be a suffix, otherwise it will be used as a prefix.",
                defaultValue: (o) => false,
                getter: o => ((Nodes.SendEmail)o).CustomNameIsSuffix,
                setter: (o, v) => ((Nodes.SendEmail)o).SetCustomNameIsSuffix((bool)v),
                hideFromPropertyGrid: true);
            OnCustomNameIsSuffixPropertyMetadataCreated(ref result);
            return result;
        }

        /// <summary>
        /// Argument collection; the SSX load path creates it through Collections.Initialize when a
        /// child arrives, then adds that child.
        /// </summary>
        private ISSCollection<Argument> _arguments;

        /// <summary>
        /// Ordered metadata sequence; the SSX load path creates it the same way, and removes
        /// children by index rather than by key.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata;

    #endregion

    #region Methods

        /// <summary>
        /// Returns null when the owning eSpace uses the new runtime; otherwise requests the
        /// web-content node kind parameterised by EmailScreen.Kind.
        /// </summary>
        protected override AbstractObjectKind GetRequestedAbstractObjectKind(AbstractObject obj)
        {
            if (obj.OwnerESpace.IsNewRuntime)
                return null;
            return Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance;
        }

        #endregion

        /// <summary><see cref="IXmlSerializable.Serialize"/></summary>
        public new void Serialize(global::Microsoft.Xml.XmlWriter writer, SerializationContext context)
        {
            // Base properties are written first; then the writer's mode decides what this node
            // adds. A mode other than the three handled adds nothing beyond the base output.
            base.Serialize(writer, context);
            switch (writer.Mode)
            {
                case XmlWriter.SerializationMode.SSStream:
                    // For each address expression the context decides whether only its dependency
                    // name or its full value is written.
                    if (context.IsDependencyNameOnly(From))
                        writer.SSWritePropertyByName("From", From);
                    else
                        writer.SSWritePropertyByValue("From", From);
                    if (context.IsDependencyNameOnly(To))
                        writer.SSWritePropertyByName("To", To);
                    else
                        writer.SSWritePropertyByValue("To", To);
                    if (context.IsDependencyNameOnly(CC))
                        writer.SSWritePropertyByName("CC", CC);
                    else
                        writer.SSWritePropertyByValue("CC", CC);
                    if (context.IsDependencyNameOnly(BCC))
                        writer.SSWritePropertyByName("BCC", BCC);
                    else
                        writer.SSWritePropertyByValue("BCC", BCC);
                    if (_name != null)
                        writer.SSWritePropertyByValue("Name", _name);
                    // StoreContent is written only when it differs from StoreContentDefaultValue,
                    // so a node left at its default omits the property.
                    if (NonDefaultProperty(StoreContentDefaultValue, StoreContent))
                        writer.SSWritePropertyByValue("StoreContent", StoreContent);
                    // EmailScreen and PreviousEmailScreenValue are passed to the writer
                    // unconditionally, with no null or default check.
                    writer.SSWritePropertyByRef("EmailScreen", EmailScreen);
                    writer.SSWritePropertyByValue("PreviousEmailScreenValue", PreviousEmailScreenValue);
                    // CustomName is written only when ToNonNullString of it differs from
                    // string.Empty, so an empty CustomName is never written, while a value such as
                    // "Order" is.
                    if (BridaNia.RuntimeCommon.StringUtils.ToNonNullString(CustomName) != string.Empty)
                        writer.SSWritePropertyByValue("CustomName", CustomName);
                    // Written only when it differs from false, so in practice only when the flag
                    // is true.
                    if (NonDefaultProperty(/*DefaultValue*/ false, CustomNameIsSuffix))
                        writer.SSWritePropertyByValue("CustomNameIsSuffix", CustomNameIsSuffix);
                    break;
                // SSX mode writes child collections: Arguments, Metadata filtered by
                // IsNotElementsMetadataCollection, and the expressions collected from each of the
                // four address properties through the serialization context.
                case XmlWriter.SerializationMode.SSX:
                    writer.SSWriteCollectionProperties<Argument>(Arguments);
                    writer.SSWriteCollectionProperties<AbstractMetadata>(Metadata, IsNotElementsMetadataCollection<AbstractMetadata>());
                    writer.SSWriteCollectionProperties<AbstractExpression>(this.SSCollectFromProperty(From, context));
                    writer.SSWriteCollectionProperties<AbstractExpression>(this.SSCollectFromProperty(To, context));
                    writer.SSWriteCollectionProperties<AbstractExpression>(this.SSCollectFromProperty(CC, context));
                    writer.SSWriteCollectionProperties<AbstractExpression>(this.SSCollectFromProperty(BCC, context));
                    break;
                // XIF writes text resources, arguments, metadata, links and the four address
                // expression collections, in the same order that the XIF branch of Load reads
                // them.
                case XmlWriter.SerializationMode.XIF:
                    writer.XIFWriteCollectionProperties<AbstractObject>(TextResourcesCollection);
                    writer.XIFWriteCollectionProperties<Argument>(Arguments);
                    writer.XIFWriteCollectionProperties<AbstractMetadata>(Metadata);
                    writer.XIFWriteCollectionProperties<AbstractNode>(Links);
                    writer.XIFWriteCollectionProperties<AbstractExpression>(this.XIFCollectFromProperty(From));
                    writer.XIFWriteCollectionProperties<AbstractExpression>(this.XIFCollectFromProperty(To));
                    writer.XIFWriteCollectionProperties<AbstractExpression>(this.XIFCollectFromProperty(CC));
                    writer.XIFWriteCollectionProperties<AbstractExpression>(this.XIFCollectFromProperty(BCC));
                    break;
            }
        }

        /// <summary><see cref="IXmlSerializable.Load"/></summary>
        public new void Load(global::Microsoft.Xml.XmlReader reader, SerializationContext context)
        {
            // Base properties are loaded first; each mode then reads this node's own content. In
            // every mode the four address properties are registered with the PropertiesLoader, so
            // their values pass through the setters along with HandlePropertySet and the hooks.
            base.Load(reader, context);
            switch (reader.Mode)
            {
                case XmlReader.SerializationMode.SSStream:
                {
                    // SSReadAllProperties returns the loader on which the address handlers are
                    // registered; SSReadAllPropertiesNoValidation is then called on this node.
                    PropertiesLoader loader = reader.SSReadAllProperties(this);
                    loader.HandleProperty(FromPropertyMetadata, delegate() { SetFrom(loader.GetString(FromPropertyMetadata)); });
                    loader.HandleProperty(ToPropertyMetadata, delegate() { SetTo(loader.GetString(ToPropertyMetadata)); });
                    loader.HandleProperty(CCPropertyMetadata, delegate() { SetCC(loader.GetString(CCPropertyMetadata)); });
                    loader.HandleProperty(BCCPropertyMetadata, delegate() { SetBCC(loader.GetString(BCCPropertyMetadata)); });
                    reader.SSReadAllPropertiesNoValidation(this);
                    break;
                }
                case XmlReader.SerializationMode.SSX:
                {
                    // The starting depth and the element type returned by SSReadStartElement are
                    // both passed to SSReadEndElement to close this node's element.
                    int initialDepth = reader.Depth;
                    SerializationType typeName = reader.SSReadStartElement(SerializationType.SendEmail);
                    // Arguments are matched by Key. The add delegate creates the collection
                    // through Collections.Initialize before adding, and both delegates pass the
                    // Add or Remove result to DebugExtensions.AndCheckResult.
                    reader.SSReadCollectionProperties<Argument>(
                        SendEmail.ArgumentsCollectionMetadata, o => o.Key,
                        delegate(Argument child) { Arguments = Collections.Initialize<Argument>(Arguments, this, ArgumentsCollectionMetadata, null); DebugExtensions.AndCheckResult(Arguments.Add(child)); },
                        delegate(Argument child) { DebugExtensions.AndCheckResult(Arguments.Remove(child)); });
                    // When the reader loads metadata without keys, the metadata collection is
                    // skipped entirely; otherwise it is read with no key selector, and removals
                    // look up the child's index with FindIndexByKeyInCollection.
                    if (reader.LoadingMetadataWithoutKeys)
                    {
                        reader.SkipCollectionProperties<AbstractMetadata>();
                    }
                    else
                    {
                    	reader.SSReadCollectionProperties<AbstractMetadata>(
                        	SendEmail.MetadataCollectionMetadata, null,
                        	delegate(AbstractMetadata child) { Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, SendEmail.MetadataCollectionMetadata, null); DebugExtensions.AndCheckResult(Metadata.Add(child)); },
                        	delegate(AbstractMetadata child) { int indexInParent = FindIndexByKeyInCollection(child); ((IList<AbstractMetadata>) Metadata).RemoveAt(indexInParent); });
                    }
                    // One further AbstractObject collection is skipped rather than read before the
                    // properties are loaded.
                    reader.SkipCollectionProperties<AbstractObject>();
                    PropertiesLoader loader = reader.SSReadAllProperties(this);
                    loader.HandleProperty(FromPropertyMetadata, delegate() { SetFrom(loader.GetString(FromPropertyMetadata)); });
                    loader.HandleProperty(ToPropertyMetadata, delegate() { SetTo(loader.GetString(ToPropertyMetadata)); });
                    loader.HandleProperty(CCPropertyMetadata, delegate() { SetCC(loader.GetString(CCPropertyMetadata)); });
                    loader.HandleProperty(BCCPropertyMetadata, delegate() { SetBCC(loader.GetString(BCCPropertyMetadata)); });
                    reader.SSReadAllPropertiesNoValidation(this);
                    reader.SSReadEndElement(typeName, initialDepth);
                    break;
                }
                case XmlReader.SerializationMode.XIF: // Nodes.SendEmail
                {
                    // Node creation is switched off in the current persistent state while this
                    // element is read, and switched back on at the end of the branch.
                    PersistentState persistentState = reader.CurrentContextPersistentState;
                    persistentState.CanCreateNodes = false;
                    int initialDepth = reader.Depth;
                    reader.XIFReadStartElement("Nodes.SendEmail");
                    // Collections are read in the order the XIF branch of Serialize writes them:
                    // text resources, arguments, metadata, links, then From, To, CC and BCC.
                    reader.XIFReadCollectionProperties<AbstractObject>(AbstractObject.TextResourcesCollectionMetadata);
                    reader.XIFReadCollectionProperties<Argument>(SendEmail.ArgumentsCollectionMetadata);
                    reader.XIFReadCollectionProperties<AbstractMetadata>(SendEmail.MetadataCollectionMetadata);
                    reader.XIFReadCollectionProperties<AbstractNode>(AbstractNode.LinksCollectionMetadata);
                    reader.XIFReadCollectionProperties<AbstractExpression>(SendEmail.FromCollectionMetadata);
                    reader.XIFReadCollectionProperties<AbstractExpression>(SendEmail.ToCollectionMetadata);
                    reader.XIFReadCollectionProperties<AbstractExpression>(SendEmail.CCCollectionMetadata);
                    reader.XIFReadCollectionProperties<AbstractExpression>(SendEmail.BCCCollectionMetadata);
                    PropertiesLoader loader = reader.XIFReadAllProperties();
                    loader.HandleProperty(FromPropertyMetadata, delegate() { SetFrom(loader.GetString(FromPropertyMetadata)); });
                    loader.HandleProperty(ToPropertyMetadata, delegate() { SetTo(loader.GetString(ToPropertyMetadata)); });
                    loader.HandleProperty(CCPropertyMetadata, delegate() { SetCC(loader.GetString(CCPropertyMetadata)); });
                    loader.HandleProperty(BCCPropertyMetadata, delegate() { SetBCC(loader.GetString(BCCPropertyMetadata)); });
                    // Runs after the property handlers are registered and before the end element
                    // is checked against the starting depth.
                    reader.XIFHandleAttributes(this, reader.Load_Attributes, true);
                    reader.XIFReadEndElement("Nodes.SendEmail", initialDepth);
                    persistentState.CanCreateNodes = true;
                    break;
                }
            }
        }

        #region Object-Pathname references collectors

        #endregion

        #region I/O-Objects Iterator implementations

        /// <summary>
        /// Iterator, so nothing runs until it is enumerated. It yields the collection metadata to
        /// search for the requested type. For example, IIntermediateObject gives Arguments,
        /// Metadata and Links in that order, and IObjectWithMetadata gives Links then Arguments.
        /// Argument, IObjectWithPropertiesReferedByName, IObjectWithTypeConversions and
        /// IReferenceableElement each give only Arguments.
        /// </summary>
        public new IEnumerable<CollectionMetadata> GetIOPropertiesReferences<Type>() where Type : class, global::ServiceStudio.Model.Interfaces.IObject
        {
            if (typeof(Type) == typeof(Argument))
            {
                yield return SendEmail.ArgumentsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return SendEmail.ArgumentsCollectionMetadata;
                yield return SendEmail.MetadataCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AbstractNode.LinksCollectionMetadata;
                yield return SendEmail.ArgumentsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return SendEmail.ArgumentsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeConversions))
            {
                yield return SendEmail.ArgumentsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return SendEmail.ArgumentsCollectionMetadata;
                yield break;
            }
            else
            {
                // Any other type yields nothing. CheckIfTypeIsInTypesForESpaceElementSelector is
                // called with it, and because this is an iterator, that call happens only once
                // enumeration starts.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #endregion

        #region Expression Properties

        /// <summary>
        /// Yields at most one name, the PreviousName of PreviousEmailScreenValue, and nothing when
        /// that value is null.
        /// </summary>
        public IEnumerable<string> GetUsedParameters()
        {
            if (this.PreviousEmailScreenValue != null)
                yield return this.PreviousEmailScreenValue.PreviousName;
        }

        /// <summary>
        /// Yields the base class's objects first, then the linked email screen when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> GetObjectsWithIdentifier()
        {
            foreach (var child in base.GetObjectsWithIdentifier())
            {
                yield return child;
            }
            // Reads the field directly, skipping the CheckState call and the partial-load step
            // that the EmailScreen getter performs.
            if (_emailScreen != null)
            {
                yield return _emailScreen;
            }
        }

        #endregion
    }
}
}
