// Stand-in for the framework's System.EnterpriseServices.Internal.Publish, whose GAC calls Mono
// leaves unimplemented: it hands on to Mono's gacutil, which does the work of the GAC.
using System;
using System.Diagnostics;
using System.Reflection;

namespace System.EnterpriseServices.Internal
{
    public class Publish
    {
        public void GacInstall(string assemblyPath)
        {
            Gacutil("-i \"" + assemblyPath + "\"");
        }

        /// <summary>Removes the assembly whose name the file at assemblyPath holds.</summary>
        public void GacRemove(string assemblyPath)
        {
            Gacutil("-u " + AssemblyName.GetAssemblyName(assemblyPath).Name);
        }

        static void Gacutil(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("gacutil", arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process gacutil = Process.Start(start))
            {
                string output = gacutil.StandardOutput.ReadToEnd() + gacutil.StandardError.ReadToEnd();
                gacutil.WaitForExit();
                if (gacutil.ExitCode != 0)
                    throw new InvalidOperationException("gacutil " + arguments + " failed: " + output);
            }
        }
    }
}
