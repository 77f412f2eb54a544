/*
 * Carries mapping and translation settings as named properties of a serializable attribute that
 * may sit on any element, several times over. Each property only stores and returns its own
 * backing field, so the attribute runs no logic of its own. Unset string and array properties read
 * as null and unset bools as false, except Translate and RequiresClassTypeArgumentsParameter,
 * whose nullable backing fields make an unset read throw. TransformWith falls back to
 * NotImplementedTransform.
 */
using System;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// Serializable marks instances for runtime serialization; with AllowMultiple one element may
    /// carry several ST attributes, and each instance keeps its own values since nothing here
    /// merges them.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    [ST(Translate = false, MapTo = "")]
    public class STAttribute : Attribute {
        /// <summary>
        /// Every string property defaults to null, which a reader cannot tell apart from an
        /// explicit null assignment.
        /// </summary>
        private string sourceHash = null;

        public string SourceHash {
            get {
                return sourceHash;
            }
            set {
                sourceHash = value;
            }
        }

        /// <summary>
        /// Plain bool fields default to false, so an unset TrackChanges reads the same as one set
        /// to false.
        /// </summary>
        private bool trackChanges = false;

        public bool TrackChanges {
            get {
                return trackChanges;
            }
            set {
                trackChanges = value;
            }
        }

        private string replaceBy = null;

        public string ReplaceBy {
            get {
                return replaceBy;
            }
            set {
                replaceBy = value;
            }
        }

        private string include = null;

        public string Include {
            get {
                return include;
            }
            set {
                include = value;
            }
        }

        private string extends = null;

        public string Extends {
            get {
                return extends;
            }
            set {
                extends = value;
            }
        }

        private string implements = null;

        public string Implements {
            get {
                return implements;
            }
            set {
                implements = value;
            }
        }

        /// <summary>
        /// Nullable so an unset value differs from false; the getter's (bool) cast throws
        /// InvalidOperationException while it is still null, e.g. reading Translate on the
        /// ST(Throws = ...) instance on a UserInteractions method.
        /// </summary>
        private bool? translate = null;

        public bool Translate {
            get {
                return (bool)translate;
            }
            set {
                translate = value;
            }
        }

        /// <summary>
        /// Same nullable pattern as translate: reading RequiresClassTypeArgumentsParameter before
        /// any assignment throws rather than returning false.
        /// </summary>
        private bool? requiresClassTypeArgumentsParameter = null;

        public bool RequiresClassTypeArgumentsParameter {
            get {
                return (bool)requiresClassTypeArgumentsParameter;
            }
            set {
                requiresClassTypeArgumentsParameter = value;
            }
        }

        private string mapTo = null;

        public string MapTo {
            get {
                return mapTo;
            }
            set {
                mapTo = value;
            }
        }

        private string changeType = null;

        public string ChangeType {
            get {
                return changeType;
            }
            set {
                changeType = value;
            }
        }


        private string mapTypeTo = null;

        public string MapTypeTo {
            get {
                return mapTypeTo;
            }
            set {
                mapTypeTo = value;
            }
        }

        private string mapUsageTo = null;

        public string MapUsageTo {
            get {
                return mapUsageTo;
            }
            set {
                mapUsageTo = value;
            }
        }

        /// <summary>
        /// Stored verbatim, e.g. "java.io.IOException" on each UserInteractions request method;
        /// nothing here splits or checks it.
        /// </summary>
        private string throws = null;

        public string Throws {
            get {
                return throws;
            }
            set {
                throws = value;
            }
        }

        private string import = null;

        public string Import {
            get {
                return import;
            }
            set {
                import = value;
            }
        }

        private string importOnDeclaration = null;

        public string ImportOnDeclaration {
            get {
                return importOnDeclaration;
            }
            set {
                importOnDeclaration = value;
            }
        }

        /// <summary>
        /// Defaults to the enum's first member, NotImplementedTransform with value 0, so an unset
        /// TransformWith reads as that member rather than null.
        /// </summary>
        private STTransformWith transformWith = STTransformWith.NotImplementedTransform;

        public STTransformWith TransformWith {
            get {
                return transformWith;
            }
            set {
                transformWith = value;
            }
        }

        /// <summary>
        /// AllMethodsException is a string like Throws but kept in its own field; no code here
        /// links the two.
        /// </summary>
        private string allMethodsException = null;

        public string AllMethodsException {
            get {
                return allMethodsException;
            }
            set {
                allMethodsException = value;
            }
        }

        /// <summary>
        /// The setter stores the caller's array reference and the getter hands it back, so changing
        /// elements afterwards changes what this attribute reports.
        /// </summary>
        private string[] args = null;

        public string[] Args {
            get {
                return args;
            }
            set {
                args = value;
            }
        }

        private string depends = null;

        public string Depends {
            get {
                return depends;
            }
            set {
                depends = value;
            }
        }

        /// <summary>
        /// JavaVersion is kept as text, not a number, so any comparison is left to whoever reads
        /// it.
        /// </summary>
        private string javaVersion = null;

        public string JavaVersion {
            get {
                return javaVersion;
            }
            set {
                javaVersion = value;
            }
        }

        private string mapGetTo = null;

        public string MapGetTo {
            get {
                return mapGetTo;
            }
            set {
                mapGetTo = value;
            }
        }

        private string mapSetTo = null;

        public string MapSetTo {
            get {
                return mapSetTo;
            }
            set {
                mapSetTo = value;
            }
        }

        private string mapUsageGetTo = null;

        public string MapUsageGetTo {
            get {
                return mapUsageGetTo;
            }
            set {
                mapUsageGetTo = value;
            }
        }

        private string mapUsageSetTo = null;

        public string MapUsageSetTo {
            get {
                return mapUsageSetTo;
            }
            set {
                mapUsageSetTo = value;
            }
        }

        private bool ignore = false;

        public bool Ignore {
            get {
                return ignore;
            }
            set {
                ignore = value;
            }
        }

        private string mergeIntoType = null;

        public string MergeIntoType {
            get {
                return mergeIntoType;
            }
            set {
                mergeIntoType = value;
            }
        }

        private bool preserveFieldsInitializationOrder = false;

        public bool PreserveFieldsInitializationOrder {
            get {
                return preserveFieldsInitializationOrder;
            }
            set {
                preserveFieldsInitializationOrder = value;
            }
        }

        /// <summary>
        /// SerialVersionUID is stored as a string, so a numeric value must be written as text, e.g.
        /// SerialVersionUID = "1".
        /// </summary>
        private string serialVersionUID = null;

        public string SerialVersionUID {
            get {
                return serialVersionUID;
            }
            set {
                serialVersionUID = value;
            }
        }

        private bool treatTypeAsNonGeneric = false;

        public bool TreatTypeAsNonGeneric {
            get {
                return treatTypeAsNonGeneric;
            }
            set {
                treatTypeAsNonGeneric = value;
            }
        }
    }
}
