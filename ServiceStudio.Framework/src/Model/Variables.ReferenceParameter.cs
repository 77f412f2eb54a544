/*
 * Extends the reference parameter with change-tracking fields for creator, last modifier and last
 * merger and their dates, and wires it into the model's visitors, parent-dependent actions and
 * property lookup. Each tracking setter follows one sequence: normalize the value where it is a
 * string, compare it with the stored field, and on a difference take the write lock, register an
 * undo change, assign the field and raise a property update. The two public date properties route
 * writes through these setters with SetReason.PropertyChanged. The descriptor list and the name
 * lookup both add the same five tracking descriptors on top of the base ones.
 */
using System.Linq;
using System;
using System.Collections.Generic;
#pragma warning disable 1591

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        [CodeGenDiagramSettingsCopyTarget(PasteAsReferenceElement = true, Subfolder = "ClientVariable.ReferenceParameter")]
        [CodeGenUsages]
        [CodeGenCheckChangesForMerges]
        [CodeGenClientContext]
        [CodeGenDisableExport]
        [CodeGenDiagramSettings(Default = "180, 80,120,36")]
        [CodeGenHasVerificationMessages("")]
        [CodeGenImportFlags(new[] { ""})]
        [CodeGen(PropertyMetadataGenerationMode = PropertyMetadataGenerationModeAttribute.Mode.Partial)]
        public sealed partial class ReferenceParameter : AbstractReferenceParameter
        {
            // Backing field for the Properties getter; it stays null until the first read fills
            // it.
            private IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> properties;
            // Every instance returns the same shared kind singleton, so kind checks can compare by
            // reference.
            public sealed override AbstractReferenceParameterKind AbstractReferenceParameterKind => AbstractReferenceParameterKind<Kind>.Instance;

            // Author and merge strings are normalized by FixEmptyStringAndRemoveNewLines before
            // comparison. A value that only differs in those respects then counts as unchanged and
            // records no undo step.
            private void SetCreatedBy(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // The comparison uses the normalized value, so two inputs that normalize to the
                // same string leave the field, the undo history and listeners untouched.
                if (_createdBy != value)
                {
                    // The write lock covers the undo registration, the assignment and the
                    // notification together, so no other writer can interleave between them.
                    EnterWriteLock(); try
                    {
                        // The undo change is registered before the assignment, while the getter
                        // still yields the previous value.
                        Undo.Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        _createdBy = value;
                        // Raised after the assignment, so handlers that read the property see the
                        // new value.
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally
                    {
                        // Released in finally, so an exception from the undo call or the
                        // notification does not leave the object write-locked.
                        ExitWriteLock();
                    }
                }
            }
            private void SetLastModifiedBy(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // Same normalize, compare, lock, undo, assign and notify sequence as SetCreatedBy,
                // applied to the last-modifier field.
                if (_lastModifiedBy != value)
                {
                    EnterWriteLock(); try
                    {
                        Undo.Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        _lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            // Dates are compared as-is, with no normalization. Any different DateTime value
            // records an undo step and raises an update.
            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                // DateTime equality compares ticks only. A UTC value and a local value with the
                // same ticks therefore count as equal here, and the write is skipped even though
                // their Kind differs.
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock(); try
                    {
                        Undo.Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        _lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            private void SetLastMergedBy(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // Same sequence as the other author setters, applied to the last-merger field.
                if (_lastMergedBy != value)
                {
                    EnterWriteLock(); try
                    {
                        Undo.Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            private void SetLastMergedDate(DateTime value, SetReason reason)
            {
                // Uses the same tick-only comparison as SetLastModifiedDate, so a value differing
                // only in Kind records nothing.
                if (_lastMergedDate != value)
                {
                    EnterWriteLock(); try
                    {
                        Undo.Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public DateTime LastModifiedDate
            {
                get
                {
                    return _lastModifiedDate;
                }

                set
                {
                    // External writes always go through the tracked setter and carry
                    // SetReason.PropertyChanged, so they are recorded for undo.
                    SetLastModifiedDate(value, SetReason.PropertyChanged);
                }
            }

            public DateTime LastMergedDate
            {
                get
                {
                    return _lastMergedDate;
                }

                set
                {
                    // Like LastModifiedDate, a write here goes through the tracked setter and
                    // becomes an undoable step.
                    SetLastMergedDate(value, SetReason.PropertyChanged);
                }
            }


            // The cast throws if the parent is not a Nodes.WebBlock.
            public new Nodes.WebBlock Parent => (Nodes.WebBlock) GetParent();

            public sealed override void Execute(ParentDependentAction action)
            {
                // Passes the typed WebBlock parent, so the action runs through the Parent cast and
                // fails the same way if the parent is of another type.
                action.Execute<ReferenceParameter>(Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: the call selects the visitor's ReferenceParameter overload
                // instead of a base-type overload.
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Lets a recursive visitor decide on entry how traversal continues for this
                // element.
                return visitor.OnEnter(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Paired with CallOnEnterOfVisitor, so the visitor sees the exit of this element
                // after its entry.
                visitor.OnExit(this);
            }

            // Cached on first read: base properties followed by the five author and merge tracking
            // descriptors.
            public override IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    // The list is built on the first read only. Later reads return the same array,
                    // so it reflects base.Properties as it was at that first read.
                    if (properties == null)
                    {
                        // ToArray materializes the concatenation once, so later reads do not
                        // re-enumerate base.Properties.
                        properties = base.Properties.Concat(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                        }).ToArray();
                    }
                    return properties;
                }
            }

            // Looks up the five tracking properties by descriptor name; any other name falls
            // through to the base lookup.
            public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // Names are matched with case-sensitive ordinal equality, so a name differing only
                // in letter case falls through to the base lookup.
                if (name == CreatedByPropertyDescriptor.Name)
                {
                    return CreatedByPropertyDescriptor;
                }
                else
                if (name == LastModifiedByPropertyDescriptor.Name)
                {
                    return LastModifiedByPropertyDescriptor;
                }
                else
                if (name == LastModifiedDatePropertyDescriptor.Name)
                {
                    return LastModifiedDatePropertyDescriptor;
                }
                else
                if (name == LastMergedByPropertyDescriptor.Name)
                {
                    return LastMergedByPropertyDescriptor;
                }
                else
                if (name == LastMergedDatePropertyDescriptor.Name)
                {
                    return LastMergedDatePropertyDescriptor;
                }
                // Any name not among the five tracking descriptors, including null, is resolved by
                // the base lookup.
                return base.GetPropertyByName(name);
            }


            // Returns every type unchanged, so no type is filtered out.
            public AbstractType FilterValidType(AbstractType type)
            {
                return type;
            }
        }
    }
}
