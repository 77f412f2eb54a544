/*
 * Gives UserAction the BridaNia model interfaces (flow, action, server action and their
 * signatures) by explicit implementations that wrap its own collections or delegate to its own
 * members. Sequences are built over delegates to the live Metadata, parameter and variable
 * collections with an identity conversion. New children are created through ModelFactory or
 * constructors, with incoming keys converted by ToObjectKey. The Folder property goes through
 * SetFolder, which takes the write lock, optionally validates, records an undo step, moves referer
 * registration from the old folder to the new one, and raises a property update. Properties and
 * GetPropertyByName add the Folder descriptor on top of the base set.
 */
using System;
using System.Collections.Generic; 
using System.Linq; 
using ServiceStudio.Undo; 
using ServiceStudio.Model.PropertyDescriptors; 
using ServiceStudio.Model.Interfaces; 
using ServiceStudio.Verify;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using static BridaNia.Model.Enumerations.CultureExtensions;
namespace ServiceStudio.Model 
{
   public static partial class Flows
   {
      public sealed partial class UserAction
      {
         /// <summary>
         /// Only SetFolder writes this, so folder referer links stay matched to it.
         /// </summary>
         private AbstractModelFolder _folder;
         /// <summary>
         /// Cached on the first Properties read, then reused.
         /// </summary>
         private IEnumerable<PropertyDescriptor> properties;
         BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlow.Metadata
         {
            get
            {
               return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata,c=>c);
            }
         }
         System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlow.TextResources
         {
            get
            {
               System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> resources;
               // A null TextResources or a null Resources both end up as an empty sequence, never
               // null.
               resources=this.TextResources?.Resources;
               return resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
         }
         T BridaNia.Model.IFlow.CreateMetadata<T>(string name,string managedBy)
         {
            // Passes null as the key, while CreateNode below passes the converted caller key.
            return ModelFactory.Create<T>(this,null,name,managedBy);
         }
         void BridaNia.Model.IFlow.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture,string id,string value)
         {
            // Converts the culture enum to a CultureInfo for the model's own overload.
            this.CreateOrUpdateTranslation(culture.ToCultureInfo(),id,value);
         }
         void BridaNia.Model.IFlow.SetTranslationBehavior(string id,BridaNia.Model.Enumerations.TranslationBehavior behavior)
         {
            this.CreateOrUpdateTranslationBehavior(id,behavior);
         }
         BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.Logic.IAction.InputParameters
         {
            get
            {
               return new SequenceOfModelObjects<BridaNia.Model.IInputParameter, Variables.GenericInputParameter>(() => this.InputParameters,c=>c);
            }
         }
         BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.IAction.LocalVariables
         {
            get
            {
               return new SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => this.LocalVariables,c=>c);
            }
         }
         System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.IAction.Nodes
         {
            get
            {
               return this.Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
            }
         }
         BridaNia.Model.ISequence<BridaNia.Model.IOutputParameter> BridaNia.Model.Logic.IAction.OutputParameters
         {
            get
            {
               return new SequenceOfModelObjects<BridaNia.Model.IOutputParameter, Variables.GenericOutputParameter>(() => this.OutputParameters,c=>c);
            }
         }
         BridaNia.Model.IInputParameter BridaNia.Model.Logic.IAction.CreateInputParameter(string name,BridaNia.Model.IKey key)
         {
            return  new Variables.GenericInputParameter(this,AbstractObject.ToObjectKey(key),name);
         }
         BridaNia.Model.ILocalVariable BridaNia.Model.Logic.IAction.CreateLocalVariable(string name,BridaNia.Model.IKey key)
         {
            return  new Variables.LocalVariable(this,AbstractObject.ToObjectKey(key),name);
         }
         T BridaNia.Model.Logic.IAction.CreateNode<T>(string name,BridaNia.Model.IKey key)
         {
            // The created node is placed at the default position before it is returned.
            return ModelFactory.Create<T>(this,AbstractObject.ToObjectKey(key),name).AtDefaultPosition();
         }
         BridaNia.Model.IOutputParameter BridaNia.Model.Logic.IAction.CreateOutputParameter(string name,BridaNia.Model.IKey key)
         {
            return  new Variables.GenericOutputParameter(this,AbstractObject.ToObjectKey(key),name);
         }
         System.Collections.Generic.IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters
         {
            get
            {
               // OfType drops any input parameter that does not implement the signature interface.
               return this.InputParameters.OfType<BridaNia.Model.IInputParameterSignature>();
            }
         }
         System.Collections.Generic.IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters
         {
            get
            {
               return this.OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>();
            }
         }
         BridaNia.Model.IFolder BridaNia.Model.Logic.IServerAction.Folder
         {
            get
            {
               return (BridaNia.Model.IFolder)this.Folder;
            }
            set
            {
               // TryCast is given the property name "Folder" along with the incoming value.
               this.Folder = API.V1.ModelExtensions.TryCast<AbstractModelFolder>(this,value,"Folder");
            }
         }
         BridaNia.Model.IFolderSignature BridaNia.Model.Logic.IServerActionSignature.Folder
         {
            get
            {
               return this.Folder;
            }
         }
         UserAction(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent,key,name) 
         { 
            // Runs after the base constructor has attached the parent, key and name.
            this.OnAfterInit();
         }
         internal static UserAction CreateWithGivenKey(ServiceStudio.Model.Interfaces.IParent<UserAction> parent, BridaNia.ObjectKeys.ObjectKey key, string name)
         {
            // The typed parent is passed on as its AbstractObject form.
            return new UserAction(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject,key,name);
         }
         public sealed override Flows.AbstractUserActionKind AbstractUserActionKind
         {
            get
            {
               return Flows.AbstractUserActionKind<UserAction.Kind>.Instance;
            }
         }
         private void SetFolder(ServiceStudio.Model.AbstractModelFolder value, SetReason reason)
         {
            // Setting the same reference is a no-op: no lock, no undo entry, no update event.
            if(_folder != value)
            {
               EnterWriteLock();
               try
               {
                  // Only direct property changes are validated; other reasons store the value as
                  // given. ValidateFolderChange can replace the value through ref.
                  if(reason == SetReason.PropertyChanged)
                     ValidateFolderChange(ref value);
                  var oldValue = _folder;
                  // The undo record is created before _folder is assigned, while the getter still
                  // returns the old folder.
                  ServiceStudio.Undo.Operations.CreateChangeField<UserAction, ServiceStudio.Model.AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                  _folder = value;
                  // The new folder is registered before the old one is released; with a null on
                  // either side, that step is skipped.
                  if(_folder != null)
                     _folder.AddReferer(this);
                  if(oldValue != null)
                     oldValue.RemoveReferer(this);
                  // The update is raised only after the field and referer links are consistent.
                  OnPropertyUpdate(FolderPropertyMetadata);
               }
               finally
               {
                  // The lock is released even if validation or undo recording throws.
                  ExitWriteLock();
               }
            }
         }
         public AbstractModelFolder Folder
         {
            get
            {
               return _folder;
            }
            set
            {
               SetFolder(value,SetReason.PropertyChanged);
            }
         }
         public ESpace Parent
         {
            get
            {
               // A direct cast, so a parent that is not an ESpace throws InvalidCastException.
               return (ESpace)base.GetParent(); 
            }
         }
         public sealed override void Execute(ParentDependentAction action)
         {
            // The action receives both the owning ESpace and this action.
            action.Execute(Parent,this);
         }
         [System.Diagnostics.DebuggerNonUserCode]
         public sealed override void Accept(Visitor visitor)
         {
            // Double dispatch selects the visitor's UserAction overload.
            visitor.Visit(this);
         }
         [System.Diagnostics.DebuggerNonUserCode]
         protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
         {
            return visitor.OnEnter(this);
         }
         [System.Diagnostics.DebuggerNonUserCode]
         protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
         {
            visitor.OnExit(this);
         }
         public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
         {
            get
            {
               // base.Properties is read once; later changes to it are not reflected in this
               // cached array.
               if(properties==null)
                  properties=CollectionsExtensions.Concat(base.Properties,new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]{FolderPropertyDescriptor}).ToArray();
               return properties;
            }
         }
         public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
         {
            // Folder is matched before the base lookup, so a base property with the same name is
            // never returned.
            if(name == FolderPropertyDescriptor.Name)
               return FolderPropertyDescriptor;
            return base.GetPropertyByName(name);
         }
         protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
         {
            // No checks are added beyond the base validation.
            base.ValidateProperties(addMessage);
         }
      }
   }
}
