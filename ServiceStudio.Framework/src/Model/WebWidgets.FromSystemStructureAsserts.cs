// Left out of the build (see ServiceStudio.Framework's csproj): two lines of another generator design cut from the built
// WebWidgets.ReferenceTableRecordsHeaderKinds.cs. In ReferenceTableRecordsHeaderCell.Kind.CreateInstanceOnMerge and
// ReferenceTableRecordsHeaderRow.Kind.CreateInstanceOnMerge they asserted, in debug builds, that the new
// object agrees with its kind on FromSystemStructure; kinds hold no such flag in the built design (an
// object's FromSystemStructure comes from its key, AbstractObject.Serialization.cs), so the name reached the outer
// object's instance member from the static kind.
//
// ReferenceTableRecordsHeaderCell.Kind.CreateInstanceOnMerge, after creating obj:
                    Debug.Assert(FromSystemStructure == obj.FromSystemStructure);
//
// ReferenceTableRecordsHeaderRow.Kind.CreateInstanceOnMerge, after creating obj:
                    Debug.Assert(FromSystemStructure == obj.FromSystemStructure);
