/*
 * Maps an AdvancedQuery's SQL expression property to and from editor values. SetValue sends null,
 * AbstractSQLExpression and other values into AbstractSQLExpression.SetSQLExpression.
 * GetStringRepresentation turns a stored expression back into its text, and GetLCSAtomSequence
 * parses text into SQL elements wrapped as an atom sequence. Validate hands the stored expression
 * its own check and skips a null one. The descriptor is tied to the CollectionIndex it is built
 * with.
 */
using static global::ServiceStudio.Model.Nodes;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.SQLExpressions;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.PropertyDescriptors;
/// <summary>
/// The purpose of this class is to be the property descriptor for properties of type AbstractSQLExpression.
/// It allows for a better management of lcsatomsequences and the validation of AbstractSQLExpressions
/// </summary>
public partial class SQLExpressionPropertyDescriptor : PropertyDescriptor<AdvancedQuery, AbstractSQLExpression>, IPropertyModelObjectPropertyDescriptor {
    internal PropertyMetadata propertyMetadata;
    internal CollectionIndex collectionIndex;
	public SQLExpressionPropertyDescriptor(PropertyDescriptorInfo info, Func<AdvancedQuery, PropertyMetadata> metadataGetter, Func<AdvancedQuery, AbstractSQLExpression> propertyGetter, Action<AdvancedQuery, AbstractSQLExpression> propertySetter, Func<AdvancedQuery, TypeConversion> typeConversionGetter, CollectionIndex collectionIndex, PropertyMetadata propertyMetadata)
		: base(info, metadataGetter, propertyGetter, propertySetter) {
		// Construction fails the check unless the descriptor's name equals the string form of the
		// collection index, so each index has a matching name.
		info.Name.MustBeEqualTo(collectionIndex.ToString());
		this.collectionIndex = collectionIndex;
		this.propertyMetadata = propertyMetadata;
	}

	public CollectionIndex CollectionIndex {
		get { return collectionIndex; }
	}

	public PropertyMetadata PropertyMetadata {
		get { return propertyMetadata; }
	}

	/// <summary>
	/// Every value is accepted here; SetValue sorts out null, expression objects and anything else
	/// by its string form.
	/// </summary>
	protected override bool CanConvertToModel(AdvancedQuery obj, object propValue) {
		return true;
	}

	protected override CommandResult SetValue(AdvancedQuery obj, object value) {
		if (value == null) {
			AbstractSQLExpression.SetSQLExpression(obj, this, String.Empty); // We have to do this to remove a inline property AdvancedQueryExpression from the AdvancedQuery that was previously created.
		} else {
			// An expression object is passed on together with an identity mapping for the objects
			// it refers to, so those references are kept as they are.
			var asSqlExpression = value as AbstractSQLExpression;
			if (asSqlExpression != null) {
				AbstractSQLExpression.SetSQLExpression(obj, this, asSqlExpression, referedObj => referedObj);
			} else {
				// Any other non-null value, such as plain text typed in the editor, is stored
				// through its ToString text.
				AbstractSQLExpression.SetSQLExpression(obj, this, value.ToString());
			}
		}

		// Returns a null command result whichever branch was taken.
		return null;
	}

	protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo) {
		// A null value has no text, so null is returned rather than an empty string.
		if (propValue == null) {
			return null;
		}

		var asSQLExpression = propValue as AbstractSQLExpression;
		if (asSQLExpression != null) {
			return asSQLExpression.GetText();
		}

		return propValue.ToString();
	}

	public void Validate(AdvancedQuery owner, Action<VerifyMessage> addMessage) {
		AbstractSQLExpression value = GetValue(owner);

		// We handle empty values while GenerateCode phase
		if (value != null) {
			value.Validate(addMessage);
		}
	}
    public override bool HasInlineEditing {
		get { return true; }
	}

	public PropertyDescriptor AsPropertyDescriptor {
		get { return this; }
	}

	protected override ILCSAtomSequence GetLCSAtomSequence(AdvancedQuery obj, String value) {
		IList<ServiceStudio.SQLExpressions.SQLElements.SQLExpressionElement> parsedSQLList;
		// Empty text gets the shared empty element list and the parser is not run; other text is
		// parsed in the context of the owning query.
		if (StringUtils.IsEmpty(value)) {
			parsedSQLList = EmptyArray<ServiceStudio.SQLExpressions.SQLElements.SQLExpressionElement>.Instance;
		} else {
			parsedSQLList = SQLParser.SQLParse(obj, value).CreateParsedSQLList(value, obj);
		}
		return new AbstractSQLExpressionLCSAtomSequence(parsedSQLList);
	}
}
