/*
 * Turns an anonymous record type on a variable or JSON deserialize node, or a list of such
 * records, into a named Structure, and retypes the object to use it. AppliesTo decides whether the
 * context-menu command is offered. InnerExecute checks the type again at run time, builds the
 * Structure through CreateNewStrucure by copying the anonymous attributes, and then assigns the
 * new type. It ends by selecting the new Structure. Exceptions and no-op cases both come back as a
 * null result, and a null result is reported to telemetry.
 */
using System;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;

namespace ServiceStudio.BuiltInBehaviors.Commands
{
    public class CompoundDataTypeCommands
    {
        [Command(InteractionType.ContextMenu, "Create Structure from Data Type", "ServiceStudio.Framework/Images/Structure.ico")]
        public sealed class CreateStructureFromRecordTypeDefinition : AutoRegistryCommand<CreateStructureFromRecordTypeDefinition, AbstractObject>
        {
            internal static bool AppliesTo(AbstractObject target)
            {
                // Variables qualify only when the feature flag is on, while JSONDeserialize nodes
                // qualify whatever the flag says. In both cases the target must also expose a type
                // property.
                if ((FeaturesProvider.Values.CreateStructureFromVariableType && target is AbstractVariable) || target is Nodes.JSONDeserialize)
                {
                    IObjectWithTypeProperty variable = target as IObjectWithTypeProperty;
                    if (variable != null)
                    {
                        if (variable.Type is AnonymousStructure)
                        {
                            return true;
                        }
                        else
                        {
                            // A list whose elements are anonymous records also qualifies, for
                            // example a List of {Name, Age}. A list of any other element type does
                            // not.
                            ListType listType = variable.Type as ListType;
                            return listType != null && listType.ElementType is AnonymousStructure;
                        }
                    }
                }

                return false;
            }

            protected override bool InnerAppliesTo(AbstractObject target)
            {
                return base.InnerAppliesTo(target) && AppliesTo(target);
            }

            protected override CommandResult InnerExecute(AbstractObject target, IPresenter targetPresenter)
            {
                // The OnError handler maps any exception to null, so the caller cannot tell a
                // failure from a target that no longer matches.
                CommandResult result = Safe.Function(() =>
                {
                    IObjectWithTypeProperty variable = target as IObjectWithTypeProperty;
                    if (variable != null)
                    {
                        AbstractType newType = null;
                        Structure structure = null;

                        AnonymousStructure anonymousStructure = variable.Type as AnonymousStructure;
                        if (anonymousStructure != null)
                        {
                            structure = CreateNewStrucure(variable, anonymousStructure.Attributes);
                            newType = structure;
                        }
                        else
                        {
                            ListType listType = variable.Type as ListType;

                            if (listType != null)
                            {
                                AnonymousStructure listAnonymousStructure = listType.ElementType as AnonymousStructure;
                                if (listAnonymousStructure != null)
                                {
                                    structure = CreateNewStrucure(variable, listAnonymousStructure.Attributes);
                                    // A list target stays a list, but its element type becomes the
                                    // new Structure, created in the variable's eSpace.
                                    newType = new ListType(variable.OwnerESpace, structure);
                                }
                            }
                        }

                        if (structure != null && newType != null)
                        {
                            targetPresenter.Aggregator.StartStarsAnimation(target);
                            targetPresenter.Aggregator.StartStarsAnimation(structure);

                            // The type is replaced only after both the Structure and the new type
                            // exist, so a failed match leaves the variable untouched.
                            variable.Type = newType;

                            return CommandResult.SelectNew(structure);
                        }
                    }

                    return null;
                }).OnError(_ => null).ExecuteWithFullyVisibleIfRecurrentErrorHandling( "Executing command CreateStructureFromRecordTypeDefinition", ExceptionType.Error);

                // Null here covers three cases: an exception, a target without a type property,
                // and a type that stopped being anonymous between AppliesTo and execution.
                if (result == null)
                {
                    SSTelemetry.Command.General("Command returned null", "CreateStructureFromRecordTypeDefinition", target.AsCommandTarget().ToString(), "", "", null, null, null);
                }

                return result;
            }

            private Structure CreateNewStrucure(IObjectWithTypeProperty owner, ISSCollection<AnonymousStructureAttribute> attributes)
            {
                if (owner != null && attributes != null)
                {
                    // The name is the owner's display name plus "Structure", so a variable named
                    // "Customer" gives "CustomerStructure". If AsAbstractObject is null, the
                    // concatenation gives just "Structure".
                    Structure structure = new Structure(owner.OwnerESpace, (owner as IObject).AsAbstractObject?.DisplayName + "Structure");
                    foreach (AnonymousStructureAttribute attribute in attributes)
                    {
                        StructureAttribute newAttribute = new StructureAttribute(structure, attribute.Name);
                        // The `as` cast leaves the new attribute's type null when the anonymous
                        // attribute's type is not an AbstractSerializableType.
                        newAttribute.Type = attribute.Type as AbstractSerializableType;
                    }

                    return structure;
                }

                return null;
            }
        }
    }
}
