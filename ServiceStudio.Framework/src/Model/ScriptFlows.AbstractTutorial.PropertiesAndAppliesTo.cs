/*
 * Defines the editable properties of a tutorial model object, along with a sealed validation node
 * whose parent is a `Tutorial`. The five tutorial properties are name, description, window start
 * position, multiple-module flag and window title. Each property has a backing field, a
 * `PropertyMetadata` and a typed descriptor. The metadata instance is the key that binary
 * serialization, XML load and save, merge, and property-update events all use to pick a field.
 * Constructors set the name and the default values under the object's write lock, and the
 * deserializing constructor reads the fields back in the same order `Serialize` writes them.
 * Property lists are cached lazily: the full descriptor list per instance, and the ordered
 * collection in static fields shared by every subclass.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public abstract partial class AbstractTutorial : AbstractTaskFlow, IObjectWithDescription, IObjectWithWritableName
        {
            /// <summary>
            /// Per-instance cache for `Properties`; it stays null until first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// The three static caches hold one list each for all `AbstractTutorial` subclasses,
            /// because statics of this class are not per derived type.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Built once per instance: the base descriptors followed by the five tutorial
            /// descriptors in this fixed order, copied to an array so later reads reuse it. No lock
            /// is taken, so two threads reading it first may each build an array, and the last
            /// assignment wins.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties => properties ?? (properties = base.Properties.Concat(
                new PropertyDescriptor[]
                {
                    NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    TutorialWindowPositionPropertyDescriptor,
                    UsesMultipleESpacesPropertyDescriptor,
                    WindowTitlePropertyDescriptor
                }).ToArray());

            /// <summary>
            /// Matches the requested name with ordinal string equality against each local
            /// descriptor's `Name` and returns the first hit. Any other name, including null, falls
            /// through to the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                    return NamePropertyDescriptor;
                else if (name == DescriptionPropertyDescriptor.Name)
                    return DescriptionPropertyDescriptor;
                else if (name == TutorialWindowPositionPropertyDescriptor.Name)
                    return TutorialWindowPositionPropertyDescriptor;
                else if (name == UsesMultipleESpacesPropertyDescriptor.Name)
                    return UsesMultipleESpacesPropertyDescriptor;
                else if (name == WindowTitlePropertyDescriptor.Name)
                    return WindowTitlePropertyDescriptor;
                
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Runs the base checks first, so base messages come before this type's own.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // A description longer than 2000 is reported through `addMessage`.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            }

            #region Default property values

            /// <summary>
            /// Used as the enum descriptor's default and by `InitializeDefaultValues`; it is the
            /// enumeration's own `DefaultValue` member.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition TutorialWindowPositionDefaultValue => BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition.DefaultValue;
            /// <summary>
            /// Returned by the boolean descriptor's default delegate, so a new tutorial starts with
            /// the flag off.
            /// </summary>
            public bool UsesMultipleESpacesDefaultValue => false;

            #endregion

            #region Getters and setters

            /// <summary>
            /// These static delegate pairs read and write the backing fields directly, without
            /// going through the public properties or `SetName`.
            /// </summary>
            private static readonly Action<AbstractTutorial, string> _nameSetter = delegate(AbstractTutorial obj, string val)
            {
                obj._name = val;
            };
            private static readonly Func<AbstractTutorial, string> _nameGetter = delegate(AbstractTutorial obj)
            {
                return obj._name;
            };
            private static readonly Action<AbstractTutorial, string> _descriptionSetter = delegate(AbstractTutorial obj, string val)
            {
                obj._description = val;
            };
            private static readonly Func<AbstractTutorial, string> _descriptionGetter = delegate(AbstractTutorial obj)
            {
                return obj._description;
            };
            private static readonly Action<AbstractTutorial, BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition> _tutorialWindowPositionSetter = delegate(AbstractTutorial obj, BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition val)
            {
                obj._tutorialWindowPosition = val;
            };
            private static readonly Func<AbstractTutorial, BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition> _tutorialWindowPositionGetter = delegate(AbstractTutorial obj)
            {
                return obj._tutorialWindowPosition;
            };
            private static readonly Action<AbstractTutorial, bool> _usesMultipleESpacesSetter = delegate(AbstractTutorial obj, bool val)
            {
                obj._usesMultipleESpaces = val;
            };
            private static readonly Func<AbstractTutorial, bool> _usesMultipleESpacesGetter = delegate(AbstractTutorial obj)
            {
                return obj._usesMultipleESpaces;
            };
            private static readonly Action<AbstractTutorial, string> _windowTitleSetter = delegate(AbstractTutorial obj, string val)
            {
                obj._windowTitle = val;
            };
            private static readonly Func<AbstractTutorial, string> _windowTitleGetter = delegate(AbstractTutorial obj)
            {
                return obj._windowTitle;
            };
            /// <summary>
            /// One metadata object per property; the same instance is passed to `ShouldSerialize`,
            /// `ShouldSave`, the attribute loader, `SkipProperty` and `OnPropertyUpdate`, so
            /// replacing it changes how that property is found on every one of those paths.
            /// </summary>
            public static readonly PropertyMetadata WindowTitlePropertyMetadata = new PropertyMetadata("WindowTitle", null, false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false);
            public static readonly PropertyMetadata UsesMultipleESpacesPropertyMetadata = new PropertyMetadata("UsesMultipleESpaces", null, false, "false", true, false, false, false, false, false, false, false, false, false, false, false, false, false);
            public static readonly PropertyMetadata TutorialWindowPositionPropertyMetadata = new PropertyMetadata("TutorialWindowPosition", null, false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false);
            public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, "", true, false, false, false, true, false, false, false, false, false, false, false, false, false);

            
            
            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, "", false, false, false, false, false, true, false, false, false, false, false, true, false, false);

            #endregion

            #region Meta-data initialization

            /// <summary>
            /// The name descriptor writes through `SetName` rather than assigning a property, so
            /// edits made through the descriptor follow the same path as the constructors and
            /// merge. Its default delegate returns null, as do those of description and window
            /// title.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractTutorial> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractTutorial>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.String, "Name", "Name", null, null, false, false, false, true, true, false, false, delegate(ServiceStudio.Model.Interfaces.IObject obj)
            {
                return null;
            }, null), (AbstractTutorial o)=>NamePropertyMetadata, delegate(AbstractTutorial obj)
            {
                return obj.Name;
            }, delegate(AbstractTutorial obj, string val)
            {
                obj.SetName(val);
            });
            /// <summary>
            /// Built on `PropertyType.Html` with the same flag pattern as the window-title
            /// descriptor. Reads and writes go through the `Description` property, which
            /// `ValidateProperties` checks against the 2000 limit.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<AbstractTutorial> DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<AbstractTutorial>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Html, "Description", "Description", null, null, false, false, false, true, true, true, false, delegate(ServiceStudio.Model.Interfaces.IObject obj)
            {
                return null;
            }, null), (AbstractTutorial o)=>DescriptionPropertyMetadata, delegate(AbstractTutorial obj)
            {
                return obj.Description;
            }, delegate(AbstractTutorial obj, string val)
            {
                obj.Description = val;
            });
            /// <summary>
            /// The default delegate casts its `IObject` argument to `AbstractTutorial`, so it
            /// throws `InvalidCastException` if handed any other object type.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<AbstractTutorial, BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition> TutorialWindowPositionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<AbstractTutorial, BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.TutorialWindowPositionEnum, "TutorialWindowPosition", "Tutorial Window Start Position", null, null, false, false, false, true, true, false, false, delegate(ServiceStudio.Model.Interfaces.IObject obj)
            {
                return ((AbstractTutorial)obj).TutorialWindowPositionDefaultValue;
            }, null), (AbstractTutorial o)=>TutorialWindowPositionPropertyMetadata, delegate(AbstractTutorial obj)
            {
                return obj.TutorialWindowPosition;
            }, delegate(AbstractTutorial obj, BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition val)
            {
                obj.TutorialWindowPosition = val;
            });
            /// <summary>
            /// Its default comes from `UsesMultipleESpacesDefaultValue`, so a subclass overriding
            /// nothing reports false as the default.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<AbstractTutorial> UsesMultipleESpacesPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<AbstractTutorial>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Boolean, "UsesMultipleESpaces", "Uses Multiple modules", null, null, false, false, false, true, true, false, false, delegate(ServiceStudio.Model.Interfaces.IObject obj)
            {
                return ((AbstractTutorial)obj).UsesMultipleESpacesDefaultValue;
            }, null), (AbstractTutorial o)=>UsesMultipleESpacesPropertyMetadata, delegate(AbstractTutorial obj)
            {
                return obj.UsesMultipleESpaces;
            }, delegate(AbstractTutorial obj, bool val)
            {
                obj.UsesMultipleESpaces = val;
            });
            /// <summary>
            /// Unlike the others, this descriptor passes an extra trailing `false` argument to the
            /// `StringPropertyDescriptor` constructor.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractTutorial> WindowTitlePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractTutorial>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Text, "WindowTitle", "WindowTitle", null, null, false, false, false, true, true, true, false, delegate(ServiceStudio.Model.Interfaces.IObject obj)
            {
                return null;
            }, null), (AbstractTutorial o)=>WindowTitlePropertyMetadata, delegate(AbstractTutorial obj)
            {
                return obj.WindowTitle;
            }, delegate(AbstractTutorial obj, string val)
            {
                obj.WindowTitle = val;
            },false);

            /// <summary>
            /// Called only from the two naming constructors while the write lock is held. It
            /// replaces a value only when it still holds the untouched state: the enum's
            /// `DefaultValue` member for the position, or false for the flag.
            /// </summary>
            private void InitializeDefaultValues()
            {
                // A position already set to anything other than `DefaultValue` is kept.
                if (TutorialWindowPosition == BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition.DefaultValue) { TutorialWindowPosition = TutorialWindowPositionDefaultValue; }
                if (!UsesMultipleESpaces) { UsesMultipleESpaces = UsesMultipleESpacesDefaultValue; }
            }

            #endregion

            #region Constructors/Destructors

            /// <summary>
            /// Takes the write lock so the name and the defaults are applied as one step. The
            /// `finally` releases the lock even if `SetName` throws.
            /// </summary>
            protected AbstractTutorial(AbstractObject parent, string name)
                : base(parent)
            {
                this.EnterWriteLock();
                try
                {
                    SetName(name);
                    this.InitializeDefaultValues();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only construction sets neither a name nor defaults.
            /// </summary>
            protected AbstractTutorial(ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Same sequence as the parent-and-name constructor, with the object key passed to the
            /// base.
            /// </summary>
            protected internal AbstractTutorial(AbstractObject parent, ObjectKey key, string name)
                : base(parent, key)
            {
                this.EnterWriteLock();
                try
                {
                    SetName(name);
                    this.InitializeDefaultValues();
                }
                finally
                {
                  this.ExitWriteLock();
                }
            }

            #endregion

            #region Deserialization

            /// <summary>
            /// The base reads its own data first, then the five fields are read in exactly the
            /// order `Serialize` writes them. Reordering either method without the other shifts
            /// every later value into the wrong field.
            /// </summary>
            protected AbstractTutorial(IUndoDeserializer reader)
                : base(reader)
            {
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read<BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition>(out _tutorialWindowPosition);
                reader.Read(out _usesMultipleESpaces);
                reader.Read(out _windowTitle);
            }

            #endregion

            #region Serialization

            /// <summary>
            /// Each field is written only when the writer accepts its metadata, after the base has
            /// written its own part.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                    writer.Write(_name);
                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                    writer.Write(_description);
                if (writer.ShouldSerialize(TutorialWindowPositionPropertyMetadata))
                    writer.Write(_tutorialWindowPosition);
                if (writer.ShouldSerialize(UsesMultipleESpacesPropertyMetadata))
                    writer.Write(_usesMultipleESpaces);
                if (writer.ShouldSerialize(WindowTitlePropertyMetadata))
                    writer.Write(_windowTitle);
            }

            /// <summary>
            /// Assigns the backing fields directly rather than going through the properties or
            /// `SetName`.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _tutorialWindowPosition = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.TutorialWindowPosition>(TutorialWindowPositionPropertyMetadata);
                _usesMultipleESpaces = loader.GetBoolean(UsesMultipleESpacesPropertyMetadata);
                _windowTitle = loader.GetString(WindowTitlePropertyMetadata);
            }

            /// <summary>
            /// `ShouldSave` is asked per property with this instance, so the saver can skip
            /// individual attributes. An attribute is added only when it answers true.
            /// </summary>
            public override void SavePropertyAttributes (IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                    saver.AddAttribute(NamePropertyMetadata, _name);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                if (saver.ShouldSave(this, TutorialWindowPositionPropertyMetadata))
                    saver.AddAttribute(TutorialWindowPositionPropertyMetadata, _tutorialWindowPosition);
                if (saver.ShouldSave(this, UsesMultipleESpacesPropertyMetadata))
                    saver.AddAttribute(UsesMultipleESpacesPropertyMetadata, _usesMultipleESpaces);
                if (saver.ShouldSave(this, WindowTitlePropertyMetadata))
                    saver.AddAttribute(WindowTitlePropertyMetadata, _windowTitle);
            }

            #endregion

            #region Event calls

            /// <summary>
            /// After the base has raised its events, raises one `OnPropertyUpdate` for each of the
            /// five properties the `wasSet` predicate reports, in declaration order.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata))
                    OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(DescriptionPropertyMetadata))
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                if (wasSet(TutorialWindowPositionPropertyMetadata))
                    OnPropertyUpdate(TutorialWindowPositionPropertyMetadata);
                if (wasSet(UsesMultipleESpacesPropertyMetadata))
                    OnPropertyUpdate(UsesMultipleESpacesPropertyMetadata);
                if (wasSet(WindowTitlePropertyMetadata))
                    OnPropertyUpdate(WindowTitlePropertyMetadata);
            }

            #endregion

            #region Merge methods

            /// <summary>
            /// `Match.ForeignObject` is cast to `AbstractTutorial`; a foreign object of another
            /// type throws `InvalidCastException`. Each property is either recorded in
            /// `skippedProperties` when the match says to skip it, or copied from the foreign
            /// object with `SetReason.Merge`. The skipped ones are passed back to the caller in the
            /// `HashSet`, which ignores duplicates.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreignObject = (AbstractTutorial)Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata))
                    skippedProperties.Add(NamePropertyMetadata);
                else
                    SetName(foreignObject.Name, SetReason.Merge);

                if (Match.SkipProperty(DescriptionPropertyMetadata))
                    skippedProperties.Add(DescriptionPropertyMetadata);
                else
                    SetDescription(foreignObject.Description, SetReason.Merge);

                if (Match.SkipProperty(TutorialWindowPositionPropertyMetadata))
                    skippedProperties.Add(TutorialWindowPositionPropertyMetadata);
                else
                    SetTutorialWindowPosition(foreignObject.TutorialWindowPosition, SetReason.Merge);

                if (Match.SkipProperty(UsesMultipleESpacesPropertyMetadata))
                    skippedProperties.Add(UsesMultipleESpacesPropertyMetadata);
                else
                    SetUsesMultipleESpaces(foreignObject.UsesMultipleESpaces, SetReason.Merge);

                if (Match.SkipProperty(WindowTitlePropertyMetadata))
                    skippedProperties.Add(WindowTitlePropertyMetadata);
                else
                    SetWindowTitle(foreignObject.WindowTitle, SetReason.Merge);
            }

            #endregion

            /// <summary>
            /// A tutorial always requires a name.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => false;
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;
            /// <summary>
            /// The complete description is just the `Description` value, with nothing appended.
            /// </summary>
            string IObjectWithDescription.CompleteDescription => Description;

            #region Property collection 

            /// <summary>
            /// Created on first access with `??=` and no lock of its own. `PropertyCollection`
            /// reads it inside its lock.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ??= new List<IPropertyDescriptor>
            {
                NamePropertyDescriptor,

                DescriptionPropertyDescriptor,
                TutorialWindowPositionPropertyDescriptor,

                UsesMultipleESpacesPropertyDescriptor,

                WindowTitlePropertyDescriptor,
            };

            /// <summary>
            /// Built once in total, not once per subclass, because the cache is static. The first
            /// instance to read it decides the order through its `CustomizePropertiesOrder` call,
            /// and every later caller shares that list.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serializes the lazy setup, so two threads cannot
                    // build the collection at once.
                    lock (typeof(AbstractTutorial))
                    {
                        // Ensures `inheritedProperties` exists before `AddRange` reads it. Nothing
                        // in this class adds entries to it.
                        if (inheritedProperties == null)
                            inheritedProperties = new List<IPropertyDescriptor>();

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();

                            // Inherited entries come first, then the five specific descriptors,
                            // before the order is customized.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            #endregion

            /// <summary>
            /// A name change, detected by comparing the metadata with `==`, invalidates cached
            /// hashes on direct children only. Content nodes of both node families get compilation,
            /// debugger and compilation-interface hashes cleared in two passes each. Screens and
            /// blocks get compilation and debugger hashes cleared. Process activities get only the
            /// compilation-interface hash cleared. Any other metadata only runs the base
            /// invalidation.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {

                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                if(metadata == NamePropertyMetadata)
                {
                   this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(Hashes.HashType.Compilation | Hashes.HashType.Debugger));
                   this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(Hashes.HashType.CompilationInterface));
                   this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(Hashes.HashType.Compilation | Hashes.HashType.Debugger));
                   this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(Hashes.HashType.CompilationInterface));
                   this.GetDirectChildrenOfType<NRNodes.WebScreen>().Apply(o => o.InvalidateHashes(Hashes.HashType.Compilation | Hashes.HashType.Debugger));
                   this.GetDirectChildrenOfType<NRNodes.WebBlock>().Apply(o => o.InvalidateHashes(Hashes.HashType.Compilation | Hashes.HashType.Debugger));
                   this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(o => o.InvalidateHashes(Hashes.HashType.CompilationInterface));
                }
            }
        }
        public sealed partial class AppliesTo : AbstractTaskValidations
        {
            /// <summary>
            /// Returns the shared `Instance` of the generic kind type for this class's `Kind` type
            /// argument.
            /// </summary>
            public sealed override AbstractTaskValidationsKind AbstractTaskValidationsKind
            {
                 get
                 {
                    return AbstractTaskValidationsKind<Kind>.Instance;
                 }
            }
            /// <summary>
            /// Casts the generic parent to `Tutorial`. A null parent comes back as null, and a
            /// parent of another type throws `InvalidCastException`.
            /// </summary>
            public Tutorial Parent
            {
                get
                {
                    return (Tutorial)GetParent();
                }
            }

            /// <summary>
            /// Hands the typed parent together with this node to the action.
            /// </summary>
            public sealed override void Execute (ParentDependentAction action)
            {
                action.Execute(Parent, this);
            }

            /// <summary>
            /// Double dispatch: the `Visit` overload is chosen for the `AppliesTo` type at compile
            /// time. The attribute makes the debugger step over this method.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Lets a recursive visitor choose, through the returned `VisitorResult`, how the walk
            /// continues at this node.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            sealed protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Called on leaving the node, pairing with the enter call.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            sealed protected override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        }
    }
}
