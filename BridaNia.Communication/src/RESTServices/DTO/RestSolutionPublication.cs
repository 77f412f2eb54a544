/*
 * Immutable result of a solution publication, holding an id, a solution key, a state and its
 * messages, all set once through the constructor.
 */
using System.Collections.Generic;

namespace BridaNia.Communication.RESTServices.DTO
{
    public class RestSolutionPublication
    {
        public IEnumerable<RestMessage> Messages { get; }

        public RestSolutionPublicationState State { get; }

        public string SolutionKey { get; }

        public int Id { get; }

        public RestSolutionPublication(int id, string solutionKey, IEnumerable<RestMessage> messages, RestSolutionPublicationState state)
        {
            Id = id;
            // Keeps the given sequence as passed.
            Messages = messages;
            SolutionKey = solutionKey;
            State = state;
        }
    }
}
