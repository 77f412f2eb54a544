/*
 * Two wrapper classes, each holding one model reference: a type, or a dataset implicit parameter.
 * In both, a null wrapper stands for no reference, so Create and Load return null instead of
 * wrapping null. The binary form is a null flag followed by the reference. Static Read consumes
 * that flag before calling the protected reader constructor. Equality compares the wrapped
 * references with ==.
 */
using System;
using ServiceStudio.Model;
using BridaNia.Model.Expressions;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;

namespace ServiceStudio.Expressions
{
	public partial class ExpressionTypeReference
	{
		internal AbstractType type;
		/// <summary>
		/// The null flag has already been consumed by Read, so this reads only the type.
		/// </summary>
		protected ExpressionTypeReference(IUndoDeserializer reader)
		{
			reader.Read(out this.type);
		}

		public ExpressionTypeReference(AbstractType type)
		{
			this.type = type;
		}

		public AbstractType Type
		{
			get { return type; }
		}

		public override bool Equals(object obj)
		{
			var other = obj as ExpressionTypeReference;
			if(other == null) return false;
			return this.type == other.type;
		}

		public override int GetHashCode()
		{
			return ObjectUtils.SafeGetHashCode(type);
		}

		public override string ToString()
		{
			// A missing type shows as "None".
			if(type != null) return type.DisplayName;
			else return "None";
		}

		public virtual void Save(IReferer owner, IXmlSerializer writer, IPropertyMetadata typeProperty)
		{
			writer.SaveReference(owner, typeProperty, null, type);
		}

		public TypeKind UnderlyingType
		{
			get
			{
				// A missing type is reported as Void.
				if(Type != null)
					return Type.UnderlyingType;
				else
					return TypeKind.Void;
			}
		}

		/// <summary>
		/// Unlike the instance property, this also accepts a null wrapper, and it asks the type
		/// through SafeGetUnderlyingType.
		/// </summary>
		internal static BridaNia.RuntimeCommon.TypeKind GetUnderlyingType(ExpressionTypeReference type)
		{
			if(type == null || type.Type == null) return BridaNia.RuntimeCommon.TypeKind.Void;
			else return type.Type.SafeGetUnderlyingType();
		}

		internal static ExpressionTypeReference Read(IUndoDeserializer reader)
		{
			bool isNull;
			reader.Read(out isNull);
			// A true flag means Serialize wrote a null wrapper and nothing follows it.
			if(isNull) return null;
			else return new ExpressionTypeReference(reader);
		}

		internal static ExpressionTypeReference Load(IReferer owner, IObjectAttributeReader reader, IPropertyMetadata typeProperty)
		{
			var type = reader.LoadReference<AbstractType>(owner, typeProperty);
			// A missing reference yields a null wrapper, not a wrapper around null.
			if(type == null) return null;
			else return new ExpressionTypeReference(type);
		}

		public static ExpressionTypeReference Create(AbstractType type)
		{
			if(type == null) return null;
			else return new ExpressionTypeReference(type);
		}

		public static void Serialize(ExpressionTypeReference typeReference, IBinarySerializer writer)
		{
			// The flag is true for null, in which case no type is written after it.
			writer.Write(typeReference == null);
			if(typeReference != null)
			{
				writer.Write(typeReference.type);
			}
		}

		public static bool operator ==(ExpressionTypeReference obj1, ExpressionTypeReference obj2)
		{
			// Object.Equals covers the same instance and two nulls, and otherwise calls the Equals
			// override.
			if(object.Equals(obj1, obj2)) return true;
			if(obj1 is null || obj2 is null) return false;
			return obj1.type == obj2.type;
		}

		public static bool operator !=(ExpressionTypeReference obj1, ExpressionTypeReference obj2)
		{
			if(Object.Equals(obj1, obj2)) return false;
			if(obj1 is null || obj2 is null) return true;
			return obj1.type != obj2.type;
		}
	}

	public partial class ImplicitParameterReference
	{
		internal DataSetImplicitParameter param;
		protected ImplicitParameterReference(IUndoDeserializer reader)
		{
			// The null flag has already been consumed by Read, so this reads only the parameter.
			reader.Read(out this.param);
		}

		public ImplicitParameterReference(DataSetImplicitParameter param)
		{
			this.param = param;
		}

		public DataSetImplicitParameter Parameter
		{
			get { return param; }
		}

		public override bool Equals(object obj)
		{
			var other = obj as ImplicitParameterReference;
			if(other == null) return false;
			return this.param == other.param;
		}

		public override int GetHashCode()
		{
			return ObjectUtils.SafeGetHashCode(param);
		}

		public override string ToString()
		{
			// A parameter is shown by its key, and a missing one as "None".
			if(param != null) return param.Key.ToString();
			else return "None";
		}

		public virtual void Save(IReferer owner, IXmlSerializer writer, IPropertyMetadata paramProperty)
		{
			writer.SaveReference(owner, paramProperty, null, param);
		}

		internal static ImplicitParameterReference Read(IUndoDeserializer reader)
		{
			bool isNull;
			reader.Read(out isNull);
			// A true flag means Serialize wrote a null wrapper and nothing follows it.
			if(isNull) return null;
			else return new ImplicitParameterReference(reader);
		}

		internal static ImplicitParameterReference Load(IReferer owner, IObjectAttributeReader reader, IPropertyMetadata paramProperty)
		{
			var param = reader.LoadReference<DataSetImplicitParameter>(owner, paramProperty);
			// A missing reference yields a null wrapper, not a wrapper around null.
			if(param == null) return null;
			else return new ImplicitParameterReference(param);
		}

		public static ImplicitParameterReference Create(DataSetImplicitParameter param)
		{
			if(param == null) return null;
			else return new ImplicitParameterReference(param);
		}

		public static void Serialize(ImplicitParameterReference paramReference, IBinarySerializer writer)
		{
			// The flag is true for null, in which case no parameter is written after it.
			writer.Write(paramReference == null);
			if(paramReference != null)
			{
				writer.Write(paramReference.param);
			}
		}

		public static bool operator ==(ImplicitParameterReference obj1, ImplicitParameterReference obj2)
		{
			// Object.Equals covers the same instance and two nulls, and otherwise calls the Equals
			// override.
			if(object.Equals(obj1, obj2)) return true;
			if(obj1 is null || obj2 is null) return false;
			return obj1.param == obj2.param;
		}

		public static bool operator !=(ImplicitParameterReference obj1, ImplicitParameterReference obj2)
		{
			if(Object.Equals(obj1, obj2)) return false;
			if(obj1 is null || obj2 is null) return true;
			return obj1.param != obj2.param;
		}
	}
}
