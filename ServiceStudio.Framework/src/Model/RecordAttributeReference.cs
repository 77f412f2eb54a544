using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	/// <summary>
	/// A reference for a RecordAttribute (or an InputRecordAttribute or an OutputRecordAttribute).
	/// This reference can be used with OutputVariable or Attribute.
	/// If this reference contains a parent attribute, then it is considered that the original RecordReference had "ParentAttribute.Attribute" format.
	/// </summary>
	public partial class RecordAttributeReference
	{
		internal AbstractAttribute recordField;
		internal AbstractAttribute parentField;
		public AbstractAttribute ParentField
		{
			get { return parentField; }
		}

		public AbstractAttribute Field
		{
			get { return recordField; }
		}

		/// <summary>
		/// For example, "Parent.Login" with a parent, "Login" without one, and null when there is
		/// no field.
		/// </summary>
		public string CompoundName
		{
			get
			{
				if ( recordField == null )
					return null;
				if ( parentField == null )
					return recordField.Name;
				return parentField.Name + "." + recordField.Name;
			}
		}

		public RecordAttributeReference( AbstractAttribute parentField, AbstractAttribute field )
		{
			this.parentField = parentField;
			this.recordField = field;
		}

		/// <summary>
		/// Hashes only the field. References that are equal share the same field, so this stays
		/// consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			if( recordField != null )
				return recordField.GetHashCode();
			return 0;
		}

		public override bool Equals( object obj )
		{
			RecordAttributeReference attrRef = obj as RecordAttributeReference;
			return attrRef != null && recordField == attrRef.recordField && parentField == attrRef.parentField;
		}

		// e.g. Output Variable := FuncName.Login or FuncName.AnonymousArg1.Login
		public bool IsTopLevelRecordAttr
		{
			get { return ParentField == null && Field.AttributeType is AbstractRecord; }
		}
		
		public override string ToString()
		{
			return CompoundName;
		}
	}
}
