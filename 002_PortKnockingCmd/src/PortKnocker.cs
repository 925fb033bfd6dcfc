/*
 * Command-line front end that turns arguments into one port-knocking sequence and runs it. Run
 * registers option handlers that only store values in the fields below. It then parses and acts on
 * those fields in a fixed order: errors, help, version, loading the settings file, then building
 * the sequence. The sequence comes either from a named profile through FindProfile or from two
 * positional values plus settings defaults. Integer options use -1 to mean "not given", and both
 * Run and FindProfile check for it before overriding anything. Progress text reaches the console
 * and the log through the UpdateConsoleText callback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net.Sockets;
using System.Reflection;
using PortKnocking;

namespace PortKnockingCmd
{
    class PortKnocker
    {
        /// <summary>
        /// Values passed without an option name, in command-line order; exactly two are needed when
        /// no profile is given.
        /// </summary>
        private List<String> strList = new List<String>();
        private String ProfileStr = null;
        /// <summary>
        /// -1 here and in the other int fields means the option was not supplied, so stored or
        /// default values stay in force.
        /// </summary>
        private int DelayBetweenPackets = -1;
        private String ProgramPath = null;
        private String ProgramArgs = null;
        private int ProgramDelay = -1;
        private String PasswordStr = null;
        /// <summary>
        /// Holds only the first error reported through SetErrorText; Run exits with
        /// ERROR_BAD_ARGUMENTS when it is set.
        /// </summary>
        private String ErrorStr = null;
        private String CheckHost = null;
        private int CheckPort = -1;
        private int CheckDelay = -1;
        private bool HelpOutput = false;
        private bool InfoOutput = true;
        private bool VersionOutput = false;
        private bool NoXmlFile = false;
        private bool ProgramAfterCheck = false;
        private AddressFamily HostAddrFamily = AddressFamily.InterNetwork;
        private AddressFamily CheckHostAddrFamily = AddressFamily.InterNetwork;

        /// <summary>
        /// These match the Windows system error codes of the same names and become the process exit
        /// code.
        /// </summary>
        private const int ERROR_SUCCESS = 0;
        private const int ERROR_BAD_ARGUMENTS = 160;
        private const int ERROR_INVALID_COMMAND_LINE = 1639;
  
        public PortKnocker()
        {
        }

        public int Run(string[] args)
        {
            // Handlers only record values and act on nothing themselves, so the checks after Parse
            // see the final state of every option.
            PortKnocking.ParameterParser Parameters = new ParameterParser()
                .Add("",         v => { strList.Add(v);             },       0)
                .Add("profile",  v => { if (!string.IsNullOrEmpty(v))
                                        ProfileStr = v;
                                        else
                                        SetErrorText(Resources.Strings.ProfileNameIsEmpty); }, 0)

                .Add("delay",    v => { DelayBetweenPackets =       StrToIntAndVerifyRange(v, 0, 1000,  "Delay", Resources.Strings.Milliseconds); }, 0)
                .Add("prgpath",  v => { ProgramPath = v;                                        }, 0)
                .Add("prgargs",  v => { ProgramArgs = v;                                        }, 0)
                .Add("prgdelay", v => { ProgramDelay =             StrToIntAndVerifyRange(v, 0, 10000, "PrgDelay", Resources.Strings.Milliseconds); }, 0)
                .Add("password", v => { PasswordStr = v;                                        }, 0)
                .Add("noxmlfile",v => { NoXmlFile = true;                                       }, 0)
                .Add("checkhost",v => { CheckHost = v;                                          }, 0)
                .Add("checkport",v => { CheckPort =                StrToIntAndVerifyRange(v, 0, 65535, "CheckPort"); }, 0)
                .Add("checkdelay",v => { CheckDelay=               StrToIntAndVerifyRange(v, 0, 10000, "CheckDelay", Resources.Strings.Milliseconds); }, 0)
                .Add("prgacheck",v => { ProgramAfterCheck = true;                                 }, 0)
                // external flags, not applied to a profile
                .Add("noinfo",   v => { InfoOutput = false;                                     }, 0)
                .Add("version",  v => { VersionOutput = true;                                   }, 0)
                .Add("hostaf",   v => { HostAddrFamily = PortKnocking.SequenceItem.AddressFamilyFromStr(v);                                    }, 0)
                .Add("checkaf",  v => { CheckHostAddrFamily = PortKnocking.SequenceItem.AddressFamilyFromStr(v);                             }, 0)


                .Add("?|help",     v => { HelpOutput = true;                                   }, 0);

            Settings.SetCmdLineArgs(Parameters, args, false);

            // A failed parse and a bad value share the single error slot, and errors are checked
            // before help, so help combined with a bad option still fails.
            if (!Parameters.Parse())
                SetErrorText(String.Format(Resources.Strings.UnknownParameter, Parameters.UnknownParameter));
            if (!string.IsNullOrEmpty(ErrorStr))
            {
                Console.Error.WriteLine(ErrorStr);
                return ERROR_BAD_ARGUMENTS;
            }

            // App name and version are set before the help and version branches, because the
            // version text formats them.
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            PortKnocking.AppInfo.Init(fvi.ProductName, fvi.ProductVersion);
            Logger.Info("\n" + Resources.Strings.VersionText, PortKnocking.AppInfo.Name, PortKnocking.AppInfo.Version);

            // With no arguments at all, only the help text is shown and no sequence runs.
            if ((args.Length == 0) || (HelpOutput))
            {
                Console.Out.WriteLine(Resources.Strings.HelpText);
                return ERROR_SUCCESS;
            }
            if (VersionOutput)
            {
                Console.Out.WriteLine(String.Format(Resources.Strings.VersionText, PortKnocking.AppInfo.Name, PortKnocking.AppInfo.Version));
                return ERROR_SUCCESS;
            }

            // Loading is skipped with noxmlfile; a wrong password or failed load only prints a
            // message, and the run continues.
            if (!NoXmlFile)
            {
                bool PasswordOK = true;
                if (Settings.Instance.IsEncrypted)
                {
                    // If the file is encrypted and no password option was given, the user is asked
                    // for one on the console.
                    if (String.IsNullOrWhiteSpace(PasswordStr))
                    {
                        Console.Out.Write(Resources.Strings.PasswordRequired);
                        PasswordStr = Console.In.ReadLine();
                    }
                    PasswordOK = PortKnocking.Settings.Instance.SetEncryptPassword(PasswordStr);
                }
                if (!PasswordOK || !Settings.Instance.Load())
                    Console.Out.WriteLine(Resources.Strings.XmlFileLoadProblem);
            }
            // The packet delay override is written into the global settings, not into the sequence
            // item.
            if (DelayBetweenPackets != -1)
                Settings.Instance.DelayBetweenPackets = DelayBetweenPackets;
            
            PortKnocking.SequenceItem seqItem = null;
            // A profile name wins over positional values; with neither, the run stops with
            // ERROR_INVALID_COMMAND_LINE.
            if (!String.IsNullOrEmpty(ProfileStr))
            {
                seqItem = FindProfile(ProfileStr);
                if (seqItem == null)
                {
                    Console.Error.WriteLine(Resources.Strings.ProfileNotFound);
                    return ERROR_INVALID_COMMAND_LINE;
                }
            }
            else if (strList.Count == 2)
            {
                // Options left at -1 fall back to the Sequences defaults from settings; for
                // example, an omitted check port uses the stored default port.
                int tProgramDelay = ProgramDelay != -1 ?
                    ProgramDelay : Int32.Parse(Settings.Instance.GetDefault("ProgramDelay", "Sequences"));
                int tCheckPort = CheckPort != -1 ? 
                    CheckPort    : Int32.Parse(Settings.Instance.GetDefault("CheckPort", "Sequences"));
                int tCheckDelay = CheckDelay != -1 ?
                    CheckDelay   : Int32.Parse(Settings.Instance.GetDefault("CheckDelay", "Sequences"));
                seqItem = new PortKnocking.SequenceItem("", strList[0], strList[1], ProgramPath, ProgramArgs,
                    tProgramDelay, CheckHost, tCheckPort, tCheckDelay, ProgramAfterCheck, HostAddrFamily, CheckHostAddrFamily);
            }
            else
            {
                Console.Error.WriteLine(Resources.Strings.HostOrSequenceIsMissing);
                return ERROR_INVALID_COMMAND_LINE;
            }
            
            // ERROR_SUCCESS is returned once ExecuteSequenceItem returns, without inspecting any
            // outcome of the knocking itself.
            PortKnocking.SequenceProcessing seq = new PortKnocking.SequenceProcessing(seqItem, UpdateConsoleText);
            seq.ExecuteSequenceItem(false);
            return ERROR_SUCCESS;
        }
        /// <summary>
        /// Keeps only the first message so the user sees the earliest problem; later errors are
        /// dropped.
        /// </summary>
        private void SetErrorText(String s)
        {
            if (string.IsNullOrEmpty(ErrorStr))
                ErrorStr = s;
        }
        /// <summary>
        /// Takes the first row whose Name matches case-insensitively and writes any supplied
        /// command-line overrides into that row itself, changing the loaded table. It then builds
        /// the item from the row, or returns null when no row matches.
        /// </summary>
        private PortKnocking.SequenceItem FindProfile(string profileStr)
        {
            foreach (System.Data.DataRow row in PortKnocking.Settings.Instance.SequencesTable.Rows)
            {
                if (String.Compare(profileStr, row["Name"].ToString(), true) == 0)
                {
                    if (ProgramPath != null)
                        row["ProgramName"] = ProgramPath;
                    if (ProgramArgs != null)
                        row["ProgramArgs"] = ProgramArgs;
                    if (ProgramDelay != -1)
                        row["ProgramDelay"] = ProgramDelay;
                    // This flag can only switch the profile setting on, never off.
                    if (ProgramAfterCheck)
                        row["ProgramAfterCheck"] = true;

                    if (CheckHost != null)
                        row["CheckHost"] = CheckHost;
                    if (CheckPort != -1)
                        row["CheckPort"] = CheckPort;
                    if (CheckDelay != -1)
                        row["CheckDelay"] = CheckDelay;
                    
                    return new PortKnocking.SequenceItem(row);
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the parsed value if it lies within min..max inclusive; otherwise it records a
        /// WrongRange error, with the unit appended after a space, and returns 0.
        /// </summary>
        private int StrToIntAndVerifyRange(string s, int min, int max, string key, string unit = null)
        {
            if (int.TryParse(s, out int v) && v >= min && v <= max)
                return v;

            SetErrorText(String.Format(Resources.Strings.WrongRange, key, min, max, String.IsNullOrEmpty(unit) ? "" : " " + unit));
            return 0;
        }
        /// <summary>
        /// Progress callback for SequenceProcessing: prints a timestamped line unless noinfo was
        /// given, and always passes the text to the logger.
        /// </summary>
        private void UpdateConsoleText(String Text, int Code = 0)
        {
            if (InfoOutput)
                Console.Out.WriteLine(String.Format("[{0}] {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Text));
            Logger.Info(Text);
        }
    }
}
