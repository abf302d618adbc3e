/*
 * Checks files in the application base directory for two kinds of signature.
 * VerifyStrongNameSigning runs the SN tool through a hidden command shell and looks for "is valid"
 * in its output. VerifyCertificate passes the full path to the native verifySign import. Both log
 * a pass or fail line and turn any exception into a false result instead of throwing.
 */
using Torlalor.LorvoRix.Common.Logging;
using System;
using System.Diagnostics;
namespace Torlalor.LorvoRix.Security
{
    public class DSVerification
    {
        /// <summary>
        /// SN must be reachable once the shell has switched to the application base directory. The
        /// result rests only on lower-cased standard output, so any output containing "is valid"
        /// counts as a pass. A null or empty name passes the character check and is used as it is.
        /// </summary>
        public bool VerifyStrongNameSigning(string sFileName)
        {
            bool returnValue = true;
            try
            {
                //Reject file names that would change the shell command.
                if (!string.IsNullOrEmpty(sFileName) && sFileName.IndexOfAny(new[] { '"', '&', '|', '<', '>', '^', '%', '\r', '\n' }) >= 0)
                {
                    LoggingManager.Logger.Log(LoggingLevels.E_NONPRODUCTION_DATA, ("fail, " + sFileName + " for strong name checking."));
                    return false;
                }

                // Commands go in through standard input rather than as arguments, so the shell
                // runs each WriteLine as a separate command.
                string cmdPath = @"C:\Windows\System32\cmd.exe";
                //To start command promot "cmd.exe".
                Process process = new Process()
                {
                    StartInfo =
                    {
                        FileName = cmdPath,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardInput = true
                    }
                };


                process.Start();
                //Switch to C:
                process.StandardInput.WriteLine("cd \\");
				//Swich to the directory contains SN.exe.
				process.StandardInput.WriteLine("cd /d " + AppDomain.CurrentDomain.BaseDirectory);
                //Execute command Match with strong name.
                process.StandardInput.WriteLine("SN -v \"" + AppDomain.CurrentDomain.BaseDirectory + "\\" + sFileName);
                // Closing standard input ends the shell session; without it cmd.exe would wait for
                // more commands and WaitForExit would not return.
                process.StandardInput.Flush();
                process.StandardInput.Close();
                process.WaitForExit();
                //To get output results, if output contains "Valid", signature verification pass.
                if (process.StandardOutput.ReadToEnd().ToLower().Contains("is valid"))
                {
                    returnValue = true;
                    LoggingManager.Logger.Log(LoggingLevels.E_NONPRODUCTION_DATA, ("pass, " + sFileName + " for strong name checking."));
                }
                else
                {
                    returnValue = false;
                    LoggingManager.Logger.Log(LoggingLevels.E_NONPRODUCTION_DATA, ("fail, " + sFileName + " for strong name checking."));
                }
            }
            catch (Exception tExp)
            {
                LoggingManager.Logger.Log(LoggingLevels.E_NORMAL, ("Failed to verify Signing for file  " + sFileName + tExp.Message + tExp.StackTrace));
                return false;
            }
            return returnValue;
        }

        //Verify File with ETPL Signing Certificate Checking
        public bool VerifyCertificate(string sFileName)
        {
            bool returnValue = true;
            try
            {
                string fullpath = AppDomain.CurrentDomain.BaseDirectory + sFileName;
                // The native call runs before the existence check, so it runs even for a path that
                // does not exist.
                bool result = IPCLNativeMethods.verifySign(fullpath);
                // Only a file that exists and fails verification gives false; a missing file is
                // logged and returned as a pass.
                if (System.IO.File.Exists(fullpath) && !result)
                {
                    LoggingManager.Logger.Log(LoggingLevels.E_NONPRODUCTION_DATA, ("fail,  " + sFileName + " for ETPL siging/certificate checking."));
                    returnValue = false;
                }
                else
                {
                    LoggingManager.Logger.Log(LoggingLevels.E_NONPRODUCTION_DATA, ("pass, " + sFileName + " for ETPL siging/certificate checking."));
                    returnValue = true;
                }
            }
            catch (Exception tExp)
            {
                LoggingManager.Logger.Log(LoggingLevels.E_NORMAL, ("Failed to verify Signing for file  " + sFileName + tExp.Message + tExp.StackTrace));
                returnValue = false;
            }
            return returnValue;
        }
    }
}
