/*
 * Models a service action: the element's explicit interface members map onto its own properties,
 * and each setter goes through a private SetX(value, reason) method. Those methods normalize the
 * value and skip work when nothing changed. Otherwise they take the write lock, register a field
 * change with getter and setter delegates, assign the field, and raise a property update. New
 * instances start public and carry an explanatory comment. Verification requires every input and
 * output parameter type to come from public records.
 */
namespace ServiceStudio.Model
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using System.Diagnostics;
  using System.Linq;
  using BridaNia.Model;
  using BridaNia.Model.Logic;
  using BridaNia.RuntimeCommon;

  using ServiceStudio.Commands;
  using ServiceStudio.CopyPaste;
  using ServiceStudio.DragDrop;
  using ServiceStudio.Import;
  using ServiceStudio.Model.API.V1;
  using ServiceStudio.Model.Interfaces;
  using static ServiceStudio.Model.Nodes;
  using ServiceStudio.Model.PropertyDescriptors;
  using static ServiceStudio.Model.Variables;
  using ServiceStudio.PluginAPI.DragDrop;
  using ServiceStudio.Properties;
  using ServiceStudio.Serialization;
  using ServiceStudio.Undo;
  using ServiceStudio.Verify;
  using BridaNia.Model.Plugins;
  using C5;
  using ServiceStudio.PluginAPI.Commands;

  public static partial class Flows
  {
    public sealed partial class ServiceAPIMethod : AbstractServiceAPIMethod
    {
      private const string CommentText = "This service action is public: other modules call it, so its input and output parameters must use public types."; // chosen: the tree holds no value for this
      private string _name;
      private string _description;
      private bool _public;
      private IEnumerable<PropertyDescriptor> properties;
      #region IActionSignature Members

      /// <summary>
      /// Filters with OfType, so output parameters that do not implement IOutputParameterSignature
      /// are silently left out rather than causing a cast failure.
      /// </summary>
      IEnumerable<IOutputParameterSignature> IActionSignature.OutputParameters
      {
        get { return OutputParameters.OfType<IOutputParameterSignature>(); }
      }
      #endregion

      #region IServiceAction Members

      BridaNia.Model.IFolder IServiceAction.Folder
      {
        get { return (BridaNia.Model.IFolder)Folder; }
        // The incoming folder is converted with TryCast, which is given the property name
        // "Folder", before being stored in the model's Folder property.
        set { Folder = this.TryCast<AbstractModelFolder>(value, "Folder"); }
      }

      /// <summary>
      /// The interface calls it Icon, but it reads and writes the element's Image.
      /// </summary>
      byte[] IServiceAction.Icon
      {
        get
        {
          return Image;
        }
        set
        {
          Image = value;
        }
      }

      /// <summary>
      /// Routes through the Public property, so interface writes follow the same locked,
      /// change-registered path as direct writes.
      /// </summary>
      bool IServiceAction.Public
      {
        get
        {
          return Public;
        }
        set
        {
          Public = value;
        }
      }

      string IServiceActionSignature.CreatedBy
      {
        get { return CreatedBy; }
      }

      string IServiceActionSignature.Description
      {
        get { return Description; }
      }

      IFolderSignature IServiceActionSignature.Folder
      {
        get { return Folder; }
      }

      byte[] IServiceActionSignature.Icon
      {
        get { return Image; }
      }

      string IServiceActionSignature.LastMergedBy
      {
        get { return LastMergedBy; }
      }

      DateTime IServiceActionSignature.LastMergedDate
      {
        get { return LastMergedDate; }
      }

      string IServiceActionSignature.LastModifiedBy
      {
        get { return LastModifiedBy; }
      }

      DateTime IServiceActionSignature.LastModifiedDate
      {
        get { return LastModifiedDate; }
      }

      #endregion

      #region IFlowSignature Members

      string IFlowSignature.Name
      {
        get { return Name; }
        // Uses SetName(value), which means the PropertyChanged reason applies and a clashing name
        // is adjusted by NameClash.
        set { SetName(value); }
      }
      #endregion

      /// <summary>
      /// Only the Public descriptor is hidden from the user; every other descriptor, base ones
      /// included, is reported visible.
      /// </summary>
      internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
      {
        return prop != PublicPropertyDescriptor;
      }

      public override void OnAfterInit()
      {
        base.OnAfterInit();

        // Assigned through the setter, so the change is registered like any user edit; the comment
        // is then built for this element and placed at X 5000.
        Public = true;
        Comment comment = new Comment(this);
        comment.Text = CommentText;
        comment.X = 5000;
      }

      internal override void InnerVerify(Action<VerifyMessage> addMessage)
      {
        base.InnerVerify(addMessage);

        // Input and output parameters get the same check, and both report against the Public
        // descriptor with the same message id.
        VerifyUtils.VerifyAllTypesAreFromPublicRecords<SerializableInputParameter>(this, InputParameters, param => param.Type, addMessage, PublicPropertyDescriptor, VerifyMessageId.InvalidPublic_ActionParameterNotPublic);
        VerifyUtils.VerifyAllTypesAreFromPublicRecords<SerializableOutputParameter>(this, OutputParameters, param => param.Type, addMessage, PublicPropertyDescriptor, VerifyMessageId.InvalidPublic_ActionParameterNotPublic);
      }

      /// <summary>
      /// Normalization happens before the comparison, so a value that differs only in what
      /// StringUtils strips counts as unchanged and triggers no lock or events.
      /// </summary>
      private void SetName(string value, SetReason reason)
      {
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (reason == SetReason.PropertyChanged)
        {
          // Clash resolution runs only for PropertyChanged; any other reason stores the normalized
          // value as given.
          value = NameClash(this, value);
        }

        if (_name != value)
        {
          EnterWriteLock();
          try
          {
            if (!OwnerESpace.SkipOnBeforeNameChange)
            {
              // Runs while _name still holds the old name, so handlers see both old and new; the
              // owner eSpace can suppress it.
              CallOnBeforeNameChange(_name, value, reason);
            }
            // Registered before the assignment so the delegate captures the previous value, not
            // the new one.
            Operations.CreateChangeField<ServiceAPIMethod, string>(this, delegate { return _name; }, delegate (ServiceAPIMethod obj, string newValue) { _name = newValue; }, NamePropertyDescriptor.PropertyCSharpType);
            _name = value;
            OnPropertyUpdate(NamePropertyMetadata);
          }
          finally
          {
            // Releasing in finally keeps the lock balanced even if a name-change handler or the
            // update notification throws.
            ExitWriteLock();
          }
        }
      }

      private void SetDescription(string value, SetReason reason)
      {
        // New lines are normalized here, not removed as in SetName, so descriptions may span
        // several lines.
        value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

        if (_description != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField<ServiceAPIMethod, string>(this, delegate { return _description; }, delegate (ServiceAPIMethod obj, string newValue) { _description = newValue; }, DescriptionPropertyDescriptor.PropertyCSharpType);
            _description = value;
            OnPropertyUpdate(DescriptionPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }

      /// <summary>
      /// No normalization is applied, and the reason argument has no effect on the outcome.
      /// </summary>
      private void SetPublic(bool value, SetReason reason)
      {
        if (_public != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField<ServiceAPIMethod, bool>(this, delegate { return _public; }, delegate (ServiceAPIMethod obj, bool newValue) { _public = newValue; }, PublicPropertyDescriptor.PropertyCSharpType);
            _public = value;
            OnPropertyUpdate(PublicPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }

      /// <summary>
      /// Read-only here; renames must go through SetName so normalization and clash handling apply.
      /// </summary>
      public sealed override string Name
      {
        get
        {
          return _name;
        }
      }

      public void SetName(string value)
      {
        SetName(value, SetReason.PropertyChanged);
      }

      /// <summary>Description of the element.</summary>
      public string Description
      {
        get
        {
          return _description;
        }
        set
        {
          SetDescription(value, SetReason.PropertyChanged);
        }
      }

      /// <summary>Indicates if the ServiceAction is public.</summary>
      public bool Public
      {
        get
        {
          return _public;
        }
        set
        {
          SetPublic(value, SetReason.PropertyChanged);
        }
      }

      public ESpace Parent
      {
        get
        {
          // The explicit cast throws if the parent is a non-null object other than an ESpace.
          return (ESpace)GetParent();
        }
      }

      public sealed override void Execute(ParentDependentAction action)
      {
        // Hands the action both the owning eSpace and this element.
        action.Execute(Parent, this);
      }

      [DebuggerNonUserCode]
      public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
      {
        visitor.Visit(this);
      }

      [DebuggerNonUserCode]
      protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
      {
        return visitor.OnEnter(this);
      }

      [DebuggerNonUserCode]
      protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
      {
        visitor.OnExit(this);
      }

      public override IEnumerable<PropertyDescriptor> Properties
      {
        get
        {
          // Built once per instance and cached, giving base descriptors first, then Name,
          // Description and Public.
          if (properties == null)
          {
            properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor, PublicPropertyDescriptor }).ToArray();
          }
          return properties;
        }
      }

      public override PropertyDescriptor GetPropertyByName(string name)
      {
        // The three own descriptors are matched by exact name first; any other name falls through
        // to the base lookup.
        if (name == NamePropertyDescriptor.Name)
        {
          return NamePropertyDescriptor;
        }
        else if (name == DescriptionPropertyDescriptor.Name)
        {
          return DescriptionPropertyDescriptor;
        }
        else if (name == PublicPropertyDescriptor.Name)
        {
          return PublicPropertyDescriptor;
        }

        return base.GetPropertyByName(name);
      }

      protected override void ValidateProperties(Action<VerifyMessage> addMessage)
      {
        base.ValidateProperties(addMessage);
        // Runs after the base checks and applies a length limit of 2000 to the description.
        DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
      }

      public sealed override AbstractServiceAPIMethodKind AbstractServiceAPIMethodKind
      {
        get
        {
          // Every ServiceAPIMethod returns the same shared Instance for its kind.
          return AbstractServiceAPIMethodKind<ServiceAPIMethod.Kind>.Instance;
        }
      }
    }
  }
}
