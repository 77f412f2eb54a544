/*
 * Orders abstract types for sorting, through one shared IComparer instance. Compare first checks
 * implicit casting in both directions and decides whenever only one direction succeeds. Otherwise
 * it falls back to fixed pairings between underlying type kinds, such as Text against Email or
 * Decimal against Integer. Pairings between List and List_Identifier apply only while a feature
 * flag read from FeaturesProvider is on. Any pair left undecided compares as 0.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    /// <summary>Utility class that allows to infer types from generic types.</summary>
    public static partial class GenericTypeUtils
    {
        private partial class TypeComparer : IComparer<AbstractType>
        {
            /// <summary>
            /// The only instance, since the constructor is private; it is assigned once by the
            /// static constructor.
            /// </summary>
            internal static readonly TypeComparer Instance;

            static TypeComparer() { Instance = new GenericTypeUtils.TypeComparer(); }

            private TypeComparer() { }

            /// <summary>
            /// Returns 1 to place x after y, -1 to place x before y, and 0 when no order applies.
            /// </summary>
            public int Compare(AbstractType x, AbstractType y)
            {
                //First, check if one can be casted to the other
                if (ReferenceEquals(x, y))
                {
                    // The same instance, including both arguments null, gives 0 without calling
                    // ImplicitCasting.
                    return 0;
                }
                else if (AbstractType.ImplicitCasting(x, y) == TypeCastResult.CastOK 
                    && 
                         AbstractType.ImplicitCasting(y, x) != TypeCastResult.CastOK)
                {
                    // Only x casts implicitly to y, so x sorts after y. When both directions cast
                    // or neither does, this branch and the next are skipped and the fixed rules
                    // below decide.
                    return 1;
                }
                else if (AbstractType.ImplicitCasting(y, x) == TypeCastResult.CastOK 
                    &&
                         AbstractType.ImplicitCasting(x, y) != TypeCastResult.CastOK)
                {
                    return -1; //If x can be castable to y but the reverse isn't true, move x up in the list
                }
                
                //Second, check fix compatibilities.
                switch (x.UnderlyingType)
                {
                    // Fixed rules run only for pairs the cast checks left undecided. Text sorts
                    // after Email and PhoneNumber.
                    case TypeKind.Text:
                        if (y.UnderlyingType == TypeKind.Email || y.UnderlyingType == TypeKind.PhoneNumber)
                        {
                            return 1;
                        }
                        break;
                    // Decimal sorts after Integer, Currency and LongInteger.
                    case TypeKind.Decimal:
                        if (y.UnderlyingType == TypeKind.Integer || y.UnderlyingType == TypeKind.Currency || y.UnderlyingType == TypeKind.LongInteger)
                        {
                            return 1;
                        }
                        break;
                    // Currency sits between them: before Decimal, after Integer and LongInteger.
                    case TypeKind.Currency:
                        if (y.UnderlyingType == TypeKind.Decimal)
                        {
                            return -1;
                        }
                        else if (y.UnderlyingType == TypeKind.Integer || y.UnderlyingType == TypeKind.LongInteger)
                        {
                            return 1;
                        }
                        break;
                    // Email sits between Text and PhoneNumber, so the chain reads PhoneNumber,
                    // Email, Text.
                    case TypeKind.Email:
                        if (y.UnderlyingType == TypeKind.Text)
                        {
                            return -1;
                        }
                        else if (y.UnderlyingType == TypeKind.PhoneNumber)
                        {
                            return 1;
                        }
                        break;
                    // Mirrors the Text and Email rules, so the result flips when the arguments are
                    // swapped.
                    case TypeKind.PhoneNumber:
                        if (y.UnderlyingType == TypeKind.Text || y.UnderlyingType == TypeKind.Email)
                        {
                            return -1;
                        }
                        break;
                    // DateTime sorts after Date and Time; the Date and Time case mirrors this.
                    case TypeKind.DateTime:
                        if (y.UnderlyingType == TypeKind.Date || y.UnderlyingType == TypeKind.Time)
                        {
                            return 1;
                        }
                        break;
                    // Mirrors the Decimal and Currency rules: both integer kinds sort before them.
                    case TypeKind.Integer: //Integers
                    case TypeKind.LongInteger:
                        if (y.UnderlyingType == TypeKind.Decimal || y.UnderlyingType == TypeKind.Currency)
                        {
                            return -1;
                        }
                        break;
                    case TypeKind.Date:
                    case TypeKind.Time:
                        if (y.UnderlyingType == TypeKind.DateTime)
                        {
                            return -1;
                        }
                        break;
                    // The flag is read on every call. While it is on, List sorts before
                    // List_Identifier; while it is off, the pair falls through to 0.
                    case TypeKind.List: //Lists - By Reference compatibilities between the same types are tested above.
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.GetValue<bool>("1e15d9dd-cca4-56f3-b8e1-3731372b0120") == true)
                        {
                            if (y.UnderlyingType == TypeKind.List_Identifier)
                            {
                                return -1;
                            }
                            break;
                        }
                        break;
                    // Mirrors the List case, so swapping the arguments flips the sign under the
                    // same flag.
                    case TypeKind.List_Identifier: //Lists - By Reference compatibilities between the same types are tested above.
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.GetValue<bool>("1e15d9dd-cca4-56f3-b8e1-3731372b0120") == true)
                        {
                            if (y.UnderlyingType == TypeKind.List)
                            {
                                return 1;
                            }
                            break;
                        }
                        break;
                    default:
                        break;

                }
                //If compatibility cannot be determined, default to 0 which should keep things in basic order
                return 0;
            }
        }
    }
}
