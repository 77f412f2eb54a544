/*
 * Reads XML definitions of builtin function groups, functions and their parameters into read-only
 * objects, and renders their metadata as C# source fragments such as "TypeKind.X" or
 * "ConstantTypeSignature.SignatureType.X" for generated code. A BuiltinFunctionGroup builds one
 * BuiltinFunction from each of its child elements. Each function then builds a
 * BuiltinFunctionParameter from each Parameter or Variables.GenericOutputParameter child, passing
 * itself in as the owner. Construction throws InvalidOperationException when a parameter has no
 * type, or when a server-query-visible function omits dbAndMemSemanticsAreEqual. A parameter's
 * type text depends on ModelDefinition.ForCompiler at the moment it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;

namespace CodeGeneration
{
    /// <summary>
    /// (Some statement properties - in particular those regarding the ApplyTransitions property -
    /// uses builtin functions to modify the information).
    /// 
    /// For the compiler to analyze this correctly, we must provide information regarding the kinds of those functions.
    /// </summary>
    public class BuiltinFunction 
    {
        public readonly string Name;
		public readonly List<BuiltinFunctionParameter> InputParameters = new List<BuiltinFunctionParameter>();
		public readonly List<BuiltinFunctionParameter> OutputParameters = new List<BuiltinFunctionParameter>();
		private readonly string description;
		private readonly RuntimeKind runtimeKind;
        private readonly string returnType;
        public readonly bool IsVisibleInServerQueries;
		public readonly bool IsVisibleInClientQueries;
        public readonly bool IsVisibleInScripts;
		public readonly bool IsVisibleInClientSide;
        public readonly bool IsVisibleInNREmail;
        public readonly bool DBAndMemSemanticsAreEqual;
        public readonly string OldKey;
        public readonly bool UseAsLiteral;
        public readonly bool IsVisibleInPlatformQueriesOnly;
		public readonly string DatabaseFunctionName;
        public readonly string examples;
        private readonly string sqlFormat;

        public BuiltinFunction(XElement elem)
        {
            Name = elem.GetString("name");
            // A nested Description element's text is preferred, and GetString("description") is
            // used only when that element is absent.
            description = elem.Element("Description") != null ? elem.Element("Description").Value : elem.GetString("description");

            // The combined isVisibleInQueries flag switches on both server and client visibility;
            // without it, each flag is read on its own.
            if (elem.GetBoolean("isVisibleInQueries"))
            {
                IsVisibleInServerQueries = true;
                IsVisibleInClientQueries = true;
            }
            else
            {
                IsVisibleInServerQueries = elem.GetBoolean("isVisibleInServerQueries");
                IsVisibleInClientQueries = elem.GetBoolean("isVisibleInClientQueries");
            }

            IsVisibleInScripts = elem.GetBoolean("isVisibleInScripts");
            IsVisibleInClientSide = elem.GetBoolean("isVisibleInClientSide");
            IsVisibleInNREmail = elem.GetBoolean("isVisibleInNREmail");
            OldKey = elem.GetString("oldKey");

            // Only the presence of a value is checked here, so a server-visible function must
            // state this setting explicitly even when it is false.
            if ((IsVisibleInServerQueries) && StringUtils.IsEmpty(elem.GetString("dbAndMemSemanticsAreEqual")))
            {
                throw new System.InvalidOperationException("Bultin function '" + Name + "' must define the 'dbAndMemSemanticsAreEquals' property because it is visible in server queries (this is needed for the SimpleQueries->DataSet upgrader)");
            }
            DBAndMemSemanticsAreEqual = elem.GetBoolean("dbAndMemSemanticsAreEqual");

			string runtimeKindString = elem.GetString("runtimeKind");
			// A missing runtimeKind is stored as -1, which is no named member. A leading
			// "RuntimeKind." is stripped before parsing, so "RuntimeKind.X" parses as "X". If
			// parsing fails, TryParse leaves the field at its default value.
			if (runtimeKindString == null) this.runtimeKind = (BridaNia.MetaModel.Enumerations.RuntimeKind)(-1); else Enum.TryParse<RuntimeKind>(runtimeKindString.RemoveIfStartsWith("RuntimeKind."), out this.runtimeKind);

			this.returnType = elem.GetString("retType");
            if (ReturnType == null)
            {
                throw new InvalidOperationException("Builtin function '" + Name+"' does not have the type defined");
            }

            // Only these two element names become parameters, and other children such as Examples
            // are skipped. Document order is kept in each list.
            foreach (XElement paramElem in elem.Elements().Where(e => e.Name == "Parameter" || e.Name == "Variables.GenericOutputParameter"))
            {
                if (paramElem.Name == "Variables.GenericOutputParameter")
                {
                    OutputParameters.Add(new BuiltinFunctionParameter(this, paramElem));
                }
                else
                {
                    InputParameters.Add(new BuiltinFunctionParameter(this, paramElem));
                }
            }
            // examples stays null when there is no Examples element.
            if (!elem.Elements("Examples").IsEmpty()) examples = elem.Element("Examples").Value;
            UseAsLiteral = elem.GetBoolean("useAsLiteral");
            sqlFormat = elem.GetString("sqlFormat");
		    IsVisibleInPlatformQueriesOnly = elem.GetBoolean("isVisibleInPlatformQueriesOnly");
		    // Name is passed as the second argument to GetString for databaseFunctionName.
		    DatabaseFunctionName = elem.GetString("databaseFunctionName", Name);
        }

		public string FieldName
        {
            get { return Name.WithoutInvalidChars(); }
        }

        public string Description
        {
            get { return description.ToSourceCode(); }
        }

        public string Examples
        {
            get { return this.examples; }
        }

        public string RuntimeKind
        {
			get { return "RuntimeKind." + runtimeKind.ToString(); }
        }

        /// <summary>
        /// A stored type that matches a TypeKind member name gets the "TypeKind." prefix. Any other
        /// type is emitted as a ConstantTypeSignature.SignatureType member, and a null type gives
        /// an empty string.
        /// </summary>
        public string ReturnType
        {
            get
            {
                if (returnType == null)
                {
                    return "";
                }
                if (Enum.GetNames(typeof(TypeKind)).Contains(returnType))
                {
                    return "TypeKind." + returnType;
                }
                return "ConstantTypeSignature.SignatureType." + returnType;
            }
        }

        /// <summary>
        /// Captures everything between "{function:" and the next "}", so that only the function
        /// name is replaced inside an otherwise literal SQL format.
        /// </summary>
        private static readonly Regex FIND_FUNCTION_IN_SQL_FORMAT = new Regex("\\{function:([^}]*)\\}");

        /// <summary>
        /// Builds C# source text for a DMLOperationCallInformation. Without sqlFormat, the call is
        /// the variable plus DatabaseFunctionName: for "fns" and "Abs" this gives "fns.Abs". With
        /// sqlFormat, each "{function:Foo}" becomes "fns.Foo" and the rest of the format is kept.
        /// The return type and then each input parameter type follow in list order.
        /// </summary>
        public string GetDMLCallWithResultTypeForCompiler(string dmlFunctionsVarName)
        {
            string dmlCall;
            if (String.IsNullOrEmpty(this.sqlFormat))
                dmlCall = dmlFunctionsVarName + "." + this.DatabaseFunctionName;
            else
                dmlCall = FIND_FUNCTION_IN_SQL_FORMAT.Replace(this.sqlFormat, dmlFunctionsVarName + ".$1");

            return String.Format("new DMLOperationCallInformation(new DMLOperationCall({0}), {1}{2})",
                dmlCall,
                GetTypeKindForCode(this.returnType),
                InputParameters.IsEmpty() ? String.Empty : (", " + InputParameters.Select(i => GetTypeKindForCode(i.Type)).StrCat(", ")));
        }

        /// <summary>
        /// Maps a type name to a TypeKind expression. An exact TypeKind member name is kept, other
        /// names ending in "Id" become EntityReference, and everything else, including null or
        /// empty, becomes "TypeKind.None".
        /// </summary>
        private static string GetTypeKindForCode(string type)
        {
            string typeKindVariant;
            
            // in the runtime, for OID types like 'AddressId', we need to use the TypeKind.EntityReference
            // (this case is necessary becaues the NRLocation.GetRelativeUrl uses a dynamic variable of type AddressId)
            if (!String.IsNullOrEmpty(type) && Enum.GetNames(typeof(TypeKind)).Contains(type))
                typeKindVariant = type;
            else
                typeKindVariant = type != null && type.EndsWith("Id") ? "EntityReference" : "None";
            return "TypeKind." + typeKindVariant;
        }
    }

    public sealed class BuiltinFunctionGroup
    {
        public readonly string Name;
        public readonly int HelpId;

        /// <summary>
        /// Filled in the constructor and kept in the order of the XML children.
        /// </summary>
        public readonly List<BuiltinFunction> Functions = new List<BuiltinFunction>();

        public BuiltinFunctionGroup(XElement elem)
        {
            this.Name = elem.GetString("name");
            
            this.HelpId = elem.GetInteger("helpId");

            // Every child element is treated as a function whatever its name, so a child without
            // retType makes the group constructor throw.
            foreach (XElement funElem in elem.Elements())
            {
                this.Functions.Add(new BuiltinFunction(funElem));
            }
        }

        public string ClassName
        {
            get { return this.Name.WithoutInvalidChars(); }
        }
    }

    public class BuiltinFunctionParameter 
    {
        public readonly BuiltinFunction Function;
        public readonly string Name;
        public readonly string Description;
        public readonly bool DelayEvaluation;
        public readonly bool IsOptional;
        public readonly string Type;

        /// <summary>
        /// The parameter's owner is the function that is still being constructed; the function's
        /// own fields after its parameter loop are not yet set at this point.
        /// </summary>
        public BuiltinFunctionParameter(BuiltinFunction function, XElement elem)
        {
            this.Function = function;
            this.Name = elem.GetString("name");
            this.Description = elem.GetString("description");
            this.DelayEvaluation = elem.GetBoolean("delayEvaluation");
            this.IsOptional = elem.GetBoolean("isOptional");

            this.Type = elem.GetString("type");

            if (Type == null)
            {
                // The message uses the parent element's name, which is normally the function's
                // name, to qualify the parameter.
                throw new InvalidOperationException("Builtin function parameter '" + elem.Parent.GetString("name") + "." + Name + "' does not have the type defined");
            }

            // In compiler mode, record types are collapsed to generic placeholders and any
            // comma-separated list of types becomes "Generic". A name ending in "RecordList" does
            // not end in "Record", so it reaches the second test.
            if (ModelDefinition.ForCompiler)
            {
                if (Type.EndsWith("Record")) this.Type = "UnknownRecord";
                else if (Type.EndsWith("RecordList")) this.Type = "UnknownRecordList";
                else if (Type.Contains(",")) this.Type = "Generic";
            }
            else 
            {
                // For source output, "A,B" becomes "new ConstantTypeSignature[] {new
                // ConstantTypeSignature(TypeKind.A), new ConstantTypeSignature(TypeKind.B)}". The
                // pieces are not trimmed, so spaces after commas stay in the generated text.
                if (Type.Contains(","))
                {
                    string str = Type.Split(',')
                                    .Select(t => "new ConstantTypeSignature(TypeKind." + t + ")")
                                    .Aggregate((a, b) => a + ", " + b);
                    this.Type = "new ConstantTypeSignature[] {" + str + "}";
                }
                else if (Type == "EspaceId" || Type == "UserId" || Type == "RoleId" || Type.StartsWith("Generic"))
                    this.Type = "ConstantTypeSignature.SignatureType." + Type;
                else
                    this.Type = "TypeKind." + Type;
            }
        }
    }
}
