/*
 * Turns the command-line array into one Args object, or null when it fits no accepted form. Parse
 * first scans every argument for optional flags, setting their properties and counting the array
 * slots that they and their values take. It then reads the first argument to pick a mode and takes
 * the positional values by fixed index. The count matters only in the plain positional form, where
 * the number of non-flag arguments decides whether a host is given.
 */
using System;
using BridaNia.HubEdition.OSPTool.WebServices.Abstraction;
using System.Linq;
using BridaNia.Communication;
using BridaNia.RuntimeCommon;

namespace BridaNia.HubEdition.OSPTool {

    [RuntimeCommon.ObfuscationProperties.DoNotObfuscateType]
    public sealed class Args {

        internal string ReuseTablesOnMove { get; private set; }

        internal DBCatalogMapping[] CatalogMappings { get; private set; }

        public bool RequiresGUI { get; private set; }

        internal bool CleanPublish { get; private set; }

        internal bool XMLOuput { get; private set; }

        internal LoginInfo Login { get; private set; }

        internal bool PublishFactory { get; private set; }

        internal string OSPPath { get; private set; }

        /// <summary>
        /// Every string and array property starts empty rather than null. When there are no
        /// arguments, Parse returns this object with only RequiresGUI set.
        /// </summary>
        private Args() {
            this.ReuseTablesOnMove = String.Empty;
            this.CatalogMappings = new DBCatalogMapping[0];
            this.Login = new LoginInfo();
            this.OSPPath = String.Empty;
        }
	    public static Args Parse(string[] args) {
            Args arguments = new Args();

            // Fewer than three arguments can't carry a login. For example, "/open app.osp" has
            // length 2, so RequiresGUI is true.
            arguments.RequiresGUI = (args.Length < 3);
            if (args.Length == 0)
                return arguments;

            // For example, "app.osp host user pw -xml" gives a count of 1, which leaves 5 - 1 = 4
            // positional arguments.
            int optionalParametersLenght = 0;
            // Every index is tested, including 0 and the positional values. Matching ignores case
            // because each argument is lowercased before it is compared with the lowercase
            // constants. Unknown arguments have no effect here.
            for (int i = 0; i < args.Length; i++) {
                switch (args[i].ToLowerInvariant()) {
                    case DeprecatedFlag.XML:
                    case InternalFlag.XML:
                        arguments.XMLOuput = true;
                        optionalParametersLenght++;
                        continue;
                    case DeprecatedFlag.Clean:
                    case InternalFlag.FullCompilations:
                        arguments.CleanPublish = true;
                        optionalParametersLenght++;
                        continue;
                    case DeprecatedFlag.CatalogMappings:
                    case InternalFlag.CatalogMappings:
                        optionalParametersLenght++;
                        // A trailing flag with no value still counts as one slot, and the mappings
                        // stay empty.
                        if (args.Length <= (i + 1))
                            continue;
                        // Steps past the value so it isn't tested as a flag, and counts it as a
                        // second slot.
                        i++;
                        arguments.CatalogMappings = Utils.GetCatalogMappingsFromFile(args[i]);
                        optionalParametersLenght++;
                        continue;
                    case DeprecatedFlag.ReuseTablesOnMove:
                    case InternalFlag.ReuseTablesOnMove:
                        optionalParametersLenght++;
                        if (args.Length > (i + 1)) {
                            i++;
                            arguments.ReuseTablesOnMove = args[i];
                            optionalParametersLenght++;
                        }
                        continue;
                }
            }

            // Positional values come from fixed indexes, so optional flags must follow them. The
            // explicit modes ignore the counted total.
            switch (args[0].ToLowerInvariant()) {
                case APIFlag.Publish:

                    // Needs the mode, path, host, user and password at indexes 0 to 4.
                    if (args.Length < 5)
                        return null;
                    arguments.OSPPath = args[1];
                    arguments.Login.HostInfo = HostInfo.GetHostInfo(args[2]);
                    arguments.Login.UserName = args[3];
                    arguments.Login.Password.Value = args[4];

                    break;
                case APIFlag.PublishFactory:

                    if (args.Length < 4)
                        return null;
                    arguments.PublishFactory = true;
                    arguments.Login.HostInfo = HostInfo.GetHostInfo(args[1]);
                    arguments.Login.UserName = args[2];
                    arguments.Login.Password.Value = args[3];

                    break;
		        case InternalFlag.Open:

			        if (args.Length < 2)
                        return null;
                    arguments.OSPPath = args[1];

                    break;
                default:
                    // The dash form of open is matched here rather than as a case label, and it
                    // needs only a path.
                    if (args[0].ToLowerInvariant() == DeprecatedFlag.Open) {

                        if (args.Length < 2)
                            return null;
                        arguments.OSPPath = args[1];

                    } else if ((args.Length - optionalParametersLenght) == 4) {

                        arguments.OSPPath = args[0];
                        arguments.Login.HostInfo = HostInfo.GetHostInfo(args[1]);
                        arguments.Login.UserName = args[2];
                        arguments.Login.Password.Value = args[3];

                    } else if ((args.Length - optionalParametersLenght) >= 3) {

                        // Three or more non-flag arguments, other than exactly four, use localhost
                        // as the host and read only indexes 0 to 2. For example, "app.osp user pw"
                        // publishes locally, and a fifth positional argument is ignored.
                        arguments.OSPPath = args[0];
                        arguments.Login.HostInfo = HostInfo.GetHostInfo("localhost");
                        arguments.Login.UserName = args[1];
                        arguments.Login.Password.Value = args[2];

                    } else {

                        // For example, "app.osp user -xml" leaves 3 - 1 = 2 positional arguments,
                        // so parsing fails and Main exits with code 12.
                        return null;
                    }

                    break;
            }

            return arguments;
	    }

        /// <summary>
        /// Produces the text that SharedMain writes to the debug trace. The password itself isn't
        /// included, only whether one is set.
        /// </summary>
        public override string ToString() {
            return "{" +
                "\"clean_publish\":" + CleanPublish + "," +
                "\"xml_output\":" + XMLOuput + "," +
                "\"host\":\"" + Login.HostInfo.GetCompleteHostName() + "\"," +
                "\"username\":\"" + Login.UserName + "\"," +
                "\"password\":" + (!String.IsNullOrEmpty(Login.Password.Value)) + "," +
                "\"publish_factory\":" + PublishFactory + "," +
                "\"osp_path\":\"" + OSPPath + "\"," +
                "\"reuse_tables_on_move\":" + this.ReuseTablesOnMove + "," +
                "\"db_catalog_mappings\":[" + String.Join(",", CatalogMappings.Select(m => "{ \"espace_name\":\"" + m.EspaceName + "\", \"catalog_name\":\"" + m.CatalogName  + "\"}")) + "]," +
                "}";
        }

        private static class InternalFlag {
            public const string XML = "/xml";
            public const string FullCompilations = "/fullcompilations";
            public const string Open = "/open";
            public const string CatalogMappings = "/catalogmappings";
            public const string ReuseTablesOnMove = "/reusetablesonmove";
        }

        private static class APIFlag {
            public const string Publish = "/publish";
            public const string PublishFactory = "/publishfactory";
        }

        private static class DeprecatedFlag {
            public const string XML = "-xml";
            public const string Clean = "-clean";
            public const string CatalogMappings = "-catalogmappings";
            public const string ReuseTablesOnMove = "-reusetablesonmove";
            public const string Open = "-open";
        }

    }

}
