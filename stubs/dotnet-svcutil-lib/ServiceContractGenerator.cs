// Stand-in for the System.ServiceModel fork of dotnet-svcutil-lib (not served): the service contract
// code generator that BridaNia.SOAP.Introspection calls. It writes the contract as a plain CodeDom interface, one method per
// operation; XML Schema built-in types become their CLR types, every other type System.Object.
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using QName = Microsoft.Xml.XmlQualifiedName;

namespace System.ServiceModel.Description
{
    [Flags]
    public enum ServiceContractGenerationOptions
    {
        None = 0,
        AsynchronousMethods = 1,
        ChannelInterface = 2,
        InternalTypes = 4,
        ClientClass = 8,
        TypedMessages = 16,
        EventBasedAsynchronousMethods = 32,
        TaskBasedAsynchronousMethod = 64
    }

    public class ServiceContractGenerator
    {
        private static readonly Dictionary<string, Type> BuiltInTypes = new Dictionary<string, Type>
        {
            { "string", typeof(string) }, { "normalizedString", typeof(string) }, { "token", typeof(string) }, { "anyURI", typeof(string) },
            { "boolean", typeof(bool) }, { "int", typeof(int) }, { "long", typeof(long) }, { "short", typeof(short) }, { "byte", typeof(sbyte) },
            { "unsignedInt", typeof(uint) }, { "unsignedLong", typeof(ulong) }, { "unsignedShort", typeof(ushort) }, { "unsignedByte", typeof(byte) },
            { "integer", typeof(string) }, { "decimal", typeof(decimal) }, { "double", typeof(double) }, { "float", typeof(float) },
            { "dateTime", typeof(DateTime) }, { "date", typeof(DateTime) }, { "time", typeof(DateTime) }, { "base64Binary", typeof(byte[]) }
        };

        public CodeCompileUnit TargetCompileUnit { get; }
        /// <summary>
        /// Never read in this stub, so no client class, channel interface or asynchronous methods
        /// come from these flags, whereas the library's generator produces them.
        /// </summary>
        public ServiceContractGenerationOptions Options { get; set; } = ServiceContractGenerationOptions.ChannelInterface;
        public Dictionary<string, string> NamespaceMappings { get; } = new Dictionary<string, string>();
        public Collection<MetadataConversionError> Errors { get; } = new Collection<MetadataConversionError>();

        public ServiceContractGenerator(CodeCompileUnit targetCompileUnit)
        {
            TargetCompileUnit = targetCompileUnit;
        }

        public CodeTypeReference GenerateServiceContractType(ContractDescription contractDescription)
        {
            if (contractDescription == null)
            {
                // The library throws ArgumentNullException for a null contract; this stub records
                // an error and returns null.
                Errors.Add(new MetadataConversionError("No contract was given to generate."));
                return null;
            }
            string clrNamespace = NamespaceMappings.TryGetValue(contractDescription.Namespace ?? "", out string mapped) ? mapped
                : NamespaceMappings.TryGetValue("*", out mapped) ? mapped : "";
            CodeNamespace codeNamespace = TargetCompileUnit.Namespaces.Cast<CodeNamespace>().FirstOrDefault(n => n.Name == clrNamespace);
            if (codeNamespace == null)
            {
                codeNamespace = new CodeNamespace(clrNamespace);
                TargetCompileUnit.Namespaces.Add(codeNamespace);
            }
            // A bare interface: the library adds ServiceContract and OperationContract attributes
            // and generates classes for schema types, where this stub uses System.Object (see
            // TypeOf).
            var contract = new CodeTypeDeclaration(Identifier(contractDescription.Name)) { IsInterface = true };
            foreach (OperationDescription operation in contractDescription.Operations)
            {
                var method = new CodeMemberMethod { Name = Identifier(operation.Name) };
                MessageDescription input = operation.Messages.FirstOrDefault(m => m.Direction == MessageDirection.Input);
                MessageDescription output = operation.Messages.FirstOrDefault(m => m.Direction == MessageDirection.Output);
                foreach (MessagePartDescription part in input?.Body.Parts ?? new MessagePartDescriptionCollection())
                {
                    method.Parameters.Add(new CodeParameterDeclarationExpression(TypeOf(part.XmlType), Identifier(part.Name)));
                }
                foreach (MessagePartDescription part in output?.Body.Parts ?? new MessagePartDescriptionCollection())
                {
                    method.Parameters.Add(new CodeParameterDeclarationExpression(TypeOf(part.XmlType), Identifier(part.Name)) { Direction = FieldDirection.Out });
                }
                method.ReturnType = output?.Body.ReturnValue == null ? new CodeTypeReference(typeof(void)) : TypeOf(output.Body.ReturnValue.XmlType);
                if (contract.Members.OfType<CodeMemberMethod>().Any(m => m.Name == method.Name && m.Parameters.Count == method.Parameters.Count))
                {
                    Errors.Add(new MetadataConversionError($"Operation '{operation.Name}' of contract '{contractDescription.Name}' repeats the signature of another operation and was skipped.", true));
                    continue;
                }
                contract.Members.Add(method);
            }
            codeNamespace.Types.Add(contract);
            return new CodeTypeReference(clrNamespace.Length == 0 ? contract.Name : clrNamespace + "." + contract.Name);
        }

        private static CodeTypeReference TypeOf(QName xmlType)
        {
            return new CodeTypeReference(xmlType.Namespace == "http://www.w3.org/2001/XMLSchema" && BuiltInTypes.TryGetValue(xmlType.Name, out Type type) ? type : typeof(object));
        }

        /// <summary>Makes a valid C# identifier of an XML name (letters, digits and '_').</summary>
        private static string Identifier(string name)
        {
            var builder = new StringBuilder();
            foreach (char c in name ?? "")
            {
                builder.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            }
            if (builder.Length == 0 || char.IsDigit(builder[0]))
            {
                builder.Insert(0, '_');
            }
            return builder.ToString();
        }
    }
}
