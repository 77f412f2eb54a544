using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Web.Services.Description;

using Microsoft.CodeAnalysis.CSharp;
using Microsoft.Xml.Serialization;

using XmlReader = Microsoft.Xml.XmlReader;
using Binding = System.Web.Services.Description.Binding;
using ServiceDescription = System.Web.Services.Description.ServiceDescription;
using BridaNia.RuntimeCommon;

namespace BridaNia.SOAP.Introspection {
    public static class CodeCompilerUnitUtils {
        /// <summary>
        /// Used as the CLR namespace for XML serializer types and mapped from every XML namespace
        /// ("*") in the contract generator, so all generated types share one namespace.
        /// </summary>
        internal static readonly string WcfProxyNamespace = "ssProxy";

        // SOAP 1.2 HTTP transport is mapped to the SOAP 1.1 HTTP transport.
        internal static readonly IReadOnlyDictionary<string, string> UnsupportedButValidProtocols = new Dictionary<string, string> {
            { "http://www.w3.org/2003/05/soap/bindings/HTTP/", "http://schemas.xmlsoap.org/soap/http" }
        };

        /// <summary>
        /// Creates Xml Import options.
        /// </summary>
        private static XmlSerializerImportOptions CreateXmlSerializerImportOptions(CodeCompileUnit ccu, string proxyNamespace) {
            // Passing the same unit makes the importer's XML serializer types land in the unit
            // that the service contract is later generated into.
            XmlSerializerImportOptions xmlSerializerImportOptions = new XmlSerializerImportOptions(ccu);
            // GenerateProperties emits properties rather than public fields, and GenerateOrder
            // adds explicit element order to serialization attributes.
            var webReferenceOptions = new WebReferenceOptions() { CodeGenerationOptions = CodeGenerationOptions.GenerateProperties | CodeGenerationOptions.GenerateOrder };
            xmlSerializerImportOptions.WebReferenceOptions = webReferenceOptions;
            xmlSerializerImportOptions.ClrNamespace = proxyNamespace;

            return xmlSerializerImportOptions;
        }

        /// <summary>
        /// Replace unsupported SOAP transports with valid ones.
        /// </summary>
        private static void FixAllBindingHttpTransportAttributes(WsdlImporter importer) {
            // Walks every WSDL document, then its bindings, then their SoapBinding extensions.
            // Other extension types are not touched.
            var soapBindings = importer.WsdlDocuments.OfType<ServiceDescription>()
                .SelectMany(serviceDescription => serviceDescription.Bindings.OfType<Binding>())
                .SelectMany(binding => binding.Extensions.OfType<SoapBinding>());

            foreach (var soapBinding in soapBindings) {
                if(UnsupportedButValidProtocols.ContainsKey(soapBinding.Transport)) {
                    soapBinding.Transport = UnsupportedButValidProtocols[soapBinding.Transport];
                }
            }
        }

        /// <summary>
        /// The metadata string must hold a serialized WCF metadata set. selectedContract is null
        /// when no contract has that name, and SingleOrDefault throws if more than one does.
        /// </summary>
        private static WsdlImporter InnerGetImporter(string metadata, out ContractDescription selectedContract, string contractName) {
            MetadataSet metadataSet;

            using (XmlReader reader = XmlReader.Create(new StringReader(metadata)))
                metadataSet = MetadataSet.ReadFrom(reader);

            var wsdlImporter = new WsdlImporter(metadataSet);

            // With the data contract importer removed, messages are imported through the
            // XmlSerializer path, which honours the wrapped option set below.
            wsdlImporter.WsdlImportExtensions.Remove(typeof(DataContractSerializerMessageContractImporter));

            // Force wrapped mode, that can not be forced when using the DataContractSerializerMessageContractImporter,
            // but is forced when using the XmlSerializerMessageContractImporter.
            var wrappedOptions = new WrappedOptions {
                WrappedFlag = true
            };
            wsdlImporter.State.Add(typeof(WrappedOptions), wrappedOptions);

            var ccu = new CodeCompileUnit();
            wsdlImporter.State.Add(typeof(CodeCompileUnit), ccu);
            wsdlImporter.State.Add(typeof(XmlSerializerImportOptions), CreateXmlSerializerImportOptions(ccu, WcfProxyNamespace));

            // When the conversation expects a fault whose message format is message, the serializer will add MessageFault=false giving:
            // "Binding or the operation or both do not specify a fault message in rpc format. The namespace attribute on the DataContractFormat attribute is required when the fault message format is not specified."
            // This allow us to generate fault detail properties in document style, so the default serializer will be able to serialize it.
            var faultOptions = new FaultImportOptions {
                UseMessageFormat = true
            };
            wsdlImporter.State.Add(typeof(FaultImportOptions), faultOptions);

            // Must run before the ImportAll calls so that the imported bindings see the rewritten
            // transport.
            FixAllBindingHttpTransportAttributes(wsdlImporter);

            // The returned endpoints and bindings are not kept here.
            wsdlImporter.ImportAllEndpoints();
            wsdlImporter.ImportAllBindings();

            // Contract import fills ccu with serializer types through the options stored in State.
            Collection<ContractDescription> contracts = wsdlImporter.ImportAllContracts();

            selectedContract = contracts.SingleOrDefault(c => c.Name == contractName);

            return wsdlImporter;
        }

        /// <summary>
        /// Returns null for any member that is not a property or field, such as a method or an
        /// event.
        /// </summary>
        public static CodeTypeReference GetMemberType(this CodeTypeMember member) {
            var property = member as CodeMemberProperty;
            if (property != null)
                return property.Type;

            var field = member as CodeMemberField;
            if (field != null)
                return field.Type;

            return null;
        }

        public static CodeCompileUnit GetCodeCompileUnit(string contractName, string metadata) {
            var importer = InnerGetImporter(metadata, out var selectedContract, contractName);

            CodeCompileUnit ccu = (CodeCompileUnit)importer.State[typeof(CodeCompileUnit)];

            // Generate Service Contract
            var serviceContractGenerator = new ServiceContractGenerator(ccu);
            // TypedMessages makes the generator emit message contract classes for operations.
            serviceContractGenerator.Options |= ServiceContractGenerationOptions.TypedMessages;
            serviceContractGenerator.NamespaceMappings.Add(@"*", WcfProxyNamespace);
            serviceContractGenerator.GenerateServiceContractType(selectedContract);

            // Warnings are ignored. Error messages are joined one per line into an inner
            // exception.
            if (serviceContractGenerator.Errors.Any(e => !e.IsWarning)) {
                var exception = new Exception(string.Join(Environment.NewLine, serviceContractGenerator.Errors.Where(e => !e.IsWarning).Select(e => e.Message)));
                throw new Exception("compilation error", exception);
            }

            return ccu;
        }

        /// <summary>
        /// Finds every field or property whose type is a multi-dimensional or jagged array. For
        /// example, int[,] has ArrayRank 2, and int[][] has ArrayRank 1 with an element rank of 1,
        /// so both are caught. int[] has an element rank of 0 and is left alone.
        /// </summary>
        private static void IgnoreXmlArrayItemAttributeElements(CodeCompileUnit ccu) {
            var members = ccu.Namespaces.Cast<CodeNamespace>()
                .SelectMany(namesp => namesp.Types.Cast<CodeTypeDeclaration>())
                .SelectMany(type => type.Members.Cast<CodeTypeMember>())
                .Where(member => member is CodeMemberProperty || member is CodeMemberField);

            foreach (var member in members) {
                var memberType = GetMemberType(member);

                // If ArrayRank > 1 or (ArrayRank == 1 && ArrayRank of ElementType is >= 1)
                if (
                    memberType.ArrayRank > 1 || (memberType.ArrayRank == 1 && memberType.ArrayElementType.ArrayRank >= 1)
                ) {
                    // Clearing first drops the element and array attributes so they cannot sit
                    // beside XmlIgnore on the same member.
                    member.CustomAttributes.Clear();
                    member.CustomAttributes.Add(new CodeAttributeDeclaration("Microsoft.Xml.Serialization.XmlIgnore"));
                }
            }
        }

        /// <summary>
        /// Mutates the given unit: assembly attributes are removed and some array members are
        /// changed before rendering.
        /// </summary>
        public static string GetCode(CodeCompileUnit ccu) {
            ccu.AssemblyCustomAttributes.Clear();

            IgnoreXmlArrayItemAttributeElements(ccu);

            var provider = new Microsoft.CSharp.CSharpCodeProvider();
            var sw = new StringWriter();

            // The "C" style puts opening braces on their own lines.
            var options = new CodeGeneratorOptions { BracingStyle = "C" };

            provider.GenerateCodeFromCompileUnit(ccu, sw, options);

            var code = sw.ToString();
            return code;
        }

        /// <summary>
        /// Compiles only to validate. The emitted assembly is discarded, and the method returns
        /// normally on success.
        /// </summary>
        public static void CompileCode(string code) {
            // The core library's location gives the framework folder, and the other reference
            // assemblies are resolved beside it.
            string runtimeCommon = typeof(object).GetTypeInfo().Assembly.Location;
            string netFolder = Path.GetDirectoryName(runtimeCommon);

            var tree = Microsoft.CodeAnalysis.CSharp.CSharpSyntaxTree.ParseText(code);

            var metadataReferences = new List<Microsoft.CodeAnalysis.MetadataReference>
            {
                Microsoft.CodeAnalysis.MetadataReference.CreateFromFile(runtimeCommon),
                Microsoft.CodeAnalysis.MetadataReference.CreateFromFile(typeof(Console).GetTypeInfo().Assembly.Location),
                Microsoft.CodeAnalysis.MetadataReference.CreateFromFile(Path.Combine(netFolder, "System.Runtime.dll")),
                Microsoft.CodeAnalysis.MetadataReference.CreateFromFile(Path.Combine(netFolder, "System.Runtime.Serialization.dll")),
                Microsoft.CodeAnalysis.MetadataReference.CreateFromFile(Path.Combine(netFolder, "System.dll")),
                Microsoft.CodeAnalysis.MetadataReference.CreateFromFile(Path.Combine(netFolder, "System.Linq.dll")),
                Microsoft.CodeAnalysis.MetadataReference.CreateFromFile(Path.Combine(netFolder, "netstandard.dll")),
            };

            var referencedAssemblies = Assembly.GetExecutingAssembly().GetReferencedAssemblies();

            // The generated code may use public types from the resources assembly,
            // so it needs to be referenced when dynamically compiling.
            AssemblyName resourcesAssemblyName = referencedAssemblies.FirstOrDefault(s => s.Name == "BridaNia.SOAP.Introspection.Resources");
            // The resources assembly is found by name among the executing assembly's references
            // and is then loaded to get its file path.
            metadataReferences.Add(Microsoft.CodeAnalysis.MetadataReference.CreateFromFile(Assembly.Load(resourcesAssemblyName).Location));

            var compilation = Microsoft.CodeAnalysis.CSharp.CSharpCompilation.Create(
                "ServiceReference",
                new List<Microsoft.CodeAnalysis.SyntaxTree> { tree },
                metadataReferences,
                new CSharpCompilationOptions(Microsoft.CodeAnalysis.OutputKind.DynamicallyLinkedLibrary));

            using (var ms = new MemoryStream()) {
                // Emitting into memory runs the full compile without writing a file.
                var emitResult = compilation.Emit(ms);
                
                // The compilation failed, throw an user-friendly exception with all the Errors.
                if(!emitResult.Success) {
                    // On failure, every diagnostic is included, warnings as well. Duplicate
                    // messages are removed and the rest are joined with "; ".
                    throw new Exception(
                        emitResult.Diagnostics
                            .Select(e => e.GetMessage())
                            .Distinct()
                            .StrCat("; ")
                    );
                }
            }
        }

    }

    /// <summary>
    /// Instances built through the internal constructor are registered with a Converter. The
    /// protected constructor skips registration.
    /// </summary>
    public class ConvertedObject {
        protected ConvertedObject() { }

        internal ConvertedObject(Converter converter, object objBeingConverted) {
            // This runs in the base constructor, before any derived constructor body, so the
            // converter receives the object before derived fields set in those bodies exist.
            converter.OnNew(objBeingConverted, this);
        }
    }
}
