/*
 * Holds SAP connection settings, connection-pool numbers, selected and added function lists,
 * service URLs and several flags in a string-keyed dictionary of objects, with a typed property
 * over each entry. Most key strings are fetched by number from StringLookup into readonly instance
 * fields when each context is created. A set of typed helpers fixes how each kind of value is
 * stored: strings are written as non-null, integers are boxed as long and booleans are boxed as
 * bool. Getters return empty string, 0 or false for a missing key. Because the class is itself a
 * Dictionary, it can be built from a plain dictionary, and the copy constructor fills it from one.
 */
using System.Collections.Generic;
using System.Text;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon.ObfuscationProperties;
namespace ServiceStudio.Plugin.SAP
{
    [
        DoNotObfuscateType
    ]
    public class UIContext : Dictionary<string, object>
    {
        /// <summary>
        /// Each property maps to one dictionary entry through the typed helpers, so reading an
        /// absent entry never throws.
        /// </summary>
        public string AppServerHost
        {
            get { return GetStringValue(AppServerHostKey); }
            set { SetStringValue(AppServerHostKey, value); }
        }
        public string SystemId
        {
            get { return GetStringValue(SystemIdKey); }
            set { SetStringValue(SystemIdKey, value); }
        }
        public string InstanceNumber
        {
            get { return GetStringValue(InstanceNumberKey); }
            set { SetStringValue(InstanceNumberKey, value); }
        }
        public string SAPRouter
        {
            get { return GetStringValue(SAPRouterKey); }
            set { SetStringValue(SAPRouterKey, value); }
        }
        public string Client
        {
            get { return GetStringValue(ClientKey); }
            set { SetStringValue(ClientKey, value); }
        }
        public string Codepage
        {
            get { return GetStringValue(CodepageKey); }
            set { SetStringValue(CodepageKey, value); }
        }
        public string Language
        {
            get { return GetStringValue(LanguageKey); }
            set { SetStringValue(LanguageKey, value); }
        }
        public string AliasUser
        {
            get { return GetStringValue(AliasUserKey); }
            set { SetStringValue(AliasUserKey, value); }
        }
        public string User
        {
            get { return GetStringValue(UserKey); }
            set { SetStringValue(UserKey, value); }
        }
        public string Password
        {
            get { return GetStringValue(PasswordKey); }
            set { SetStringValue(PasswordKey, value); }
        }
        public string SapSSOTicket
        {
            get { return GetStringValue(SapSSOTicketKey); }
            set { SetStringValue(SapSSOTicketKey, value); }
        }
        /// <summary>
        /// Integer settings are stored as long. A value put into the dictionary directly as a boxed
        /// int, rather than through the setter, makes the getter throw InvalidCastException.
        /// </summary>
        public int PoolSize
        {
            get { return GetIntValue(PoolSizeKey); }
            set { SetIntValue(PoolSizeKey, value); }
        }
        public int PeakLimit
        {
            get { return GetIntValue(PeakLimitKey); }
            set { SetIntValue(PeakLimitKey, value); }
        }
        public int IdleCheckTime
        {
            get { return GetIntValue(IdleCheckTimeKey); }
            set { SetIntValue(IdleCheckTimeKey, value); }
        }
        public int PoolIdleTimeout
        {
            get { return GetIntValue(PoolIdleTimeoutKey); }
            set { SetIntValue(PoolIdleTimeoutKey, value); }
        }
        public int MaxPoolWaitTime
        {
            get { return GetIntValue(MaxPoolWaitTimeKey); }
            set { SetIntValue(MaxPoolWaitTimeKey, value); }
        }
        public string SelectedFunctions
        {
            get { return GetStringValue(SelectedFunctionsKey); }
            set { SetStringValue(SelectedFunctionsKey, value); }
        }
        public string RESTServiceTestConnectionURL
        {
            get { return GetStringValue(TestConnectionUrlKey); }
            set { SetStringValue(TestConnectionUrlKey, value); }
        }
        public string RESTServiceSearchFunctionURL
        {
            get { return GetStringValue(SearchFunctionUrlKey); }
            set { SetStringValue(SearchFunctionUrlKey, value); }
        }
        public string RESTServiceFunctionDetailsURL
        {
            get { return GetStringValue(FunctionDetailsUrlKey); }
            set { SetStringValue(FunctionDetailsUrlKey, value); }
        }
        public string RESTServiceBapiTreeNodesURL
        {
            get { return GetStringValue(BapiTreeNodesUrlKey); }
            set { SetStringValue(BapiTreeNodesUrlKey, value); }
        }
        public string RESTServiceBapiTreeBusinessObjectsURL
        {
            get { return GetStringValue(BapiTreeBusinessObjectsUrlKey); }
            set { SetStringValue(BapiTreeBusinessObjectsUrlKey, value); }
        }
        public string RESTServiceBapiGetFieldInfoURL
        {
            get { return GetStringValue(BapiGetFieldInfoUrlKey); }
            set { SetStringValue(BapiGetFieldInfoUrlKey, value); }
        }

        /// <summary>
        /// These flags read as false until they are set.
        /// </summary>
        public bool AddMoreFunctions
        {
            get { return GetBoolValue(AddMoreFunctionsKey); }
            set { SetBoolValue(AddMoreFunctionsKey, value); }
        }
        public bool ConfigConnection
        {
            get { return GetBoolValue(ConfigConnectionKey); }
            set { SetBoolValue(ConfigConnectionKey, value); }
        }
        public bool ConnectionUpdated
        {
            get { return GetBoolValue(ConnectionUpdatedKey); }
            set { SetBoolValue(ConnectionUpdatedKey, value); }
        }

        /// <summary>
        /// A missing key gives string.Empty. A present value that is not a string, or a null stored
        /// through the indexer, gives null, because the as operator yields null on a mismatch.
        /// </summary>
        protected string GetStringValue(string key)
        {
            if (TryGetValue(key, out object value))
            {
                return value as string;
            }
            return string.Empty;
        }
        /// <summary>
        /// Null is stored as string.Empty, so a value written through this helper always reads back
        /// as a non-null string.
        /// </summary>
        protected void SetStringValue(string key, string value)
        {
            this[key] = value ?? string.Empty;
        }
        /// <summary>
        /// Unboxes to long first and then narrows to int, so a stored 30L reads as 30. The unbox
        /// must match long exactly: a boxed int throws InvalidCastException and a null value throws
        /// NullReferenceException. In an unchecked context, a long outside the int range is
        /// truncated, so 4294967297L reads as 1.
        /// </summary>
        protected int GetIntValue(string key)
        {
            if (TryGetValue(key, out object value))
            {
                return (int)((long)value);
            }
            return 0;
        }
        /// <summary>
        /// Widens to long so the stored entry matches what GetIntValue unboxes; storing the int
        /// directly would make every later read throw.
        /// </summary>
        protected void SetIntValue(string key, int value)
        {
            this[key] = (long)value;
        }
        /// <summary>
        /// A missing key gives false. A present value must be a boxed bool, or the unbox throws.
        /// </summary>
        protected bool GetBoolValue(string key)
        {
            return TryGetValue(key, out object value)
                ? (bool)value
                : false;
        }
        protected void SetBoolValue(string key, bool value)
        {
            this[key] = value;
        }

        public string FunctionsAlreadyAdded
        {
            get
            {
                return GetStringValue(StringLookup.GetString(2842));
            }
            set
            {
                SetStringValue(StringLookup.GetString(2816), value);
            }
        }

        /// <summary>
        /// These are instance fields, so the lookups run for every new UIContext before any
        /// constructor body. Every property above needs them set before it is used.
        /// </summary>
        private readonly string AppServerHostKey = StringLookup.GetString(2870);
        private readonly string SystemIdKey = StringLookup.GetString(2852);
        private readonly string InstanceNumberKey = StringLookup.GetString(2911);
        private readonly string SAPRouterKey = StringLookup.GetString(2892);
        private readonly string ClientKey = StringLookup.GetString(2886);
        private readonly string CodepageKey = StringLookup.GetString(2943);
        private readonly string LanguageKey = StringLookup.GetString(2934);
        private readonly string AliasUserKey = StringLookup.GetString(2913);
        private readonly string UserKey = StringLookup.GetString(2203);
        private readonly string PasswordKey = StringLookup.GetString(2206);
        private readonly string SapSSOTicketKey = StringLookup.GetString(2185);
        private readonly string PoolSizeKey = StringLookup.GetString(2180);
        private readonly string PeakLimitKey = StringLookup.GetString(2239);
        private readonly string IdleCheckTimeKey = StringLookup.GetString(2217);
        private readonly string PoolIdleTimeoutKey = StringLookup.GetString(2215);
        private readonly string MaxPoolWaitTimeKey = StringLookup.GetString(2263);
        private readonly string SelectedFunctionsKey = StringLookup.GetString(2247);
        private readonly string TestConnectionUrlKey = StringLookup.GetString(2281);
        private readonly string SearchFunctionUrlKey = StringLookup.GetString(2061);
        private readonly string FunctionDetailsUrlKey = StringLookup.GetString(2081);
        private readonly string BapiTreeNodesUrlKey = StringLookup.GetString(2116);
        private readonly string BapiTreeBusinessObjectsUrlKey = StringLookup.GetString(2457);
        private readonly string BapiGetFieldInfoUrlKey = StringLookup.GetString(2484);
        private readonly string AddMoreFunctionsKey = StringLookup.GetString(2506);
        private readonly string ConfigConnectionKey = StringLookup.GetString(2557);
        private readonly string ConnectionUpdatedKey = StringLookup.GetString(2540);

        /// <summary>
        /// Starts empty; every property returns its default until it is set.
        /// </summary>
        public UIContext()
            : base() { }
        /// <summary>
        /// Copies each entry of dic through the indexer, so the new context refers to the same
        /// value objects. Integer entries must already be boxed long for the int properties to read
        /// them. A null dic makes the foreach throw NullReferenceException.
        /// </summary>
        public UIContext(Dictionary<string, object> dic)
            : base()
        {
            foreach (var item in dic)
            {
                this[item.Key] = item.Value;
            }
        }
    }
}
