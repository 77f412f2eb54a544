/*
 * Validates a theme's name, description and width limits, adding one error result per broken rule
 * and setting the matching flag, then caches the list together with its hash. The SOC region gives
 * themes fixed layout values: position getters return null, and setters discard what they are
 * given.
 */
namespace ServiceStudio.Model {
    using System.Collections.Generic;
	using BridaNia.ObjectKeys;

	using BridaNia.Model.Implementation.Enumerations;

	using ServiceStudio;
	using ServiceStudio.Model;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.WeakReferences;

    using static BridaNia.Model.Backend.__Internal;
	using static ServiceStudio.UI.Common.Workflow.WorkflowUIElementsPalette;

	public abstract partial class AbstractTheme {
        protected override IList<ISelfVerificationResult> InternalSelfVerify(SelfVerifierSet selfVerifiers) {
            // TmpThis is the same object as this, so every flag set through it lands on this
            // theme.
            var TmpThis = this;
            List<ISelfVerificationResult> results = new List<ISelfVerificationResult>();
            
            // A null name skips all of the name checks.
            if ((object)_name != null) {
                if (!_name.MatchNamePattern(TestASNameRegularExpression)) {
                    TmpThis.InvalidName = true;
                    results.Add(new SelfVerificationResult(this, SelfVerificationResultKind.Error, 0,  ServiceStudio.Properties.Resources.TestInvalidName, $"{ObjectKey.GetTypeName(MetaInfoIndex.Root)}.{ObjectKey.GetName(MetaInfoIndex.Name)}", nameof(_name)));
                }
                // The empty check sits in the else branch, so it only runs for names within the
                // length limit.
                if (_name.Length > BridaNia.BusinessDomain.Helpers.DatabaseConstants.MaxIdentifierSize) {
                    TmpThis.MoreThanMaxCharacters = true;
                    results.Add(new SelfVerificationResult(this, SelfVerificationResultKind.Error, 0,  ServiceStudio.Properties.Resources.TestMoreThanMaxCharacters, $"{ObjectKey.GetTypeName(MetaInfoIndex.Root)}.{ObjectKey.GetName(MetaInfoIndex.Name)}", nameof(_name)));
                }
                else {
                    // An empty name can get both this error and the pattern error above if
                    // MatchNamePattern rejects it.
                    if (_name == "") {                        
                        TmpThis.EmptyName = true;
                        results.Add(new SelfVerificationResult(this, SelfVerificationResultKind.Error, 0,  ServiceStudio.Properties.Resources.TestMustNotBeEmpty, $"{ObjectKey.GetTypeName(MetaInfoIndex.Root)}.{ObjectKey.GetName(MetaInfoIndex.Name)}", nameof(_name)));
                    }
                }
            }

            // Only length is checked, so a null or empty description yields no result.
            if (this._description != null && _description.Length > BridaNia.BusinessDomain.Helpers.DatabaseConstants.MaxDescriptionSize) {
                TmpThis.MoreThanMaxCharactersDescription = true;
                results.Add(new SelfVerificationResult(this, SelfVerificationResultKind.Error, 0,  ServiceStudio.Properties.Resources.TestMoreThanMaxCharacters, $"{ObjectKey.GetTypeName(MetaInfoIndex.Root)}.{ObjectKey.GetName(MetaInfoIndex.Description)}", nameof(_description)));
            }

            // Null means no limit and is not checked; zero passes, because only values below zero
            // fail. Max width is handled the same way below.
            if (_minWidth != null && _minWidth < 0) {
                results.Add(new SelfVerificationResult(this, SelfVerificationResultKind.Error, 0,  ServiceStudio.Properties.Resources.TestMustNotBeNegative, $"{ObjectKey.GetTypeName(MetaInfoIndex.Root)}.{nameof(MinWidth)}", nameof(_minWidth)));
            }

            if (_maxWidth != null && _maxWidth < 0) {
                results.Add(new SelfVerificationResult(this, SelfVerificationResultKind.Error, 0,  ServiceStudio.Properties.Resources.TestMustNotBeNegative, $"{ObjectKey.GetTypeName(MetaInfoIndex.Root)}.{nameof(MaxWidth)}", nameof(_maxWidth)));
            }

            // The hash is taken from the finished list, so the cache and its hash describe the
            // same results, and the cached list is also the one returned.
            TmpThis.SelfVerifierHashCode = GetSelfVerifierHashCode(results);
            return TmpThis.SelfVerifyResultsCache = results;
        }

        #region SOC

        
        /// <summary>
        /// Themes keep no position: each of these getters yields null, and each setter drops its
        /// value, so assigning Left = 10 and reading it back still gives null.
        /// </summary>
        public int? Left {
            get {
                return null;
            }
            set {
            }
        }
        public int? Top {
            get {
                return null;
            }
            set {
            }
        }
        public int? Right {
            get {
                return null;
            }
            set {
            }
        }
        public int? Bottom {
            get {
                return null;
            }
            set {
            }
        }
        /// <summary>
        /// Width and Height are write-only and ignore what is assigned.
        /// </summary>
        public int Width {
            set {
            }
        }

        public int Height {
            set {;}
        }

        /// <summary>
        /// A theme reports no form, never counts as its own referer, and always has the type
        /// "Theme".
        /// </summary>
        public SOCFormType? SocForm {
            get { return null; }
        }

        public bool SocIsSelfReferer {
            get { return false; }
        }

        public string SocType {
            get { return "Theme"; }
        }

        #endregion
    }
}
