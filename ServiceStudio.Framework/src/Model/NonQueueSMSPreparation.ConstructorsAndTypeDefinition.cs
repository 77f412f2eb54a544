/*
 * Builds one SMS preparation flow type and its static metadata. Both constructors defer entirely
 * to AbstractSMSPreparationFlow and add no bindings, so construction behaves exactly like the
 * base. The nested metadata class registers nothing beyond its base.
 */
namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class NonQueueSMSPreparation : AbstractSMSPreparationFlow
        {

            #region Constructors

            #region Element Constructors

            /// <summary>
            /// Passes the name and owning eSpace straight to the base constructor; the empty
            /// Bindings region adds no wiring.
            /// </summary>
            public NonQueueSMSPreparation(Reference name, ESpace eSpaceOfTypeObject)
                : base(name, eSpaceOfTypeObject)
            {
                #region Bindings

                #endregion

            }

            #endregion

            #region Copy Constructors

            /// <summary>
            /// Casts the source to the base type, so the base copy constructor decides from the two
            /// flags what is copied.
            /// </summary>
            public NonQueueSMSPreparation(NonQueueSMSPreparation toBeCopied, bool allProperties, bool basicProperties)
                    : base((AbstractSMSPreparationFlow)toBeCopied, allProperties, basicProperties)
            {
                #region Bindings

                #endregion
            }

            #endregion

            #region Reference Constructors

            #endregion
            
            #endregion

            #region Static Metadata

            /// <summary>
            /// Declared with new, so it hides the inherited TypeDefinition within this class.
            /// </summary>
            private new class TypeDefinition : NonQueueSMSPreparation.TypeDefinition
            {

                /// <summary>
                /// Only calls the base constructor; all regions are empty, so no getters or setters
                /// are defined here.
                /// </summary>
                public TypeDefinition() : base()
                {
                    #region Related Properties

                    #region TopLevelClasses

                    #endregion
                    #region Actions

                    #endregion
                    #region Fields

                    #endregion

                    #endregion

                    #region Getter/Setter Definition

                    #region Related Properties

                    #region TopLevelClasses

                    #endregion
                    #region Actions

                    #endregion
                    #region Fields

                    #endregion

                    #endregion

                    #endregion
                }

            }

            #endregion
        }
    }
}
