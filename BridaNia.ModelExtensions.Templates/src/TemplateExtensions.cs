using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;

namespace BridaNia.ModelExtensions.Templates {
    /// <summary>
    /// Provides extensions for Template validation (substitution and simplification).
    /// </summary>
    public static class TemplateExtensions {
        /// <summary>
        /// Substitute template references by the specified actions, and perform simplification of the resulting tree.
        /// </summary>
        /// <param name="rootObject">The object where to perform the operation on.</param>
        /// <param name="substitutions">A dictionary of substitution actions to perform in template references.</param>
        /// <exception cref="SimplificationNotSupportedException">This algorithm could not be performed because of an
        /// unknown error, or because after the substitution is still used in a way the algorithm can not simplify.</exception>
        /// <remarks>Note that despite the method mentioning actions, the expected value on the substitution dictionary
        /// is any IObject that could be used to replace the template reference. If the objects belong to the model being
        /// simplified, they will be deleted in the end of the method.</remarks>
        public static void SubstituteAndSimplify(
            this IObject rootObject, Dictionary<IObjectSignature, object> substitutions) {
            // A null or empty dictionary leaves the tree untouched, with nothing simplified or
            // deleted.
            if (substitutions?.Any() != true) {
                return;
            }

            ObjectSimplifier objectSimplifier = new ObjectSimplifier(substitutions);
            // The dynamic cast makes overload resolution pick the Simplify variant for the runtime
            // type of the root.
            objectSimplifier.Simplify((dynamic)rootObject);
            foreach (var objectToBeSubstituted in substitutions.Keys) {
                // Only substitution keys inside this tree are deleted; keys belonging to another
                // tree are left in place.
                if (objectToBeSubstituted.IsDescendantOf(rootObject)) {
                    // Substituted elements that are not used anymore need to be deleted
                    objectToBeSubstituted.Delete();
                    // In the end we need to remove unused children that remained
                    // This happens, for instance, after replacing a template with server actions
                }
            }

            // This runs after the substituted elements are deleted, so anything that only they
            // referenced is now reported unused and removed.
            rootObject.DeleteUnusedDescendants();
        }
        /// <inheritdoc cref="SubstituteAndSimplify(IObject, Dictionary{IObjectSignature,object})"/>
        public static void SubstituteAndSimplify(this IObject rootObject, params (IObjectSignature, object)[] substitutions) {
            // A duplicate signature in the tuples makes ToDictionary throw before any change is
            // made.
            SubstituteAndSimplify(rootObject, substitutions.ToDictionary(s => s.Item1, s => s.Item2));
        }

        /// <summary>
        /// Indicates if the IObjectSignature is a child of other IObjectSignature, traversing the tree structure 
        /// until the top.
        /// </summary>
        /// <param name="obj">The IObjectSignature to evaluate the parents.</param>
        /// <param name="candidateParent">The IObjectSignature to compare </param>
        /// <returns>True if the obj it's a descendant of candidateParent parameter, false otherwise.</returns>
        public static bool IsDescendantOf(this IObjectSignature obj, IObjectSignature candidateParent) {
            // Walks up the parent chain until the parent matches or is null, so an object is never
            // its own descendant.
            return obj.Parent == candidateParent || obj.Parent?.IsDescendantOf(candidateParent) == true;
        }

        /// <summary>
        /// Indicates if the IObjectSignature has any verify message with codes indicating that it is no longer used in
        /// the context where it was in.
        /// </summary>
        /// <param name="obj">The IObjectSignature to evaluate</param>
        /// <returns>True if exists any verify message that indicate that the IObjectSignature is an unused element,
        /// false otherwise.</returns>
        public static bool IsUnused(this IObjectSignature obj) {
            try {
                // Only non-error messages are checked, and an element counts as unused if any one
                // of them carries an id from the unused set.
                return obj.GetValidationMessages(includeMessagesFromDescendants: false).Any(msg => UnusedElementVerifyMessageIds.Contains(msg.Id));
            }
            // validation not supported in certain objects
            catch (System.InvalidOperationException) {
            }

            // Objects whose validation throws are treated as used, so they are never deleted.
            return false;
        }

        /// <summary>
        /// Sequentially iterate and delete unused children until none remain.
        /// </summary>
        /// <param name="obj">The IObjectSignature to remove the unused children.</param>
        public static void DeleteUnusedDescendants(this IObjectSignature obj) {
            // Each pass can make further elements unused, since deleting an element may leave what
            // it referenced with no users, so passes repeat until one deletes nothing.
            while (InnerDeleteUnusedDescendants(obj)) {
            }
        }

        /// <summary>
        /// Iterate the children of the input object and delete the unused ones.
        /// </summary>
        /// <param name="obj">The object to remove the unused children.</param>
        /// <returns>A <code>bool</code> indicating if any object was deleted.</returns>
        private static bool InnerDeleteUnusedDescendants(IObjectSignature obj) {
            bool deletedAny = false;

            // Children are copied to an array first because deleting a child changes the
            // collection while it is being iterated.
            foreach (var child in obj.Children.ToArray()) {
                if (IsUnused(child)) {
                    child.Delete();
                    deletedAny = true;
                } else if (InnerDeleteUnusedDescendants(child)) {
                    deletedAny = true;
                }
            }

            return deletedAny;
        }

        private static readonly HashSet<string> UnusedElementVerifyMessageIds = new HashSet<string> {
            "UnusedElement", "UnusedLink", "UnusedArgument", "UnusedCustomStructure",
            "UnusedReferenceParameterArgument", "UnusedOutcomeLink", "UnusedAction", "UnusedOnSkip",
            "UnusedPlaceholderArgument", "UnusedUserAction", "UnusedScreenData", "UnusedOnNotify",
            "UnusedEventHandler"
        };
    }
}
