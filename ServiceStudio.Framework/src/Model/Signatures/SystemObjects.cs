/*
 * Populates an eSpace with the platform's built-in objects. These are the basic data types, the
 * generic placeholder types and the system exceptions. Each object is created with the eSpace and
 * a fixed key, and the constructed instances are discarded. Any registration in the eSpace
 * therefore has to happen inside the constructors, and Create itself returns nothing.
 */
using System;
using System.Linq;
using BasicTypes = ServiceStudio.Model.BasicTypes;
using GenericTypes = ServiceStudio.Model.GenericTypes;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Signatures;
using System.Diagnostics;

namespace ServiceStudio.Model.Signatures
{
    /// <summary>
    /// Built-in system objects that are defined as part of the platform Runtime but that are visible in Service Studio from eSpace Projects other then the platform_runtime one
    /// </summary>
    public static class SystemObjects
    {
        /// <summary>
        /// Creates all System types
        /// </summary>
        public static void Create(ESpace eSpace)
        {
            // Each basic type gets its own FixedKeys entry. Every eSpace populated this way
            // therefore gives, for example, Text the same key.
            new BasicTypes.Text(eSpace, FixedKeys.TextType);
            new BasicTypes.Integer(eSpace, FixedKeys.IntegerType);
            new BasicTypes.LongInteger(eSpace, FixedKeys.LongIntegerType);
            new BasicTypes.Decimal(eSpace, FixedKeys.DecimalType);
            new BasicTypes.Boolean(eSpace, FixedKeys.BooleanType);
            new BasicTypes.DateTime(eSpace, FixedKeys.DateTimeType);
            new BasicTypes.Date(eSpace, FixedKeys.DateType);
            new BasicTypes.Time(eSpace, FixedKeys.TimeType);
            new BasicTypes.PhoneNumber(eSpace, FixedKeys.PhoneNumberType);
            new BasicTypes.Email(eSpace, FixedKeys.EmailType);
            new BasicTypes.BinaryData(eSpace, FixedKeys.BinaryDataType);
            new BasicTypes.Object(eSpace, FixedKeys.ObjectType);
            new BasicTypes.Currency(eSpace, FixedKeys.CurrencyType);
            new BasicTypes.UnknownRecord(eSpace, FixedKeys.UnknownRecordType);
            new BasicTypes.UnknownList(eSpace, FixedKeys.UnknownListType);
            new BasicTypes.UnknownRecordList(eSpace, FixedKeys.UnknownRecordListType);
            new BasicTypes.LongIntegerEntityIdentifier(eSpace, FixedKeys.LongIntegerEntityIdentifier);
            new BasicTypes.EntityIdentifier(eSpace, FixedKeys.EntityIdentifier);
            new BasicTypes.TextEntityIdentifier(eSpace, FixedKeys.TextEntityIdentifier);

            // Each generic type kind gets one instance under its First* key, and the last
            // constructor argument is 0 for all six.
            new GenericTypes.GenericType(eSpace, FixedKeys.FirstGenericType, 0);
            new GenericTypes.RecordGenericType(eSpace, FixedKeys.FirstRecordGenericType, 0);
            new GenericTypes.RecordListGenericType(eSpace, FixedKeys.FirstRecordListGenericType, 0);
            new GenericTypes.EntityIdentifierGenericType(eSpace, FixedKeys.FirstEntityIdentifierGenericType, 0);
            new GenericTypes.LongIntegerEntityIdentifierGenericType(eSpace, FixedKeys.FirstLongIntegerEntityIdentifierGenericType, 0);
            new GenericTypes.TextEntityIdentifierGenericType(eSpace, FixedKeys.FirstTextEntityIdentifierGenericType, 0);

            // A second plain GenericType is created under its own key, with 2 passed where the
            // First* instances pass 0.
            new GenericTypes.GenericType(eSpace, FixedKeys.SecondGenericType, 2);
            // The exceptions take a display name as well as a key. Five of them are
            // SystemException instances.
            new ServiceStudio.Model.SystemException(eSpace, FixedKeys.AllExceptions, "All Exceptions");
            new ServiceStudio.Model.SystemException(eSpace, FixedKeys.UserException, "User Exception");
            new ServiceStudio.Model.SystemException(eSpace, FixedKeys.DatabaseException, "Database Exception");
            new ServiceStudio.Model.SystemException(eSpace, FixedKeys.SecurityException, "Security Exception");
            // Invalid Login, Not Registered and Abort Activity Change use
            // UserRaisableSystemException instead, and they are interleaved with plain
            // SystemException entries.
            new ServiceStudio.Model.UserRaisableSystemException(eSpace, FixedKeys.InvalidLoginException, "Invalid Login");
            new ServiceStudio.Model.UserRaisableSystemException(eSpace, FixedKeys.NotRegisteredException, "Not Registered");
            new ServiceStudio.Model.SystemException(eSpace, FixedKeys.CommunicationException, "Communication Exception");
            new ServiceStudio.Model.UserRaisableSystemException(eSpace, FixedKeys.AbortActivityChangeException, "Abort Activity Change Exception");
        }

    }
}
