/*
 * Gives the web screen node its change-tracked property setters and adapts it to the public
 * screen, mobile-screen and signature interfaces. Each setter first normalizes the incoming value
 * where needed, does nothing when the result equals the stored field, and otherwise records an
 * undo step, writes the field and raises a property update, all inside a write lock that a finally
 * block releases. The interface members mostly forward to the node's own properties, so writes
 * made through an interface pass through the same setters. Child collections are exposed through
 * wrapper sequences and collections, and the Create members build new children owned by this
 * screen from a name and a converted key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Data;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Logic;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using URLStructure = BridaNia.Model.Enumerations.URLStructure;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using static BridaNia.Model.Enumerations.CultureExtensions;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class WebScreen : NRNodes.AbstractWebInteractiveContentNode, IFlowNode, IScreen, IScreenSignature, IMobileScreen, IMobileScreenSignature
        {
            /// <summary>
            /// Wrapper fields handed by reference to GetPermissions and GetTargets and kept on the
            /// screen between calls.
            /// </summary>
            private API.CollectionOfModelObjects<Permission, IRoleSignature> permissionsWrapper;
            private API.CollectionOfModelObjects<AbstractLink, IUIFlowNode> targetsWrapper;
            /// <summary>
            /// Created on the first RequiredScripts read and reused after that.
            /// </summary>
            private API.CollectionOfModelObjects<ScriptDependency, IScriptSignature> requiredScriptsWrapper;
            #region Public Members - Constructors

            /// <summary>
            /// Newlines are normalized rather than removed, so a description can keep several
            /// lines; the comparison sees the normalized value, so an input that normalizes to the
            /// stored text leaves the node untouched.
            /// </summary>
            private void SetDescription(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndNormalizeNewLines();

                // Don't modify the value if the new value is the same
                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Recorded before the assignment, while the getter still returns the old
                        // value.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        // Runs even when the undo record or the notification throws, so this
                        // setter never leaves the write lock held.
                        ExitWriteLock();
                    }
                }
            }

            partial void SetTitle(string value, SetReason reason)
            {
                // Unlike the description, newlines are removed here, so a multi-line input becomes
                // a single-line title before it is compared.
                value = value.FixEmptyStringAndRemoveNewLines();

                // Don't modify the value if the new value is the same
                if (_title != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _titleGetter, _titleSetter, TitlePropertyDescriptor.PropertyCSharpType);
                        _title = value;
                        OnPropertyUpdate(TitlePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Comparison uses the expression's != operator; SkipPropertyUpdate can suppress the
            /// notification for the given value, while the undo step and the assignment still
            /// happen.
            /// </summary>
            private void SetTitleExpression(AbstractExpression value, SetReason reason)
            {
                // Don't modify the value if the new value is the same
                if (_titleExpression != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _titleExpressionGetter, _titleExpressionSetter, TitleExpressionPropertyDescriptor.PropertyCSharpType);
                        _titleExpression = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(TitleExpressionPropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Arrays are compared by reference, so a new array holding identical bytes is still
            /// recorded as a change and notified.
            /// </summary>
            partial void SetImage(byte[] value, SetReason reason)
            {
                // Don't modify the value if the new value is the same
                if (_image != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                        _image = value;
                        OnPropertyUpdate(ImagePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Setting the current value again leaves the undo history and listeners untouched, as
            /// in the other setters.
            /// </summary>
            partial void SetCustomURL(bool value, SetReason reason)
            {
                // Don't modify the value if the new value is the same
                if (_customURL != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _customURLGetter, _customURLSetter, CustomURLPropertyDescriptor.PropertyCSharpType);
                        _customURL = value;
                        OnPropertyUpdate(CustomURLPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Page names get the same newline removal as titles before the comparison.
            /// </summary>
            partial void SetPageName(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();

                // Don't modify the value if the new value is the same
                if (_pageName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _pageNameGetter, _pageNameSetter, PageNamePropertyDescriptor.PropertyCSharpType);
                        _pageName = value;
                        OnPropertyUpdate(PageNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Enum values compare by value, so only a different member records an undo step.
            /// </summary>
            partial void SetURLStructure(BridaNia.Model.Implementation.Enumerations.URLStructure value, SetReason reason)
            {
                // Don't modify the value if the new value is the same
                if (_urlStructure != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _urlStructureGetter, _urlStructureSetter, URLStructurePropertyDescriptor.PropertyCSharpType);
                        _urlStructure = value;
                        OnPropertyUpdate(URLStructurePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Also reached through IScreen.Public, so interface writes share the undo and
            /// notification path.
            /// </summary>
            partial void SetPublic(bool value, SetReason reason)
            {
                // Don't modify the value if the new value is the same
                if (_public != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
                        _public = value;
                        OnPropertyUpdate(PublicPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Public Members - Public Properties

            public string Description
            {
                get
                {
                    return _description;
                }
                set
                {
                    // Goes through SetDescription, so writes made through IScreen.Description are
                    // normalized and undoable too.
                    SetDescription(value, SetReason.PropertyChanged);
                }
            }

            public sealed override NRNodes.AbstractWebInteractiveContentNodeKind AbstractWebInteractiveContentNodeKind
            {
                get
                {
                    // Returns the shared Instance of the generic kind parameterized by
                    // WebScreen.Kind, so every web screen reports the same kind object.
                    return NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebScreen.Kind>.Instance;
                }
            }

            #endregion

            #region IFlowNode
            
            /// <summary>
            /// A new wrapper is built on each read from a delegate that returns Metadata and an
            /// identity projection, since each AbstractMetadata already implements IMetadata.
            /// </summary>
            ISequence<IMetadata> IFlowNode.Metadata => 
                new API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            
            /// <summary>
            /// Falls back to an empty sequence when the screen has no text resources object, so
            /// this member never returns null.
            /// </summary>
            IEnumerable<ITextResource> IFlowNode.TextResources =>
                TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            
            /// <summary>
            /// Passes a null key, unlike the other Create members, which convert a key supplied by
            /// the caller.
            /// </summary>
            T IFlowNode.CreateMetadata<T>(string name, string managedBy) => 
                API.ModelFactory.Create<T>(this, null, name, managedBy);
            
            /// <summary>
            /// The API culture enum is turned into a CultureInfo before delegating.
            /// </summary>
            void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
                => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            void IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
                => CreateOrUpdateTranslationBehavior(id, behavior);
            #endregion

            #region IScreen
    
            string IScreen.CreatedBy
            {
                get => CreatedBy;
                set => CreatedBy = value;
            }

            string IScreen.Description
            {
                get => Description;
                set => Description = value;
            }

            Byte[] IScreen.Icon
            {
                get => Image;
                set => Image = value;
            }

            string IScreen.LastMergedBy
            {
                get => LastMergedBy;
                set => LastMergedBy = value;
            }

            DateTime IScreen.LastMergedDate
            {
                get => LastMergedDate;
                set => LastMergedDate = value;
            }

            string IScreen.LastModifiedBy
            {
                get => LastModifiedBy;
                set => LastModifiedBy = value;
            }

            DateTime IScreen.LastModifiedDate
            {
                get => LastModifiedDate;
                set => LastModifiedDate = value;
            }

            bool IScreen.Public
            {
                get => Public;
                set => Public = value;
            }

            /// <summary>
            /// Exposes the permission children as role signatures through the permissions wrapper.
            /// </summary>
            ICollection<IRoleSignature> IScreen.Roles => GetPermissions(ref permissionsWrapper);

            /// <summary>
            /// Built fresh on each access; the identity projection works because
            /// SerializableInputParameter implements the public input-parameter interface.
            /// </summary>
            ISequence<global::BridaNia.Model.IInputParameter> IScreen.InputParameters => new API.SequenceOfModelObjects<global::BridaNia.Model.IInputParameter, Variables.SerializableInputParameter>(() => InputParameters, c => c);

            ISequence<ILocalVariable> IScreen.LocalVariables => new API.SequenceOfModelObjects<ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c);

            ISequence<global::BridaNia.Model.UI.IWidget> IScreen.Widgets => new API.SequenceOfModelObjects<global::BridaNia.Model.UI.IWidget, NRWebWidgets.AbstractTopLevelWidget>(() => Widgets, c => c);
            
            /// <summary>
            /// Creates the parameter with this screen as its owner, converting the caller's key
            /// with ToObjectKey.
            /// </summary>
            BridaNia.Model.IInputParameter IScreen.CreateInputParameter(string name, BridaNia.Model.IKey key)
                => new Variables.SerializableInputParameter(this, AbstractObject.ToObjectKey(key), name);
            
            ILocalVariable IScreen.CreateLocalVariable(string name, BridaNia.Model.IKey key)
                => new Variables.LocalVariable(this, AbstractObject.ToObjectKey(key), name);
            
            T IScreen.CreateWidget<T>(string name, BridaNia.Model.IKey key)
                => API.ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);
            
            #endregion

            #region IScreenSignature
            string IScreenSignature.CreatedBy => CreatedBy;
            
            string IScreenSignature.Description => Description;
            
            Byte[] IScreenSignature.Icon => Image;
            
            string IScreenSignature.LastMergedBy => LastMergedBy;
            
            DateTime IScreenSignature.LastMergedDate => LastMergedDate;
            
            string IScreenSignature.LastModifiedBy => LastModifiedBy;
            
            DateTime IScreenSignature.LastModifiedDate => LastModifiedDate;
            
            string IScreenSignature.Name
            {
                get => Name;
                set => SetName(value);
            }
            
            /// <summary>
            /// OfType skips any parameter that does not implement IInputParameterSignature, without
            /// throwing.
            /// </summary>
            IEnumerable<IInputParameterSignature> IScreenSignature.InputParameters => 
                InputParameters.OfType<IInputParameterSignature>();
            #endregion

            #region IMobileScreen

            bool IMobileScreen.CustomURL
            {
                get => CustomURL;
                set => CustomURL = value;
            }

            string IMobileScreen.PageName
            {
                get => PageName;
                set => PageName = value;
            }

            /// <summary>
            /// Targets are exposed as IUIFlowNode through the wrapper field handed by reference to
            /// GetTargets.
            /// </summary>
            ICollection<IUIFlowNode> IMobileScreen.Targets => this.GetTargets<IUIFlowNode>(ref targetsWrapper);

            /// <summary>
            /// Reads the title expression rather than the plain-text Title field.
            /// </summary>
            IExpression IMobileScreen.Title => TitleExpression;
            
            /// <summary>
            /// Passes the string to SetTitleExpression, not to SetTitle.
            /// </summary>
            void IMobileScreen.SetTitle(string value) => SetTitleExpression(value);
            
            URLStructure IMobileScreen.URLStructure
            {
                // The two URLStructure enums are converted by cast, which maps by underlying
                // numeric value, so both enums must keep matching member values for a round trip
                // to hold.
                get => (BridaNia.Model.Enumerations.URLStructure)URLStructure;
                set => URLStructure = (BridaNia.Model.Implementation.Enumerations.URLStructure)value;
            }

            /// <summary>
            /// OfType drops any data action that does not implement IDataAction instead of failing.
            /// </summary>
            IEnumerable<IDataAction> IMobileScreen.DataActions => DataActions.OfType<IDataAction>();

            IUILifeCycleEvent IMobileScreen.OnDestroy => OnDestroy;

            IUILifeCycleEvent IMobileScreen.OnInitialize => OnInitialize;

            IUILifeCycleEvent IMobileScreen.OnReady => OnReady;

            IUILifeCycleEvent IMobileScreen.OnRender => OnRender;

            /// <summary>
            /// Only client actions that implement IScreenAction are listed; the rest are filtered
            /// out.
            /// </summary>
            IEnumerable<IScreenAction> IMobileScreen.ScreenActions => ClientActions.OfType<IScreenAction>();

            ISequence<IMobileWidget> IMobileScreen.Widgets => new API.SequenceOfModelObjects<IMobileWidget, NRWebWidgets.AbstractTopLevelWidget>(() => Widgets, c => c);
            
            /// <summary>
            /// The new flow is created with this screen as its parent and the caller's key
            /// converted.
            /// </summary>
            IDataAction IMobileScreen.CreateDataAction(string name, BridaNia.Model.IKey key)
                => new NRFlows.DataScreenActionFlow(this, AbstractObject.ToObjectKey(key), name);
            
            IScreenAction IMobileScreen.CreateScreenAction(string name, BridaNia.Model.IKey key)
                => new NRFlows.ClientScreenActionFlow(this, AbstractObject.ToObjectKey(key), name);
            
            T IMobileScreen.CreateWidget<T>(string name, BridaNia.Model.IKey key)
                => API.ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);

            #endregion

            #region IMobileScreenSignature
            string IMobileScreenSignature.PageName => PageName;

            URLStructure IMobileScreenSignature.URLStructure => (BridaNia.Model.Enumerations.URLStructure)URLStructure;
            #endregion

            #region IWebScreenSignature

            string IScreen.StyleSheet
            {
                // Yields null when the style sheet has no CSS source, because of the
                // null-conditional call.
                get => StyleSheet.CssSource ?.GetText();
                // Stores through SetCorrectCssSource rather than assigning CssSource directly.
                set => StyleSheet.SetCorrectCssSource(value);
            }

            /// <summary>
            /// ??= builds the wrapper on the first read and returns the same instance afterwards;
            /// its delegates read ScriptDependencies, map each entry to its script, and wrap an
            /// added script in a new ScriptDependency owned by this screen. The cast to
            /// AbstractScript throws InvalidCastException for any other IScriptSignature
            /// implementation.
            /// </summary>
            ICollection<IScriptSignature> IMobileScreen.RequiredScripts
                => requiredScriptsWrapper ??= new API.CollectionOfModelObjects<ScriptDependency, IScriptSignature>(
                    () => ScriptDependencies,
                    d => d.Dependency,
                    item => new ScriptDependency(this) { Dependency = (AbstractScript) item});


            /// <summary>
            /// Hands the entity swap to the API service implementation, with this screen as the
            /// scope.
            /// </summary>
            void IScreen.ReplaceEntity(IEntitySignature oldEntity, IEntitySignature newEntity)
                => API.V1.ESpaceServicesImplementation.ReplaceEntity(this, oldEntity, newEntity);
            #endregion
        }

        public partial class WebScreen
        {
            IScreenAggregate IMobileScreen.CreateScreenAggregate(bool isClientSide, string name, IKey key)
            {
                // isClientSide is passed on to the new data set, which is created with this screen
                // as its parent.
                return new WebScreenDataSet(this, AbstractObject.ToObjectKey(key), name, isClientSide);
            }

            /// <summary>
            /// Cast, unlike the OfType calls above, throws InvalidCastException when any data set
            /// does not implement IScreenAggregate.
            /// </summary>
            IEnumerable<IScreenAggregate> IMobileScreen.ScreenAggregates => ScreenDataSets.Cast<IScreenAggregate>();
        }
    }
}
