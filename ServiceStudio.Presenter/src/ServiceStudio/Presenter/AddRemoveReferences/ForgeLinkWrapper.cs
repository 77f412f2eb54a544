/*
 * Represents the "Find more in the Forge" link as a reference wrapper, so it can appear in a list
 * beside real references. It has a fixed name, an empty description, the Uses kind and the dummy
 * object key, and it reports itself as a Forge link that is never loaded, has no match and no
 * owner eSpace. Its decoration lookup always succeeds with None. GetSearchText builds the Forge
 * page address, with the search item appended as a query string when one is given.
 */
using ServiceStudio.Merge;
using ServiceStudio.View;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.AddRemoveReferences
{
    public class ForgeLinkWrapper : IReferenceWrapper, ICommandTarget
    {
      public string Name { get => name; set => name = value; }
      private string name;
      public string Description { get => description; set => description = value; }
      private string description;
      public ReferenceKind Kind { get => kind; set => kind = value; }
      private ReferenceKind kind;
      public bool IsLoaded => isLoaded;
      /// <summary>
      /// Set to false in the constructor and never changed, since EnsureIsLoaded does nothing.
      /// </summary>
      private readonly bool isLoaded;
      public bool IsLink => true;
      public bool IsRefreshed { get => isRefreshed; set => isRefreshed = value; }
      private bool isRefreshed;
      public Match GetMatch() => null;
      public ObjectKey ReferenceKey { get => referenceKey; set => referenceKey = value; }
      private ObjectKey referenceKey;
      public ObjectKey ApplicationKey { get => applicationKey; set => applicationKey = value; }
      private ObjectKey applicationKey;
      public void EnsureIsLoaded() { }
        private const string LINK_TEXT = "Find more in the Forge";
        public SegmentationKind ReferenceType => SegmentationKind.Forge;

        public ForgeLinkWrapper()
        {
            Name = ForgeLinkWrapper.LINK_TEXT;
            Description = "";
            isLoaded = false;
            Kind = ReferenceKind.Uses;
            // The dummy key marks that this entry points at no real producer.
            ReferenceKey = ObjectKey.Dummy;
        }

        /// <summary>
        /// Always succeeds with Decoration.None.
        /// </summary>
        public bool TryGetDecorationCache(out Decoration decoration)
        {
            decoration = Decoration.None;
            return true;
        }

        /// <summary>
        /// A non-empty item such as "q=x" is appended unchanged after "?"; null or empty gives the
        /// base Forge page.
        /// </summary>
        public static string GetSearchText(string item)
        {
            if (!string.IsNullOrEmpty(item))
            {
                return "https://www.bridania.com/forge/filter/?" + item;
            }
            return "https://www.bridania.com/forge";
        }

        /// <summary>
        /// The link belongs to no eSpace, so the command target has no owner.
        /// </summary>
        ESpace ICommandTarget.OwnerESpace => null;
    }
}
