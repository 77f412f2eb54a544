/*
 * Dumps the process whose id is the first argument and writes the result to standard output as
 * JSON, exiting with -1 on bad input or a failed dump.
 */
using System;
using System.Runtime.Serialization.Json;
using ProcessDump;

namespace ProcessAnalyser
{
	public class Program
	{
		static int Main(string[] args)
		{
			if (args.Length >= 1 && int.TryParse(args[0], out int pid))
			{
				// Only an exact second argument of "/d" turns on debug mode.
				bool isDebugMode = args.Length >= 2 && args[1] == "/d";
				var response = ProcessDump.ProcessDump.Dump(pid, true, isDebugMode);
				WriteResponse(response);
				return response.Success ? 0 : -1;
			}
			else
			{
				// A missing or non-integer pid writes nothing to standard output.
				return -1;
			}
		}

		private static void WriteResponse(ProcessDumpResponse response)
		{
			var serializer = new DataContractJsonSerializer(typeof(ProcessDumpResponse));
			using var stream = Console.OpenStandardOutput();
			serializer.WriteObject(stream, response);
		}
	}
}
