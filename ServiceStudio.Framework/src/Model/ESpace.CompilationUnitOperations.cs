/*
 * Records the adding and removing of compilation units as undoable operations, and keeps per-unit
 * compilation data that is read from and written to the model file. Each operation's static Create
 * hands a factory delegate to CreateAndAdd, keyed by the unit's owner eSpace instance id. Undo and
 * Redo then call the manager's Add and Remove in opposite pairs. CompilationUnitData answers its
 * key, hashes and merge id from the live unit when Object is set, and otherwise from the values
 * read by Load, so Save writes whichever source is current.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        #region CompilationUnitsManager

        private sealed partial class CompilationUnitsManager
        {
            private partial class AddCompilationUnitOperation : Operation
            {
                /// <summary>
                /// Stores the unit through a ValueHolder made at construction; Undo and Redo read
                /// it back with GetValue each time they run.
                /// </summary>
                private readonly ValueHolder<AbstractObject> compUnit;
                /// <summary>
                /// The manager whose Add and Remove this operation replays.
                /// </summary>
                internal ESpace.CompilationUnitsManager compilationUnitManager;
                /// <summary>
                /// Private, so instances come only from Create, which wraps this constructor in the
                /// delegate given to CreateAndAdd.
                /// </summary>
                private AddCompilationUnitOperation(ESpace.CompilationUnitsManager compilationUnitManager, AbstractObject compUnit)
                {
                    this.compilationUnitManager = compilationUnitManager;
                    this.compUnit = ValueHolderFactory<AbstractObject>.Create(compUnit);
                }
                public static void Create(ESpace.CompilationUnitsManager compilationUnitManager, AbstractObject compUnit)
                {
                    // The operation is registered under the unit's owner eSpace instance id, so
                    // compUnit and its Id are dereferenced here; building the operation itself is
                    // deferred to the delegate.
                    CreateAndAdd(compUnit.Id.OwnerESpaceInstanceId, delegate {
                        return new ESpace.CompilationUnitsManager.AddCompilationUnitOperation(compilationUnitManager, compUnit);
                    });
                }
                /// <summary>
                /// Undoing an add removes the same unit from the manager.
                /// </summary>
                public override void Undo()
                {
                    compilationUnitManager.Remove(compUnit.GetValue());
                }
                /// <summary>
                /// Redo repeats the add, the reverse of Undo.
                /// </summary>
                public override void Redo()
                {
                    compilationUnitManager.Add(compUnit.GetValue());
                }
                /// <summary>
                /// No cleanup is done; the operation keeps only its two references.
                /// </summary>
                public override void Dispose()
                {
                }
                /// <summary>
                /// Joins a fixed label with the string form of the value holder.
                /// </summary>
                public override string ToString()
                {
                    return "CompilationUnitManager.Add " + compUnit;
                }
            }

            #region class CompilationUnitsManagerData
            private sealed partial class CompilationUnitData
            {
                /// <summary>
                /// The four backing fields hold the values parsed by Load and are returned only
                /// while Object is null.
                /// </summary>
                private BridaNia.MetaModel.CompoundKeys.CompoundKey _compoundKey;
                private BridaNia.FrameworkExtensions.Hash _compilationHash;
                private BridaNia.FrameworkExtensions.Hash _compilationInterfaceHash;
                private MergeId _mergeId;
                /// <summary>
                /// The live compilation unit; null while only the data loaded from file is known.
                /// </summary>
                public AbstractObject Object;
                /// <summary>
                /// Computed from the live unit with GetFullCompoundKey when Object is set,
                /// otherwise the key parsed at load.
                /// </summary>
                public BridaNia.MetaModel.CompoundKeys.CompoundKey CompoundKey
                {
                    get
                    {
                        if (this.Object != null)
                        {
                            return ESpace.CompilationUnitsManager.GetFullCompoundKey(this.Object);
                        }
                        return this._compoundKey;
                    }
                }

                /// <summary>
                /// Hash of type Compilation taken from the live unit, falling back to the loaded
                /// value while Object is null.
                /// </summary>
                public BridaNia.FrameworkExtensions.Hash CompilationHash
                {
                    get
                    {
                        if (this.Object != null)
                        {
                            return this.Object.GetHash(ServiceStudio.Hashes.HashType.Compilation);
                        }
                        return this._compilationHash;
                    }
                }

                /// <summary>
                /// Same fallback as CompilationHash, using the CompilationInterface hash type.
                /// </summary>
                public BridaNia.FrameworkExtensions.Hash CompilationInterfaceHash
                {
                    get
                    {
                        if (this.Object != null)
                        {
                            return this.Object.GetHash(ServiceStudio.Hashes.HashType.CompilationInterface);
                        }
                        return this._compilationInterfaceHash;
                    }
                }

                /// <summary>
                /// Live unit's merge id when attached, else the loaded one; Save treats this value
                /// as optional.
                /// </summary>
                public MergeId MergeId
                {
                    get
                    {
                        if (this.Object != null)
                        {
                            return this.Object.GetMergeId();
                        }
                        return this._mergeId;
                    }
                }

                /// <summary>
                /// Fills only the backing fields and leaves Object untouched, so the loaded values
                /// are what the properties return until a live unit is attached.
                /// </summary>
                public void Load(BridaNia.Model.Implementation.XElementReader reader)
                {
                    this._compoundKey = BridaNia.MetaModel.CompoundKeys.CompoundKey.Parse(reader.GetAttribute("CompoundKey"));
                    this._compilationHash = BridaNia.Model.Implementation.Oml.OmlAttrParser.GetHash(reader.GetAttribute("CompilationHash"));
                    this._compilationInterfaceHash = BridaNia.Model.Implementation.Oml.OmlAttrParser.GetHash(reader.GetAttribute("CompilationInterfaceHash"));
                    this._mergeId = MergeId.Parse(reader.GetAttribute("MergeId"));
                }

                /// <summary>
                /// Reads through the public properties, so a unit with a live Object is saved with
                /// current values rather than the ones loaded from file; with Object null, it
                /// writes back what Load read.
                /// </summary>
                public void Save(BridaNia.Model.Implementation.Oml.Oml.Writer writer)
                {
                    writer.StartElement("CompilationUnit");
                    writer.AddAttribute("CompoundKey", this.CompoundKey.ToString());
                    writer.AddAttribute("CompilationHash", this.CompilationHash.ToString());
                    writer.AddAttribute("CompilationInterfaceHash", this.CompilationInterfaceHash.ToString());
                    // MergeId is the only attribute that can be left out: when it is null no
                    // MergeId attribute is written, while the key and both hashes are written
                    // every time.
                    MergeId mergeIdStr = this.MergeId;
                    if (mergeIdStr != null)
                    {
                        writer.AddAttribute("MergeId", mergeIdStr.Value);
                    }
                    writer.EndElement();
                }
            }
            #endregion

            private partial class RemoveCompilationUnitOperation : Operation
            {
                /// <summary>
                /// Same shape as the add operation, with Undo and Redo swapped.
                /// </summary>
                private readonly ValueHolder<AbstractObject> compUnit;
                internal ESpace.CompilationUnitsManager compilationUnitManager;
                private RemoveCompilationUnitOperation(ESpace.CompilationUnitsManager compilationUnitManager, AbstractObject compUnit)
                {
                    this.compilationUnitManager = compilationUnitManager;
                    this.compUnit = ValueHolderFactory<AbstractObject>.Create(compUnit);
                }
                public static void Create(ESpace.CompilationUnitsManager compilationUnitManager, AbstractObject compUnit)
                {
                    // Registered under the unit's owner eSpace instance id, like the add
                    // operation.
                    CreateAndAdd(compUnit.Id.OwnerESpaceInstanceId, delegate
                    {
                        return new ESpace.CompilationUnitsManager.RemoveCompilationUnitOperation(compilationUnitManager, compUnit);
                    });
                }
                /// <summary>
                /// Undoing a removal puts the unit back through the manager's Add.
                /// </summary>
                public override void Undo()
                {
                    compilationUnitManager.Add(compUnit.GetValue());
                }
                /// <summary>
                /// Redo removes the unit again.
                /// </summary>
                public override void Redo()
                {
                    compilationUnitManager.Remove(compUnit.GetValue());
                }
                public override void Dispose()
                {
                }
                public override string ToString()
                {
                    return "CompilationUnitManager.Remove " + compUnit;
                }
            }
        }
        #endregion
    }
}
