/*
 * Treats InteractionType as a set of bit flags. It splits a combined value into single-bit values,
 * converts values to and from their enum-name strings, and tests whether a value overlaps a set of
 * allowed flags.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter
{
    public static class InteractionTypeExtensions
    {
        public static IEnumerable<InteractionType> Split(this InteractionType interactionType)
        {
            // The value is shifted right one bit per step, and i counts the shifts. For example,
            // 10 (binary 1010) yields 1L<<1 and then 1L<<3, lowest bit first; 0 yields nothing.
            var currentValue = (long)interactionType;

            // iteratively take the least significant active bit

            for (int i = 0; currentValue != 0; i++, currentValue >>= 1)
            {
                if ((currentValue & 1) != 1)
                {
                    continue;
                }

                // we have found the current least significant bit set

                yield return (InteractionType)(1L << i);
            }
        }

        public static string GetInteractionTypeMetaEntityStaticRecordId(this InteractionType interactionType)
        {
            return interactionType.ToString();
        }

        public static InteractionType WithInteractionTypeMetaEntityStaticRecordId(string id)
        {
            // An empty id maps to None. Any other id goes to Enum.Parse, which throws for a name
            // it cannot match.
            if (id.IsEmpty()) return InteractionType.None;
            return (InteractionType)Enum.Parse(typeof(InteractionType), id);
        }

        /// <summary>
        /// The value under test must be non-zero. The result is true when it shares at least one
        /// bit with the allowed values.
        /// </summary>
        public static bool IsSetIn(this InteractionType valueToTest, InteractionType allowedValues)
        {
            (valueToTest != 0).MustBeTrue();
            return (valueToTest & allowedValues) != 0;
        }
    }

}
