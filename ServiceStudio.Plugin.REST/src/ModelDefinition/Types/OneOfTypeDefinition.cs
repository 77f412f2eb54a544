/*
 * Represents a type that may be any of several alternatives and chooses one of them to stand for
 * it. Nested one-of alternatives are flattened recursively into a single sequence. The choice is
 * made the first time SelectedType is read and is then cached. OtherTypes and UnderlyingSimpleType
 * are both derived from that choice.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using System.Linq;

namespace ServiceStudio.Plugin.REST.ModelDefinition.Types
{
    public class OneOfTypeDefinition : AbstractTypeDefinition
    {
        private AbstractTypeDefinition selectedType = null;
        
        private List<AbstractTypeDefinition> possibleTypes = new List<AbstractTypeDefinition>();

        public OneOfTypeDefinition(string name, string description, IList<AbstractTypeDefinition> possibleTypes) : base(name, description)
        {
            // ToList copies the caller's list, so later changes to that list do not reach this
            // definition.
            this.possibleTypes = possibleTypes.ToList();
        }

        /// <summary>
        /// Recomputed on each read, so a one-of nested at any depth contributes its leaf
        /// alternatives.
        /// </summary>
        private IEnumerable<AbstractTypeDefinition> AllPossibleTypes => GetAllPossibleTypes(this);

        public AbstractTypeDefinition SelectedType
        {
            get
            {
                // Rule: a structure or list of structures wins if it is the only one; otherwise
                // the first Text-based alternative; otherwise the first alternative. Example:
                // [Integer, Text, Structure A] selects A, while [Structure A, Structure B, Text]
                // selects Text.
                if (selectedType == null)
                {
                    var items = AllPossibleTypes.Where(x => (x is StructureDefinition || (x is ListTypeDefinition list && list.ElementType is StructureDefinition)));
                    if (items.Count() == 1)
                    {
                        selectedType = items.First();
                    }
                    else
                    {
                        var firstStringJsonType = AllPossibleTypes.FirstOrDefault(x => x.UnderlyingSimpleType == SimpleType.Text);
                        if (firstStringJsonType != null)
                        {
                            selectedType = firstStringJsonType;
                        }
                        else
                        {
                            // First throws when the flattened sequence is empty.
                            selectedType = AllPossibleTypes.First();
                        }
                    }
                }

                return selectedType;
            }
        }

        /// <summary>
        /// Reading SelectedType here triggers the selection if it has not happened yet.
        /// </summary>
        public IEnumerable<AbstractTypeDefinition> OtherTypes => AllPossibleTypes.Reject(t => t == SelectedType);

        private static IEnumerable<AbstractTypeDefinition> GetAllPossibleTypes(AbstractTypeDefinition typeDefinition)
        {
            if (typeDefinition is OneOfTypeDefinition oneOfType)
            {
                return oneOfType.possibleTypes.SelectMany(GetAllPossibleTypes);
            }
            else
            {
                return typeDefinition.ToEnumerable();
            }
        }

        // remarks: This value might be different than the type of the type! For example, a EnumDefinition's type can be Text but the base underlying type is Integer
        public override SimpleType? UnderlyingSimpleType => SelectedType.UnderlyingSimpleType;
    }
}
