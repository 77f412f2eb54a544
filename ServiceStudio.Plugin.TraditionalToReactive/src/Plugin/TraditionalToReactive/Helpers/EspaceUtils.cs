using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Common;
using System.IO;
using System.Reflection;
using System.Text;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;
using BridaNia.Model.Implementation;
using Comment = ServiceStudio.Model.Nodes.Comment;

namespace ServiceStudio.Plugin.TraditionalToReactive.Helpers
{
    internal static class EspaceUtils
    {
        /// <summary>
        /// Maps each basic TypeKind to a factory that returns the matching built-in type of the
        /// given eSpace. A kind missing from this table, such as a record or entity type, has no
        /// factory, so callers that look it up get null.
        /// </summary>
        internal static readonly Dictionary<TypeKind, Func<ESpace, AbstractType>> TypeConverters = new()
        {
            { TypeKind.Integer, eSpace => BasicTypes.GetIntegerType(eSpace) },
            { TypeKind.LongInteger, eSpace => BasicTypes.GetLongIntegerType(eSpace) },
            { TypeKind.Text, eSpace => BasicTypes.GetTextType(eSpace) },
            { TypeKind.Boolean, eSpace => BasicTypes.GetBooleanType(eSpace) },
            { TypeKind.Decimal, eSpace => BasicTypes.GetDecimalType(eSpace) },
            { TypeKind.Date, eSpace => BasicTypes.GetDateType(eSpace) },
            { TypeKind.DateTime, eSpace => BasicTypes.GetDateTimeType(eSpace) },
            { TypeKind.Time, eSpace => BasicTypes.GetTimeType(eSpace) },
            { TypeKind.Currency, eSpace => BasicTypes.GetCurrencyType(eSpace) },
            { TypeKind.PhoneNumber, eSpace => BasicTypes.GetPhoneNumberType(eSpace) },
            { TypeKind.Email, eSpace => BasicTypes.GetEmailType(eSpace) },
            { TypeKind.Binary, eSpace => BasicTypes.GetBinaryDataType(eSpace) },
            { TypeKind.Object, eSpace => BasicTypes.GetObjectType(eSpace) }
        };
        
        /// <summary>
        /// Canvas distance used to push nodes apart. Node placement shifts by this amount by
        /// default, and a quarter of it (500) is the gap left below a reference node.
        /// </summary>
        private const int OffsetDefaultValue = 2000;

        /// <summary>
        /// Positions targetNode relative to originalNode and does nothing if either is null. If
        /// originalNode is an End, the End is moved down 2000 and targetNode takes its old spot, so
        /// the new node sits before the End. For example, an End at (100, 500) moves to (100, 2500)
        /// and the target lands at (100, 500). For any other node the target keeps the same Y, and
        /// its X is the same or 2000 to the right when usesXCoordOffset is set.
        /// </summary>
        internal static void CopyNodeCoordinates(this AbstractNode originalNode, AbstractNode targetNode, bool usesXCoordOffset = false)
        {
            if (originalNode == null || targetNode == null)
            {
                return;
            }

            var originalNodeX = (int)originalNode.GetPropertyByName("X").GetValue(originalNode);
            var originalNodeY = (int)originalNode.GetPropertyByName("Y").GetValue(originalNode);

            if (originalNode is End)
            {
                originalNode.SetPropertyValue("Y", originalNodeY + OffsetDefaultValue);
                targetNode.SetPropertyValue("X", originalNodeX);
                targetNode.SetPropertyValue("Y", originalNodeY);
            }
            else
            {
                targetNode.SetPropertyValue("X", originalNodeX + (usesXCoordOffset ? OffsetDefaultValue : 0));
                targetNode.SetPropertyValue("Y", originalNodeY);
            }
        }

        /// <summary>
        /// Places newNode at the reference node's X, 500 below its Y. It then pushes every other
        /// node of the flow whose Y is at or below the reference down by shiftOffset, and this
        /// includes the reference node itself. With a reference at Y 1000 and the default offset,
        /// the new node goes to 1500 and the reference moves to 3000, so the new node ends up above
        /// it. If any argument is null, newNode is returned untouched.
        /// </summary>
        internal static AbstractNode InsertNodeWithShift(AbstractNode newNode, AbstractFlow parent, AbstractNode referenceNode, int shiftOffset = OffsetDefaultValue)
        {
            if (newNode == null || parent == null || referenceNode == null)
            {
                return newNode;
            }

            var referenceX = (int)referenceNode.GetPropertyByName("X").GetValue(referenceNode);
            var referenceY = (int)referenceNode.GetPropertyByName("Y").GetValue(referenceNode);

            newNode.SetPropertyValue("X", referenceX);
            // Keeping some space to the new node
            newNode.SetPropertyValue("Y", referenceY + OffsetDefaultValue / 4);

            // newNode is excluded so it keeps the position just assigned, even if it is already in
            // parent.Nodes.
            var nodesToShift = parent.Nodes
                                          .Where(node => node != newNode && (int)node.GetPropertyByName("Y").GetValue(node) >= referenceY)
                                          .OrderByDescending(node => (int)node.GetPropertyByName("Y").GetValue(node))
                                          .ToList();

            foreach (var node in nodesToShift)
            {
                var currentY = (int)node.GetPropertyByName("Y").GetValue(node);
                node.SetPropertyValue("Y", currentY + shiftOffset);
            }

            return newNode;
        }
        
        /// <summary>
        /// Adds a "property: valuepx;" declaration to the end of an inline style only when that
        /// property is not already set to a pixel value, matched case-insensitively. For example,
        /// "color: red" with width 30 becomes "color: red width: 30px;". A style that already holds
        /// "Width:10px" is returned unchanged, and its existing value is kept. The property name is
        /// used as written inside the regex pattern.
        /// </summary>
        internal static string UpdateCustomStyle(string style, string property, int value)
        {
            var existingPropertyPattern = $@"{property}\s*:\s*\d+px";
            var updatedProperty = $@"{property}: {value}px";
            
            bool propertyExists = System.Text.RegularExpressions.Regex.IsMatch(style, existingPropertyPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if(propertyExists)
            {
                return style;
            }
            
            return $"{style} {updatedProperty};";
        }

        /// <summary>
        /// Adds a comment node at the given coordinates inside the flow. With IsReminder set it is
        /// flagged as a reminder, and nothing happens when the flow is null.
        /// </summary>
        internal static void CreateReminder(this AbstractFlow parent, string commentTxt, int CoordX, int CoordY, bool IsReminder) {
            if (parent == null)
            {
                return;
            }
            
            Comment reminderNode = new Comment(parent)
            {
                Text = commentTxt,
                X = CoordX,
                Y = CoordY,
                IsReminder = IsReminder
            };
        }

        internal static void CreatePreparationWithReminder(this AbstractWebInteractiveContentNode newWebContentNode, string webBlockPath)
        {
            // Creates a preparation in case the replaced Traditional Web node is an HTML Block
            // A preparation is a flow that will run before the block loads
            
            newWebContentNode.CreatePreparation();
            
            // If the Traditional Web node had actions with input parameters, it's very likely we need to create a preparation in the new one with those input parameters
            // Adding Start, Assign and End nodes, the Assign forwarding the parameters
            if (newWebContentNode.InputParameters != null && !Collections.IsEmpty(newWebContentNode.InputParameters))
            {
                // START_X_COORD, START_Y_COORD, END_Y_COORD are just some constants 
                // to be able to position nodes without overlapping existing ones
                const int START_X_COORD = 3196;
                // These two values space the Start, Assign and End nodes 2660 apart vertically:
                // Start at Y 800, Assign at 3460 and End at 6120, all at X 3196.
                const int START_Y_COORD = 800;
                const int END_Y_COORD = 2660;
                    
                // Create basic nodes
                var startNode = new Start(newWebContentNode.Preparation) { X = START_X_COORD, Y = START_Y_COORD };
                var assignNode = new Assign(newWebContentNode.Preparation) { X = startNode.X, Y = startNode.Y + END_Y_COORD };
                var endNode = new End(newWebContentNode.Preparation) { X = START_X_COORD, Y = assignNode.Y + END_Y_COORD };
                
                // Link nodes
                startNode.LinkTo(assignNode);
                assignNode.LinkTo(endNode);

                // This keeps any input parameters in the Traditional WebBlock to be forwarded into the new node. 
                foreach (var parameter in newWebContentNode.InputParameters)
                {
                    // One assignment per input parameter, and each has the parameter's name as
                    // both its variable and its value.
                    var assignment = new Assignment(assignNode);
                    assignment.SetVariable(parameter.Name);
                    assignment.SetValue(parameter.Name);
                }
                
            } else {
                // If actions that need to be replaced don't require input parameters,
                // there is no need to create the preparation nodes
                newWebContentNode.Preparation.CreateStandardNodes();        
            }

            // Leave a reminder with a comment for the developer to Reimplement 
            CreateReminder(newWebContentNode.Preparation, $"TODO: Mock replacement of '{webBlockPath}'", 4200, 1600, true);
            // Runs for both branches, so every replaced block gets the placeholder icon as well as
            // the reminder.
            CreateMockIcon(newWebContentNode);
        }
        
        /// <summary>
        /// Puts a 30x30 static image on the node that points at the eSpace image named
        /// "ToBeFixedIcon". If that image is missing, it is first created from the embedded PNG and
        /// then looked up again. SingleOrDefault and Single both throw if more than one image has
        /// that name, and Single also throws if the add did not produce exactly one.
        /// </summary>
        private static void CreateMockIcon(AbstractWebInteractiveContentNode newWebContentNode) {
            ServiceStudio.Model.Image mockImage = newWebContentNode.OwnerESpace.Images.SingleOrDefault(img => img.Name == "ToBeFixedIcon");
            if (mockImage == null) {
                var eSpace = newWebContentNode.OwnerESpace;
                byte[] imageData = ReadEmbeddedResource("ServiceStudio.Plugin.TraditionalToReactive.Images.ToBeFixedIcon30x30.png");
                ((ServiceStudio.PluginAPI.Model.IEspace)eSpace).AddImage("ToBeFixedIcon", imageData);
                
                mockImage = newWebContentNode.OwnerESpace.Images.Single(img => img.Name == "ToBeFixedIcon");
            }
            
            var placeholderImage = new ServiceStudio.Model.WebWidgets.Image(newWebContentNode, "ToBeFixedImage")
            {
                Type = ImageType.Static,
                ActualImage = mockImage
            };
            placeholderImage.SetHeight("30");
            placeholderImage.SetWidth("30");
        }

        /// <summary>
        /// Returns the full bytes of a resource embedded in this plugin's assembly. The name must
        /// match the manifest resource name exactly, or a FileNotFoundException is thrown.
        /// </summary>
        internal static byte[] ReadEmbeddedResource(string resourceName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            using (Stream resourceStream = assembly.GetManifestResourceStream(resourceName))
            {
                if (resourceStream == null)
                {
                    throw new FileNotFoundException($"Resource '{resourceName}' not found.");
                }

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    resourceStream.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Builds a random hex string from 32-character GUIDs without hyphens. It joins
        /// (stringLength − 1) / 32 + 1 of them and cuts the result to the requested length. A
        /// length of 40 gives 39 / 32 + 1 = 2 GUIDs, which is 64 characters cut to 40. A length of
        /// 0 still makes one GUID and returns an empty string, and a negative length makes ToString
        /// throw.
        /// </summary>
        internal static string GetRandomString(int stringLength)
        {
            var sb = new StringBuilder();

            for (int guidFragment = (stringLength - 1) / 32 + 1; guidFragment > 0; guidFragment--)
            {
                sb.Append(Guid.NewGuid().ToString("N"));
            }

            return sb.ToString(0, stringLength);
        }
        
        /// <summary>
        /// Returns the Reactive eSpace's built-in type with the same kind as the Traditional type.
        /// Null input gives null, and so does any kind that is not in the map. When
        /// convertBooleanToInteger is set, Boolean maps to Integer instead.
        /// </summary>
        internal static AbstractType TraditionalToReactiveTypeConverter
            (this AbstractType traditionalType, ESpace reactiveESpace, bool convertBooleanToInteger = false)
        {
            if (traditionalType == null)
            {
                return null;
            }

            if (convertBooleanToInteger && traditionalType.UnderlyingType == TypeKind.Boolean)
            {
                return BasicTypes.GetIntegerType(reactiveESpace);
            }

            return TypeConverters.TryGetValue(traditionalType.UnderlyingType, out var converter) ? converter(reactiveESpace) : null;
        }

        /// <summary>
        /// Returns the ListRemove action of the System (ServiceCenter) reference and sets things up
        /// as needed. If the eSpace has no ServiceCenterReference, it reuses a reference whose key
        /// or producer key matches ServiceCenter, or creates one named "(System)", and then
        /// configures it as an extension. An action that already exists with the ListRemove key is
        /// returned as is. Otherwise a new action is built on systemReference with its icon,
        /// description and two mandatory inputs: a generic record list, and an integer Position at
        /// index 1.
        /// </summary>
        internal static ReferenceAction CreateListRemoveSystemReference(ESpace eSpace)
        {
            var systemReference = eSpace.ServiceCenterReference;
            if (systemReference == null)
            {
                systemReference = eSpace.References
                    .FirstOrDefault(reference => reference.Key == FixedKeys.ServiceCenterReference 
                                                 || reference.ReferenceKey == Constants.ServiceCenterESpaceKey)
                    ?? new Reference(eSpace, FixedKeys.ServiceCenterReference, "(System)");

                systemReference.Description = "System Objects";
                systemReference.ReferenceKey = Constants.ServiceCenterESpaceKey;
                systemReference.ReferenceKind = ReferenceKind.Extension;
                systemReference.JQueryVersion = JQueryVersion.Latest;
                systemReference.ReferenceType = SegmentationKind.Normal;
            }

            var referenceAction = eSpace.ServiceCenterReference
                ?.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListRemove);
            if (referenceAction != null)
            {
                return referenceAction;
            }

            referenceAction = new ReferenceAction(systemReference, "ListRemove", FixedKeys.ListRemove);
            referenceAction.SetName("ListRemove");
            referenceAction.OriginalName = "ListRemove";
            referenceAction.OriginalKey = FixedKeys.ListRemove;
            referenceAction.Description = "Removes an element from a specific position of a list.";
            referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListRemove.ico");

            // Parameters are added only when no input with the list key exists yet, so calling
            // this twice does not create duplicate inputs.
            if (referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListRemove_RecordList) == null)
            {
                var listParam = new ReferenceGenericInputParameter(referenceAction, "List", FixedKeys.ListRemove_RecordList)
                {
                    OriginalKey = FixedKeys.ListRemove_RecordList
                };
                listParam.SetName("List");
                listParam.IsMandatory = true;
                listParam.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
                listParam.Description = "The list that the element is removed from.";

                var positionParam = new ReferenceGenericInputParameter(referenceAction, "Position", FixedKeys.ListRemove_Position)
                {
                    OriginalKey = FixedKeys.ListRemove_Position,
                    Index = 1
                };
                positionParam.SetName("Position");
                positionParam.IsMandatory = true;
                positionParam.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace);
                positionParam.Description = "Position of the element to be removed.";
            }

            return referenceAction;
        }


        /// <summary>
        /// Returns originalName with a counter suffix, starting at 2, that is not in existingNames.
        /// The original name itself is never returned. The base is truncated so the result stays
        /// within 50 characters. For example, with "Name2" already taken the result is "Name3". A
        /// 60-character name with counter 2 keeps its first 49 characters followed by "2", and from
        /// counter 10 it keeps 48.
        /// </summary>
        internal static string GenerateUniqueName(string originalName, HashSet<string> existingNames)
        {
            int counter = 2;
            string uniqueName;

            // Calculate maximum base name length (50 - length of counter)
            int maxBaseNameLength;
            do
            {
                string counterString = counter.ToString();
                maxBaseNameLength = 50 - counterString.Length;
                string truncatedName = originalName.Length > maxBaseNameLength
                    ? originalName.Substring(0, maxBaseNameLength)
                    : originalName;

                uniqueName = $"{truncatedName}{counter}";
                counter++;
                
            } while (existingNames.Contains(uniqueName));

            return uniqueName;
        }

        // Adds structure to Targeted eSpace with the same name and similar attribute configurations to the one from the 'Other'
        public static ReferenceStructure AddMigrationStructureReference(Reference reference, MigrationConstants.SimpleStructureReference structure, string name = null)
        {
            // The new reference uses the given name when one is supplied. The structure's own name
            // is still stored as the original name, along with the structure's key.
            var structReference = new ReferenceStructure(reference, name ?? structure.Name, structure.Key, structure.Name);
            reference.ReferenceStructures.Add(structReference);


            // Each attribute tuple holds a name and a key. Each one becomes a referenced attribute
            // with that name and key, in source order.
            foreach ((string, ObjectKey) attribute in structure.Attributes)
            {
                var attributeReferenced = new ReferenceStructureAttribute(structReference, attribute.Item1, attribute.Item2);
                
                structReference.Attributes.Add(attributeReferenced);
            }

            return structReference;
        }

        /// <summary>
        /// Selects references that are not extensions, have Normal segmentation and are not in the
        /// list of producers that need no migration. A reference qualifies only if at least one of
        /// its web screens, web blocks, themes or images has referers. The query is deferred, so it
        /// reflects the eSpace's state when it is enumerated rather than when it is called.
        /// </summary>
        public static IEnumerable<Reference> GetTraditionalReferencesBeingUsedInUi(ESpace eSpace)
        {
            return eSpace.References.Where(r => 
                !r.IsExtensionReference &&
                r.ReferenceType == SegmentationKind.Normal && !MigrationConstants.ProducersThatDontNeedToBeMigrated.Contains(r.ReferenceKey) &&
                (r.ReferenceWebFlows.SelectMany(rf => rf.ReferenceWebScreens).Any(screen => screen.HasReferers) ||
                r.ReferenceWebFlows.SelectMany(rf => rf.ReferenceWebBlocks).Any(block => block.HasReferers) ||
                r.ReferenceThemes.Any(theme => theme.HasReferers) ||
                r.ReferenceImages.Any(image => image.HasReferers))
            );
        }
    }
}
