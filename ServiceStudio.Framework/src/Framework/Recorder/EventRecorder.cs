/*
 * Captures a user's editing session as an XML tree of recorded actions and returns it, optionally
 * also saving it to a file. Start creates the root element, the public Record methods each append
 * one child, and End hands back the tree. Each model object, presenter and value is turned into
 * text by a serializer found through the auto-registry classes. An extra decoder attribute is
 * written only when that serializer is not the default for its slot. Debugger traffic is rewritten
 * before storing so that values which change between runs are removed or masked and attributes
 * come in a stable order. Most members lock on the instance, and a few read isActive before taking
 * the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;

namespace ServiceStudio.Framework.Recorder
{
  /// <summary>
  /// Every public member that touches state locks on this same instance, and the locks can nest.
  /// This is why RecordOpenInBrowser can read SkipOpenInBrowser, and LogError can call its
  /// overload, while already holding the lock.
  /// </summary>
  public sealed class EventRecorder
  {
    /// <summary>
    /// True from Start until End. Most record methods assert on it, and the drag-drop, link,
    /// property-change and command methods silently do nothing while it is false.
    /// </summary>
    public bool IsActive
    {
      get
      {
        lock (this)
        {
          return isActive;
        }
      }
      set
      {
        lock (this)
        {
          isActive = value;
        }
      }
    }

    /// <summary>
    /// When set, RecordOpenInBrowser returns before writing anything. That check runs before the
    /// active assertion, so it also applies when recording is off.
    /// </summary>
    public bool SkipOpenInBrowser
    {
      get
      {
        lock (this)
        {
          return skipOpenInBrowser;
        }
      }
      set
      {
        lock (this)
        {
          skipOpenInBrowser = value;
        }
      }
    }

    /// <summary>
    /// Set only by Start, and kept after End, so it still reports the type of the last session.
    /// </summary>
    public EventRecordingType Type
    {
      get
      {
        lock (this)
        {
          return type;
        }
      }
    }

    /// <summary>
    /// A null or empty value means End only returns the XML text and does not write a file.
    /// </summary>
    private string fileName;
    /// <summary>
    /// Works as a cursor into the tree. Between calls it points at the session root, and a method
    /// that builds nested content moves it to the new child and then back to the parent in a
    /// finally block.
    /// </summary>
    private XElement element;
    private bool isActive;
    private bool skipOpenInBrowser;
    private EventRecordingType type;

    // Full names of the presenter layer's default serializers (ServiceStudio.Presenter.Recorder,
    // built above this assembly): a recording names a decoder only when it is not the default one.
    private const string DefaultPresenterDecoderName = "ServiceStudio.Presenter.Recorder.AbstractPresenterSerializer";
    private const string DefaultPropertyDecoderName = "ServiceStudio.Presenter.Recorder.PropertyDescriptorSerializer";

    /// <summary>
    /// These static regexes are built on first use and then shared by every instance.
    /// </summary>
    private static Regex errorLogRegex;
    private static Regex msisdnRegex;
    private static Regex tenantIdRegex;
    private static Regex bptRegex;

    /// <summary>
    /// Consulted only by the plain ICommand overload of RecordCommand. Custom parameterized
    /// commands are recorded even if they are in this set.
    /// </summary>
    private readonly ISet<ICommand> commandsToIgnore = new HashSet<ICommand>();
    /// <summary>
    /// Holds only the checkbox changes still pending, mapped from an (eSpace, component) pair to
    /// the value it was set to. A change that is later undone drops out of the map again.
    /// </summary>
    private Dictionary<Pair<string, string>, bool> checkedReferences = new Dictionary<Pair<string, string>, bool>();
    /// <summary>
    /// Pairs refreshed since the last clear. Unchecking a pair removes it from this set.
    /// </summary>
    private HashSet<Pair<string, string>> refreshedReferences = new HashSet<Pair<string, string>>();

    /// <summary>
    /// Attribute names used on recorded elements. Each name ending in ".Decoder" appears only when
    /// the matching value was encoded by a serializer other than the default one.
    /// </summary>
    public static class Attributes
    {
      public const string Name = "Name";
      public const string Description = "Description";
      public const string ParameterizedInfo = "ParameterizedInfo";
      public const string Source = "Source";
      public const string SourceDecoderName = "Source.Decoder";
      public const string Destination = "Destination";
      public const string DestinationDecoderName = "Destination.Decoder";
      public const string Value = "Value";
      public const string ValueDecoderName = "Value.Decoder";
      public const string TypeDecoderName = "Type.Decoder";
      public const string PairTypeDecoderName = "PairType.Decoder";
      public const string Property = "Property";
      public const string PropertyDecoderName = "Property.Decoder";
      public const string Target = "Target";
      public const string TargetDecoderName = "Target.Decoder";
      public const string Location = "Location";
      public const string LocationDecoderName = "Location.Decoder";
      public const string TargetPresenter = "TargetPresenter";
      public const string TargetPresenterDecoderName = "TargetPresenter.Decoder";
      public const string ESpace = "ESpace";
      public const string Component = "Component";
      public const string Assembly = "Assembly";
      public const string Class = "Class";
      public const string Method = "Method";
      // FindInModelTab : Start
      public const string TextToFind = "TextToFind";
      public const string TextToReplace = "TextToReplace";
      public const string MatchWholeWord = "MatchWholeWord";
      public const string MatchCase = "MatchCase";
      public const string LocalScopeSelected = "LocalScopeSelected";
      // end
      public const string Email = "Email";
      public const string WebEntry = "WebEntry";
      // CreateApplication : Start
      public const string ApplicationKey = "ApplicationKey";
      public const string ApplicationName = "ApplicationName";
      public const string ApplicationColor = "ApplicationColor";
      public const string FrontOfficeKey = "FrontOfficeKey";
      public const string TemplateKey = "TemplateKey";
      public const string SegmentationKind = "SegmentationKind";
      public const string ModuleName = "ModuleName";
      // CreateApplication : End
    }

    /// <summary>
    /// Tokens used to clean debugger XML so that two runs produce the same recording.
    /// </summary>
    private static class DebuggerPostProcessing
    {
      /// <summary>
      /// Written in place of masked variable contents and masked activity attributes.
      /// </summary>
      public const string VariableContentReplacement = "-not saved-";

      public const string Msisdn = "MSISDN";
      public const string TenantId = "TenantId";

      /// <summary>
      /// The threadId, requestId, eSpaceVersionId and eSpaceHash names are attributes removed from
      /// the root of a debugger event. ThreadName is kept but rewritten, and IsLongLivedRequest has
      /// its value capitalised.
      /// </summary>
      public const string ThreadId = "threadId";
      public const string ThreadName = "threadName";
      public const string RequestId = "requestId";
      public const string ESpaceVersionId = "eSpaceVersionId";
      public const string ESpaceHash = "eSpaceHash";
      public const string IsLongLivedRequest = "isLongLivedRequest";
      public const string ActivityId = "ActivityId";
      public const string ProcessId = "ProcessId";
      public const string ClosedInstant = "ClosedInstant";
      public const string StartedInstant = "StartedInstant";
    }

    /// <summary>
    /// Element names in the recording. Commands are written as the Command or CustomCommand prefix,
    /// a dot, and the command name.
    /// </summary>
    public static class Elements
    {
      public const string InteractionSession = "InteractionSession";
      public const string Command = "Command";
      public const string CustomCommand = "CustomCommand";
      public const string Validation = "Validation";
      public const string DragDrop = "DragDrop";
      //Create Application
      public const string NewApplication = "NewApplication";
      // CreateBlankModule : Start
      public const string NewApplicationModule = "NewApplicationModule";
      public const string RenameApplication = "RenameApplication";
      // end
      public const string OpenFile = "OpenFile";
      // FindInModelTab : Start
      public const string TextToFindInfo = "TextToFindInfo";
      public const string ReplacementText = "ReplacementText";
      // end
      public const string ChangeProperty = "ChangeProperty";
      public const string Select = "Select";
      public const string OpenProperty = "OpenProperty";
      public const string Evaluate = "Evaluate";
      public const string Send = "Send";
      public const string Receive = "Receive";
      public const string Error = "Error";
      public const string Event = "Event";
      public const string SelectEntryPoint = "SelectEntryPoint";
      public const string OpenInBrowser = "OpenInBrowser";
      public const string CloudServerButtonClick = "CloudServerButtonClick";
      public const string ClosePresenter = "ClosePresenter";

      public const string CreateLink = "CreateLink";

      /// <summary>
      /// Child elements that hold the two halves of a pair value in RecordChangeProperty.
      /// </summary>
      public const string First = "First";
      public const string Second = "Second";

      // Framework References
      public const string AddRemoveReferences = "AddRemoveReferences";
      public const string CheckReference = "CheckReference";
      public const string RefreshReference = "RefreshReference";
    }

    public EventRecorder()
    {
      isActive = false;
    }

    /// <summary>
    /// Replaces the tree with a fresh root and turns recording on, discarding any earlier
    /// unfinished session. It does not reset the ignore list or the reference-tracking collections.
    /// </summary>
    public void Start(string fileName, EventRecordingType type)
    {
      lock (this)
      {
        isActive = true;
        this.type = type;
        this.fileName = fileName;
        element = new XElement(Elements.InteractionSession);
      }
    }

    /// <summary>
    /// Starts a session that is never written to disk, because End sees a null file name.
    /// </summary>
    public void Start(EventRecordingType type)
    {
      Start(null, type);
    }

    /// <summary>
    /// Turns recording off and returns the whole tree as text. The element itself is not reset, so
    /// calling End a second time returns the same content.
    /// </summary>
    public string End()
    {
      lock (this)
      {
        isActive = false;

        if (fileName.IsNullOrEmpty() == false)
        {
          element.Save(fileName);
        }
        return element.ToString();
      }
    }

    /// <summary>
    /// Commands in the set are skipped by RecordCommand(ICommand, ...) until they are removed.
    /// Adding the same command twice has no extra effect.
    /// </summary>
    public void AddCommandToIgnoreList(ICommand command)
    {
      lock (this)
      {
        commandsToIgnore.Add(command);
      }
    }

    public void RemoveCommandFromIgnoreList(ICommand command)
    {
      lock (this)
      {
        commandsToIgnore.Remove(command);
      }
    }

    /// <summary>
    /// Appends a leaf element directly under the cursor with three non-empty attributes. Unlike the
    /// command methods, this one does not return early when inactive, so it relies on the
    /// assertion.
    /// </summary>
    public void RecordValidationCommand(string assembly, string @class, string method)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        DebugExtensions.MustNotBeEmpty(assembly);
        DebugExtensions.MustNotBeEmpty(@class);
        DebugExtensions.MustNotBeEmpty(method);
        element.AddElement(Elements.Validation, new XAttribute(Attributes.Assembly, assembly), new XAttribute(Attributes.Class, @class), new XAttribute(Attributes.Method, method));
      }
    }

    /// <summary>
    /// Both the presenter serializer's encoding and, if it is not the default, its type name are
    /// stored on a ClosePresenter element.
    /// </summary>
    public void RecordClosePresenter(IPresenter targetPresenter)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        DebugExtensions.MustBeSet(targetPresenter);
        // The cursor moves into the new element so attributes land on it. The finally block below
        // moves it back, which keeps later records at session level even if encoding throws.
        element = element.AddElement(Elements.ClosePresenter);
        try
        {
          IPresenterSerializer targetPresenterSerializer = AutoRegistryPresenterSerializer.TryGetSerializerFor(targetPresenter);
          element.SetAttributeValue(Attributes.TargetPresenter, targetPresenterSerializer.Encode(targetPresenter));
          string targetPresenterDecoderName = targetPresenterSerializer.GetType().FullName;
          if (targetPresenterDecoderName != DefaultPresenterDecoderName)
          {
            element.SetAttributeValue(Attributes.TargetPresenterDecoderName, targetPresenterDecoderName);
          }
        }
        finally
        {
          element = element.Parent;
        }
      }
     }

    /// <summary>
    /// The element name comes from the command's RecordableName and the Name attribute from
    /// RecordableFullName. The caller's extraInfo is stored as ParameterizedInfo.
    /// </summary>
    public void RecordCommand(ICustomParameterizedCommand command, ICommandTarget target, IPresenter targetPresenter, string extraInfo)
    {
      RecordCommand(Elements.CustomCommand, command.RecordableName, command.RecordableFullName, target, targetPresenter, extraInfo);
    }

    /// <summary>
    /// For example, a command of class Foo is written as "Command.Foo" with its full type name in
    /// the Name attribute. ParameterizedInfo holds its display name only when it implements
    /// IParameterizedCommand.
    /// </summary>
    public void RecordCommand(ICommand command, ICommandTarget target, IPresenter targetPresenter)
    {
      if (commandsToIgnore.Contains(command))
      {
        return;
      }

      RecordCommand(Elements.Command, command.GetType().Name, command.GetType().FullName, target, targetPresenter, command is IParameterizedCommand ? command.GetDisplayName(target, targetPresenter) : null);
    }

    /// <summary>
    /// Shared writer for both command overloads. It records the target, which may be a recordable
    /// object, an aggregator presenter or both, and then the presenter the command ran in.
    /// </summary>
    private void RecordCommand(string tagName, string commandName, string commandFullName, ICommandTarget target, IPresenter targetPresenter, string extraInfo)
    {
      // This read happens outside the lock, so an inactive recorder returns without waiting for
      // other threads.
      if (isActive == false)
      {
        return;
      }

      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        // The command name is appended to the tag, so each command class gets its own element name
        // in the recording.
        element = element.AddElement(tagName + "." + commandName, new XAttribute(Attributes.Name, commandFullName));
        try
        {
          if (extraInfo != null)
          {
            element.SetAttributeValue(Attributes.ParameterizedInfo, extraInfo);
          }

          // A target that is not recordable produces no Target attribute from this step.
          IRecordable targetRecordable = target as IRecordable;
          if (targetRecordable != null)
          {
            var targetSerializer = AutoRegistryRecordableSerializer.GetSerializerFor(targetRecordable);
            element.SetAttributeValue(Attributes.Target, targetSerializer.Encode(targetRecordable));
            string targetDecoderName = targetSerializer.GetType().FullName;
            // A default serializer leaves no decoder attribute, so a missing Target.Decoder stands
            // for the default recordable serializer.
            if (targetDecoderName != typeof(AbstractObject.RecordableSerializer).FullName)
            {
              element.SetAttributeValue(Attributes.TargetDecoderName, targetDecoderName);
            }
          }

          // When the target is a base aggregator presenter, we need to serialize the target presenter
          // because dialog to create public actions serialized presenter isn't a children of this aggregator
          if (target is IBaseAggregatorPresenter)
          {
            IPresenterSerializer targetPresenterSerializer = AutoRegistryPresenterSerializer.TryGetSerializerFor((IPresenter)target);
            element.SetAttributeValue(Attributes.Target, targetPresenterSerializer.Encode((IPresenter)target));
            string targetDecoderName = targetPresenterSerializer.GetType().FullName;
            if (targetDecoderName != typeof(AbstractObject.RecordableSerializer).FullName)
            {
              element.SetAttributeValue(Attributes.TargetDecoderName, targetDecoderName);
            }
          }

          if (targetPresenter != null)
          {
            IPresenterSerializer targetPresenterSerializer;
            string targetPresenterDecoderName;
            // The serializer is used only if one was found and it reports that it applies to this
            // presenter. Otherwise the code falls back to the target.
            if ((targetPresenterSerializer = AutoRegistryPresenterSerializer.TryGetSerializerFor(targetPresenter)) != null && targetPresenterSerializer.AppliesTo(targetPresenter))
            {
              // This is the preferred case, but some commands can give the wrong presenter
              element.SetAttributeValue(Attributes.TargetPresenter, targetPresenterSerializer.Encode(targetPresenter));
              targetPresenterDecoderName = targetPresenterSerializer.GetType().FullName;
            }
            else
            {
              // The relation of target and TargetPresenter is implicit
              IPresenter targetPresenterFinal = target as IPresenter;
              // In the fallback the target itself must be a presenter, and it is encoded in place
              // of the supplied one.
              DebugExtensions.MustBeSet(targetPresenterFinal);
              IPresenterSerializer targetFinalPresenterSerializer = AutoRegistryPresenterSerializer.TryGetSerializerFor(targetPresenterFinal);
              element.SetAttributeValue(Attributes.TargetPresenter, targetFinalPresenterSerializer.Encode(targetPresenterFinal));
              targetPresenterDecoderName = targetFinalPresenterSerializer.GetType().FullName;
            }
            // The decoder check is made against whichever serializer was actually used, either the
            // preferred one or the fallback.
            if (targetPresenterDecoderName != DefaultPresenterDecoderName)
            {
              element.SetAttributeValue(Attributes.TargetPresenterDecoderName, targetPresenterDecoderName);
            }
          }
        }
        finally
        {
          element = element.Parent;
        }
      }
    }

    /// <summary>
    /// Both ends of the link must be recordable nodes. Each is stored as Source and Destination,
    /// with a decoder name only when it is not the default recordable serializer.
    /// </summary>
    public void RecordCreateLink(AbstractNode source, AbstractNode dest)
    {
      if (!isActive)
      {
        return;
      }
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        IRecordable sourceRecordable = source as IRecordable;
        DebugExtensions.MustBeSet(sourceRecordable);
        IRecordable destinationRecordable = dest as IRecordable;
        DebugExtensions.MustBeSet(destinationRecordable);
        element = element.AddElement(Elements.CreateLink);
        try
        {
          IRecordableSerializer sourceSerializer = AutoRegistryRecordableSerializer.GetSerializerFor(sourceRecordable);
          element.SetAttributeValue(Attributes.Source, sourceSerializer.Encode(sourceRecordable));
          string decoderName = sourceSerializer.GetType().FullName;
          if (decoderName != typeof(AbstractObject.RecordableSerializer).FullName)
          {
            element.SetAttributeValue(Attributes.SourceDecoderName, decoderName);
          }
          IRecordableSerializer destinationSerializer = AutoRegistryRecordableSerializer.GetSerializerFor(destinationRecordable);
          element.SetAttributeValue(Attributes.Destination, destinationSerializer.Encode(destinationRecordable));
          decoderName = destinationSerializer.GetType().FullName;
          if (decoderName != typeof(AbstractObject.RecordableSerializer).FullName)
          {
            element.SetAttributeValue(Attributes.DestinationDecoderName, decoderName);
          }
        }
        finally
        {
          element = element.Parent;
        }
      }
    }

    /// <summary>
    /// Writes a value onto the element under the cursor. Recordable values go through their
    /// serializer, and all other values are stored as ToString text along with their runtime type
    /// name.
    /// </summary>
    private void SerializeValue(object value)
    {
      IRecordable valueRecordable = value as IRecordable;
      if (valueRecordable != null)
      {
        IRecordableSerializer valueSerializer = AutoRegistryRecordableSerializer.GetSerializerFor(valueRecordable);
        element.SetAttributeValue(Attributes.Value, valueSerializer.Encode(valueRecordable));
        // Unlike the other slots, Value.Decoder is written even when the serializer is the default
        // one.
        element.SetAttributeValue(Attributes.ValueDecoderName, valueSerializer.GetType().FullName);
      }
      else
      {
        // For null, both the value and the type name are null, and SetAttributeValue with null
        // removes the attribute. A null value therefore leaves neither Value nor Type.Decoder.
        element.SetAttributeValue(Attributes.Value, value?.ToString());

        string typeName = value?.GetType().FullName;
        // For example, the integer 5 gives Value="5" and Type.Decoder="System.Int32", while the
        // string "x" gives only Value="x".
        if (typeName != typeof(string).FullName)
        {
          element.SetAttributeValue(Attributes.TypeDecoderName, typeName);
        }
      }
    }

    /// <summary>
    /// Records a property edit on the object being edited. It stores the property, the object as
    /// Source, the presenter and the new value, and splits pair values into First and Second
    /// children.
    /// </summary>
    public void RecordChangeProperty(AbstractObject obj, PropertyDescriptor prop, IPresenter targetPresenter, object value)
    {
      if (!isActive)
      {
        return;
      }
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        IRecordable objRecordable = obj as IRecordable;
        // A non-null object that is not recordable breaks the assertion. A null object simply
        // leaves out the Source attribute.
        DebugExtensions.MustBeFalse(obj != null && objRecordable == null);
        IRecordable propRecordable = prop as IRecordable;
        DebugExtensions.MustBeFalse(prop != null && propRecordable == null);
        element = element.AddElement(Elements.ChangeProperty);
        try
        {
          if (propRecordable != null)
          {
            IRecordableSerializer propSerializer = AutoRegistryRecordableSerializer.GetSerializerFor(propRecordable);
            element.SetAttributeValue(Attributes.Property, propSerializer.Encode(propRecordable));
            string propDecoderName = propSerializer.GetType().FullName;
            // The property slot is compared with the default property serializer, not the default
            // recordable one.
            if (propDecoderName != DefaultPropertyDecoderName)
            {
              element.SetAttributeValue(Attributes.PropertyDecoderName, propDecoderName);
            }
          }
          if (objRecordable != null)
          {
            IRecordableSerializer objSerializer = AutoRegistryRecordableSerializer.GetSerializerFor(objRecordable);
            element.SetAttributeValue(Attributes.Source, objSerializer.Encode(objRecordable));
            string sourceDecoderName = objSerializer.GetType().FullName;
            if (sourceDecoderName != typeof(AbstractObject.RecordableSerializer).FullName)
            {
              element.SetAttributeValue(Attributes.SourceDecoderName, sourceDecoderName);
            }
          }
          if (targetPresenter != null)
          {
            IPresenterSerializer targetPresenterSerializer = AutoRegistryPresenterSerializer.TryGetSerializerFor(targetPresenter);
            element.SetAttributeValue(Attributes.TargetPresenter, targetPresenterSerializer.Encode(targetPresenter));
            string targetPresenterDecoderName = targetPresenterSerializer.GetType().FullName;
            if (targetPresenterDecoderName != DefaultPresenterDecoderName)
            {
              element.SetAttributeValue(Attributes.TargetPresenterDecoderName, targetPresenterDecoderName);
            }
          }


          // Each half gets its own child element, so SerializeValue writes Value and its decoder
          // attributes on First or Second rather than on ChangeProperty.
          IPair valuePair = value as IPair;
          // Is value a pair?
          if (valuePair != null)
          {
            element = element.AddElement(Elements.First);
            try
            {
              // Takes the declared type of the first parameter of the second constructor
              // reflection returns for the pair type. This means the declared type is recorded,
              // not the runtime type of the value.
              element.SetAttributeValue(Attributes.PairTypeDecoderName, valuePair.GetType().GetConstructors()[1].GetParameters()[0].ParameterType.FullName);
              SerializeValue(valuePair.First);
            }
            finally
            {
              element = element.Parent;
            }
            element = element.AddElement(Elements.Second);
            try
            {
              element.SetAttributeValue(Attributes.PairTypeDecoderName, valuePair.GetType().GetConstructors()[1].GetParameters()[1].ParameterType.FullName);
              SerializeValue(valuePair.Second);
            }
            finally
            {
              element = element.Parent;
            }
          }
          else
          {
            // A non-pair value is written straight onto the ChangeProperty element.
            SerializeValue(value);
          }
        }
        finally
        {
          element = element.Parent;
        }
      }
    }

    /// <summary>
    /// The file name is stored exactly as given, as the Target attribute.
    /// </summary>
    public void RecordOpenFile(string filename)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        element.AddElement(Elements.OpenFile, new XAttribute(Attributes.Target, filename));
      }
    }

    /// <summary>
    /// The target is written as the object's path through its parents, not through a serializer, so
    /// it has no decoder attribute.
    /// </summary>
    public void RecordSelect(AbstractObject obj)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        element.AddElement(Elements.Select, new XAttribute(Attributes.Target, AutoRegistryRecordableSerializer.GetPathWithParent(obj)));
      }
    }

    /// <summary>
    /// The object is located by its parent path. The property, if given, is encoded like in
    /// RecordChangeProperty, including the default-property decoder check.
    /// </summary>
    public void RecordOpenProperty(AbstractObject obj, PropertyDescriptor prop)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        element = element.AddElement(Elements.OpenProperty, new XAttribute(Attributes.Target, AutoRegistryRecordableSerializer.GetPathWithParent(obj)));
        try
        {
          IRecordable propRecordable = prop as IRecordable;
          DebugExtensions.MustBeFalse(prop != null && propRecordable == null);
          if (propRecordable != null)
          {
            IRecordableSerializer propSerializer = AutoRegistryRecordableSerializer.GetSerializerFor(propRecordable);
            element.SetAttributeValue(Attributes.Property, propSerializer.Encode(propRecordable));
            string propDecoderName = propSerializer.GetType().FullName;
            if (propDecoderName != DefaultPropertyDecoderName)
            {
              element.SetAttributeValue(Attributes.PropertyDecoderName, propDecoderName);
            }
          }
        }
        finally
        {
          element = element.Parent;
        }
      }
    }

    // FindInModelTab : Start
    public void RecordFindTextInfo(string textToFind, bool matchCase, bool matchWholeWord, bool localScopeSelected)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        // The flags are written with bool.ToString, so they appear as "True" or "False".
        element.AddElement(Elements.TextToFindInfo, new XAttribute(Attributes.TextToFind, textToFind), new XAttribute(Attributes.MatchCase, matchCase.ToString()), new XAttribute(Attributes.MatchWholeWord, matchWholeWord.ToString()), new XAttribute(Attributes.LocalScopeSelected, localScopeSelected.ToString()));
      }
    }

    /// <summary>
    /// Appends a ReplacementText element holding the replacement string as a single attribute.
    /// </summary>
    public void RecordReplaceText(string textToReplace)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        element.AddElement(Elements.ReplacementText, new XAttribute(Attributes.TextToReplace, textToReplace));
      }
    }
    // end

    public void RecordDragDrop(IDraggableObject objectBeingDragged,
      IDropTarget dropTarget,
      IPresenter targetPresenter,
      DropTargetRelativeLocation dropTargetRelativeLocation)
    {
      // The dragged object, drop target and relative location are each optional. Any that is given
      // must be recordable, or the assertions fail.
      if (!isActive)
      {
        return;
      }

      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        IRecordable objectBeingDraggedRecordable = objectBeingDragged as IRecordable;
        DebugExtensions.MustBeFalse(objectBeingDragged != null && objectBeingDraggedRecordable == null);
        IRecordable dropTargetRecordable = dropTarget as IRecordable;
        DebugExtensions.MustBeFalse(dropTarget != null && dropTargetRecordable == null);
        // The relative location goes in the Location slot.
        IRecordable dropTargetRelativeLocationRecordable = dropTargetRelativeLocation as IRecordable;
        DebugExtensions.MustBeFalse(dropTargetRelativeLocation != null && dropTargetRelativeLocationRecordable == null);
        element = element.AddElement(Elements.DragDrop);
        try
        {
          if (objectBeingDraggedRecordable != null)
          {
            IRecordableSerializer serializer = AutoRegistryRecordableSerializer.GetSerializerFor(objectBeingDraggedRecordable);
            element.SetAttributeValue(Attributes.Source, serializer.Encode(objectBeingDraggedRecordable));
            string encodingType = serializer.GetType().FullName;
            if (encodingType != typeof(AbstractObject.RecordableSerializer).FullName)
            {
              element.SetAttributeValue(Attributes.SourceDecoderName, encodingType);
            }
          }
          if (dropTargetRecordable != null)
          {
            IRecordableSerializer serializer = AutoRegistryRecordableSerializer.GetSerializerFor(dropTargetRecordable);
            element.SetAttributeValue(Attributes.Target, serializer.Encode(dropTargetRecordable));
            string encodingType = serializer.GetType().FullName;
            if (encodingType != typeof(AbstractObject.RecordableSerializer).FullName)
            {
              element.SetAttributeValue(Attributes.TargetDecoderName, encodingType);
            }
          }
          if (dropTargetRelativeLocationRecordable != null)
          {
            IRecordableSerializer serializer = AutoRegistryRecordableSerializer.GetSerializerFor(dropTargetRelativeLocationRecordable);
            element.SetAttributeValue(Attributes.Location, serializer.Encode(dropTargetRelativeLocationRecordable));
            string encodingType = serializer.GetType().FullName;
            // The default location serializer here is the one for the "over" location, not the
            // generic recordable serializer.
            if (encodingType != typeof(OverDropTargetRelativeLocation.RecordableSerializer).FullName)
            {
              element.SetAttributeValue(Attributes.LocationDecoderName, encodingType);
            }
          }
          if (targetPresenter != null)
          {
            IPresenterSerializer targetPresenterSerializer = AutoRegistryPresenterSerializer.TryGetSerializerFor(targetPresenter);
            element.SetAttributeValue(Attributes.TargetPresenter, targetPresenterSerializer.Encode(targetPresenter));
            if (targetPresenterSerializer.GetType().FullName != DefaultPresenterDecoderName)
            {
              element.SetAttributeValue(Attributes.TargetPresenterDecoderName, targetPresenterSerializer.GetType().FullName);
            }
          }
        }
        finally
        {
          element = element.Parent;
        }
      }
    }
    
    // Entry point related
    public void RecordSelectEntryPoint(string name)
    {
      lock (this)
      {
        // Stores only the entry point's name.
        DebugExtensions.MustBeTrue(isActive);
        element.AddElement(Elements.SelectEntryPoint, new XAttribute(Attributes.Name, name));
      }
    }

    /// <summary>
    /// The skip flag is checked before the active assertion, so a skipped call never asserts.
    /// </summary>
    public void RecordOpenInBrowser(string webEntry)
    {
      lock (this)
      {
        if (SkipOpenInBrowser)
        {
          return;
        }
        DebugExtensions.MustBeTrue(isActive);
        element.AddElement(Elements.OpenInBrowser, new XAttribute(Attributes.WebEntry, webEntry));
      }
    }

    // CreateApplication : Start
    public void RecordNewApplication(string appKey, SegmentationKind appKind, string appColor)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        // The enum is stored as its string form.
        element.AddElement(Elements.NewApplication, new XAttribute(Attributes.ApplicationKey, appKey), new XAttribute(Attributes.SegmentationKind, appKind), new XAttribute(Attributes.ApplicationColor, appColor));
      }
    }

    public void RecordRenameApplication(ObjectKey appKey, string name, String description)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        // The key is written through its string form, and a null name or description drops that
        // attribute.
        element.AddElement(Elements.RenameApplication, new XAttribute(Attributes.ApplicationKey, appKey), new XAttribute(Attributes.Name, name), new XAttribute(Attributes.Description, description));
      }
    }

    public void RecordNewApplicationModule(ObjectKey appKey, string appName, ObjectKey frontOfficeKey, ObjectKey templateKey, string moduleName, SegmentationKind kind)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        DebugExtensions.MustBeSet(appKey);
        // The application key is required. Front office, template and module name are written only
        // when non-null.
        element = element.AddElement(Elements.NewApplicationModule);
        try
        {
          element.SetAttributeValue(Attributes.ApplicationKey, appKey);
          // The application name is stored under the generic Name attribute.
          element.SetAttributeValue(Attributes.Name, appName);
          if (frontOfficeKey != null)
          {
            element.SetAttributeValue(Attributes.FrontOfficeKey, frontOfficeKey);
          }
          if (templateKey != null)
          {
            element.SetAttributeValue(Attributes.TemplateKey, templateKey);
          }
          if (moduleName != null)
          {
            element.SetAttributeValue(Attributes.ModuleName, moduleName);
          }
          // Always written, even when the optional attributes above are missing.
          element.SetAttributeValue(Attributes.SegmentationKind, kind);
        }
        finally
        {
          element = element.Parent;
        }
      }
    }
    // CreateApplication : End

    #region Framework References
    public void ClearCheckedAndRefreshedReferences()
    {
      // Call this when a reference dialog begins, so only the changes made in that dialog are
      // committed.
      lock(this)
      {
        DebugExtensions.MustBeTrue(isActive);
        checkedReferences.Clear();
        refreshedReferences.Clear();
      }
    }

    /// <summary>
    /// Toggles a pending change. For example, checking a pair stores it as true. Unchecking it then
    /// finds true, asserts it is the opposite of the new false, and removes it, so nothing is
    /// committed for that pair.
    /// </summary>
    public void RegisterReferenceCheck(string eSpace, string component, bool value)
    {
      lock(this)
      {
        DebugExtensions.MustBeTrue(isActive);
        Pair<string, string> pair = Pair.Create(eSpace, component);
        // If the pair is already pending, the new value must be its opposite, and the two changes
        // cancel out.
        if (checkedReferences.TryGetValue(pair, out bool previousValue))
        {
          DebugExtensions.MustBeEqualTo(previousValue, !value);
          checkedReferences.Remove(pair);
        }
        else
        {
          checkedReferences.Add(pair, value);
        }
        // An unchecked reference cannot also be refreshed, so any refresh for it is dropped.
        if (!value)
        {
          refreshedReferences.Remove(pair);
        }
      }
    }

    /// <summary>
    /// Adding the same pair twice keeps a single entry.
    /// </summary>
    public void RegisterReferenceRefresh(string eSpace, string component)
    {
      lock(this)
      {
        DebugExtensions.MustBeTrue(isActive);
        refreshedReferences.Add(Pair.Create(eSpace, component));
      }
    }

    /// <summary>
    /// All pending check changes, then all refreshes, are written as children of one
    /// AddRemoveReferences element. The collections are not cleared here.
    /// </summary>
    public void RecordCommitAddRemoveReferences()
    {
      lock(this)
      {
        DebugExtensions.MustBeTrue(isActive);
        element = element.AddElement(Elements.AddRemoveReferences);
        try
        {
          foreach(KeyValuePair<Pair<string, string>, bool> kvp in checkedReferences)
          {
            // The value is lowercased, giving "true" or "false", unlike the capitalised flags in
            // RecordFindTextInfo.
            element.AddElement(Elements.CheckReference, new XAttribute(Attributes.ESpace, kvp.Key.First), new XAttribute(Attributes.Component, kvp.Key.Second), new XAttribute(Attributes.Value, kvp.Value.ToString().ToLower()));
          }
          foreach(Pair<string, string> pair in refreshedReferences)
          {
            element.AddElement(Elements.RefreshReference, new XAttribute(Attributes.ESpace, pair.First), new XAttribute(Attributes.Component, pair.Second));
          }
        }
        finally
        {
          element = element.Parent;
        }
      }
    }
    #endregion

    #region Debugger
    /// <summary>
    /// Both strings must be XML. The request is only reordered, while the response is also masked
    /// and normalised before being stored as Send and Receive children.
    /// </summary>
    public void RecordDebuggerEvaluate(string vars, string threadId, string response)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        element.AddElement(Elements.Evaluate,
          new XElement(Elements.Send, ProcessEvaluateVars(vars)),
          new XElement(Elements.Receive, ProcessEvaluateResponse(response)));
      }
    }

    /// <summary>
    /// The event string must be XML. It is cleaned by ProcessDebuggerEvent before being appended.
    /// </summary>
    public void RecordDebuggerEvent(string eventInfo)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        element.AddElement(Elements.Event, ProcessDebuggerEvent(eventInfo));
      }
    }

    /// <summary>
    /// Any scheme-plus-host prefix ending in a slash in the message is replaced with a fixed host,
    /// so that machine names do not differ between runs. The stack trace is added unchanged.
    /// </summary>
    public void LogError(Exception e)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        if (errorLogRegex == null)
        {
          // Matches http or https, "://", a single run of word characters or hyphens, and a slash.
          errorLogRegex = new Regex(@"http(s)?:\/\/([\w-]+)\/", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        }
        LogError("Exception occurred: " + errorLogRegex.Replace(e.Message, "http://regression/")
                                              + "\n Stack:" + e.StackTrace);
      }
    }

    /// <summary>
    /// The description becomes the text content of an Error element.
    /// </summary>
    public void LogError(string description)
    {
      lock (this)
      {
        DebugExtensions.MustBeTrue(isActive);
        element.AddElement(Elements.Error, description);
      }
    }

    /// <summary>
    /// The request is sorted only, so its variable order can be matched against the sorted
    /// response.
    /// </summary>
    private static XElement ProcessEvaluateVars(string vars)
    {
      return ReorderVars(XElement.Parse(vars));
    }

    /// <summary>
    /// Parses the response and masks values that change between runs. It then sorts attributes,
    /// capitalises the long-lived flag on the root, and sorts the variables.
    /// </summary>
    private static XElement ProcessEvaluateResponse(string response)
    {
      XElement responseXml = XElement.Parse(response);
      if (msisdnRegex == null)
      {
        // These patterns are not anchored, so they match anywhere in the name. For example,
        // "app1.msisdn" matches because case is ignored.
        msisdnRegex = new Regex(@"[a-z0-9]+\.MSISDN", RegexOptions.Compiled | RegexOptions.IgnoreCase);
      }
      if (tenantIdRegex == null)
      {
        tenantIdRegex = new Regex(@"[a-z0-9]+\.TenantId", RegexOptions.Compiled | RegexOptions.IgnoreCase);
      }
      if (bptRegex == null)
      {
        // The module prefix is optional, so a bare "ProcessId" matches as well as a prefixed one.
        bptRegex = new Regex(@"([a-z0-9]+\.)?ActivityId|([a-z0-9]+\.)?ProcessId|([a-z0-9]+\.)?ClosedInstant|([a-z0-9]+\.)?StartedInstant", RegexOptions.Compiled | RegexOptions.IgnoreCase);
      }
      // Only direct children of the response are checked. Each session, site and local child must
      // have a name attribute, or reading its value throws.
      foreach (XElement session in responseXml.Elements("session"))
      {
        if (msisdnRegex.IsMatch(session.Attribute("name").Value))
        {
          session.SetValue(DebuggerPostProcessing.VariableContentReplacement);
        }
      }
      foreach (XElement site in responseXml.Elements("site"))
      {
        if (tenantIdRegex.IsMatch(site.Attribute("name").Value))
        {
          site.SetValue(DebuggerPostProcessing.VariableContentReplacement);
        }
      }
      // A matching local has its whole content replaced, including any nested Activity elements.
      foreach (XElement local in responseXml.Elements("local"))
      {
        if (bptRegex.IsMatch(local.Attribute("name").Value))
        {
          local.SetValue(DebuggerPostProcessing.VariableContentReplacement);
        }
        // For activities that survive, the ActivityId, ClosedInstant and StartedInstant attributes
        // are masked separately.
        foreach (XElement activity in local.Elements("Activity"))
        {
          if (activity.HasAttribute(DebuggerPostProcessing.ActivityId))
          {
            activity.SetAttributeValue(DebuggerPostProcessing.ActivityId, DebuggerPostProcessing.VariableContentReplacement);
          }
          if (activity.HasAttribute(DebuggerPostProcessing.ClosedInstant))
          {
            activity.SetAttributeValue(DebuggerPostProcessing.ClosedInstant, DebuggerPostProcessing.VariableContentReplacement);
          }
          if (activity.HasAttribute(DebuggerPostProcessing.StartedInstant))
          {
            activity.SetAttributeValue(DebuggerPostProcessing.StartedInstant, DebuggerPostProcessing.VariableContentReplacement);
          }
        }
      }

      // Attributes are sorted before the value fix. The fix only touches the root element.
      FixAttributesOrder(responseXml);
      FixAttributesValue(responseXml);

      return ReorderVars(responseXml);
    }

    /// <summary>
    /// Removes per-run identifiers from the event root and drops functionId from every StackElem
    /// descendant. It also replaces ".aspx" in the thread name, then sorts attributes and fixes the
    /// flag value.
    /// </summary>
    private static XElement ProcessDebuggerEvent(string eventInfo)
    {
      XElement eventXml = XElement.Parse(eventInfo);

      // Each attribute is removed only if it is present, so events without it pass through
      // unchanged.
      if (eventXml.Attribute(DebuggerPostProcessing.ThreadId) != null)
      {
        eventXml.Attribute(DebuggerPostProcessing.ThreadId).Remove();
      }
      if (eventXml.Attribute(DebuggerPostProcessing.RequestId) != null)
      {
        eventXml.Attribute(DebuggerPostProcessing.RequestId).Remove();
      }
      if (eventXml.Attribute(DebuggerPostProcessing.ESpaceVersionId) != null)
      {
        eventXml.Attribute(DebuggerPostProcessing.ESpaceVersionId).Remove();
      }
      if (eventXml.Attribute(DebuggerPostProcessing.ESpaceHash) != null)
      {
        eventXml.Attribute(DebuggerPostProcessing.ESpaceHash).Remove();
      }

      if (eventXml.HasAttribute(DebuggerPostProcessing.ThreadName))
      {
        XAttribute threadName = eventXml.Attribute(DebuggerPostProcessing.ThreadName);
        // For example, a thread name containing "Home.aspx" becomes "Home.EXT_REPLACED".
        threadName.SetValue(threadName.Value.Replace(".aspx", ".EXT_REPLACED"));
      }

      // The attributes are copied to an array first, because removing them while the query is
      // still running would change the sequence being enumerated.
      eventXml.Descendants("StackElem").SelectMany(e => e.Attributes("functionId")).ToArray().Apply(attr =>
        {
          attr.Remove();
        });

      FixAttributesOrder(eventXml);
      FixAttributesValue(eventXml);

      return eventXml;
    }

    /// <summary>
    /// Only the given element's own attribute is rewritten, not those on its descendants.
    /// </summary>
    private static void FixAttributesValue(XElement element)
    {
      string[] attributesToFix = new[] { DebuggerPostProcessing.IsLongLivedRequest };
      foreach (string attribute in attributesToFix)
      {
        if (element.HasAttribute(attribute))
        {
          XAttribute att = element.Attribute(attribute);
          att.SetValue(att.Value.Capitalize());
        }
      }
    }

    private static void FixAttributesOrder(XElement element)
    {
      // I'm doing ToArray() and re-adding the attributes to enforce alphabetic order, since diff tools worth a brass farthing refuse to cope with different ordering...
      XAttribute[] attrs = element.Attributes().ToArray();
      element.RemoveAttributes();
      // Attributes are ordered by their name as a string and re-added, so two runs with the same
      // attributes serialise identically.
      attrs.OrderBy(a => a.Name.ToString()).Apply(a => element.AddAttribute(a.Name, a.Value));
      // Recursion covers every nested element, so the whole subtree ends up sorted.
      element.Descendants().Apply(d => FixAttributesOrder(d));
    }

    // Current state sent to the evaluater always contains variables in the same order
    // But when comparing with the response, we're assuming they're also in order
    // So we have to reorder the vars as well
    private static XElement ReorderVars(XElement elem)
    {
      // The result is always a new element named "vars", whatever the input root was called. Its
      // root attributes are not kept.
      XElement variables = new XElement("vars");
      // Children are sorted by element name and then by their name attribute, which each child
      // must have. For example, local b, arg z and local a become arg z, local a, local b.
      foreach (XElement el in from el in elem.Elements()
        orderby el.Name.ToString(), el.Attribute("name").Value
        select el)
      {
        // Because these children still belong to elem, Add attaches copies and leaves the
        // originals in place.
        variables.Add(el);
      }
      return variables;
    }
    #endregion
  }
}
