/*
 * Models a tutorial task node with a title, three flags (auto-advance, show in task list, show as
 * info task) and five child collections (output parameters, preparation, validations, widgets,
 * interaction script). It carries them through binary undo snapshots, XML attributes and child
 * elements, and merges with a matched foreign task. Derived checks such as IsMultiTask,
 * HasValidations and IsLastTask drive the advance button label, the icon, property visibility and
 * verification messages. Collection updates and state refreshes keep AutoAdvance, the title,
 * preview generations and pointer verification caches in step with edits, imports and merges.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.ScriptFlows;
#pragma warning disable CA1005 // ignore warning that an array of size 1 will be created
namespace ServiceStudio.Model {
  public static partial class ScriptNodes {
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed partial class Task : Nodes.AbstractContentNode, IReferedInScope, IReferedByName, ITopLevelTutorialWidgetParent, ITopLevelWidgetParent, IObjectWithTaskValidations, ITaskNode {
      /// <summary>
      /// Static caches shared by every Task. SpecificPropertyCollection and PropertyCollection
      /// build them lazily on first access and reuse them afterwards.
      /// </summary>
      private static List<IPropertyDescriptor> specificProperties;
      private static List<IPropertyDescriptor> inheritedProperties;
      private static List<IPropertyDescriptor> propertyCollection;
      /// <summary>
      /// Keyed constructor that sets no defaults. The other constructors either initialize defaults
      /// or read stored state.
      /// </summary>
      private Task(ObjectKey key) : base(key) {
      }

      [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
      [ModelAPIConstructor]
      internal Task(IParent<AbstractNode> parent, ObjectKey key, String name) : base(parent, key, name) {
        // Defaults and the post-init hook run under the write lock. The finally block releases the
        // lock even if either of them throws.
        EnterWriteLock();
        try {
          InitializeDefaultValues();
          OnAfterInit();
        } finally {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Restores an undo snapshot by reading fields in the same order that Serialize writes them.
      /// An output-parameter or widget collection that reads back as null becomes an empty
      /// sequence, so later Count and enumeration never meet null.
      /// </summary>
      public Task(IUndoDeserializer reader) : base(reader) {
        reader.Read(out _title);
        reader.Read(out _autoAdvance);
        reader.Read(out _showInTaskList);
        reader.Read(out _showAsInfoTask);
        reader.Read(out _outputParameters);
        if (_outputParameters == null) _outputParameters = Collections.EmptySequence<ScriptTaskOutputParameter>();
        reader.Read(out _preparation);
        reader.Read(out _taskValidations);
        reader.Read(out _widgets);
        if (_widgets == null) _widgets = Collections.EmptySequence<TutorialWidgets.AbstractTopLevelWidget>();
        reader.Read(out _interactionScript);
      }

      /// <summary>
      /// Writes the base state first, then each field or collection the writer accepts. The order
      /// matches the reads in the undo constructor.
      /// </summary>
      public override void Serialize(IBinarySerializer writer) {
        base.Serialize(writer);

        if (writer.ShouldSerialize(TitlePropertyMetadata)) {
          writer.Write(_title);
        }
        if (writer.ShouldSerialize(AutoAdvancePropertyMetadata)) {
          writer.Write(_autoAdvance);
        }
        if (writer.ShouldSerialize(ShowInTaskListPropertyMetadata)) {
          writer.Write(_showInTaskList);
        }
        if (writer.ShouldSerialize(ShowAsInfoTaskPropertyMetadata)) {
          writer.Write(_showAsInfoTask);
        }
        if (writer.ShouldSerialize(OutputParametersCollectionMetadata)) {
          writer.Write(OutputParameters);
        }
        if (writer.ShouldSerialize(PreparationCollectionMetadata)) {
          writer.Write(Preparation);
        }
        if (writer.ShouldSerialize(TaskValidationsCollectionMetadata)) {
          writer.Write(TaskValidations);
        }
        if (writer.ShouldSerialize(WidgetsCollectionMetadata)) {
          writer.Write(Widgets);
        }
        if (writer.ShouldSerialize(InteractionScriptCollectionMetadata)) {
          writer.Write(InteractionScript);
        }
      }

      /// <summary>
      /// Reads the four scalar properties from XML attributes. Child collections are loaded
      /// separately by InnerLoadChildren.
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
        base.LoadPropertyAttributes(loader);

        _title = loader.GetString(TitlePropertyMetadata);
        _autoAdvance = loader.GetBoolean(AutoAdvancePropertyMetadata);
        _showInTaskList = loader.GetBoolean(ShowInTaskListPropertyMetadata);
        _showAsInfoTask = loader.GetBoolean(ShowAsInfoTaskPropertyMetadata);
      }

      /// <summary>
      /// Each scalar attribute is emitted only when ShouldSave accepts it for this object.
      /// </summary>
      public override void SavePropertyAttributes(IXmlSerializer saver) {
        base.SavePropertyAttributes(saver);

        if (saver.ShouldSave(this, TitlePropertyMetadata)) {
          saver.AddAttribute(TitlePropertyMetadata, _title);
        }
        if (saver.ShouldSave(this, AutoAdvancePropertyMetadata)) {
          saver.AddAttribute(AutoAdvancePropertyMetadata, _autoAdvance);
        }
        if (saver.ShouldSave(this, ShowInTaskListPropertyMetadata)) {
          saver.AddAttribute(ShowInTaskListPropertyMetadata, _showInTaskList);
        }
        if (saver.ShouldSave(this, ShowAsInfoTaskPropertyMetadata)) {
          saver.AddAttribute(ShowAsInfoTaskPropertyMetadata, _showAsInfoTask);
        }
      }

      /// <summary>
      /// Widgets go through the cacheable loader, and its return value is kept in _widgetsIsLoaded.
      /// The other collections use the plain child loader.
      /// </summary>
      protected override void InnerLoadChildren(IXmlDeserializer loader) {
        base.InnerLoadChildren(loader);

        if (loader.ShouldLoad(OutputParametersCollectionMetadata)) {
          loader.LoadChildren(this, CollectionIndex.OutputParameters);
        }
        if (loader.ShouldLoad(PreparationCollectionMetadata)) {
          loader.LoadChildren(this, CollectionIndex.Preparation);
        }
        if (loader.ShouldLoad(TaskValidationsCollectionMetadata)) {
          loader.LoadChildren(this, CollectionIndex.TaskValidations);
        }
        if (loader.ShouldLoad(WidgetsCollectionMetadata)) {
          _widgetsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Widgets);
        }
        if (loader.ShouldLoad(InteractionScriptCollectionMetadata)) {
          loader.LoadChildren(this, CollectionIndex.InteractionScript);
        }
      }

      /// <summary>
      /// Output parameters and widgets are saved as lists together with their counts. Preparation,
      /// validations and the interaction script are each saved as a single child.
      /// </summary>
      public override void SaveChildren(IXmlSerializer saver) {
        base.SaveChildren(saver);

        if (saver.ShouldSave(this, OutputParametersCollectionMetadata)) {
          saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
        }
        if (saver.ShouldSave(this, PreparationCollectionMetadata)) {
          saver.SaveChild(this, PreparationCollectionMetadata, Preparation);
        }
        if (saver.ShouldSave(this, TaskValidationsCollectionMetadata)) {
          saver.SaveChild(this, TaskValidationsCollectionMetadata, TaskValidations);
        }
        if (saver.ShouldSave(this, WidgetsCollectionMetadata)) {
          saver.SaveCacheableChildren(this, WidgetsCollectionMetadata, Widgets, Widgets.Count);
        }
        if (saver.ShouldSave(this, InteractionScriptCollectionMetadata)) {
          saver.SaveChild(this, InteractionScriptCollectionMetadata, InteractionScript);
        }
      }

      protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
        return visitor.OnEnter(this);
      }

      protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
        visitor.OnExit(this);
      }

      /// <summary>
      /// After the base handling, changes to the widget collection are forwarded to
      /// OnWidgetCollectionUpdated.
      /// </summary>
      protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
        base.InnerOnAfterCollectionUpdate(collection, reason);


        if (collection == WidgetsCollectionMetadata) {
          this.OnWidgetCollectionUpdated(reason);
        }
      }

      /// <summary>
      /// After a merge, raises a property update for each scalar property that the merge actually
      /// set, so listeners observe the merged values.
      /// </summary>
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
        base.CallEventsForMergedProperties(wasSet);

        if (wasSet(TitlePropertyMetadata)) {
          OnPropertyUpdate(TitlePropertyMetadata);
        }
        if (wasSet(AutoAdvancePropertyMetadata)) {
          OnPropertyUpdate(AutoAdvancePropertyMetadata);
        }
        if (wasSet(ShowInTaskListPropertyMetadata)) {
          OnPropertyUpdate(ShowInTaskListPropertyMetadata);
        }
        if (wasSet(ShowAsInfoTaskPropertyMetadata)) {
          OnPropertyUpdate(ShowAsInfoTaskPropertyMetadata);
        }
      }

      /// <summary>
      /// For each scalar property, either copies the matched foreign task's value with
      /// SetReason.Merge or adds the property to skippedProperties when the match says to skip it.
      /// Callers can then tell which values were left untouched.
      /// </summary>
      internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
        base.MergeRegularProperties(skippedProperties);

        Task foreignEObject = (Task)Match.ForeignObject;
        if (Match.SkipProperty(TitlePropertyMetadata)) {
          skippedProperties.Add(TitlePropertyMetadata);
        } else {
          SetTitle(foreignEObject.Title, SetReason.Merge);
        }
        if (Match.SkipProperty(AutoAdvancePropertyMetadata)) {
          skippedProperties.Add(AutoAdvancePropertyMetadata);
        } else {
          SetAutoAdvance(foreignEObject.AutoAdvance, SetReason.Merge);
        }
        if (Match.SkipProperty(ShowInTaskListPropertyMetadata)) {
          skippedProperties.Add(ShowInTaskListPropertyMetadata);
        } else {
          SetShowInTaskList(foreignEObject.ShowInTaskList, SetReason.Merge);
        }
        if (Match.SkipProperty(ShowAsInfoTaskPropertyMetadata)) {
          skippedProperties.Add(ShowAsInfoTaskPropertyMetadata);
        } else {
          SetShowAsInfoTask(foreignEObject.ShowAsInfoTask, SetReason.Merge);
        }
      }

      /// <summary>
      /// Always returns false, so this hook never excludes the task.
      /// </summary>
      protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
        return false;
      }

      /// <summary>
      /// The task enters scope as a TaskScopeEntry and builds its top-level scope cache with
      /// TaskScopeCache.
      /// </summary>
      public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
        return new TaskScopeEntry(parent, context, this);
      }

      protected override ScopeCache CreateTopLevelScopeEntriesCache() {
        return new TaskScopeCache(this);
      }

      /// <summary>
      /// An imported or merged task that has no interaction script gets one created with this task
      /// as its parent. This happens before the base refresh runs.
      /// </summary>
      protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, global::ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
          if (InteractionScript == null) {
            new InteractionScript(this);
          }
        }
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        // A change to the title or the info-task flag bumps the preview generation of this task
        // and of the objects that refer to it.
        if (wasSet(TitlePropertyMetadata) || wasSet(ShowAsInfoTaskPropertyMetadata)) {
          IncreasePreviewGeneration(ContentObjectChangeType.Self);
          IncreaseReferersPreviewGeneration();
        }
      }

      /// <summary>
      /// Outside merges, keeps the title following the name unless it was edited by hand. Example:
      /// renaming "MyStep" to "NextStep" replaces the title only if it is empty or still equals
      /// ToLabel("MyStep"). A different, typed title is kept.
      /// </summary>
      protected override void InnerOnBeforeNameChange(String oldName, String newName, SetReason reason) {
        base.InnerOnBeforeNameChange(oldName, newName, reason);

        if (reason != SetReason.Merge) {
          // First naming (old name empty) fills the title only when none exists yet.
          if (StringUtils.IsEmpty(oldName)) {
            if (StringUtils.IsEmpty(Title)) {
              Title = StringUtils.ToLabel(newName);
            }
          } else {
            if (StringUtils.IsEmpty(Title) || Title == StringUtils.ToLabel(oldName)) {
              Title = StringUtils.ToLabel(newName);
            }
          }
        }
      }

      /// <summary>
      /// Built on first access without its own lock. PropertyCollection calls it from inside its
      /// lock.
      /// </summary>
      protected override List<IPropertyDescriptor> SpecificPropertyCollection {
        get {
          if (specificProperties == null) {
            specificProperties = new List<IPropertyDescriptor>() {
                TitlePropertyDescriptor,
                AutoAdvancePropertyDescriptor,
                ShowInTaskListPropertyDescriptor,
                ShowAsInfoTaskPropertyDescriptor,
                new ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters, "OutputParameters"),
                new ChildrenWrapperPropertyDescriptor(CollectionIndex.Preparation, "Preparation"),
                new ChildrenWrapperPropertyDescriptor(CollectionIndex.TaskValidations, "TaskValidations"),
                new ChildrenWrapperPropertyDescriptor(CollectionIndex.Widgets, "Widgets"),
                new ChildrenWrapperPropertyDescriptor(CollectionIndex.InteractionScript, "InteractionScript"),
              };
          }
          return specificProperties;
        }
      }

      protected override List<IPropertyDescriptor> PropertyCollection {
        get {
          // Locking on the type object guards the shared static lists while they are built for the
          // first time.
          lock (typeof(Task)) {
            if (inheritedProperties == null) {
              inheritedProperties = new List<IPropertyDescriptor>()
                {
                  Nodes.AbstractContentNode.NamePropertyDescriptor,
                };
            }
            if (propertyCollection == null) {
              propertyCollection = new List<IPropertyDescriptor>();
              propertyCollection.AddRange(inheritedProperties);
              propertyCollection.AddRange(SpecificPropertyCollection);
              // The combined list holds Name followed by the specific descriptors, and
              // CustomizePropertiesOrder then rearranges it once before it is cached.
              CustomizePropertiesOrder(propertyCollection);
            }
            return propertyCollection;
          }
        }
      }

      public override CombinedWebStyleSheet ApplicableStyleSheet {
        get { return CombinedWebStyleSheet.Empty; }
      }

      protected override CollectionMetadata GetWidgetsCollectionMetadata() {
        return WidgetsCollectionMetadata;
      }

      /// <summary>
      /// A null context never excludes the task, and a context inside this task always does.
      /// Otherwise the task is excluded exactly when it has no output parameters.
      /// </summary>
      public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
        if (context == null) {
          return false;
        }

        if (context.IsChildOf(this)) {
          return true;
        }

        return Collections.IsEmpty(OutputParameters);
      }

      /// <summary>
      /// True when at least one SubTasksContainer is a direct child of this task.
      /// </summary>
      public bool IsMultiTask {
        get {
          return this.GetDirectChildrenOfType<TutorialWidgets.SubTasksContainer>().Any();
        }
      }

      /// <summary>
      /// A multi-task counts as having validations even when its TaskValidations child is null.
      /// </summary>
      public bool HasValidations {
        get {
          return TaskValidations != null || IsMultiTask;
        }
      }

      /// <summary>
      /// True only for a task under an AbstractTutorial whose single link targets an End node. No
      /// links yields false, and more than one link makes SingleOrDefault throw
      /// InvalidOperationException.
      /// </summary>
      public bool IsLastTask {
        get {
          if(!(Parent is AbstractTutorial)) {
            return false;
          }

          AbstractLink taskValidation = this.Links.SingleOrDefault();
          return taskValidation != null && taskValidation.TargetNode is Nodes.End;
        }
      }

      /// <summary>
      /// Picks the advance button text. A last task that is also the result of
      /// FirstIfSingleOrDefault over the ordered tasks gets CLOSE, and any other last task gets
      /// FINISH. A task with validations that is not shown as info gets HELP, and everything else
      /// gets NEXT.
      /// </summary>
      public string AdvanceLabel {
        get {
          if (IsLastTask) {
            bool isFirstTask = ((AbstractTutorial)Parent).GetAllTasksInOrder().FirstIfSingleOrDefault() == this;
            return isFirstTask ? "CLOSE" : "FINISH";
          } else if (HasValidations && !ShowAsInfoTask) {
            return "HELP";
          } else {
            return "NEXT";
          }
        }
      }

      /// <summary>
      /// When choosing the icon, the info-task flag takes precedence over the multi-task check, and
      /// the base icon is the fallback.
      /// </summary>
      public override Icon Icon {
        get {
          if (ShowAsInfoTask) {
            return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/InfoTask.ico");
          } else if(IsMultiTask) {
            return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/MultiTask.ico");
          } else {
            return base.Icon;
          }
        }
      }

      IPreparationFlow IObjectWithPreparation.Preparation {
        get { return Preparation; }
      }

      void IObjectWithPreparation.CreatePreparation() {
        new TaskPreparation(this);
      }

      /// <summary>
      /// Adds warnings for validations on a multi-task, a task with no widgets, an info task whose
      /// preparation has Pointer children, and a task with validations that auto-advances while
      /// shown as info.
      /// </summary>
      protected override void InnerVerifyNode(Action<VerifyMessage> addMessage) {
        base.InnerVerifyNode(addMessage);
        if (IsMultiTask && TaskValidations != null) {
          addMessage(new VerifyMessage(TaskValidations, VerifyMessageId.TasksWithSubTaskCanNotHaveValidations, DisplayName));
        }
        if (Collections.IsEmpty(Widgets)) {
          addMessage(new VerifyMessage(this, VerifyMessageId.EmptyTask));
        };
        if (ShowAsInfoTask && Preparation != null && Preparation.GetDirectChildrenOfType<Pointer>().Any()) {
          addMessage(new VerifyMessage(this, VerifyMessageId.InfoTasksShouldOnlyHaveOnHoverPointer, DisplayName));
        }
        if (HasValidations && AutoAdvance && ShowAsInfoTask) {
          addMessage(new VerifyMessage(this, VerifyMessageId.AutoAdvanceTasksShouldNotLookAsInfoTasks, DisplayName));
        }
      }

      /// <summary>
      /// Only the root folder (empty folder name) lists the task's SubTask descendants. Any named
      /// folder yields nothing.
      /// </summary>
      public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, MergeContext context) {
        if (StringUtils.IsEmpty(folderName)) {
          return this.GetAllChildrenOfType<TutorialWidgets.SubTask>().Cast<AbstractObject>();
        }
        return Enumerable.Empty<AbstractObject>();
      }

      /// <summary>
      /// AutoAdvance is offered to the user only while the task has validations. Other properties
      /// follow the base rule.
      /// </summary>
      internal override bool PropertyIsUserVisible(PropertyDescriptor prop) {
        if (prop == AutoAdvancePropertyDescriptor) {
          return HasValidations;
        }
        return base.PropertyIsUserVisible(prop);
      }

      /// <summary>
      /// Creating or updating validations or widgets while the task still has no validations sets
      /// AutoAdvance to true.
      /// </summary>
      protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
        base.OnAfterCollectionUpdate(collection, reason);
        if (collection.IsOneOf(TaskValidationsCollectionMetadata, WidgetsCollectionMetadata) && reason.IsOneOf(UpdateReason.ChildCreated, UpdateReason.ChildUpdated) && !HasValidations) {
          AutoAdvance = true;
        }
      }

      /// <summary>
      /// When ShowAsInfoTask was set, every Pointer descendant has its self-verify cache
      /// invalidated so that its verification is recomputed.
      /// </summary>
      internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, global::ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
        base.RefreshState(reason, wasSet, additionalDataGetter);
        if (wasSet(ShowAsInfoTaskPropertyMetadata)) {
          this.GetAllChildrenOfType<Pointer>().Apply(pointer =>
            {
              pointer.InvalidateSelfVerifyCache();
            }
          );
        }
      }
    }
  }
}
