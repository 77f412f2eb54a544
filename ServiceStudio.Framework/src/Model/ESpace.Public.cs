/*
 * Exposes the module through the public IESpace interface by mapping each member onto the internal
 * model. Scalar properties forward to internal members that often have other names, and enum
 * values are converted between the public BridaNia.Model.Enumerations types and the internal
 * implementation enums by numeric cast. Collection properties filter the internal collections with
 * OfType, so only elements that implement the public interface appear. Setters that take public
 * signatures convert them to internal types through TryCast. The Create methods build concrete
 * model objects with this module as parent and the public key converted by ToObjectKey. Text
 * resource loading and object serialization are handed to the ICommandServices service.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Web;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Concurrency;
using static ServiceStudio.Model.Entity;
using ServiceStudio.Common.FeatureManagement;
using IClientAction = ServiceStudio.Model.Interfaces.IClientAction;
using IProcess = ServiceStudio.Model.Interfaces.IProcess;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents an entire service studio module (eSpace).
    /// </summary>
    public sealed partial class ESpace
    {
        IEnumerable<string> IESpace.TextResourcesIds
        {
            // Forwards to GetTextResourcesIds.
            get { return this.GetTextResourcesIds(); }
        }

        void IESpace.LoadTextResources(string path)
        {
            // Loading runs through the command services with this module as target rather than
            // inside the model object.
            ServicesProvider.Instance.GetService<ICommandServices>().LoadTextResources(this, path);
        }

        byte[] IESpace.Serialize(IEnumerable<IObjectSignature> objects)
        {
            // Serialization needs no module state and is done entirely by the command services.
            return ServicesProvider.Instance.GetService<ICommandServices>().Serialize(objects);
        }

        IEnumerable<IObjectSignature> IESpace.DeserializeInto(byte[] objects, IObjectSignature target)
        {
            // Deserialized objects are placed under the given target signature; the signatures of
            // the new objects are returned.
            return ServicesProvider.Instance.GetService<ICommandServices>().DeserializeInto(objects, target);
        }

        CreatedByTool IESpace.CreatedByTool
        {
            // Enums are converted by numeric cast in both directions, so a value passes through by
            // its underlying number. The public and internal members must line up, because a cast
            // never rejects an undefined value.
            get { return (BridaNia.Model.Enumerations.CreatedByTool)CreatedByTool; }
            set { CreatedByTool = (BridaNia.Model.Implementation.Enumerations.CreatedByTool)value; }
        }

        global::BridaNia.MetaModel.Enumerations.DBMSType IESpace.DBMS
        {
            // DBMS uses the same metamodel enum type on both sides, so no conversion is needed.
            get { return DBMS; }
            set { DBMS = value; }
        }

        SMSDeliveryReport IESpace.DefaultDeliveryReport
        {
            get { return (BridaNia.Model.Enumerations.SMSDeliveryReport)DefaultDeliveryReport; }
            set { DefaultDeliveryReport = (BridaNia.Model.Implementation.Enumerations.SMSDeliveryReport)value; }
        }

        BridaNia.Model.UI.Mobile.IMobileThemeSignature IESpace.DefaultMobileTheme
        {
            // The public mobile theme maps to DefaultThemeNewRuntime, while the web theme below
            // maps to DefaultTheme.
            get { return DefaultThemeNewRuntime; }
            // The incoming public signature must be turned into the internal new-runtime theme
            // type; TryCast receives this module and the property name along with it.
            set { DefaultThemeNewRuntime = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<ServiceStudio.Model.NewRuntime.AbstractTheme>(this, value, "DefaultMobileTheme"); }
        }

        BridaNia.Model.UI.IUIFlowNodeSignature IESpace.DefaultScreen
        {
            // The explicit cast throws InvalidCastException when DefaultScreen holds an object
            // that does not implement IUIFlowNodeSignature; a null value passes through as null.
            get { return (BridaNia.Model.UI.IUIFlowNodeSignature)DefaultScreen; }
            // Setting goes the other way through TryCast, to the internal IWebDestinationWithUrl
            // that DefaultScreen holds.
            set { DefaultScreen = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<ServiceStudio.Model.Interfaces.IWebDestinationWithUrl>(this, value, "DefaultScreen"); }
        }

        SMSEncoding IESpace.DefaultSMSEncoding
        {
            get { return (BridaNia.Model.Enumerations.SMSEncoding)DefaultSMSEncoding; }
            set { DefaultSMSEncoding = (BridaNia.Model.Implementation.Enumerations.SMSEncoding)value; }
        }

        SMSSlot IESpace.DefaultSMSSlot
        {
            get { return (BridaNia.Model.Enumerations.SMSSlot)DefaultSMSSlot; }
            set { DefaultSMSSlot = (BridaNia.Model.Implementation.Enumerations.SMSSlot)value; }
        }

        TransitionType IESpace.DefaultTransition
        {
            get { return (BridaNia.Model.Enumerations.TransitionType)DefaultTransition; }
            set { DefaultTransition = (BridaNia.Model.Implementation.Enumerations.TransitionType)value; }
        }

        BridaNia.Model.UI.Web.IWebThemeSignature IESpace.DefaultWebTheme
        {
            get { return DefaultTheme; }
            set
            {
                DefaultTheme = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractTheme>(this, value, "DefaultWebTheme");
            }
        }

        byte[] IESpace.Icon
        {
            // The public Icon is the module's Image bytes.
            get { return Image; }
            set { Image = value; }
        }

        string IESpace.InvalidCurrency
        {
            // Each Invalid* message maps to the matching *ValidatorMsg property, for example
            // InvalidCurrency to CurrencyValidatorMsg.
            get { return CurrencyValidatorMsg; }
            set { CurrencyValidatorMsg = value; }
        }

        string IESpace.InvalidDate
        {
            get { return DateValidatorMsg; }
            set { DateValidatorMsg = value; }
        }

        string IESpace.InvalidDateTime
        {
            get { return DateTimeValidatorMsg; }
            set { DateTimeValidatorMsg = value; }
        }

        string IESpace.InvalidDecimal
        {
            get { return DecimalValidatorMsg; }
            set { DecimalValidatorMsg = value; }
        }

        string IESpace.InvalidEmail
        {
            get { return EmailValidatorMsg; }
            set { EmailValidatorMsg = value; }
        }

        string IESpace.InvalidInteger
        {
            get { return IntegerValidatorMsg; }
            set { IntegerValidatorMsg = value; }
        }

        string IESpace.InvalidNumericPassword
        {
            get { return NumericPasswordValidatorMsg; }
            set { NumericPasswordValidatorMsg = value; }
        }

        string IESpace.InvalidPhone
        {
            get { return PhoneNumberValidatorMsg; }
            set { PhoneNumberValidatorMsg = value; }
        }

        string IESpace.InvalidText
        {
            get { return TextValidatorMsg; }
            set { TextValidatorMsg = value; }
        }

        string IESpace.InvalidTime
        {
            get { return TimeValidatorMsg; }
            set { TimeValidatorMsg = value; }
        }

        bool IESpace.IsInIsolated
        {
            get { return IsInIsolated; }
            set { IsInIsolated = value; }
        }

        bool IESpace.IsMultiTenant
        {
            // The public name IsMultiTenant maps to the internal IsMultitenant.
            get { return IsMultitenant; }
            set { IsMultitenant = value; }
        }

        bool IESpace.IsUserProvider
        {
            get { return IsUserProvider; }
            set { IsUserProvider = value; }
        }

        JQueryVersion IESpace.JQueryVersion
        {
            // The internal JQueryVersion is a RuntimeCommon enum, so the cast crosses into that
            // namespace rather than into the Implementation enumerations.
            get { return (BridaNia.Model.Enumerations.JQueryVersion)this.JQueryVersion; }
            set { this.JQueryVersion = (BridaNia.RuntimeCommon.JQueryVersion)value; }
        }

        string IESpace.MandatoryInput
        {
            // Maps to MandatoryValidatorMsg, the message for an empty mandatory input.
            get { return MandatoryValidatorMsg; }
            set { MandatoryValidatorMsg = value; }
        }
        int? IESpace.ServerRequestTimeout
        {
            // A null value passes through unchanged to Timeout.
            get { return Timeout; }
            set { Timeout = value; }
        }

        BridaNia.Model.UI.IUIFlowNodeSignature IESpace.SplashScreen
        {
            get { return (BridaNia.Model.UI.IUIFlowNodeSignature)SplashScreen; }
            // Same conversion as DefaultScreen: the getter casts directly, and the setter converts
            // through TryCast under the name "SplashScreen".
            set { SplashScreen = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<ServiceStudio.Model.Interfaces.IWebDestinationWithUrl>(this, value, "SplashScreen"); }
        }

        string IESpace.UpgradeComplete
        {
            // Each Upgrade* message maps to the matching *Msg property;
            // UpgradeRequiredWithDataLoss maps to UpgradeRequiredDataLossMsg.
            get { return UpgradeCompleteMsg; }
            set { UpgradeCompleteMsg = value; }
        }

        string IESpace.UpgradeFailed
        {
            get { return UpgradeFailedMsg; }
            set { UpgradeFailedMsg = value; }
        }

        string IESpace.UpgradeFailedOnDataModel
        {
            get { return UpgradeFailedOnDataModelMsg; }
            set { UpgradeFailedOnDataModelMsg = value; }
        }

        string IESpace.UpgradeFailedOnResources
        {
            get { return UpgradeFailedOnResourcesMsg; }
            set { UpgradeFailedOnResourcesMsg = value; }
        }

        string IESpace.UpgradeRequired
        {
            get { return UpgradeRequiredMsg; }
            set { UpgradeRequiredMsg = value; }
        }

        string IESpace.UpgradeRequiredWithDataLoss
        {
            get { return UpgradeRequiredDataLossMsg; }
            set { UpgradeRequiredDataLossMsg = value; }
        }

        bool IESpace.UseCookies
        {
            get { return UseCookies; }
            set { UseCookies = value; }
        }

        bool IESpace.UsesCache
        {
            // Read-only on the public side; reports UsesLicensedCache.
            get { return UsesLicensedCache; }
        }

        WebScreenRenderingMode IESpace.WebScreenRenderingMode
        {
            get { return (BridaNia.Model.Enumerations.WebScreenRenderingMode)WebScreenRenderingMode; }
            set { WebScreenRenderingMode = (BridaNia.Model.Implementation.Enumerations.WebScreenRenderingMode)value; }
        }

        string IESpace.WebServicesNamespace
        {
            get { return WebServicesNamespace; }
            set { WebServicesNamespace = value; }
        }

        IEnumerable<IAnonymousStructure> IESpace.AnonymousStructures
        {
            // OfType skips any element that does not implement the public interface instead of
            // throwing, so the public view may hold fewer items than the internal collection.
            get { return AnonymousStructures.OfType<IAnonymousStructure>(); }
        }

        IEnumerable<global::BridaNia.Model.Logic.IClientAction> IESpace.ClientActions
        {
            // Public client actions come from ClientActionFlows.
            get { return ClientActionFlows.OfType<global::BridaNia.Model.Logic.IClientAction>(); }
        }

        IEnumerable<IClientVariable> IESpace.ClientVariables
        {
            get { return ClientVariables.OfType<IClientVariable>(); }
        }

        IEnumerable<IEntity> IESpace.Entities
        {
            get { return Entities.OfType<IEntity>(); }
        }

        IEnumerable<global::BridaNia.Model.IFolder> IESpace.Folders
        {
            get { return Folders.OfType<global::BridaNia.Model.IFolder>(); }
        }

        IEnumerable<IImage> IESpace.Images
        {
            get { return Images.OfType<IImage>(); }
        }

        IEnumerable<BridaNia.Model.Types.IListType> IESpace.ListTypes
        {
            get { return ListTypes.OfType<BridaNia.Model.Types.IListType>(); }
        }

        IEnumerable<ILocale> IESpace.Locales
        {
            get { return Locales.OfType<ILocale>(); }
        }

        ISequence<IMetadata> IESpace.Metadata
        {
            // Returns a new sequence wrapper on each read. It receives a delegate that reads
            // this.Metadata rather than a copy of the collection, and the second lambda passes
            // each element through unchanged.
            get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
        }

        IEnumerable<IMobileFlow> IESpace.MobileFlows
        {
            // Public mobile flows are the new-runtime flows in NRWebFlows, while WebFlows below
            // feeds the web flows.
            get { return NRWebFlows.OfType<BridaNia.Model.UI.Mobile.IMobileFlow>(); }
        }

        IEnumerable<BridaNia.Model.UI.Mobile.IMobileTheme> IESpace.MobileThemes
        {
            // Mobile themes come from NRThemes, and web themes come from Themes.
            get { return NRThemes.OfType<BridaNia.Model.UI.Mobile.IMobileTheme>(); }
        }

        IPreviousScreen IESpace.PreviousScreen
        {
            get { return this.PreviousScreen; }
        }

        IEnumerable<global::BridaNia.Model.Processes.IProcess> IESpace.Processes
        {
            get { return Processes.OfType<global::BridaNia.Model.Processes.IProcess>(); }
        }

        IEnumerable<BridaNia.Model.IReference> IESpace.References
        {
            get { return References.OfType<BridaNia.Model.IReference>(); }
        }

        IEnumerable<BridaNia.Model.Data.IResource> IESpace.Resources
        {
            get { return Resources.OfType<BridaNia.Model.Data.IResource>(); }
        }

        IEnumerable<IRoleException> IESpace.RoleExceptions
        {
            get { return RoleExceptions.OfType<IRoleException>(); }
        }

        IEnumerable<IRole> IESpace.Roles
        {
            get { return Roles.OfType<IRole>(); }
        }

        IEnumerable<BridaNia.Model.UI.IScript> IESpace.Scripts
        {
            get { return Scripts.OfType<BridaNia.Model.UI.IScript>(); }
        }

        IEnumerable<IServerAction> IESpace.ServerActions
        {
            // Public server actions are the internal UserActions.
            get { return UserActions.OfType<IServerAction>(); }
        }

        IEnumerable<IServiceAction> IESpace.ServiceActions
        {
            // Public service actions are the internal ServiceAPIMethods.
            get { return ServiceAPIMethods.OfType<IServiceAction>(); }
        }

        IEnumerable<ISessionVariable> IESpace.SessionVariables
        {
            get { return SessionVariables.OfType<ISessionVariable>(); }
        }

        IEnumerable<ISiteProperty> IESpace.SiteProperties
        {
            get { return SiteProperties.OfType<ISiteProperty>(); }
        }

        IEnumerable<BridaNia.Model.Data.IStructure> IESpace.Structures
        {
            get { return Structures.OfType<BridaNia.Model.Data.IStructure>(); }
        }

        ISystemEvent IESpace.OnBeginWebRequest
        {
            // Takes the first system action of the matching type, or null when the module has
            // none; OnSessionStart does the same.
            get { return this.SystemActions.OfType<SystemActions.OnBeginWebRequest>().FirstOrDefault(); }
        }

        ISystemEvent IESpace.OnSessionStart
        {
            get { return this.SystemActions.OfType<SystemActions.OnSessionStart>().FirstOrDefault(); }
        }

        ISystemEvent IESpace.OnApplicationReady
        {
            // The two client-side events are looked up in SystemClientActions rather than in
            // SystemActions.
            get { return this.SystemClientActions.OfType<SystemClientActions.OnApplicationReady>().FirstOrDefault(); }
        }

        ISystemEvent IESpace.OnApplicationResume
        {
            get { return this.SystemClientActions.OfType<SystemClientActions.OnApplicationResume>().FirstOrDefault(); }
        }

        IEnumerable<ITextResource> IESpace.TextResources
        {
            // Yields an empty sequence when TextResources or its Resources is null, so callers
            // never receive null.
            get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
        }

        IEnumerable<ITimer> IESpace.Timers
        {
            get { return Timers.OfType<ITimer>(); }
        }

        IEnumerable<IUserException> IESpace.UserExceptions
        {
            get { return UserExceptions.OfType<IUserException>(); }
        }

        IEnumerable<BridaNia.Model.UI.Web.IWebFlow> IESpace.WebFlows
        {
            get { return WebFlows.OfType<BridaNia.Model.UI.Web.IWebFlow>(); }
        }

        IEnumerable<BridaNia.Model.UI.Web.IWebTheme> IESpace.WebThemes
        {
            get { return Themes.OfType<BridaNia.Model.UI.Web.IWebTheme>(); }
        }

        global::BridaNia.Model.Logic.IClientAction IESpace.CreateClientAction(string name, IKey key)
        {
            // Each Create method builds its object with this module as parent, the public key
            // converted by ToObjectKey, and the given name.
            return new NRFlows.ClientActionFlow(this, ToObjectKey(key), name);
        }

        IClientVariable IESpace.CreateClientVariable(string name, IKey key)
        {
            return new Variables.ClientVariable(this, ToObjectKey(key), name);
        }

        T IESpace.CreateMetadata<T>(string name, string managedBy)
        {
            // Metadata is created through ModelFactory with no key; managedBy is passed as an
            // extra constructor argument after the name.
            return ModelFactory.Create<T>(
                parent: this,
                key: null,
                name: name,
                new object[] { managedBy });
        }

        BridaNia.Model.UI.Mobile.IMobileFlow IESpace.CreateMobileFlow(string name, IKey key)
        {
            // A public mobile flow is created as a new-runtime NRFlows.WebFlow, while
            // CreateWebFlow below builds a Flows.WebFlow.
            return new NRFlows.WebFlow(this, ToObjectKey(key), name);
        }

        BridaNia.Model.UI.Mobile.IMobileTheme IESpace.CreateMobileTheme(string name, IKey key)
        {
            // Mobile themes are created as NewRuntime.Theme, while CreateWebTheme builds a Theme.
            return new NewRuntime.Theme(this, ToObjectKey(key), name);
        }

        ISystemEvent IESpace.CreateOnApplicationReady()
        {
            // System events take only the module as parent, with no name or key.
            return new SystemClientActions.OnApplicationReady(this);
        }

        ISystemEvent IESpace.CreateOnApplicationResume()
        {
            return new SystemClientActions.OnApplicationResume(this);
        }

        ISystemEvent IESpace.CreateOnBeginWebRequest()
        {
            return new SystemActions.OnBeginWebRequest(this);
        }

        ISystemEvent IESpace.CreateOnSessionStart()
        {
            return new SystemActions.OnSessionStart(this);
        }

        void IESpace.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // The public Culture is converted to a CultureInfo before the internal method is
            // called.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        global::BridaNia.Model.Processes.IProcess IESpace.CreateProcess(string name, IKey key)
        {
            // Processes are created as Flows.Process under this module.
            return new Flows.Process(this, ToObjectKey(key), name);
        }

        IRole IESpace.CreateRole(string name, IKey key)
        {
            return new Role(this, ToObjectKey(key), name);
        }

        BridaNia.Model.UI.IScript IESpace.CreateScript(string name, IKey key)
        {
            return new Script(this, ToObjectKey(key), name);
        }

        IServerAction IESpace.CreateServerAction(string name, IKey key)
        {
            // Server actions are created as Flows.UserAction, which is the type found in
            // UserActions.
            return new Flows.UserAction(this, ToObjectKey(key), name);
        }

        IServiceAction IESpace.CreateServiceAction(string name, IKey key)
        {
            // Service actions are created as Flows.ServiceAPIMethod, which is the type found in
            // ServiceAPIMethods.
            return new Flows.ServiceAPIMethod(this, ToObjectKey(key), name);
        }

        BridaNia.Model.Data.IStructure IESpace.CreateStructure(string name, IKey key)
        {
            return new Structure(this, ToObjectKey(key), name);
        }

        ITimer IESpace.CreateTimer(string name, IKey key)
        {
            return new Timer(this, ToObjectKey(key), name);
        }

        IUserException IESpace.CreateUserException(string name, IKey key)
        {
            return new UserException(this, ToObjectKey(key), name);
        }

        BridaNia.Model.UI.Web.IWebFlow IESpace.CreateWebFlow(string name, IKey key)
        {
            return new Flows.WebFlow(this, ToObjectKey(key), name);
        }

        BridaNia.Model.UI.Web.IWebTheme IESpace.CreateWebTheme(string name, IKey key)
        {
            return new Theme(this, ToObjectKey(key), name);
        }

        void IESpace.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            // Forwards the text resource id and behavior to CreateOrUpdateTranslationBehavior.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
    }
}
