namespace BridaNia.Model.Implementation {

    using System;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.RuntimeCommon;
    using BridaNia.RuntimeCommon.Cryptography;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Represents the signature of a set of operations.
    /// </summary>
    internal class Signature
    {
        /// <summary>
        /// Separator between the operations and the signed data in the sign description.
        /// </summary>
        private const string SignDescriptionSeparator = "<SIGN_DESCRIPTION_SEPARATOR>";

        /// <summary>
        /// Separator between the operations names.
        /// </summary>
        private const string OperationsSeparator = "<OPERATIONS_SEPARATOR>";

        /// <summary>
        /// Hash obtained when signing the operations with the session.
        /// </summary>
        private readonly string signData;

        /// <summary>
        /// Hash obtained when signing the operations and the signed data.
        /// </summary>
        private readonly string signDescription;

        /// <summary>
        /// Operations in the message included in the signature.
        /// </summary>
        private ModuleOperations operations;

        /// <summary>
        /// Operations sorted by enum value. Operations with several flags are not considered.
        /// </summary>
        private static readonly ModuleOperations[] allOperations = Enum.GetValues(typeof(ModuleOperations))
            .Cast<ModuleOperations>()
            .Where(IsPowerOfTwo)
            .OrderBy(s => s)
            .ToArray();

        /// <summary>
        /// Gets the operations in the message included in the signature.
        /// </summary>
        public ModuleOperations Operations { get { return operations; } }

        /// <summary>
        /// Single-flag check; zero and combined values are rejected. Example: 4 &amp; 3 is 0, so 4
        /// passes; 6 &amp; 5 is 4, so 6 fails.
        /// </summary>
        private static bool IsPowerOfTwo(ModuleOperations value)
        {
            return value != 0 && (value & (value - 1)) == 0;
        }

        private Signature(ModuleOperations operations, string signData, string signDescription)
        {
            this.operations = operations;
            this.signData = signData;
            this.signDescription = signDescription;
        }

        /// <summary>
        /// Initializes a new instance of the Signature class containing the
        /// operations passed in and signing them with the session.
        /// </summary>
        public Signature(ModuleOperations operations, string session)
        {
            this.operations = operations;
            this.signData = Sign(session);
            this.signDescription = SignDescription();
        }

        /// <summary>
        /// Creates a signature object from a string representation.
        /// </summary>
        /// <param name="signature">String representation of the signature.</param>
        /// <returns>The signature object.</returns>
        public static Signature Create(string signature, Func<string, IEnumerable<string>> parseData)
        {
            // Expected parts are operations, signData and signDescription, in the same order
            // ToString writes them.
            string[] s = parseData(signature).ToArray();
            if (s.Length != 3)
            {
                throw new ArgumentException("The signature " + signature + " is not valid.");
            }

            ModuleOperations operations;
            // Return value is ignored; an unparsable operations string becomes 0, which then signs
            // as an empty operations string.
            Enum.TryParse(s[0], out operations); // Not valid value will result in the default value for the enum.
            string signData = s[1];
            string signDescription = s[2];
            return new Signature(operations, signData, signDescription);
        }

        /// <summary>
        /// Converts the signature object to string format.
        /// </summary>
        public string ToString(Func<IEnumerable<string>, string> generateOutput)
        {
            // Order must match what Create reads back.
            string[] object2sign = { OperationsAsString, signData, signDescription };
            return generateOutput(object2sign);
        }

        /// <summary>
        /// Signs the operations with the session using SHA256.
        /// </summary>
        private string Sign(string session)
        {
            return SignatureHelper.SignSHA256(OperationsAsString, session);
        }

        /// <summary>
        /// Signs the operations together with the signed data.
        /// </summary>
        /// <returns>A signature of the operations.</returns>
        private string SignDescription()
        {
            // Covers both the operations and signData, so changing either one makes VerifyInstance
            // return false.
            return SignatureHelper.Sign(OperationsAsString + SignDescriptionSeparator + signData, SignedOperations.GetPatch());
        }

        /// <summary>
        /// Converts ModuleOperations to a concatenated string. Considers only the powers of two constants of ModuleOperations
        /// otherwise the signature becomes invalid.
        /// </summary>
        /// <returns>String represeting the operations.</returns>
        private string OperationsAsString
        {
            get
            {
                // Order follows allOperations, which is sorted by enum value, so the string does
                // not depend on how the flags were combined. Example: flags 4|1 give the name of
                // 1, the separator, then the name of 4.
                return allOperations
                    .Where(s => (s & operations) != 0)
                    .Select(s => s.ToString())
                    .StrCat(OperationsSeparator);
            }
        }

        /// <summary>
        /// Verifies that the session and the delcared operations match the signature.
        /// </summary>
        /// <param name="session">The session the signature was computed with.</param>
        /// <returns>True if the session and the operations match.</returns>
        public bool Verify(string session)
        {
            // Recomputes with the given session and compares; a null session always fails instead
            // of being signed.
            return session != null && this.signData == Sign(session);
        }

        /// <summary>
        /// Verifies that the operations match the signature.
        /// </summary>
        /// <returns>
        /// True if the operations match.
        /// </returns>
        public bool VerifyInstance
        {
            get
            {
                // Needs no session; checks only that the operations and signData still match the
                // stored description.
                return this.signDescription == SignDescription();
            }
        }
    }
}
