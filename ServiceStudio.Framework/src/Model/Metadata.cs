/*
 * Abstract base holding fixed flags about a piece of model metadata: its documentation name and
 * summary, whether it is info-only or user state, and whether it affects the compilation interface
 * or is left out of signatures, diff, merge, FP, validation or auto documentation.
 */
using System;

namespace ServiceStudio.Model
{
    public abstract class Metadata
    {
        public readonly bool IsInfoOnly;
        public readonly bool IsUserState;
        public readonly bool AffectsCompilationInterface;
        public readonly bool ExcludeFromSignature;
        public readonly bool IncludeInCompatibilitySignature;
        public readonly bool IgnoreForDiff;
        public readonly bool IgnoreForMerge;
        public readonly bool IgnoreForFP;

        private readonly string docName;
        private readonly bool docSummary;
        /// <summary>
        /// Public field that ExcludeFromAutoDoc also exposes.
        /// </summary>
        public readonly bool excludeFromAutoDoc;
        public readonly bool SkipValidation;

        public string DocName
        {
            get { return docName; }
        }

        public bool DocSummary
        {
            get { return docSummary;
            }
        }

        public bool ExcludeFromAutoDoc
        {
            get { return excludeFromAutoDoc; }
        }

        /// <summary>
        /// All flags are fixed here, and the only check on them follows the assignments.
        /// </summary>
        public Metadata(string docName, bool docSummary, bool isInfoOnly, bool isUserState, bool affectsCompilationInterface, bool excludeFromSignature, bool includeInCompatibilitySignature, bool ignoreForDiff, bool ignoreForMerge, bool ignoreForFP, bool excludeFromAutoDoc, bool skipValidation)
        {
            this.docName = docName;
            this.docSummary = docSummary;
            IsInfoOnly = isInfoOnly;
            IsUserState = isUserState;
            AffectsCompilationInterface = affectsCompilationInterface;
            ExcludeFromSignature = excludeFromSignature;
            IncludeInCompatibilitySignature = includeInCompatibilitySignature;
            IgnoreForDiff = ignoreForDiff;
            IgnoreForMerge = ignoreForMerge;
            IgnoreForFP = ignoreForFP;
            this.excludeFromAutoDoc = excludeFromAutoDoc;
            this.SkipValidation = skipValidation;

            // A member cannot be both excluded from the signature and included in the
            // compatibility signature; only that pair throws, and every other combination is
            // accepted.
            if ((ExcludeFromSignature) && (IncludeInCompatibilitySignature))
            {
                throw new InvalidOperationException();
            }
        }
    }
}
