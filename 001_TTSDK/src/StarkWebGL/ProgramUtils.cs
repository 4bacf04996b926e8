/*
 * Runs an external program to its end and reports whether it succeeded (exit code 0); its error
 * output is logged when it fails.
 */
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace StarkWebGL
{
    public static class ProgramUtils
    {
        public static bool StartProgramChecked(ProcessStartInfo startInfo)
        {
            // Redirecting the streams requires UseShellExecute off; these settings overwrite
            // whatever the caller put in startInfo.
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            try
            {
                using (var process = Process.Start(startInfo))
                {
                    // Standard output is drained in the background while standard error is read
                    // here, so neither pipe can fill up and stall the child while the other is
                    // being read.
                    var stdout = process.StandardOutput.ReadToEndAsync();
                    var stderr = process.StandardError.ReadToEnd();
                    // Reached only once stderr hits end of stream; this then waits for the exit
                    // code.
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        Debug.LogError(string.Format("{0} {1} failed with exit code {2}: {3}{4}", startInfo.FileName,
                            startInfo.Arguments, process.ExitCode, stdout.Result, stderr));
                        return false;
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                // Start failures and any other exception in the block end here as false, like a
                // nonzero exit.
                Debug.LogError(string.Format("{0} {1} could not be started: {2}", startInfo.FileName,
                    startInfo.Arguments, e.Message));
                return false;
            }
        }
    }
}
