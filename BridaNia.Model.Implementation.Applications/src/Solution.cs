/*
 * Builds, loads, edits and saves a solution package made of a manifest schema and module files.
 * State lives in three collections: the applications, modules added on their own, and keys
 * excluded from view. Modules combines them by taking every application module plus the added
 * ones, dropping excluded keys and keeping one entry per key. Loading upgrades the bytes, reads
 * the manifest, rebuilds the applications, wraps referenced leftover files as added modules and
 * excludes application modules that are not listed as references. Saving first rewrites the schema
 * from the current state, then packs the manifest and each visible module's item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using BridaNia.Model.Applications;
using BridaNia.Model.Enumerations;
using BridaNia.Model.PackageManager.Solutions;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Applications.ModelAPI.V1 {

    internal class Solution : ISolution {

        private readonly List<Application> apps = new List<Application>();
        private readonly List<ModuleBytes> addedModules = new List<ModuleBytes>();
        /// <summary>
        /// Hides application modules from the solution without changing the applications that
        /// contain them.
        /// </summary>
        private readonly HashSet<IKey> excludedModules = new HashSet<IKey>();

        private readonly OSP_Schema3 schema;
        private readonly Solution_Schema3 solution;

        internal const int SolutionSchemaVersion = 3;

        public IEnumerable<IApplication> Applications => apps.ToList();

        private IEnumerable<ModuleBytes> AppModules => apps.SelectMany(app => app.Modules.Cast<ModuleBytes>());

        /// <summary>
        /// Exclusion is applied before DistinctBy, which keeps the first occurrence, so an
        /// application's module wins over an added one with the same key.
        /// </summary>
        public IEnumerable<IModuleBytes> Modules => AppModules.Concat(addedModules).Where(m => !excludedModules.Contains(m.Key)).DistinctBy(m => m.Key).ToList();

        public SegmentationKind Kind { get; }

        public string Name { get => solution.Name; set => solution.Name = value; }

        public IKey SolutionKey => KeyServices.ParseKey(solution.UID);

        public string Description { get => solution.Description; set => solution.Description = value; }

        public bool IsTransient => solution.IsTransient;

        public bool IsApplicationPack => schema.IsApplicationPack;

        public string VersionName { get => solution.Version.Name; set => solution.Version.Name = value; }

        public string ActivationCode => solution.ActivationCode;

        private static string NewUID() => ObjectKeys.ObjectKey.NewKey().ToString("F");

        /// <summary>
        /// A null solutionKey gets a fresh UID, and a null versionName gets the current time as
        /// text. One timestamp is shared by the pack, the solution and its version.
        /// </summary>
        public Solution(string name, string versionName, string description, string activationCode, IKey solutionKey, bool isTransient) {
            KeyServices.CheckIsNotReservedKey(solutionKey);
            var date = DateTime.Now;
            var oSchema = new Version(typeof(Application).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version).ToString();
            var mmVersion = MetaModel.LastUpgradeVersion.Value.VersionString();
            var uid = solutionKey?.SerializeToString(false) ?? NewUID();

            schema = new OSP_Schema3(SolutionSchemaVersion, oSchema, mmVersion, NewUID(), date);
            solution = new Solution_Schema3(SolutionSchemaVersion, oSchema, mmVersion, uid, date, name, description, activationCode, isTransient);
            schema.Solutions.Add(solution);

            versionName ??= SolutionUtils.DateTimeToString(DateTime.Now);
            solution.Version = new SolutionVersion_Schema3(NewUID(), date, versionName, description);
        }

        /// <summary>
        /// Rejects application packs and any package without exactly one solution.
        /// </summary>
        private Solution(byte[] osp, string secretKey, string productKey) {
            osp = UpgradeSolutionIfNeeded(osp);
            schema = osp.GetManifestFromFile().GetSolutionPackFromManifest();

            if (schema.IsApplicationPack || !schema.Solutions.IsSingle()) {
                throw new InvalidOperationException("File or binary doesn't contain a solution");
            }
            solution = schema.Solutions.Single();

            var files = GetSolutionFiles(osp);
            foreach (var app in solution.Applications) {
                var a = Application.Load(app, files, secretKey, productKey);
                this.apps.Add(a);
            }

            // Lazy query, evaluated against the loaded applications both in the loop below and in
            // the exclusion step.
            var moduleKeys = AppModules.Select(m => m.Key);
            // Files not owned by any application become added modules only if the solution's
            // references list them; unlisted files are dropped, and an unknown reference kind
            // throws.
            foreach (var key in files.Keys.Except(moduleKeys).LegacyToHashSet()) {
                var reference = solution.References.FirstOrDefault(r => key.Equals(KeyServices.ParseKey(r.UID)));
                if (reference != null) {
                    if (!Enum.TryParse(reference.Kind, out ModuleKind kind)) {
                        throw new InvalidOperationException("Unknown module kind: " + reference.Kind);
                    }
                    var bytes = files[key];
                    var module = new ModuleBytes(kind, key, reference.Name, bytes, null, secretKey, productKey);
                    addedModules.Add(module);
                }
            }

            // Application modules whose keys are absent from the references stay hidden, e.g. an
            // app module A with no reference entry for A is excluded from Modules.
            excludedModules.AddRange(moduleKeys.Except(solution.References.Select(r => KeyServices.ParseKey(r.UID))));

        }

        public static ISolution Load(byte[] osp, string secretKey, string productKey) => new Solution(osp, secretKey, productKey);

        /// <summary>
        /// Searches only visible modules, so excluded keys are not found here.
        /// </summary>
        private ModuleBytes GetModule(IKey moduleKey) => (ModuleBytes)Modules.FirstOrDefault(m => m.Key.Equals(moduleKey));

        /// <summary>
        /// Throws if a visible module has the key. Removing the exclusion may reveal an
        /// application's own module with that key; in that case it is used and no new wrapper is
        /// added.
        /// </summary>
        public void Add(IModule module) {
            GetModule(module.Key).AndCheckNull($"The solution already contains a module with the same key ({module.Key})");
            excludedModules.Remove(module.Key);
            if (GetModule(module.Key) == null) {
                addedModules.Add(new ModuleBytes(module));
            }
        }

        /// <summary>
        /// A module from addedModules disappears on removal; if one is still visible, it belongs to
        /// an application and is excluded instead.
        /// </summary>
        public void RemoveModule(IKey moduleKey) {
            var m = GetModule(moduleKey).AndCheckNotNull($"The solution doesn't contain a module with the given key ({moduleKey})");
            addedModules.Remove(m);
            if (GetModule(moduleKey) != null) {
                excludedModules.Add(moduleKey);
            }
        }

        private Application GetApplication(IKey appKey) => apps.FirstOrDefault(a => a.ApplicationKey.Equals(appKey));

        public void RemoveApplication(IKey appKey) {
            var a = GetApplication(appKey).AndCheckNotNull($"The solution doesn't contain an application with the given key ({appKey})");
            apps.Remove(a);
        }

        /// <summary>
        /// The cast throws for IApplication implementations other than Application.
        /// </summary>
        public void Add(IApplication app) {
            GetApplication(app.ApplicationKey).AndCheckNull($"The solution already contains an application with the same key ({app.ApplicationKey})");
            apps.Add((Application)app);
        }

        /// <summary>
        /// The schema is updated first so the manifest matches the modules written. The Select is
        /// deferred, so ToSolutionItem runs only as CreateSolutionFile enumerates it.
        /// </summary>
        private byte[] Save(bool dispose) {
            UpdateSchema();
            var xSchema = schema.ToXDocument();

            var ospBytes = Modules.Cast<ModuleBytes>().Select(i => i.ToSolutionItem(solution.Name, dispose));
            var osp = SolutionUtils.CreateSolutionFile(xSchema, default, ospBytes, dispose);

            if (dispose) {
                Dispose();
            }
            return osp;
        }

        public byte[] Save() => Save(false);

        public void Save(string path) => File.WriteAllBytes(path, Save());

        public byte[] SaveAndDispose() => Save(true);

        public void SaveAndDispose(string path) => File.WriteAllBytes(path, SaveAndDispose());

        /// <summary>
        /// \W under ECMAScript matches anything outside ASCII letters, digits and underscore, so
        /// "Café Sales-1" becomes "Caf__Sales_1". Applications and references are rebuilt from
        /// scratch each time.
        /// </summary>
        private void UpdateSchema() {
            var date = DateTime.Now;
            var regex = new Regex("\\W", RegexOptions.ECMAScript);

            var name = regex.Replace(solution.Name, "_");
            schema.Creation = date;
            solution.Name = name;
            solution.Creation = date;

            var version = solution.Version;
            var vName = regex.Replace(version.Name, "_");
            version.Name = vName;
            version.Description = solution.Description;
            version.Creation = date;

            solution.Applications.Clear();
            foreach (var app in apps) {
                app.UpdatedAppSchema();
                solution.Applications.Add(app.ApplicationSchema);
            }

            solution.References.Clear();
            version.References.Clear();
            foreach (ModuleBytes module in Modules) {
                solution.References.Add(module.ToSolutionReference());
                version.References.Add(module.ToVersionReference());
            }
        }

        internal static Dictionary<IKey, SolutionItem> GetSolutionFiles(byte[] osp) {
            var files = osp.GetSolutionItems().Where(f => f.Filename.EndsWith(Constants.ESpace) || f.Filename.EndsWith(Constants.Xif));
            // Files are keyed by the module key read from their content; two files with the same
            // key make ToDictionary throw.
            return files.ToDictionary(f => KeyServices.ParseKey(f.Content.GetModuleKey().ToString()));
        }

        public void Dispose() {
            apps.Apply(a => a.Dispose());
            addedModules.Apply(m => m.Dispose());
        }

        private static IKeyServices KeyServices => ServicesProvider.Instance.GetService<IKeyServices>();

        internal static byte[] UpgradeSolutionIfNeeded(byte[] content) {
            var solutionUpgradedContent = SolutionUtils.UpgradeSolution(content, SolutionSchemaVersion, out Exception exception, out var _, out var _);
            // The upgrade reports failure through an out parameter, which is rethrown; a null
            // result means no upgrade was made, so the input is returned unchanged.
            if (exception != null) {
                throw exception;
            }
            return solutionUpgradedContent ?? content;
        }

    }
}
