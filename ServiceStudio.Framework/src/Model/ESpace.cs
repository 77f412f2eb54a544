/*
 * Implements the public model API interfaces (IESpace, IModule) on the module class, mostly by
 * forwarding to the module's own members, to BasicTypes, ModelFactory and
 * ESpaceServicesImplementation, or to services fetched from ServicesProvider. The Create* members
 * build new model objects with this module as their parent and turn API keys into object keys
 * through AbstractObject.ToObjectKey. Lock, Unlock and the save paths change header or model state
 * in a fixed order before recalculating usages, marking the module modified or writing it out.
 * Merge works out a per-object option and hands the objects to ModelAPI.Merge. AddDependency for
 * extension actions finds or creates a reference, then a reference action whose parameters are
 * mapped into this module's types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Extensions;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.PluginAPI.Commands;
using ModelAPIV1 = ServiceStudio.Model.API.V1;
using NRFlows = global::ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace : AbstractObject, IModule, IESpace, ICustomCommandTarget
	{
		/// <summary>
		/// Built on first access to RequiredScripts and then reused, so every caller gets the same
		/// wrapper instance.
		/// </summary>
		private CollectionOfModelObjects<ScriptDependency, IScriptSignature> requiredScriptsWrapper;
		#region BridaNia.Model.IESpace Members

		/// <summary>
		/// The cast works on the underlying numeric value, so both enumerations must give each kind
		/// the same number.
		/// </summary>
		BridaNia.Model.Enumerations.SegmentationKind IESpace.Kind => (BridaNia.Model.Enumerations.SegmentationKind)ESpaceType;

		/// <summary>
		/// Reads and writes the header flag directly, with no SetModified call here.
		/// </summary>
		bool IESpace.IsTemplateBundle
		{
			get => oml.Header.IsTemplatesBundle;
			set => oml.Header.IsTemplatesBundle = value;
		}

		/// <summary>
		/// Each basic type is looked up through BasicTypes for this module on every access; nothing
		/// is cached in this class.
		/// </summary>
		global::BridaNia.Model.Types.IBasicType IESpace.TextType => ServiceStudio.Model.BasicTypes.GetTextType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.IntegerType => ServiceStudio.Model.BasicTypes.GetIntegerType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.LongIntegerType => ServiceStudio.Model.BasicTypes.GetLongIntegerType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.DecimalType => ServiceStudio.Model.BasicTypes.GetDecimalType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.BooleanType => ServiceStudio.Model.BasicTypes.GetBooleanType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.DateTimeType => ServiceStudio.Model.BasicTypes.GetDateTimeType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.DateType => ServiceStudio.Model.BasicTypes.GetDateType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.TimeType => ServiceStudio.Model.BasicTypes.GetTimeType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.PhoneNumberType => ServiceStudio.Model.BasicTypes.GetPhoneNumberType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.EmailType => ServiceStudio.Model.BasicTypes.GetEmailType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.BinaryDataType => ServiceStudio.Model.BasicTypes.GetBinaryDataType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.CurrencyType => ServiceStudio.Model.BasicTypes.GetCurrencyType(this);
		global::BridaNia.Model.Types.IType IESpace.ObjectType => ServiceStudio.Model.BasicTypes.GetObjectType(this);

		/// <summary>
		/// The identifier types map to entity reference types: text, integer and long integer
		/// references.
		/// </summary>
		global::BridaNia.Model.Types.IBasicType IESpace.TextIdentifierType => ServiceStudio.Model.BasicTypes.GetTextEntityReferenceType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.IntegerIdentifierType => ServiceStudio.Model.BasicTypes.GetEntityReferenceType(this);
		global::BridaNia.Model.Types.IBasicType IESpace.LongIntegerIdentifierType => ServiceStudio.Model.BasicTypes.GetLongIntEntityReferenceType(this);


		/// <summary>
		/// The cast throws InvalidCastException when elementType is not an AbstractType.
		/// </summary>
		global::BridaNia.Model.Types.IListType IESpace.GetOrCreateListType(ITypeSignature elementType)
		{
			return GetListType((AbstractType)elementType);
		}

		/// <summary>
		/// Each tuple becomes a Pair of name and AbstractType; a signature that is not an
		/// AbstractType fails on the cast.
		/// </summary>
		global::BridaNia.Model.Types.IAnonymousStructure IESpace.GetOrCreateAnonymousStructure(IEnumerable<Tuple<string, ITypeSignature>> attributes)
		{
			return GetAnonymousStructure(attributes.Select(a => Pair.Create(a.Item1, (AbstractType)a.Item2)));
		}

		global::BridaNia.Model.Types.IAnonymousStructure IESpace.GetOrCreateAnonymousStructure(params Tuple<string, ITypeSignature>[] attributes)
		{
			return GetAnonymousStructure(attributes.Select(a => Pair.Create(a.Item1, (AbstractType)a.Item2)));
		}

		/// <summary>
		/// The three Create*Entity methods differ only in the last two flags: server (false,
		/// false), client (false, true) and static (true, false).
		/// </summary>
		IServerEntity IESpace.CreateServerEntity(string name, IKey key)
		{
			return new ServiceStudio.Model.Entity(this, AbstractObject.ToObjectKey(key), name, 0L, false, false);
		}

		IClientEntity IESpace.CreateClientEntity(string name, IKey key)
		{
			return new ServiceStudio.Model.Entity(this, AbstractObject.ToObjectKey(key), name, 0L, false, true);
		}

		IStaticEntity IESpace.CreateStaticEntity(string name, IKey key)
		{
			return new Entity(this, AbstractObject.ToObjectKey(key), name, 0L, true, false);
		}

		/// <summary>
		/// The metadata is built from format, width and height; when name is null the name chosen
		/// by Image.Create is kept.
		/// </summary>
		IImage IESpace.CreateImage(byte[] binary, string originalPath, ImageFormat format, int width, int height, string name, IKey key)
		{
			var image = ServiceStudio.Model.Image.Create(this, binary, originalPath, ServiceStudio.Model.Image.CreateImageMetadata(format, width, height), AbstractObject.ToObjectKey(key));
			if (name != null)
			{
				image.SetName(name);
			}

			return image;
		}

		/// <summary>
		/// Same as the other overload, but passes null metadata to Image.Create.
		/// </summary>
		IImage IESpace.CreateImage(byte[] binary, string originalPath, string name, IKey key){
			var image = ServiceStudio.Model.Image.Create(this, binary, originalPath, null, AbstractObject.ToObjectKey(key));
			if (name != null)
			{
				image.SetName(name);
			}
			return image;
		}


		ISiteProperty IESpace.CreateSiteProperty(bool isReadOnly, string name, IKey key)
		{
			return new Variables.SiteProperty(this, AbstractObject.ToObjectKey(key), name, isReadOnly);
		}

		ISessionVariable IESpace.CreateSessionVariable(bool isReadOnly, string name, IKey key)
		{
			return new Variables.SessionVariable(this, AbstractObject.ToObjectKey(key), name, isReadOnly);
		}

		IResource IESpace.CreateResource(byte[] binary, string name, IKey key)
		{
			return new Resource(this, AbstractObject.ToObjectKey(key), name, binary);
		}

		/// <summary>
		/// The first flow kind checked wins when both allow this module's runtime kind; if neither
		/// does, the call throws with the ESpaceType in the message.
		/// </summary>
		IUIFlow IESpace.CreateUIFlow(string name, IKey key)
		{
			if (ServiceStudio.Model.Flows.WebFlow.Kind.Instance.IsAllowedInRuntimeKind(this))
				return new ServiceStudio.Model.Flows.WebFlow(this, AbstractObject.ToObjectKey(key), name);
			else if (NRFlows.WebFlow.Kind.Instance.IsAllowedInRuntimeKind(this))
				return new NRFlows.WebFlow(this, AbstractObject.ToObjectKey(key), name);
			else
				throw new System.InvalidOperationException($"UI flows are not supported by {ESpaceType} eSpaces");
		}

		Guid IESpace.ContentHash => ContentHash.Value;

		string IESpace.ExtensibilityConfigurations
		{
			get
			{
				return this.EspaceConfigurations.Value;
			}
			set
			{
				this.EspaceConfigurations.Value = value;
			}
		}

		string IESpace.JavaScript
		{
			get
			{
				return this.JavaScript.Value;
			}
			set
			{
				this.JavaScript.Value = value;
			}
		}

		/// <summary>
		/// The wrapper reads ScriptDependencies through a delegate each time, so it reflects later
		/// changes and shows each dependency as its Dependency.
		/// </summary>
		ICollection<IScriptSignature> IESpace.RequiredScripts
		{
			get
			{
				if (requiredScriptsWrapper == null)
				{
					requiredScriptsWrapper = new API.CollectionOfModelObjects<ScriptDependency, IScriptSignature>(
						() => ScriptDependencies,
						(ScriptDependency d) => d.Dependency,
						(IScriptSignature item) =>
						{
							// Adding goes through a new ScriptDependency built with this module;
							// the cast throws for any IScriptSignature that is not an
							// AbstractScript.
							var dep = new ScriptDependency(this);
							dep.Dependency = (AbstractScript)item;
						});
				}
				return requiredScriptsWrapper;
			}
		}

		/// <summary>
		/// SingleOrDefault gives null when no system role is flagged and throws when more than one
		/// is.
		/// </summary>
		IRoleSignature IESpace.AnonymousRole => SystemRoles.SingleOrDefault(r => r.IsAnonymous);

		IRoleSignature IESpace.RegisteredRole => SystemRoles.SingleOrDefault(r => r.IsRegistered);

		#endregion

		#region BridaNia.Model.Applications.IModule

		/// <summary>
		/// Both name interfaces route writes through SetName rather than assigning Name.
		/// </summary>
		string IModule.Name { get => Name; set => SetName(value); }

		string ServiceStudio.PluginAPI.Model.IModelObjectWithName.Name { get => Name; set => SetName(value); }

		/// <summary>
		/// PrepareForSave runs before the optional history entry, and both happen before the file
		/// is written.
		/// </summary>
		void IModule.Save(string path, bool addEntryToVersionHistory)
		{
			this.PrepareForSave();
			if(addEntryToVersionHistory)
				OnEspaceChanged();
			Save(path);
		}

		/// <summary>
		/// Same sequence as the path overload, but returns the bytes of a full save instead of
		/// writing a file.
		/// </summary>
		byte[] IModule.Save(bool addEntryToVersionHistory)
		{
			this.PrepareForSave();
			if(addEntryToVersionHistory)
				OnEspaceChanged();
			return GetBytes(saveMode: ESpace.SaveMode.Full);
		}
		#endregion

		#region BridaNia.Model.IESpace Methods

		/// <summary>
		/// Refuses the clone when the module's lock forbids it for this secretKey, then rejects
		/// reserved keys before any copying starts.
		/// </summary>
		IESpace IESpace.Clone(string activationCode, string secretKey, IKey eSpaceKey)
		{
			if (!ModelAPIV1.ESpaceServicesImplementation.Instance.IsAllowed(this, ModuleOperations.Clone, secretKey))
			{
				throw new System.InvalidOperationException("The Clone operation is not allowed for this module");
			}

			ServicesProvider.Instance.GetService<IKeyServices>().CheckIsNotReservedKey(eSpaceKey);
			// Deterministic keys are requested only when the caller supplies a module key; with a
			// null key this is false.
			bool needsDeterministicKeys = eSpaceKey != null;

			// The clone is rebuilt from an in-memory serialization of this module, not by copying
			// objects.
			var clonedESpace = InnerClone(this.SaveToMemoryStream(false), null, null, null, false, null, BridaNia.Model.Implementation.Keys.ModelAPI.V1.KeyExtensions.Convert(eSpaceKey), true, false, needsDeterministicKeys);

			// The clone's final activation code comes from its own code together with the one
			// passed in.
			clonedESpace.ActivationCode = ModelAPIV1.ESpaceServicesImplementation.Instance.GetActivationCode(clonedESpace.ActivationCode, activationCode);
			return clonedESpace;
		}

		SignatureT IESpace.AddDependency<ConcreteT, SignatureT>(IShareable<ConcreteT, SignatureT> sourceObj)
		{
			return ModelAPIV1.ESpaceServicesImplementation.AddDependency<ConcreteT, SignatureT>(this, sourceObj);
		}

		void IESpace.RefreshDependencies(params IShareable[] sourceElements)
		{
			ModelAPIV1.ESpaceServicesImplementation.RefreshDependencies(this, sourceElements);
		}

		void IESpace.RefreshDependencies(IEnumerable<IShareable> sourceElements)
		{
			ModelAPIV1.ESpaceServicesImplementation.RefreshDependencies(this, sourceElements);
		}

		void IESpace.RefreshDependencies(params IESpace[] sourceESpaces)
		{
			ModelAPIV1.ESpaceServicesImplementation.RefreshDependencies(this, sourceESpaces);
		}

		void IESpace.RefreshDependencies(IEnumerable<IESpace> sourceESpaces)
		{
			ModelAPIV1.ESpaceServicesImplementation.RefreshDependencies(this, sourceESpaces);
		}

		void IESpace.RemoveUnusedDependencies()
		{
			ServicesProvider.Instance.GetService<ICommandServices>().RemoveUnusedReferences(this);
		}

		bool IESpace.RefreshReferences(IEnumerable<IModuleSignature> producerModuleSignatures, IKey ownerApplicationKey,
			string ownerDatabaseName)
		{
			return ServicesProvider.Instance.GetService<ICommandServices>().RefreshReferences(this, producerModuleSignatures, ownerApplicationKey, ownerDatabaseName);
		}

		IKey IModule.Key => (this as IObjectSignature).ObjectKey;

		/// <summary>
		/// Custom clients come first, then custom services; the sequence is evaluated lazily on
		/// enumeration.
		/// </summary>
		IEnumerable<IIntegration> IESpace.Integrations => CustomClients.Cast<IIntegration>().Concat(CustomServices.Cast<IIntegration>());

		#endregion

		T IESpace.CreateIntegration<T>(string name, IKey key)
		{
			return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);
		}


		/// <summary>
		/// Null when no system exception has the key; SingleOrDefault throws if two share it.
		/// </summary>
		private ISystemException GetSystemException(ObjectKey key)
		{
			return SystemExceptions.SingleOrDefault(e => e.Key == key);
		}

		ISystemException IESpace.AllExceptions => this.GetSystemException(BridaNia.Model.Implementation.FixedKeys.AllExceptions);

		ISystemException IESpace.UserException => this.GetSystemException(BridaNia.Model.Implementation.FixedKeys.UserException);

		ISystemException IESpace.DatabaseException => this.GetSystemException(BridaNia.Model.Implementation.FixedKeys.DatabaseException);

		ISystemException IESpace.SecurityException => this.GetSystemException(BridaNia.Model.Implementation.FixedKeys.SecurityException);

		ISystemException IESpace.InvalidLoginException => this.GetSystemException(BridaNia.Model.Implementation.FixedKeys.InvalidLoginException);

		ISystemException IESpace.NotRegisteredException => this.GetSystemException(BridaNia.Model.Implementation.FixedKeys.NotRegisteredException);

		ISystemException IESpace.CommunicationException => this.GetSystemException(BridaNia.Model.Implementation.FixedKeys.CommunicationException);

		ISystemException IESpace.AbortActivityChangeException => this.GetSystemException(BridaNia.Model.Implementation.FixedKeys.AbortActivityChangeException);

		/// <summary>
		/// Setting a handler turns off the theme handler; setting null leaves the flag as it was. A
		/// value that is not an IExceptionHandler fails on the cast.
		/// </summary>
		IOnExceptionAction IESpace.GlobalExceptionHandler { get { return (IOnExceptionAction)GlobalErrorHandler; } set { GlobalErrorHandler = (Interfaces.IExceptionHandler)value; if (value != null) UseThemeErrorHandler = false; } }

		/// <summary>
		/// Turning the theme handler on clears the global handler; turning it off leaves the
		/// handler unchanged.
		/// </summary>
		bool IESpace.UseDefaultThemeExceptionHandler { get { return UseThemeErrorHandler; } set { UseThemeErrorHandler = value; if (value) GlobalErrorHandler = null; } }

		void IESpace.Close()
		{
			Close();
		}

		/// <summary>
		/// The header is locked first so that the usage recalculation sees the new lock state;
		/// SetModified then flags the change.
		/// </summary>
		void IESpace.Lock(string secretKey, ModuleOperations forbiddenOperations)
		{
			oml.Header.Lock(secretKey, forbiddenOperations);
			ModelFeaturesManager.RecalculateUsages(this);
			SetModified();
		}

		/// <summary>
		/// Mirrors Lock: unlock, recalculate usages, mark modified.
		/// </summary>
		void IESpace.Unlock(string secretKey)
		{
			oml.Header.Unlock(secretKey);
			ModelFeaturesManager.RecalculateUsages(this);
			SetModified();
		}

		bool IESpace.IsAllowed(ModuleOperations operations, string secretKey)
		{
			return ModelAPIV1.ESpaceServicesImplementation.Instance.IsAllowed(this, operations, secretKey);
		}

		/// <summary>
		/// The module is built with its key, kind and flags, then named; a null activation code is
		/// stored as given.
		/// </summary>
		internal static IESpace CreateForModelAPI(BridaNia.ObjectKeys.ObjectKey key, BridaNia.Model.Enumerations.SegmentationKind eSpaceType, string name, string activationCode = null, bool isTemplatesBundleESpace = false, bool needsDeterministicKeys = false, PlatformServerVersion targetPlatform = default)
		{
			ESpace result = new ESpace(key, eSpaceType, isTemplatesBundleESpace, needsDeterministicKeys, targetPlatform);
			result.SetName(name);
			result.ActivationCode = activationCode;
			return result;
		}

		#region Merge / Import

		IEnumerable<IObjectSignature> IESpace.Merge(IEnumerable<IObjectSignature> objects, Dictionary<IObjectSignature, BridaNia.Model.MergeOption> options, IEnumerable<(IObjectSignature, IObjectSignature)> pairings)
		{
			// All objects must resolve to one source module; otherwise sourceESpace is null and
			// the merge is refused.
			var sourceESpace = objects.Select(o => o.GetESpace()).Distinct().FirstIfSingleOrDefault<IESpace>();
			if (sourceESpace == null)
				throw new ArgumentException("All the objects must be from the same eSpace");

			// Objects whose option is not Ignore are included, those marked Replace replace their
			// match, and pairings are passed as an array of object pairs, or null.
			return API.ModelAPI.Merge(objects.Cast<AbstractObject>(), (ESpace)sourceESpace, this, o => Get(options, o) != BridaNia.Model.MergeOption.Ignore, o => Get(options, o) == BridaNia.Model.MergeOption.Replace, pairings == null ? null : pairings.Select(p => ((AbstractObject)p.Item1, (AbstractObject)p.Item2)).ToArray());

			// An explicit option wins; otherwise an object is added unless this target module
			// already has another object of the same class with the same name. Example: an
			// unlisted entity named Customer, with a Customer entity already in the target, gives
			// Ignore and is skipped.
			BridaNia.Model.MergeOption Get(Dictionary<IObjectSignature, BridaNia.Model.MergeOption> map, AbstractObject obj)
			{
				if (map.TryGetValue((IObjectSignature)obj, out BridaNia.Model.MergeOption result))
					return result;

				IObjectSignature source = (IObjectSignature)obj;
				var (existing, _) = this.SearchObject(obj, a => a is IObjectSignature s && ((AbstractObject)s).Name == ((AbstractObject)source).Name);
				return existing == null ? BridaNia.Model.MergeOption.Add : BridaNia.Model.MergeOption.Ignore;
			}
		}

		/// <summary>
		/// The first object of this module of the same class as obj that the predicate accepts,
		/// with its parent; (null, null) when there is none.
		/// </summary>
		private (AbstractObject Found, AbstractObject Parent) SearchObject(AbstractObject obj, Func<AbstractObject, bool> predicate)
		{
			// Needs the exact same runtime type, so subclasses never match, and skips obj itself;
			// the first match in child order is returned.
			var found = this.GetAllChildrenOfType<AbstractObject>().FirstOrDefault(o => o != obj && o.GetType() == obj.GetType() && predicate(o));
			return (found, found?.GetParent());
		}

		#endregion

		#region Metadata

		/// <summary>
		/// Inside an explicit interface member, this.GetInitialMetadataFor cannot bind to the same
		/// member, so this call forwards rather than recursing.
		/// </summary>
		IEnumerable<IMetadata> IESpace.GetInitialMetadataFor<T>()
		{
			return this.GetInitialMetadataFor<T>();
		}

		/// <summary>
		/// ObjectType must be an interface with at least one implementation that supports metadata;
		/// the new metadata goes into the initial metadata for ObjectType with a null key.
		/// </summary>
		MetadataType IESpace.CreateInitialMetadata<MetadataType, ObjectType>(string name, string managedBy)
		{
			var objectType = typeof(ObjectType);
			if (!objectType.IsInterface)
			{
				throw new ArgumentException("Type " + objectType.FullName + " cannot be used because it is not an interface");
			}

			var implementations = ModelFactory.GetImplementations<ObjectType>();
			if (!implementations.Any(t => typeof(Interfaces.IObjectWithMetadata).IsAssignableFrom(t)))
			{
				throw new ArgumentException("Type " + objectType.FullName + " cannot be used because neither it nor any of its subinterfaces supports metadata");
			}

			return ModelFactory.Create<MetadataType>(this.GetOrCreateInitialMetadata<ObjectType>(), null, name, managedBy);
		}

		/// <summary>
		/// Fills in metadata for the module first and then for every child object that carries
		/// metadata.
		/// </summary>
		/// <summary>
		/// The module's own part of CreateMissingMetadata (as ModelExtensions.CreateMissingMetadata
		/// does for the objects with metadata): every initial metadata entry for the module's class
		/// that the module does not hold yet, by name, is cloned into it.
		/// </summary>
		private void CreateMissingMetadata()
		{
			foreach (var metadata in GetInitialMetadataFor(GetType()))
			{
				// Names are compared with ordinal, case-sensitive string equality, so an entry
				// differing only in case is cloned again.
				if (!Metadata.Any(m => m.Name == metadata.Name))
					ServiceStudio.Clone.ObjectCloner.CloneObject(metadata, this);
			}
		}

		/// <summary>
		/// The module's own entries are filled before those of its children that carry metadata.
		/// </summary>
		void IESpace.CreateMissingMetadata()
		{
			this.CreateMissingMetadata();
			foreach (var obj in this.GetAllChildrenOfType<Interfaces.IObjectWithMetadata>())
			{
				obj.CreateMissingMetadata();
			}
		}
		#endregion

		BridaNia.Model.IFolder IESpace.CreateFolder(ESpaceTreeFolder parentFolder, string name, IKey key)
		{
			return new ModelFolder(this, AbstractObject.ToObjectKey(key), name, parentFolder.FromModelAPI());
		}

		/// <summary>
		/// Finds or creates a reference to the action's extension, then finds or creates the
		/// reference action inside it.
		/// </summary>
		IActionSignature IESpace.AddDependency(BridaNia.Model.Extensions.IAction sourceAction)
		{
			var ext = sourceAction.GetExtension();
			var extKey = AbstractObject.ToObjectKey(((IModule)ext).Key);
			var actionKey = AbstractObject.ToObjectKey(((IExtensionObject)sourceAction).ObjectKey);

			// References are matched by the extension's key, so a renamed extension still reuses
			// its existing reference.
			var extRef = References.FirstOrDefault(r => r.ReferenceKey == extKey);
			if (extRef == null)
			{
				extRef = new Reference(this, ((IModule)ext).Name) { ReferenceKey = AbstractObject.ToObjectKey(((IModule)ext).Key), ReferenceKind = BridaNia.MetaModel.Enumerations.ReferenceKind.Extension, CreatedByTool = (BridaNia.Model.Implementation.Enumerations.CreatedByTool)ext.CreatedByTool, ReferenceType = BridaNia.MetaModel.Enumerations.SegmentationKind.Normal, JQueryVersion = global::BridaNia.RuntimeCommon.JQueryVersion.JQuery142 };
			}

			// An action already referenced by the same original key is returned as it is; its
			// parameters are not rebuilt.
			ReferenceAction result = extRef.ReferenceActions.FirstOrDefault(a => a.OriginalKey == actionKey);
			if (result != null)
				return result;

			result = new ReferenceAction(extRef, sourceAction.Name, actionKey);
			result.OriginalName = sourceAction.Name;

			var esType = new ExtensionTypeMapper(this, ext);

			// Input and output parameters share one index sequence in source order: (in a, out b,
			// in c) gets 0, 1, 2.
			int index = 0;
			foreach (var param in sourceAction.Parameters)
			{
				if (param is BridaNia.Model.Extensions.IInputParameter inParam)
				{
					var newParam = new Variables.ReferenceGenericInputParameter(result, param.Name, AbstractObject.ToObjectKey(inParam.ObjectKey));
					// ExtensionTypeMapper turns each extension data type into a type of this
					// module before it is assigned.
					newParam.Type = (AbstractType)esType.ToESpaceType(param.DataType);
					newParam.Index = index;
				}
				else if (param is BridaNia.Model.Extensions.IOutputParameter outParam)
				{
					var newParam = new Variables.ReferenceGenericOutputParameter(result, param.Name, AbstractObject.ToObjectKey(outParam.ObjectKey));
					newParam.Type = (AbstractType)esType.ToESpaceType(param.DataType);
					newParam.Index = index;
				}
				else
				{
					throw new InvalidOperationException("Unknown parameter kind: " + param.GetType().FullName);
				}
				index++;
			}

			// The signature hash is regenerated only after all parameters exist, so it covers
			// them.
			this.RegenerateReferenceElementSignatureHash(result);

			return result;
		}

		/// <summary>
		/// The API Culture is turned into a CultureInfo before the module's own lookup.
		/// </summary>
		ILocale IESpace.GetOrCreateLocale(Culture culture)
		{
			return GetOrCreateLocale(culture.ToCultureInfo());
		}

		void IESpace.SaveTextResources(string outputFolder, TextResourcesFileFormat format)
		{
			ServicesProvider.Instance.GetService<ICommandServices>().SaveTextResources(this, outputFolder, format);
		}
	}
}
