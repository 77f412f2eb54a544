/*
 * Describes a model interface, read from XML or created by name, and resolves its inheritance. The
 * name-based constructor calls Init at once, while the XML one leaves Init to be called later,
 * once ModelDefinition.Interfaces holds the bases. Init looks each base up by its generic name,
 * collects it along with that base's AllBaseInterfaces, and stores the base names in C# generic
 * syntax. BaseInterfacesForCompiler then walks the direct bases in step with those names,
 * replacing any base marked IgnoreInCompiler with its own compiler bases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BridaNia.RuntimeCommon;

namespace CodeGeneration {
    public class InterfaceDefinition {

        public readonly string Name;
        public readonly bool DontGenerate;
        public readonly bool ExcludeFromReferenceWidgets;
        public readonly bool ExcludeFromCompilerReferenceWidgets;
        public readonly bool DontObfuscate;

        public readonly List<InterfaceDefinition> AllBaseInterfaces = new List<InterfaceDefinition>();
        public readonly List<string> DirectlyInheritsFrom  = new List<string>();

        /// <summary>
        /// Raw base names, possibly in declarative generic form such as 'IFoo[T;U]'.
        /// </summary>
        IEnumerable<string> inheritsFrom;

        public InterfaceDefinition(string name, IEnumerable<string> inheritsFrom)
            {
            Name = name;
            DontGenerate = true;
            this.inheritsFrom = inheritsFrom;
            Init();
        }
        
        public InterfaceDefinition(XElement elem)
        {
            // ignore declarative generics indicia ([,])
            Name = GetGenericName(elem.GetString("name"));
            DontGenerate = elem.GetBoolean("dontGenerate");
            ExcludeFromReferenceWidgets = elem.GetBoolean("excludeFromReferenceWidgets");
            ExcludeFromCompilerReferenceWidgets = elem.GetBoolean("excludeFromCompilerReferenceWidgets");
            DontObfuscate = elem.GetBoolean("dontObfuscate");
            IgnoreInCompiler = elem.GetBoolean("ignoreInCompiler");
            inheritsFrom = StringUtils.SafeSplit(elem.GetString("inheritsFrom"), ',');
        }

        public void Init() {
            var direct = new List<InterfaceDefinition>();

            // The indexer throws if a base is not registered. A base's AllBaseInterfaces is
            // complete only if that base's Init ran first.
            foreach (var intf in inheritsFrom.Select(intfName => ModelDefinition.Interfaces[GetGenericName(intfName)]).ToArray()) {
                AllBaseInterfaces.Add(intf);
                AllBaseInterfaces.AddRange(intf.AllBaseInterfaces);
                direct.Add(intf);
            }

            // Declarative generics become C# syntax, so 'IFoo[T;U]' turns into 'IFoo<T,U>'. This
            // list is built from the same sequence as direct, so both share indices.
            DirectlyInheritsFrom.AddRange(inheritsFrom.Select(intf => intf.Replace('[', '<').Replace(']', '>').Replace(';',',')));
            DirectlyInheritsFromInterfaces = direct.ToArray();
        }

        /// <summary>
        /// Matches a bracket group with no '[' inside; GetGenericName uses it to collapse type
        /// arguments, so 'IFoo[T;U]' is keyed as 'IFoo[]'.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex genericsRegex = new System.Text.RegularExpressions.Regex(@"\[[^\[]*\]", System.Text.RegularExpressions.RegexOptions.Compiled);

        public bool IgnoreInCompiler { get; private set; }

        /// <summary>
        /// Evaluated lazily, and requires Init first, since it indexes
        /// DirectlyInheritsFromInterfaces by the position in DirectlyInheritsFrom.
        /// </summary>
        public IEnumerable<string> BaseInterfacesForCompiler {
        get {
                for (var i = 0; i < DirectlyInheritsFrom.Count; i++) {

                    if (DirectlyInheritsFromInterfaces[i].IgnoreInCompiler) {
                        foreach (var baseInterface in DirectlyInheritsFromInterfaces[i].BaseInterfacesForCompiler) {
                        yield return baseInterface;
            }
        } else {
                        yield return DirectlyInheritsFrom[i];
                    }
                }
            }
        }

        public  InterfaceDefinition[] DirectlyInheritsFromInterfaces { get; private set; }

        private static string GetGenericName(string name) { return genericsRegex.Replace(name, "[]"); }

        /// <summary>
        /// 'IFoo&lt;T,U&gt;' becomes 'IFoo[T,U]' and then the key 'IFoo[]'.
        /// </summary>
        public static InterfaceDefinition GetInterfaceFromDeclarativeName(string declarativeName) {
            return ModelDefinition.Interfaces[GetGenericName(declarativeName.Replace('<', '[').Replace('>', ']'))];
        }

    }
}
