using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter.Commands;

namespace ServiceStudio
{
    static class CommandLineArgumentsProcessor
    {
        const string ServiceStudioProtocolPrefix = "servicestudio";

        public static void ProcessArguments(ref string[] args, out bool showSplash)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                //On OSX, Service Studio may be launched with arguments like
                // "-psn_0_411619"
                // These are reserved by Apple and must be ignored.
                args = args.Where((a) => !a.StartsWith("-psn_")).ToArray();
            }

            if (args.Length == 0)
            {
                //No args, must be a first launch
                showSplash = true;
                return;
            }

            //Custom protocol links are handled by the OS as if service studio.exe was being executed with an argument of the link
            //Parse custom protocol launches to make them simulate command line execution
            ProcessCustomProtocolArgs(ref args);
            if (args.Length == 0)
            {
                showSplash = true;
                return;
            }

            // After rewriting, a protocol link that produced no tokens leaves args empty, which is
            // handled above like a launch with no args.
            if (args[0].StartsWith("-")) //This means that we're not executing Service Studio with a project as an argument
            {
                if (CommandLineSwitchExtensions.TryParse(args[0], out CommandLineSwitch switchVal))
                {
                    showSplash = CommandLineSwitchExtensions.ShowSplashAtStartup(switchVal);
                }
                else
                {
                    // An unrecognised switch still shows the splash.
                    showSplash = true;
                }
                return;
            }
     

            //By this point it is established that we are executing Service Studio with a project as an argument
            //Assume project has already been converted (or was never application so it doesn't have to be converted).
            showSplash = false;
        }

        //Parses links of format servicestudio://projectid
        static void ProcessCustomProtocolArgs(ref string[] args)
        {
            //First ensures that the link is valid and then transforms it to work with the arguments the program expects
            Match linkHasCorrectProtocol = Regex.Match(args[0], "^" + ServiceStudioProtocolPrefix + @"[\w\d]*://");
            if(!linkHasCorrectProtocol.Success)
            {
                return;
            }

            // The OS may split a link containing spaces into several arguments. They are joined
            // back with no separator before parsing.
            string linkStr = string.Join("", args);
            if(linkStr.Length > linkHasCorrectProtocol.Value.Length)
            {
                // The trailing slash is stripped only when something follows the scheme prefix, so
                // a bare prefix stays intact.
                linkStr = linkStr.RemoveIfEndsWith("/");
            }

            Uri argUri;
            // A link whose body starts with '-' takes the else branch, so its first path segment
            // becomes the switch instead of the host.
            if (!linkStr.Substring(linkHasCorrectProtocol.Value.Length).StartsWith("-")
                && Uri.TryCreate(linkStr, UriKind.Absolute, out argUri))
            {
                string hostArg = argUri.GetComponents(UriComponents.Host, UriFormat.Unescaped);
                if (!hostArg.StartsWith("-"))
                {
                    hostArg = "-" + hostArg;
                }
                args = new[] { hostArg }.Concat(ParsePathAndQuery(argUri)).ToArray();
            }
            else
            {
                //Parse link that doesn't start with -
                linkStr = linkStr.Insert(linkHasCorrectProtocol.Value.Length, "x/");
                if (Uri.TryCreate(linkStr, UriKind.Absolute, out argUri))
                {
                    args = ParsePathAndQuery(argUri).ToArray();
                }
            }
        }

        static IEnumerable<string> ParsePathAndQuery(Uri uri)
        {
            var path = uri.GetComponents(UriComponents.Path, UriFormat.Unescaped);
            var query = uri.GetComponents(UriComponents.Query, UriFormat.Unescaped);

            if (!string.IsNullOrEmpty(query))
            {
                // Path tokens always come before the query parts, which are split only on '&' and
                // are not trimmed.
                return Split(path).Concat(query.Split("&"));
            }
            return Split(path);
        }
        
        static string[] Split(string originalStr)
        {
            Regex regex = new Regex("\".*?\"");

            // Each quoted run is masked with '-' of the same length, so spaces inside quotes are
            // not split points while indexes still line up with originalStr. The quote characters
            // themselves stay in the tokens.
            string strWithoutQuotes = regex.Replace(originalStr, m => new string('-', m.Value.Length));

            List<string> tokens = new List<string>();

            void AddToken(string token)
            {
                token = token.Trim();
                if (!string.IsNullOrEmpty(token))
                    tokens.Add(token);
            }

            int aux = 0;
            for (int i = 0; i < originalStr.Length; i++)
            {
                if ((strWithoutQuotes[i]) != ' ')
                    continue;

                AddToken(originalStr.Substring(aux, i - aux));

                aux = i;
            }
            AddToken(originalStr.Substring(aux).Trim());

            return tokens.ToArray();
        }
    }
}
