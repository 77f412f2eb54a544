/*
 * Static checks for integer-valued properties that report each failure by passing a VerifyMessage
 * to the caller's addMessage callback instead of returning a result.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Verify;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
	internal sealed class IntegerPropertyValidator
	{
		public static void ValidateMinValue<ObjectType>( ObjectType obj, PropertyDescriptor property, int minValue, int actualValue, Action<VerifyMessage> addMessage ) where ObjectType : AbstractObject
		{
			// ReferenceTheme objects are exempt from the minimum check only; ValidateMaxValue has
			// no such exemption.
			if ( obj is ReferenceTheme )
				return;
			// Both bounds are inclusive: with minValue 1, an actual value of 1 passes, while 0
			// reports a message carrying the display name and "1".
			if ( actualValue < minValue )
				addMessage( new VerifyMessage( obj, property, VerifyMessageId.InvalidPropertyValue_PropBigger, property.GetDisplayName( obj ), minValue.ToString() ) );
		}
		public static void ValidateMaxValue<ObjectType>( ObjectType obj, PropertyDescriptor property, int maxValue, int actualValue, Action<VerifyMessage> addMessage ) where ObjectType : AbstractObject
		{
			if ( actualValue > maxValue )
				addMessage( new VerifyMessage( obj, property, VerifyMessageId.InvalidPropertyValue_PropSmaller, property.GetDisplayName( obj ), maxValue.ToString() ) );
		}
		public static void ValidatePropNumeric<ObjectType>( ObjectType obj, PropertyDescriptor property, TypeKind type, Action<VerifyMessage> addMessage ) where ObjectType : AbstractObject
		{
			// Only the Integer and LongInteger kinds pass; when the property has no display name
			// for this object, the shorter message without it is used.
			if ( type != TypeKind.Integer && type != TypeKind.LongInteger )
			{
				var propertyDisplayName = property.GetDisplayName( obj );
				if ( propertyDisplayName != null )
				{
					addMessage( new VerifyMessage( obj, property, VerifyMessageId.InvalidPropertyValue_PropNumericIn, property.Name, propertyDisplayName ) );
				} else
				{
					addMessage( new VerifyMessage( obj, property, VerifyMessageId.InvalidPropertyValue_PropNumeric, property.Name ) );
				}
			}
		}
	}
}
