/*
 * Declares the metadata for each family of variable and parameter kinds in the model. Each family
 * is a pair of classes. The first is a non-generic abstract class that overrides properties such
 * as icon, default name, help ids, documentation name and tree placement. The second is a generic
 * subclass that adds a static Instance of the concrete kind. The non-generic classes derive from
 * one another, so a setting made higher up holds for every descendant unless a lower class
 * overrides it again, as tree visibility shows. Icons are loaded into private static fields once
 * per class.
 */
using ServiceStudio.ModelFeatures;
using ServiceStudio;
using ServiceStudio.Model;
namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        /// <summary>
        /// Activity outputs report under the OutputParameter documentation entry with a summary,
        /// the same values their base AbstractOutputParameterKind returns.
        /// </summary>
        public abstract class AbstractActivityOutputKind : AbstractOutputParameterKind
        {
            public override string DocName
            {
                get { return "OutputParameter"; }
            }
            public override bool DocSummary
            {
                get { return true; }
            }
        }
        /// <summary>
        /// ConcreteKindType must be the concrete class itself and have a public parameterless
        /// constructor. Instance is built through that constructor when the closed generic type
        /// initializes, giving one shared object per concrete activity output kind.
        /// </summary>
        public abstract class AbstractActivityOutputKind<ConcreteKindType> : AbstractActivityOutputKind
            where ConcreteKindType : AbstractActivityOutputKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Input parameter kind whose HasSiblingCreationCommand returns true, while the generic and
        /// plain serializable input kinds keep the value they inherit.
        /// </summary>
        public abstract class AbstractConstantDBInputParameterKind : AbstractInputParameterKind
        {
            public override bool HasSiblingCreationCommand
            {
                get { return true; }
            }
        }
        /// <summary>
        /// AbstractProcessInputKind derives from the non-generic class above, not from this one, so
        /// it declares its own Instance.
        /// </summary>
        public abstract class AbstractConstantDBInputParameterKind<ConcreteKindType> : AbstractConstantDBInputParameterKind
            where ConcreteKindType : AbstractConstantDBInputParameterKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Adds no overrides. Custom runtime properties stay shown in the tree, unlike
        /// AbstractValidRuntimePropertyKind, which hides itself.
        /// </summary>
        public abstract class AbstractCustomRuntimePropertyKind : AbstractNonBuiltinRuntimePropertyKind
        {
        }
        public abstract class AbstractCustomRuntimePropertyKind<ConcreteKindType> : AbstractCustomRuntimePropertyKind
            where ConcreteKindType : AbstractCustomRuntimePropertyKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// A distinct type with no overrides, so generic input parameters keep the In name,
        /// InputParameter icon, help ids and documentation settings of AbstractInputParameterKind.
        /// </summary>
        public abstract class AbstractGenericInputParameterKind : AbstractInputParameterKind
        {
        }
        public abstract class AbstractGenericInputParameterKind<ConcreteKindType> : AbstractGenericInputParameterKind
            where ConcreteKindType : AbstractGenericInputParameterKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// No overrides, so generic output parameters keep every value of
        /// AbstractOutputParameterKind.
        /// </summary>
        public abstract class AbstractGenericOutputParameterKind : AbstractOutputParameterKind
        {
        }
        public abstract class AbstractGenericOutputParameterKind<ConcreteKindType> : AbstractGenericOutputParameterKind
            where ConcreteKindType : AbstractGenericOutputParameterKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Global client variables sit on the Data tab of the tree like other globals.
        /// IsCompilationUnit is false here, where AbstractGlobalVariableKind returns true. The kind
        /// is also tied to the ClientVariables model feature.
        /// </summary>
        public abstract class AbstractGlobalClientVariableKind : AbstractVariableKind
        {
            public override string ESpaceTreeTab
            {
                get { return "Data"; }
            }
            public override bool IsShownInESpaceTree
            {
                get { return true; }
            }
            public override bool IsCompilationUnit
            {
                get { return false; }
            }
            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature
            {
                get { return ServiceStudio.ModelFeatures.ModelFeatures.ClientVariables; }
            }
        }
        public abstract class AbstractGlobalClientVariableKind<ConcreteKindType> : AbstractGlobalClientVariableKind
            where ConcreteKindType : AbstractGlobalClientVariableKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Global variables derive from AbstractVariableKind directly rather than from the scoped
        /// kinds, so they set tree visibility themselves.
        /// </summary>
        public abstract class AbstractGlobalVariableKind : AbstractVariableKind
        {
            public override string ESpaceTreeTab
            {
                get { return "Data"; }
            }
            public override bool IsShownInESpaceTree
            {
                get { return true; }
            }
            /// <summary>
            /// Each global variable counts as its own compilation unit; the client variant returns
            /// false.
            /// </summary>
            public override bool IsCompilationUnit
            {
                get { return true; }
            }
        }
        public abstract class AbstractGlobalVariableKind<ConcreteKindType> : AbstractGlobalVariableKind
            where ConcreteKindType : AbstractGlobalVariableKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Base for all input parameter kinds below it: the constant-DB, process, generic,
        /// serializable and URL-serializable inputs.
        /// </summary>
        public abstract class AbstractInputParameterKind : AbstractScopedVariableWithDefaultValueKind
        {
            /// <summary>
            /// Static, so ToIcon converts the icon file once for this class when the type
            /// initializes rather than on every Icon read.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/InputParameter.ico".ToIcon();
            /// <summary>
            /// Sealed, so no input parameter subclass can replace this icon.
            /// </summary>
            public sealed override Icon Icon
            {
                get { return _icon; }
            }
            public override string DefaultName
            {
                get { return "In"; }
            }
            /// <summary>
            /// PropertyHelpId and HelpId are two separate help entries; output parameters use the
            /// next numbers, 7012 and 17137.
            /// </summary>
            public override int PropertyHelpId
            {
                get { return 7011; }
            }
            public override int HelpId
            {
                get { return 17136; }
            }
            public override string DocName
            {
                get { return "InputParameter"; }
            }
            public override bool DocSummary
            {
                get { return true; }
            }
        }
        public abstract class AbstractInputParameterKind<ConcreteKindType> : AbstractInputParameterKind
            where ConcreteKindType : AbstractInputParameterKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Derives from AbstractVariableWithoutStorageKind, which adds nothing beyond the scoped
        /// kind, so runtime properties are shown in the tree unless a subclass turns that off.
        /// </summary>
        public abstract class AbstractNonBuiltinRuntimePropertyKind : AbstractVariableWithoutStorageKind
        {
            private static Icon _icon = "ServiceStudio.Framework/Images/RuntimeProperty.ico".ToIcon();
            /// <summary>
            /// Sealed: custom and valid runtime property kinds both get the RuntimeProperty icon.
            /// </summary>
            public sealed override Icon Icon
            {
                get { return _icon; }
            }
            public override string DefaultName
            {
                get { return "Property"; }
            }
            public override string DocName
            {
                get { return "RuntimeProperty"; }
            }
            public override bool DocSummary
            {
                get { return true; }
            }
        }
        public abstract class AbstractNonBuiltinRuntimePropertyKind<ConcreteKindType> : AbstractNonBuiltinRuntimePropertyKind
            where ConcreteKindType : AbstractNonBuiltinRuntimePropertyKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Counterpart of AbstractInputParameterKind for outputs, with default name Out, the
        /// OutputParameter icon and documentation entry, and its own help ids.
        /// </summary>
        public abstract class AbstractOutputParameterKind : AbstractScopedVariableWithDefaultValueKind
        {
            private static Icon _icon = "ServiceStudio.Framework/Images/OutputParameter.ico".ToIcon();
            public sealed override Icon Icon
            {
                get { return _icon; }
            }
            public override string DefaultName
            {
                get { return "Out"; }
            }
            public override int PropertyHelpId
            {
                get { return 7012; }
            }
            public override int HelpId
            {
                get { return 17137; }
            }
            public override string DocName
            {
                get { return "OutputParameter"; }
            }
            public override bool DocSummary
            {
                get { return true; }
            }
        }
        public abstract class AbstractOutputParameterKind<ConcreteKindType> : AbstractOutputParameterKind
            where ConcreteKindType : AbstractOutputParameterKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Deriving from the constant-DB input kind gives process inputs HasSiblingCreationCommand
        /// true. The class adds CountReferers true and repeats the InputParameter documentation
        /// name of the input base.
        /// </summary>
        public abstract class AbstractProcessInputKind : AbstractConstantDBInputParameterKind
        {
            public override string DocName
            {
                get { return "InputParameter"; }
            }
            public override bool CountReferers
            {
                get { return true; }
            }
        }
        public abstract class AbstractProcessInputKind<ConcreteKindType> : AbstractProcessInputKind
            where ConcreteKindType : AbstractProcessInputKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// No overrides; process outputs keep every value of AbstractOutputParameterKind.
        /// </summary>
        public abstract class AbstractProcessOutputKind : AbstractOutputParameterKind
        {
        }
        public abstract class AbstractProcessOutputKind<ConcreteKindType> : AbstractProcessOutputKind
            where ConcreteKindType : AbstractProcessOutputKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Query parameters derive straight from AbstractVariableKind, skipping the scoped kinds,
        /// so they do not get IsShownInESpaceTree true from AbstractScopedVariableKind. They are
        /// grouped under a Parameters folder in the tree.
        /// </summary>
        public abstract class AbstractQueryParameterKind : AbstractVariableKind
        {
            /// <summary>
            /// The query kind does not derive from AbstractInputParameterKind, so it loads the same
            /// InputParameter icon file into its own static field.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/InputParameter.ico".ToIcon();
            public sealed override Icon Icon
            {
                get { return _icon; }
            }
            protected override string ESpaceTreeFolder
            {
                get { return "Parameters"; }
            }
            public override string DefaultName
            {
                get { return "In"; }
            }
        }
        public abstract class AbstractQueryParameterKind<ConcreteKindType> : AbstractQueryParameterKind
            where ConcreteKindType : AbstractQueryParameterKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Reference parameters share the no-storage base with runtime properties, but take their
        /// own icon and the default name Ref.
        /// </summary>
        public abstract class AbstractReferenceParameterKind : AbstractVariableWithoutStorageKind
        {
            private static Icon _icon = "ServiceStudio.Framework/Images/ReferenceParameter.ico".ToIcon();
            public sealed override Icon Icon
            {
                get { return _icon; }
            }
            public override string DefaultName
            {
                get { return "Ref"; }
            }
        }
        public abstract class AbstractReferenceParameterKind<ConcreteKindType> : AbstractReferenceParameterKind
            where ConcreteKindType : AbstractReferenceParameterKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Turns tree display on for every scoped kind below it. AbstractValidRuntimePropertyKind
        /// is the one class here that turns it back off.
        /// </summary>
        public abstract class AbstractScopedVariableKind : AbstractVariableKind
        {
            public override bool IsShownInESpaceTree
            {
                get { return true; }
            }
        }
        public abstract class AbstractScopedVariableKind<ConcreteKindType> : AbstractScopedVariableKind
            where ConcreteKindType : AbstractScopedVariableKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Adds no overrides. Input and output parameter kinds derive from it, while the no-storage
        /// kinds branch off AbstractScopedVariableKind directly.
        /// </summary>
        public abstract class AbstractScopedVariableWithDefaultValueKind : AbstractScopedVariableKind
        {
        }
        public abstract class AbstractScopedVariableWithDefaultValueKind<ConcreteKindType> : AbstractScopedVariableWithDefaultValueKind
            where ConcreteKindType : AbstractScopedVariableWithDefaultValueKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        public abstract class AbstractSerializableInputParameterKind : AbstractInputParameterKind
        {
        }
        public abstract class AbstractSerializableInputParameterKind<ConcreteKindType> : AbstractSerializableInputParameterKind
            where ConcreteKindType : AbstractSerializableInputParameterKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Sets DocSummary true, the same value AbstractOutputParameterKind already returns.
        /// </summary>
        public abstract class AbstractSerializableOutputParameterKind : AbstractOutputParameterKind
        {
            public override bool DocSummary
            {
                get { return true; }
            }
        }
        public abstract class AbstractSerializableOutputParameterKind<ConcreteKindType> : AbstractSerializableOutputParameterKind
            where ConcreteKindType : AbstractSerializableOutputParameterKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Like the constant-DB input kind, URL-serializable inputs return true for
        /// HasSiblingCreationCommand; AbstractSerializableInputParameterKind leaves it as
        /// inherited.
        /// </summary>
        public abstract class AbstractURLSerializableInputParameterKind : AbstractInputParameterKind
        {
            public override bool HasSiblingCreationCommand
            {
                get { return true; }
            }
        }
        public abstract class AbstractURLSerializableInputParameterKind<ConcreteKindType> : AbstractURLSerializableInputParameterKind
            where ConcreteKindType : AbstractURLSerializableInputParameterKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Runtime property kind hidden from the tree: returning false here overrides the true set
        /// by AbstractScopedVariableKind two levels up.
        /// </summary>
        public abstract class AbstractValidRuntimePropertyKind : AbstractNonBuiltinRuntimePropertyKind
        {
            public override bool IsShownInESpaceTree
            {
                get { return false; }
            }
        }
        public abstract class AbstractValidRuntimePropertyKind<ConcreteKindType> : AbstractValidRuntimePropertyKind
            where ConcreteKindType : AbstractValidRuntimePropertyKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        /// <summary>
        /// Adds no overrides; the runtime property and reference parameter kinds derive from it.
        /// </summary>
        public abstract class AbstractVariableWithoutStorageKind : AbstractScopedVariableKind
        {
        }
        /// <summary>
        /// Each closed generic type has its own static Instance field, so the Instance of one
        /// concrete kind never refers to another kind's object.
        /// </summary>
        public abstract class AbstractVariableWithoutStorageKind<ConcreteKindType> : AbstractVariableWithoutStorageKind
            where ConcreteKindType : AbstractVariableWithoutStorageKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
