/*
 * Models one debugger variable as a tree node. It holds the latest value text, tracks whether the
 * value changed between updates, and builds the dotted names and server paths used to refresh it.
 * Values arrive through SetValue. When only a trimmed value is known, FullValue and Children call
 * the static ReevaluateVariable hook, which must be assigned first. Children are kept current by a
 * sweep: SetChildrenAsUnused clears the flags, SetValue and GetOrCreateChild set InUse, and
 * RemoveUnusedChildren drops whatever stayed unmarked. Create picks the subclass for each variable
 * source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.TestNodes;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.View.Debugger;

public class VariableContainer : BindableObject, ICommandTarget, IRecordable, IVariableContainer
{
    /// <summary>
    /// ForceFullEvaluation invokes it with 2 and Children with 1; while it is null those calls
    /// throw NullReferenceException.
    /// </summary>
    public static Action<VariableContainer, int> ReevaluateVariable;
    /// <summary>
    /// Copied into every container at construction and again by UpdateEvaluateGeneration.
    /// </summary>
    public static long CurrentEvaluateGeneration = -1;
    private bool wasTrimmed;
    private long evaluateGeneration;
    public const string NotEvaluatedValue = "(Not evaluated)";
    public const string NotAvailableValue = "(Unavailable)";
    public const string ObjectVariableValue = "(Object data type)";

    private readonly VariableContainerSource source;
    private readonly VariableContainer parent;
    private readonly ESpace eSpace;
    private string name;
    protected string shortValue;
    protected string fullValue;
    private bool valueChanged;
    private string fullUnescapedValue;
    private VariableType type;
    private AbstractObject obj;
    private Icon? icon;
    private string serverSideName; // Name/path for server transactions.

    private bool inUse;

    /// <summary>
    /// While this is true, the next SetValue only clears it and flags no change, so the first value
    /// after creation or Reset is never shown as changed.
    /// </summary>
    private bool isNew = true;
    /// <summary>
    /// By default no value counts as unavailable, so every value takes part in change detection.
    /// </summary>
    private Func<string, bool> isUnavailable = _ => false;
    public readonly IBaseAggregatorPresenter Aggregator;

    /// <summary>
    /// Set membership uses the Equals override below, which compares root path, path and source,
    /// not name.
    /// </summary>
    protected HashSet<VariableContainer> children = new HashSet<VariableContainer>();

    protected VariableContainer(IBaseAggregatorPresenter aggregator, ESpace eSpace, VariableContainerSource kind, Icon icon,
        AbstractObject obj, string name,
        string serverSideName)
    {
        Aggregator = aggregator;
        evaluateGeneration = CurrentEvaluateGeneration;

        parent = null;
        this.eSpace = eSpace;
        this.source = kind;
        this.name = name;
        this.serverSideName = serverSideName;

        this.icon = icon;
        this.obj = obj;
    }

    protected VariableContainer(VariableContainer parent, VariableContainerSource kind, string name,
        string serverSideName)
    {
        Aggregator = parent.Aggregator;
        evaluateGeneration = CurrentEvaluateGeneration;

        this.parent = parent;
        this.eSpace = parent.eSpace;
        this.source = kind;
        this.name = name;
        this.serverSideName = serverSideName;
    }

    public VariableContainerSource Source => source;

    public VariableContainer Parent => parent;

    public ESpace ESpace => eSpace;

    public string Name
    {
        get => name;
        set => name = value;
    }

    public string Value => shortValue;

    /// <summary>
    /// Each call of the returned function sends a telemetry event. It then explains the two
    /// placeholder values, or returns FullValue, which may trigger a reevaluation.
    /// </summary>
    public Func<string> ToolTip =>
        () =>
        {
            ITelemetryParameters telemetryParameters = new TelemetryParameters
            {
                { "obj", SSTelemetryHelpers.PrettyNamesOfObject(Object) }
            };
            SSTelemetry.SystemEvent.Debugger("Show variable value tooltip", Type.ToString(), telemetryParameters);
            switch (Value)
            {
                case NotEvaluatedValue:
                    return "Not evaluated since the value is not used in the application";
                case ObjectVariableValue:
                    return "Variables and parameters of Object data type can not be inspected";
                default:
                    return FullValue;
            }
        };

    public string FullValue
    {
        get
        {
            // A null fullValue means only a trimmed value is known, so the hook is asked to fill
            // it; whatever fullValue holds afterwards is returned.
            ForceFullEvaluation();
            return fullValue;
        }
    }

    public bool ValueChanged => valueChanged;

    /// <summary>
    /// Cached until SetValue or ClearValue resets it; the Replace turns each doubled quote into a
    /// single one.
    /// </summary>
    public string FullUnescapedValue => fullUnescapedValue ??
                                        (fullUnescapedValue = FullValue.WithoutSurroundingQuotes(new[] { '"', '#' }).Replace("\"\"", "\""));

    public VariableType Type
    {
        get => type;
        set
        {
            type = value;

            // A Text value has no structure, so children left from an earlier value are dropped.
            if (type == VariableType.Text)
                ClearChildren();
        }
    }

    public void ClearValue()
    {
        // Unlike Reset, this leaves isNew false, so the next SetValue compares against a null
        // short value and flags a change.
        shortValue = null;
        fullValue = null;
        valueChanged = false;
        fullUnescapedValue = null;
        children.Clear();

        Notify(this, o => o.Value);
        Notify(this, o => o.ValueChanged);
        Notify(this, o => o.ToolTip);
        Notify(this, o => o.NeedsExternalEditor);
    }

    public bool IsFullyEvaluated => fullValue != null;

    public void Reset()
    {
        // Makes the next SetValue act as a first value, so nothing is flagged as changed.
        isNew = true;
        children.Clear();
    }

    public Func<string, bool> IsUnavailable
    {
        get => isUnavailable;
        set => isUnavailable = value;
    }

    public virtual void SetValue(string value, bool wasTrimmed)
    {
        // Taken before any field changes, so the NeedsExternalEditor notification is raised only
        // when its result flips.
        bool previousExternalEditorValue = NeedsExternalEditor;
        this.wasTrimmed = wasTrimmed;

        value = value ?? string.Empty;

        // A Count of -1 inside a query result is shown as not evaluated instead of as a number.
        if (IsQueryCountOptimized(value))
            value = NotEvaluatedValue;

        string newShortValue = value;
        string newFullValue;
        // The sender already trimmed this value, so no full form is known and IsFullyEvaluated
        // stays false until a reevaluation supplies it.
        if (wasTrimmed)
        {
            newFullValue = null;
        }
        else
        {
            // A 100-character value gets a 79-character short form: its first 75 characters plus
            // three dots and a quote. The full value is kept, and wasTrimmed makes
            // NeedsExternalEditor true for Text.
            if (value.Length >= 75)
            {
                newShortValue = value.Substring(0, 75) + "...\"";
                this.wasTrimmed = true;
            }

            newFullValue = value;
        }

        if (isNew)
        {
            isNew = false;
        }
        else if (!valueChanged)
        {
            // Once set, valueChanged stays true until ClearValue. Nothing is compared when the old
            // or new short value is unavailable, and full values are compared only when both are
            // known.
            if (!IsUnavailable(shortValue) && !IsUnavailable(newShortValue))
            {
                if (shortValue != newShortValue)
                    valueChanged = true;
                else if (fullValue != null && newFullValue != null && fullValue != newFullValue)
                    valueChanged = true;
            }

            if (valueChanged)
                Notify(this, o => o.ValueChanged);
        }

        shortValue = newShortValue;
        fullValue = newFullValue;
        fullUnescapedValue = null;

        Notify(this, o => o.Value);
        Notify(this, o => o.ToolTip);

        if (NeedsExternalEditor != previousExternalEditorValue)
            Notify(this, o => o.NeedsExternalEditor);

        // Marks this variable as current, so RemoveUnusedChildren keeps it.
        InUse = true;
    }

    public void ForceFullEvaluation()
    {
        if (!IsFullyEvaluated)
            ReevaluateVariable(this, 2);
    }

    public AbstractObject Object => obj;

    public AbstractObject RootObject { get; set; } // Top-level object, if any.

    public Icon TryGetIcon(AbstractObject context)
    {
        // The scope lookup runs at most once, because a miss stores Icon.Empty. With no context
        // and no stored icon, Icon.Empty is returned and nothing is cached.
        if (!icon.HasValue && context != null)
        {
            ScopeEntry foundEntry = TryGetScopeEntry(context);
            icon = (foundEntry == null) ? Icon.Empty : foundEntry.Icon;
        }

        if (!icon.HasValue)
        {
            return Icon.Empty;
        }

        return icon.Value;
    }

    /// <summary>
    /// A server-side name wins; otherwise the parent's path is extended, so parent Path "Orders"
    /// and name "Count" give "Orders.Count".
    /// </summary>
    public virtual string Path =>
        serverSideName != null ? serverSideName : (parent != null) ? parent.Path + "." + name : name;

    public string FullName => (parent != null) ? parent.FullName + "." + name : name;

    /// <summary>
    /// Helper to prevent the formatting of local variable with a following . rightly
    /// </summary>
    public string DisplayName => FullName.Replace(".[", "[");

    public bool InUse
    {
        get => inUse;
        set => inUse = value;
    }

    public bool IsEvaluationDeferred { get; set; }

    /// <summary>
    /// A deferred variable reports children before any are fetched, so the tree can offer to expand
    /// it.
    /// </summary>
    public bool HasChildren => IsEvaluationDeferred || !children.IsEmpty();

    public IEnumerable<VariableContainer> Children
    {
        get
        {
            // Only the first read of a deferred variable asks for evaluation. The returned set is
            // the live collection, so children the hook adds appear in it.
            if (IsEvaluationDeferred)
            {
                IsEvaluationDeferred = false;
                ShouldEvaluateChildren = true;
                ReevaluateVariable(this, 1);
            }

            return this.children;
        }
    }

    IVariableContainer IVariableContainer.RootVariable => RootVariable;

    /// <summary>
    /// Follows parent links to the top; watch copies are built without a parent, so each is its own
    /// root.
    /// </summary>
    public VariableContainer RootVariable => parent == null ? this : parent.RootVariable;

    public static VariableContainer CreateReturnValueVariable(IBaseAggregatorPresenter aggregator, ESpace eSpace,
        string functionLeft)
    {
        return new ServerVariableContainer.FunctionReturn(aggregator, eSpace, functionLeft);
    }

    public static VariableContainer Create(IBaseAggregatorPresenter aggregator, ESpace eSpace, Icon icon, AbstractObject obj, string name,
        VariableContainerSource kind)
    {
        return Create(aggregator, eSpace, icon, obj, name, null, kind);
    }

    public static VariableContainer Create(IBaseAggregatorPresenter aggregator, ESpace eSpace, Icon icon, AbstractObject obj, string name,
        string serverSideName, VariableContainerSource kind)
    {
        // serverSideName is used only by the default branch; the other kinds build Path from Name
        // or from the model object.
        switch (kind)
        {
            case VariableContainerSource.ClientVariable:
                return new ClientVariable(aggregator, eSpace, icon, obj, name);
            case VariableContainerSource.SessionVariable:
                return new ServerVariableContainer.SessionVariable(aggregator, eSpace, icon, obj, name);
            case VariableContainerSource.SiteProperty:
                return new ServerVariableContainer.SiteProperty(aggregator, eSpace, icon, obj, name);
            case VariableContainerSource.Timer:
                return new ServerVariableContainer.Timer(aggregator, eSpace, icon, obj, name);
            default:
                return new ServerVariableContainer(aggregator, eSpace, kind, icon, obj, name, serverSideName);
        }
    }

    public void UpdateEvaluateGeneration()
    {
        evaluateGeneration = CurrentEvaluateGeneration;

        children.Apply(c => c.UpdateEvaluateGeneration());
    }

    public virtual VariableContainer AsWatchVariable()
    {
        return new Watch(this);
    }

    public virtual bool CanBeWatched => true;

    /// <summary>
    /// A Blob always needs the external editor. Text needs it when the shown value was shortened or
    /// has a line break.
    /// </summary>
    public bool NeedsExternalEditor =>
        Type == VariableType.Blob || (Type == VariableType.Text && (wasTrimmed || (shortValue != null && shortValue.Contains('\n'))));

    /// <summary>
    /// Site properties and timers exist only on the server.
    /// </summary>
    public bool IsAvailableClientSide => source != VariableContainerSource.SiteProperty && source != VariableContainerSource.Timer;

    public ObjectKey VariableKey => Object == null ? null : Object.Key;

    public ObjectKey RootObjectKey => RootObject == null ? null : RootObject.Key;

    public bool ShouldEvaluateChildren { get; set; }

    public override string ToString()
    {
        return FullName;
    }

    public override bool Equals(object obj)
    {
        // Containers are equal when root path, own path and source all match, whatever their names
        // or values.
        return obj is VariableContainer other && RootVariable.Path == other.RootVariable.Path &&
               Path == other.Path && source == other.source;
    }

    public override int GetHashCode()
    {
        return ((RootVariable?.Path ?? string.Empty).GetHashCode() ^ Path?.GetHashCode()) ?? 0 ^ source.GetHashCode();
    }

    public ScopeEntry TryGetScopeEntry(AbstractObject context)
    {
        // A missing scope is logged with the context's flags and this variable's name and value;
        // reading FullValue here can call ReevaluateVariable.
        if (context.Scope == null)
        {
            var contextData = "Context Information -> name: " + context.ToString();
            if (context.HasChildren)
            {
                contextData += " [HasChildren]";
            }
            if (context.IsReadOnly)
            {
                contextData += " [ReadOnly]";
            } 
            if (context.IsUserVisible)
            {
                contextData += " [UserVisible]";
            } 
            if (context.IsValid)
            {
                contextData += " [Valid]";
            }
            contextData += " | VariableValue information -> name: " + FullName + " value: " + FullValue;
            
            Aggregator.GetGeneralLogger().LogOperation("[ERROR] Context's scope is NULL", contextData, null);
        }
        // Looks up the full name with index brackets joined to their owner, as DisplayName does,
        // skipping functions.
        return context.Scope.Lookup(ScopeUtils.NormalizeIdentifier(FullName.Replace(".[", "["), false), ScopeLookupKind.NotFunction);
    }

    public void ClearChildren()
    {
        children.Clear();
    }

    public void AddChild(VariableContainer variable)
    {
        children.Add(variable);
    }

    public VariableContainer FirstChildWithName(string name)
    {
        return children.FirstOrDefault(c => c.Name == name);
    }

    public void RemoveUnusedChildren()
    {
        // ToArray snapshots the set because removing from a HashSet while enumerating it throws.
        // Unused children go before the recursion, so their subtrees go with them.
        children.Where(c => !c.inUse).ToArray().Apply(c => children.Remove(c));
        children.ToArray().Apply(c => c.RemoveUnusedChildren());
    }

    public void SetChildrenAsUnused()
    {
        // Clears the flag on every descendant but not on this container.
        children.Apply(child => child.InUse = false);
        children.Apply(c => c.SetChildrenAsUnused());
    }

    public virtual VariableContainer GetOrCreateChild(string name)
    {
        // The first child with this name is reused; otherwise the overridable CreateChild makes
        // one and it is added.
        VariableContainer child = FirstChildWithName(name);

        if (child == null)
        {
            child = CreateChild(name);
            AddChild(child);
        }

        // Marks the parent, not the child; the child is marked when its own SetValue runs.
        InUse = true;
        return child;
    }

    protected virtual VariableContainer CreateChild(string name)
    {
        return new VariableContainer(this, Source, name, null);
    }

    private bool IsQueryCountOptimized(string value) => Name == "Count" && value == "-1" && IsQueryResult;

    private bool IsQueryResult
    {
        get
        {
            // A variable is a query result when its own object is one of the three query kinds or
            // any ancestor is a query result.
            var parentIsQueryResult = Parent != null && Parent.IsQueryResult;

            if (parentIsQueryResult == false && !(obj is AbstractQuery) && !(obj is ExecuteQuery) &&
                !(obj is WebScreenDataSet)) return false;

            return true;
        }
    }

    ESpace ICommandTarget.OwnerESpace => null;

    /// <summary>
    /// A recording refers to a variable only to name it; a debugger variable is not a model object and cannot be
    /// deleted.
    /// </summary>
    void IRecordable.Delete()
    {
        throw new NotSupportedException("Debugger variable '" + FullName + "' cannot be deleted.");
    }

    internal class ClientVariable : VariableContainer
    {
        public ClientVariable(IBaseAggregatorPresenter aggregator, ESpace eSpace, Icon icon, AbstractObject obj, string name) : base(aggregator, eSpace,
            VariableContainerSource.ClientVariable, icon, obj, name, null)
        {
        }

        /// <summary>
        /// Client variables are addressed by the model object's name, so obj must not be null.
        /// </summary>
        public override string Path => obj.Name;
    }

    class Watch : VariableContainer
    {
        /// <summary>
        /// Same copy as ServerVariableContainer.Watch: FullName becomes the name and Path the
        /// server-side name of a new root.
        /// </summary>
        public Watch(VariableContainer v)
            : base(v.Aggregator, v.eSpace, v.Source, v.TryGetIcon(null), v.Object, v.FullName, v.Path)
        {
            DebugExtensions.MustBeTrue(v.CanBeWatched);
            this.IsEvaluationDeferred = v.HasChildren;
            RootObject = v.RootObject;
        }
    }
}
