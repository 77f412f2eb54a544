/*
 * Builds calculated names with a numeric suffix: index 1 adds nothing and any other index adds "_"
 * and the number, so ("Rec", 3) gives "Rec_3".
 */
namespace ServiceStudio.Model
{
	public static class SimpleRecordRefererUtils
	{
		public static string GetName( AbstractNamedRecord record, int index, AbstractObjectKind targetObjectKind )
		{
			// A record with a singleton anonymous structure takes its base name from that
			// structure's field instead.
			if( record.SingletonAnonymousStructure == null )
				return GetName( record.GetBaseNameForCalculatedName( targetObjectKind ), index );
			else
				return GetName( record.SingletonAnonymousStructureField.Name, index );
		}

		public static string GetName( PreviousValue previousRecordOrAttribute, int index )
		{
			return GetName( previousRecordOrAttribute.PreviousNameUsedInReference, index );
		}

		public static string GetName( string name, int index )
		{
			return name + ( index == 1 ? string.Empty : "_" + index );
		}
		
		public static string GetName( AbstractAttribute attr, int index, AbstractObjectKind targetObjectKind )
		{
			// The attribute's name follows its parent record's suffixed name, e.g. "Rec_2.Id".
			return GetName( attr.ParentRecord, index, targetObjectKind ) + "." + attr.Name;
		}
	}
}
