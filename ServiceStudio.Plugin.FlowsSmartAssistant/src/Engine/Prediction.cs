/*
 * Groups an array of candidates with an oracle endpoint and identifier.
 */
namespace ServiceStudio.Plugin.FlowsSmartAssistant.Engine
{
    public class Prediction
    {
        public string OracleEndpoint;
        public string OracleId;
        public Candidate[] Candidates;
    }
}
