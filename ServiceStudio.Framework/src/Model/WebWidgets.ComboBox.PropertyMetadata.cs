/*
 * Builds, once per type, the static description of the ComboBox widget's stored members. It
 * creates raw field accessors, a PropertyMetadata for each scalar property, CollectionMetadata for
 * the special-list collection and the four expression sub-models, and a property descriptor for
 * each property. All of it is filled in by the static constructor and exposed through get-only
 * static properties and static readonly fields, so no instance state is touched. Descriptors are
 * wired to one another and to metadata objects passed in directly, so the constructor's statement
 * order decides what each descriptor receives. Each source attribute, record and entity reference
 * is paired with a PreviousValue member that has its own metadata and a descriptor pointing back
 * at the owning descriptor.
 */
using System;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Expressions;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ComboBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IComboBoxWidget, ServiceStudio.Model.Interfaces.ISubmittableWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidgetWithVariables, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IWidgetWithMandatory, ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IComboBox, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.Legacy.IComboBox, ServiceStudio.PluginAPI.Model.UI.Legacy.IGenericInput, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
        {
            // Field getters, one per backing field. Each lambda reads the private field directly
            // rather than going through the public property of the same name.
            private static readonly Func<ComboBox, string> _nameGetter;
            private static readonly Func<ComboBox, AbstractAttribute> _sourceAttributeParentGetter;
            private static readonly Func<ComboBox, PreviousValue> _previousSourceAttributeParentValueGetter;
            private static readonly Func<ComboBox, AbstractAttribute> _sourceAttributeGetter;
            private static readonly Func<ComboBox, PreviousValue> _previousSourceAttributeValueGetter;
            private static readonly Func<ComboBox, AbstractNamedRecord> _sourceAttributeRecordGetter;
            private static readonly Func<ComboBox, PreviousValue> _previousSourceAttributeRecordValueGetter;
            private static readonly Func<ComboBox, AbstractNamedRecord> _sourceIdentifierAttributeRecordGetter;
            private static readonly Func<ComboBox, PreviousValue> _previousSourceIdentifierAttributeRecordValueGetter;
            private static readonly Func<ComboBox, AbstractAttribute> _sourceIdentifierAttributeParentGetter;
            private static readonly Func<ComboBox, AbstractAttribute> _sourceIdentifierAttributeGetter;
            private static readonly Func<ComboBox, PreviousValue> _previousSourceIdentifierAttributeValueGetter;
            private static readonly Func<ComboBox, string> _widthGetter;
            private static readonly Func<ComboBox, string> _marginLeftGetter;
            private static readonly Func<ComboBox, string> _marginTopGetter;
            private static readonly Func<ComboBox, EffectiveWidthType> _effectiveWidthGetter;
            private static readonly Func<ComboBox, EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            private static readonly Func<ComboBox, ISSSequence<SpecialListEntry>> _specialListGetter;
            private static readonly Func<ComboBox, AbstractExpression> _variableGetter;
            private static readonly Func<ComboBox, AbstractExpression> _mandatoryGetter;
            private static readonly Func<ComboBox, AbstractExpression> _sourceRecordListGetter;
            private static readonly Func<ComboBox, AbstractExpression> _specialVariableGetter;
            // Setters matching the getters above, each assigning the private field directly. Being
            // static readonly, they can only be assigned in the static constructor.
            private static readonly Action<ComboBox, string> _nameSetter;
            private static readonly Action<ComboBox, AbstractAttribute> _sourceAttributeParentSetter;
            private static readonly Action<ComboBox, PreviousValue> _previousSourceAttributeParentValueSetter;
            private static readonly Action<ComboBox, AbstractAttribute> _sourceAttributeSetter;
            private static readonly Action<ComboBox, PreviousValue> _previousSourceAttributeValueSetter;
            private static readonly Action<ComboBox, AbstractNamedRecord> _sourceAttributeRecordSetter;
            private static readonly Action<ComboBox, PreviousValue> _previousSourceAttributeRecordValueSetter;
            private static readonly Action<ComboBox, AbstractNamedRecord> _sourceIdentifierAttributeRecordSetter;
            private static readonly Action<ComboBox, PreviousValue> _previousSourceIdentifierAttributeRecordValueSetter;
            private static readonly Action<ComboBox, AbstractAttribute> _sourceIdentifierAttributeParentSetter;
            private static readonly Action<ComboBox, AbstractAttribute> _sourceIdentifierAttributeSetter;
            private static readonly Action<ComboBox, PreviousValue> _previousSourceIdentifierAttributeValueSetter;
            private static readonly Action<ComboBox, string> _widthSetter;
            private static readonly Action<ComboBox, string> _marginLeftSetter;
            private static readonly Action<ComboBox, string> _marginTopSetter;
            private static readonly Action<ComboBox, EffectiveWidthType> _effectiveWidthSetter;
            private static readonly Action<ComboBox, EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            private static readonly Action<ComboBox, ISSSequence<SpecialListEntry>> _specialListSetter;
            private static readonly Action<ComboBox, AbstractExpression> _variableSetter;
            private static readonly Action<ComboBox, AbstractExpression> _mandatorySetter;
            private static readonly Action<ComboBox, AbstractExpression> _sourceRecordListSetter;
            private static readonly Action<ComboBox, AbstractExpression> _specialVariableSetter;
            #region Init
            // Runs once before ComboBox is first used, and is the only place the get-only metadata
            // properties and readonly descriptor fields can be assigned. None of them has an
            // initializer, so the order of statements here, not the order of the declarations
            // below, fixes what is set when. A static readonly field read before its assignment
            // still holds null, and any descriptor built from it would keep that null.
            static ComboBox()
            {
            	// Each accessor pair closes over one backing field only and refers to no other
            	// static member, so these lines can move freely relative to the metadata and
            	// descriptors.
            	_nameGetter = obj => obj._name;
            	_nameSetter = (obj, val) => obj._name = val;
            	// The Previous…Value fields are typed PreviousValue, while the references they
            	// accompany are AbstractAttribute or AbstractNamedRecord. Each reference gets its
            	// own accessor pair, separate from that of its previous value.
            	_sourceAttributeParentGetter = obj => obj._sourceAttributeParent;
            	_sourceAttributeParentSetter = (obj, val) => obj._sourceAttributeParent = val;
            	_previousSourceAttributeParentValueGetter = obj => obj._previousSourceAttributeParentValue;
            	_previousSourceAttributeParentValueSetter = (obj, val) => obj._previousSourceAttributeParentValue = val;
            	_sourceAttributeGetter = obj => obj._sourceAttribute;
            	_sourceAttributeSetter = (obj, val) => obj._sourceAttribute = val;
            	_previousSourceAttributeValueGetter = obj => obj._previousSourceAttributeValue;
            	_previousSourceAttributeValueSetter = (obj, val) => obj._previousSourceAttributeValue = val;
            	_sourceAttributeRecordGetter = obj => obj._sourceAttributeRecord;
            	_sourceAttributeRecordSetter = (obj, val) => obj._sourceAttributeRecord = val;
            	_previousSourceAttributeRecordValueGetter = obj => obj._previousSourceAttributeRecordValue;
            	_previousSourceAttributeRecordValueSetter = (obj, val) => obj._previousSourceAttributeRecordValue = val;
            	_sourceIdentifierAttributeRecordGetter = obj => obj._sourceIdentifierAttributeRecord;
            	_sourceIdentifierAttributeRecordSetter = (obj, val) => obj._sourceIdentifierAttributeRecord = val;
            	_previousSourceIdentifierAttributeRecordValueGetter = obj => obj._previousSourceIdentifierAttributeRecordValue;
            	_previousSourceIdentifierAttributeRecordValueSetter = (obj, val) => obj._previousSourceIdentifierAttributeRecordValue = val;
            	_sourceIdentifierAttributeParentGetter = obj => obj._sourceIdentifierAttributeParent;
            	_sourceIdentifierAttributeParentSetter = (obj, val) => obj._sourceIdentifierAttributeParent = val;
            	_sourceIdentifierAttributeGetter = obj => obj._sourceIdentifierAttribute;
            	_sourceIdentifierAttributeSetter = (obj, val) => obj._sourceIdentifierAttribute = val;
            	_previousSourceIdentifierAttributeValueGetter = obj => obj._previousSourceIdentifierAttributeValue;
            	_previousSourceIdentifierAttributeValueSetter = (obj, val) => obj._previousSourceIdentifierAttributeValue = val;
            	// Width and the margins are stored as strings; the two effective values use the
            	// EffectiveWidthType and EffectiveMarginLeftType enums.
            	_widthGetter = obj => obj._width;
            	_widthSetter = (obj, val) => obj._width = val;
            	_marginLeftGetter = obj => obj._marginLeft;
            	_marginLeftSetter = (obj, val) => obj._marginLeft = val;
            	_marginTopGetter = obj => obj._marginTop;
            	_marginTopSetter = (obj, val) => obj._marginTop = val;
            	_effectiveWidthGetter = obj => obj._effectiveWidth;
            	_effectiveWidthSetter = (obj, val) => obj._effectiveWidth = val;
            	_effectiveMarginLeftGetter = obj => obj._effectiveMarginLeft;
            	_effectiveMarginLeftSetter = (obj, val) => obj._effectiveMarginLeft = val;
            	// Name differs from every other PropertyMetadata here in several flag positions.
            	// It is the only one passing true as the third argument and false as the fifth.
            	// The other arguments are positional flags whose meaning belongs to the
            	// PropertyMetadata constructor.
            	NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
            	// Variable, SourceRecordList, SourceAttributeParent, SourceAttribute,
            	// SourceIdentifierAttribute and SpecialVariable metadata use one identical flag
            	// set. Only their names differ.
            	VariablePropertyMetadata = new PropertyMetadata("Variable", "Variable", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            	// Mandatory's default text is "False", the only non-empty default in this block.
            	// It also passes false in the eleventh position, as the width, margin and
            	// effective metadata do, where Variable and the source references pass true.
            	MandatoryPropertyMetadata = new PropertyMetadata("Mandatory", "Mandatory", false, "False", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            	SourceRecordListPropertyMetadata = new PropertyMetadata("SourceRecordList", "SourceRecordList", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            	SourceAttributeParentPropertyMetadata = new PropertyMetadata("SourceAttributeParent", "SourceAttributeParent", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            	// Every Previous…Value metadata follows one pattern: an empty second argument,
            	// true in the ninth and eighteenth positions, and otherwise the same flags as the
            	// reference it accompanies.
            	PreviousSourceAttributeParentValuePropertyMetadata = new PropertyMetadata("PreviousSourceAttributeParentValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            	SourceAttributePropertyMetadata = new PropertyMetadata("SourceAttribute", "SourceAttribute", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            	PreviousSourceAttributeValuePropertyMetadata = new PropertyMetadata("PreviousSourceAttributeValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            	// The two record metadata already carry the empty second argument and the true
            	// eighteenth flag that the previous-value entries use. Their previous-value
            	// metadata therefore differ from them only in the ninth position.
            	SourceAttributeRecordPropertyMetadata = new PropertyMetadata("SourceAttributeRecord", "", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            	PreviousSourceAttributeRecordValuePropertyMetadata = new PropertyMetadata("PreviousSourceAttributeRecordValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            	SourceIdentifierAttributeRecordPropertyMetadata = new PropertyMetadata("SourceIdentifierAttributeRecord", "", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            	PreviousSourceIdentifierAttributeRecordValuePropertyMetadata = new PropertyMetadata("PreviousSourceIdentifierAttributeRecordValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            	// SourceIdentifierAttributeParent keeps its name as the second argument but sets
            	// the eighteenth flag, which SourceAttributeParent leaves false.
            	SourceIdentifierAttributeParentPropertyMetadata = new PropertyMetadata("SourceIdentifierAttributeParent", "SourceIdentifierAttributeParent", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            	SourceIdentifierAttributePropertyMetadata = new PropertyMetadata("SourceIdentifierAttribute", "SourceIdentifierAttribute", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            	PreviousSourceIdentifierAttributeValuePropertyMetadata = new PropertyMetadata("PreviousSourceIdentifierAttributeValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            	SpecialVariablePropertyMetadata = new PropertyMetadata("SpecialVariable", "SpecialVariable", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            	// Width, MarginLeft and MarginTop metadata are identical apart from their names.
            	WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            	MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            	MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            	// The two effective entries pass null, not a string, as the second argument and
            	// set the eighteenth flag. Their descriptors below take defaults from
            	// EffectiveWidthDefaultValue and EffectiveMarginLeftDefaultValue on the instance.
            	EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            	EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            	// The special list field is an ISSSequence of SpecialListEntry. Its accessors are
            	// created just before the collection metadata that describes it.
            	_specialListGetter = obj => obj._specialList;
            	_specialListSetter = (obj, val) => obj._specialList = val;
            	// The SpecialList collection is typed by SpecialListEntry.Kind and passes "All"
            	// where the expression collections below pass null. It is the only
            	// CollectionMetadata here with true in the fifth position and false in the sixth.
            	SpecialListCollectionMetadata = new CollectionMetadata(CollectionIndex.SpecialList, "SpecialList", false, false, true, false, false, false, false, null, "All", false, typeof(SpecialListEntry.Kind), false, false, false, false, false, false, false, false, false, false);
            	// Accessors for the four AbstractExpression fields. The descriptors below read the
            	// public Variable, Mandatory, SourceRecordList and SpecialVariable properties, not
            	// these lambdas.
            	_variableGetter = obj => obj._variable;
            	_variableSetter = (obj, val) => obj._variable = val;
            	_mandatoryGetter = obj => obj._mandatory;
            	_mandatorySetter = (obj, val) => obj._mandatory = val;
            	_sourceRecordListGetter = obj => obj._sourceRecordList;
            	_sourceRecordListSetter = (obj, val) => obj._sourceRecordList = val;
            	_specialVariableGetter = obj => obj._specialVariable;
            	_specialVariableSetter = (obj, val) => obj._specialVariable = val;
            	// The four expression sub-model collections use AbstractExpressionKind and share
            	// every flag but one: the fifth flag after the kind type, which Variable,
            	// SourceRecordList and SpecialVariable set and Mandatory clears.
            	VariableCollectionMetadata = new CollectionMetadata(CollectionIndex.Variable, "Variable", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
            	MandatoryCollectionMetadata = new CollectionMetadata(CollectionIndex.Mandatory, "Mandatory", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            	SourceRecordListCollectionMetadata = new CollectionMetadata(CollectionIndex.SourceRecordList, "SourceRecordList", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
            	SpecialVariableCollectionMetadata = new CollectionMetadata(CollectionIndex.SpecialVariable, "SpecialVariable", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
            	// Name is read through the Name property and written only via SetName. The
            	// metadata lambda looks up NamePropertyMetadata lazily, when the descriptor asks
            	// for it, although that metadata is already assigned by this point.
            	NamePropertyDescriptor = new Model.PropertyDescriptors.NamePropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null), o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));
            	#pragma warning disable
            	// The Variable descriptor passes null for both slots after its getter and instead
            	// receives CollectionIndex.Variable plus VariablePropertyMetadata itself. That
            	// last argument is read eagerly, so the metadata assignments above must stay
            	// before this line, or a null is captured.
            	VariablePropertyDescriptor = new Model.PropertyDescriptors.VariableExpressionPropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Variable, "Variable", "Variable", null, null, false, false, false, true, true, true, false, obj => null, null), o => VariablePropertyMetadata, obj => obj.Variable, null, null, CollectionIndex.Variable, VariablePropertyMetadata);
            	// Mandatory is the only expression descriptor whose default comes from the
            	// instance, through MandatoryDefaultValue. It is also the only one whose info has
            	// the sixth flag false, the same flag pattern as Name's info. It ends with an
            	// extra false argument, as SourceRecordList's does.
            	MandatoryPropertyDescriptor = new ExpressionPropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Expression, "Mandatory", "Mandatory", null, null, false, false, false, true, true, false, false, obj => ((ComboBox)obj).MandatoryDefaultValue, null), o => MandatoryPropertyMetadata, obj => obj.Mandatory, null, null, CollectionIndex.Mandatory, MandatoryPropertyMetadata, false);
            	// This instance is passed into the source entity and source attribute descriptors
            	// below, so it must be created before them. "Source Record List" is the display
            	// name shown in the third info argument.
            	SourceRecordListPropertyDescriptor = new ExpressionPropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Expression, "SourceRecordList", "Source Record List", null, null, false, false, false, true, true, true, false, obj => null, null), o => SourceRecordListPropertyMetadata, obj => obj.SourceRecordList, null, null, CollectionIndex.SourceRecordList, SourceRecordListPropertyMetadata, false);
            	// Getter and setter go through the public SourceAttributeParent property, and a
            	// second pair reads and writes its PreviousValue.
            	// SourceRecordListPropertyDescriptor is passed in, so moving this line above that
            	// assignment would hand it null.
            	SourceAttributeParentPropertyDescriptor = new Model.PropertyDescriptors.ComboBoxAttributeParentPropertyDescriptor(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.ObjectReference, "SourceAttributeParent", "Source Entity", null, null, false, false, false, true, true, true, false, obj => null, null), o => SourceAttributeParentPropertyMetadata, obj => obj.SourceAttributeParent, (obj, val) => obj.SourceAttributeParent = val, obj => obj.PreviousSourceAttributeParentValue, (obj, val) => obj.PreviousSourceAttributeParentValue = val, SourceRecordListPropertyDescriptor);
            	// Each PreviousValuePropertyDescriptor gets only a getter, with no setter, plus
            	// the descriptor it accompanies, so it must follow that descriptor. Its info sets
            	// the first flag and clears the fourth through sixth, unlike the editable
            	// descriptors.
            	PreviousSourceAttributeParentValuePropertyDescriptor = new Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousSourceAttributeParentValue", "PreviousSourceAttributeParentValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousSourceAttributeParentValuePropertyMetadata, obj => obj.PreviousSourceAttributeParentValue, SourceAttributeParentPropertyDescriptor);
            	// SourceAttribute depends on both the SourceRecordList and SourceAttributeParent
            	// descriptors, and also gets a getter for the parent's previous value.
            	// SourceIdentifierAttribute below uses the same descriptor type but passes null in
            	// that last slot.
            	SourceAttributePropertyDescriptor = new Model.PropertyDescriptors.SourceAttributePropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.ObjectReference, "SourceAttribute", "Source Attribute", null, null, false, false, false, true, true, true, false, obj => null, null), o => SourceAttributePropertyMetadata, obj => obj.SourceAttribute, (obj, val) => obj.SourceAttribute = val, obj => obj.PreviousSourceAttributeValue, (obj, val) => obj.PreviousSourceAttributeValue = val, SourceRecordListPropertyDescriptor, SourceAttributeParentPropertyDescriptor, obj => obj.PreviousSourceAttributeParentValue);
            	// Built from SourceAttributePropertyDescriptor, so it must stay after that
            	// assignment.
            	PreviousSourceAttributeValuePropertyDescriptor = new Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousSourceAttributeValue", "PreviousSourceAttributeValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousSourceAttributeValuePropertyMetadata, obj => obj.PreviousSourceAttributeValue, SourceAttributePropertyDescriptor);
            	// Both record descriptors use AbstractRecordPropertyDescriptor over
            	// AbstractNamedRecord and take current and previous-value accessors but no related
            	// descriptor. Their info sets the first, third and sixth flags, a pattern no other
            	// descriptor here uses.
            	SourceAttributeRecordPropertyDescriptor = new Model.PropertyDescriptors.AbstractRecordPropertyDescriptor<ComboBox, AbstractNamedRecord>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.ObjectReference, "SourceAttributeRecord", "SourceAttributeRecord", null, null, true, false, true, false, false, true, false, obj => null, null), o => SourceAttributeRecordPropertyMetadata, obj => obj.SourceAttributeRecord, (obj, val) => obj.SourceAttributeRecord = val, obj => obj.PreviousSourceAttributeRecordValue, (obj, val) => obj.PreviousSourceAttributeRecordValue = val);
            	// Depends on SourceAttributeRecordPropertyDescriptor being assigned on the line
            	// above.
            	PreviousSourceAttributeRecordValuePropertyDescriptor = new Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousSourceAttributeRecordValue", "PreviousSourceAttributeRecordValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousSourceAttributeRecordValuePropertyMetadata, obj => obj.PreviousSourceAttributeRecordValue, SourceAttributeRecordPropertyDescriptor);
            	// Same shape as the SourceAttributeRecord descriptor, bound to the identifier
            	// record field and its previous value.
            	SourceIdentifierAttributeRecordPropertyDescriptor = new Model.PropertyDescriptors.AbstractRecordPropertyDescriptor<ComboBox, AbstractNamedRecord>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.ObjectReference, "SourceIdentifierAttributeRecord", "SourceIdentifierAttributeRecord", null, null, true, false, true, false, false, true, false, obj => null, null), o => SourceIdentifierAttributeRecordPropertyMetadata, obj => obj.SourceIdentifierAttributeRecord, (obj, val) => obj.SourceIdentifierAttributeRecord = val, obj => obj.PreviousSourceIdentifierAttributeRecordValue, (obj, val) => obj.PreviousSourceIdentifierAttributeRecordValue = val);
            	PreviousSourceIdentifierAttributeRecordValuePropertyDescriptor = new Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousSourceIdentifierAttributeRecordValue", "PreviousSourceIdentifierAttributeRecordValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousSourceIdentifierAttributeRecordValuePropertyMetadata, obj => obj.PreviousSourceIdentifierAttributeRecordValue, SourceIdentifierAttributeRecordPropertyDescriptor);
            	// SourceIdentifierAttributeParent is not paired with a PreviousValue member. It
            	// gets the SourceRecordList expression through a getter on the instance rather
            	// than through the descriptor. Its info clears the fourth and fifth flags that the
            	// source entity descriptor sets.
            	SourceIdentifierAttributeParentPropertyDescriptor = new Model.PropertyDescriptors.AttributeParentPropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.ObjectReference, "SourceIdentifierAttributeParent", "SourceIdentifierAttributeParent", null, null, false, false, false, false, false, true, false, obj => null, null), o => SourceIdentifierAttributeParentPropertyMetadata, obj => obj.SourceIdentifierAttributeParent, (obj, val) => obj.SourceIdentifierAttributeParent = val, obj => obj.SourceRecordList);
            	// Depends on the SourceRecordList and SourceIdentifierAttributeParent descriptors,
            	// so both must already be assigned.
            	SourceIdentifierAttributePropertyDescriptor = new Model.PropertyDescriptors.SourceAttributePropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.ObjectReference, "SourceIdentifierAttribute", "Source Identifier Attribute", null, null, false, false, false, true, true, true, false, obj => null, null), o => SourceIdentifierAttributePropertyMetadata, obj => obj.SourceIdentifierAttribute, (obj, val) => obj.SourceIdentifierAttribute = val, obj => obj.PreviousSourceIdentifierAttributeValue, (obj, val) => obj.PreviousSourceIdentifierAttributeValue = val, SourceRecordListPropertyDescriptor, SourceIdentifierAttributeParentPropertyDescriptor, null);
            	// Must follow SourceIdentifierAttributePropertyDescriptor, which it receives as
            	// its owning descriptor.
            	PreviousSourceIdentifierAttributeValuePropertyDescriptor = new Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousSourceIdentifierAttributeValue", "PreviousSourceIdentifierAttributeValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousSourceIdentifierAttributeValuePropertyMetadata, obj => obj.PreviousSourceIdentifierAttributeValue, SourceIdentifierAttributePropertyDescriptor);
            	// SpecialVariable mirrors Variable, with the same descriptor type and info flags.
            	// CollectionIndex.SpecialVariable and its own metadata are passed eagerly.
            	SpecialVariablePropertyDescriptor = new Model.PropertyDescriptors.VariableExpressionPropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Variable, "SpecialVariable", "Special Variable", null, null, false, false, false, true, true, true, false, obj => null, null), o => SpecialVariablePropertyMetadata, obj => obj.SpecialVariable, null, null, CollectionIndex.SpecialVariable, SpecialVariablePropertyMetadata);
            	// Width and both margin descriptors set the fourth and sixth info flags but not
            	// the fifth. Unlike the expression descriptors, they read and write through plain
            	// public properties.
            	WidthPropertyDescriptor = new Model.PropertyDescriptors.WidthPropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false, obj => null, null), o => WidthPropertyMetadata, obj => obj.Width, (obj, val) => obj.Width = val);
            	MarginLeftPropertyDescriptor = new Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.HorizontalMargin, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, obj => null, null), o => MarginLeftPropertyMetadata, obj => obj.MarginLeft, (obj, val) => obj.MarginLeft = val);
            	MarginTopPropertyDescriptor = new Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<ComboBox>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.VerticalMargin, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, obj => null, null), o => MarginTopPropertyMetadata, obj => obj.MarginTop, (obj, val) => obj.MarginTop = val);
            	// The effective descriptors use EnumPropertyDescriptor over their enum types, with
            	// every info flag false. They take defaults from the instance, and the default
            	// lambda casts its argument to ComboBox before reading the value.
            	EffectiveWidthPropertyDescriptor = new Model.PropertyDescriptors.EnumPropertyDescriptor<ComboBox, EffectiveWidthType>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Enumeration, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, obj => ((ComboBox)obj).EffectiveWidthDefaultValue, null), o => EffectiveWidthPropertyMetadata, obj => obj.EffectiveWidth, (obj, val) => obj.EffectiveWidth = val);
            	EffectiveMarginLeftPropertyDescriptor = new Model.PropertyDescriptors.EnumPropertyDescriptor<ComboBox, EffectiveMarginLeftType>(new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Enumeration, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, obj => ((ComboBox)obj).EffectiveMarginLeftDefaultValue, null), o => EffectiveMarginLeftPropertyMetadata, obj => obj.EffectiveMarginLeft, (obj, val) => obj.EffectiveMarginLeft = val);
            	#pragma warning restore
            }
            #endregion

            #region Metadata
            // Get-only static auto-properties: after the static constructor they cannot be
            // replaced, and their declaration order here has no effect on when they are set.
            public static PropertyMetadata NamePropertyMetadata { get; }
            public static PropertyMetadata EffectiveMarginLeftPropertyMetadata { get; }
            public static PropertyMetadata EffectiveWidthPropertyMetadata { get; }
            public static PropertyMetadata MarginTopPropertyMetadata { get; }
            public static PropertyMetadata MarginLeftPropertyMetadata { get; }
            public static PropertyMetadata WidthPropertyMetadata { get; }
            public static PropertyMetadata SpecialVariablePropertyMetadata { get; }
            public static PropertyMetadata PreviousSourceIdentifierAttributeValuePropertyMetadata { get; }
            public static PropertyMetadata SourceIdentifierAttributePropertyMetadata { get; }
            public static PropertyMetadata SourceIdentifierAttributeParentPropertyMetadata { get; }
            public static PropertyMetadata PreviousSourceIdentifierAttributeRecordValuePropertyMetadata { get; }
            public static PropertyMetadata SourceIdentifierAttributeRecordPropertyMetadata { get; }
            public static PropertyMetadata SourceAttributeRecordPropertyMetadata { get; }
            public static PropertyMetadata PreviousSourceAttributeValuePropertyMetadata { get; }
            public static PropertyMetadata SourceAttributePropertyMetadata { get; }
            public static PropertyMetadata PreviousSourceAttributeParentValuePropertyMetadata { get; }
            public static PropertyMetadata SourceAttributeParentPropertyMetadata { get; }
            public static PropertyMetadata SourceRecordListPropertyMetadata { get; }
            public static PropertyMetadata MandatoryPropertyMetadata { get; }
            public static PropertyMetadata VariablePropertyMetadata { get; }
            #endregion

            #region Collections
            // Describes the collection stored in _specialList, typed by SpecialListEntry.Kind.
            public static CollectionMetadata SpecialListCollectionMetadata { get; }
            #endregion

            #region SubModels
            // Metadata for the four expression sub-models, matching the CollectionIndex values
            // that the expression descriptors also receive.
            public static CollectionMetadata VariableCollectionMetadata { get; }
            public static CollectionMetadata MandatoryCollectionMetadata { get; }
            public static CollectionMetadata SourceRecordListCollectionMetadata { get; }
            public static CollectionMetadata SpecialVariableCollectionMetadata { get; }
            #endregion

            #region PropertyDescriptors
            // Descriptors are static readonly fields rather than properties. Name, previous-value
            // and effective descriptors are exposed only as the base PropertyDescriptor type; the
            // others keep their concrete types.
            public static readonly Model.PropertyDescriptors.PropertyDescriptor NamePropertyDescriptor;
            public static readonly Model.PropertyDescriptors.VariableExpressionPropertyDescriptor<ComboBox> VariablePropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<ComboBox> MandatoryPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<ComboBox> SourceRecordListPropertyDescriptor;
            // Typed by the concrete ComboBoxAttributeParentPropertyDescriptor, which, unlike the
            // identifier parent, is not generic over ComboBox.
            public static readonly Model.PropertyDescriptors.ComboBoxAttributeParentPropertyDescriptor SourceAttributeParentPropertyDescriptor;
            public static readonly Model.PropertyDescriptors.PropertyDescriptor PreviousSourceAttributeParentValuePropertyDescriptor;
            public static readonly Model.PropertyDescriptors.SourceAttributePropertyDescriptor<ComboBox> SourceAttributePropertyDescriptor;
            public static readonly Model.PropertyDescriptors.PropertyDescriptor PreviousSourceAttributeValuePropertyDescriptor;
            // Both record descriptors share the generic AbstractRecordPropertyDescriptor type with
            // AbstractNamedRecord as the value type.
            public static readonly Model.PropertyDescriptors.AbstractRecordPropertyDescriptor<ComboBox, AbstractNamedRecord> SourceAttributeRecordPropertyDescriptor;
            public static readonly Model.PropertyDescriptors.PropertyDescriptor PreviousSourceAttributeRecordValuePropertyDescriptor;
            public static readonly Model.PropertyDescriptors.AbstractRecordPropertyDescriptor<ComboBox, AbstractNamedRecord> SourceIdentifierAttributeRecordPropertyDescriptor;
            public static readonly Model.PropertyDescriptors.PropertyDescriptor PreviousSourceIdentifierAttributeRecordValuePropertyDescriptor;
            public static readonly Model.PropertyDescriptors.AttributeParentPropertyDescriptor<ComboBox> SourceIdentifierAttributeParentPropertyDescriptor;
            public static readonly Model.PropertyDescriptors.SourceAttributePropertyDescriptor<ComboBox> SourceIdentifierAttributePropertyDescriptor;
            public static readonly Model.PropertyDescriptors.PropertyDescriptor PreviousSourceIdentifierAttributeValuePropertyDescriptor;
            public static readonly Model.PropertyDescriptors.VariableExpressionPropertyDescriptor<ComboBox> SpecialVariablePropertyDescriptor;
            public static readonly Model.PropertyDescriptors.WidthPropertyDescriptor<ComboBox> WidthPropertyDescriptor;
            public static readonly Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<ComboBox> MarginLeftPropertyDescriptor;
            public static readonly Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<ComboBox> MarginTopPropertyDescriptor;
            // Declared as the base type even though each holds an EnumPropertyDescriptor over its
            // own enum.
            public static readonly Model.PropertyDescriptors.PropertyDescriptor EffectiveWidthPropertyDescriptor;
            public static readonly Model.PropertyDescriptors.PropertyDescriptor EffectiveMarginLeftPropertyDescriptor;
            #endregion
        }
    }
}
