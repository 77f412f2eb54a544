/*
 * A value type that identifies an element by one unsigned number. It orders, compares and hashes
 * by that number alone, and carries it through the binary serializer and the undo reader as a
 * single uint.
 */
using System;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using ServiceStudio.Undo;

namespace ServiceStudio.Expressions
{
	public struct ElementIdentifier : IComparable<ElementIdentifier>
	{
		public int CompareTo(ElementIdentifier other)
		{
			// Ordering is the plain unsigned numeric order of the stored numbers, so 2 sorts
			// before 10.
			return Comparer<uint>.Default.Compare(value, other.value);
		}
	  private uint value;
	  public ElementIdentifier(uint value)
	  {
		this.value = lastId;
		lastId++;
	  }
	  
	  
	  private static uint lastId = 0;

	  /// <summary>
	  /// This overwrites the number in place. Because this is a struct, calling it on a copy, such
	  /// as a value returned from a property, would leave the original unchanged. The undo-reader
	  /// constructor of ExpressionElementIdentifier therefore calls it on its field.
	  /// </summary>
	  public void Read(IUndoDeserializer reader)
	  {
		reader.Read(out value);
	  }
	  public void Serialize(IBinarySerializer writer)
	  {
		writer.Write(value);
	  }
	  
	  public override string ToString()
	  {
		return value.ToString();
	  }

	  public override bool Equals(object obj)
	  {
		return obj is ElementIdentifier && value.Equals(((ElementIdentifier)obj).value);
	  }
	  public override int GetHashCode()
	  {
		return value.GetHashCode();
	  }

	  public static bool operator == (ElementIdentifier obj1, ElementIdentifier obj2)
	  {
		return obj1.value == obj2.value;
	  }
	  public static bool operator != (ElementIdentifier obj1, ElementIdentifier obj2)
	  {
		return obj1.value != obj2.value;
	  }
	}

}
