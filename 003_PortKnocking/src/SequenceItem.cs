using System.Data;
using System.Net.Sockets;

namespace PortKnocking
{
    /// <summary>
    /// This class represents one sequence item for PortKnocking. It is build on top of its DataRow.
    /// <para>The respective DataSet is found in <seealso cref="Settings.SequencesTable"/></para>
    /// </summary>
    public class SequenceItem
    {
        /// <summary>
        /// Every property reads and writes this row directly; the item keeps no values of its own.
        /// </summary>
        private DataRow dataRow;

        public const string FName = "Name";
        public const string FHost = "Host";
        public const string FHostAddressFamily = "HostAddressFamily";
        public const string FSequence = "Sequence";
        public const string FProgramName = "ProgramName";
        public const string FProgramArgs = "ProgramArgs";
        public const string FProgramDelay = "ProgramDelay";
        public const string FCheckHost = "CheckHost";
        public const string FCheckHostAddressFamily = "CheckHostAddressFamily";
        public const string FCheckPort = "CheckPort";
        public const string FCheckDelay = "CheckDelay";
        public const string FProgramAfterCheck = "ProgramAfterCheck";

        /// <summary>
        /// Create a new sequence item for PortKnocking. Notice that the parameters will be verified, when
        /// <seealso cref="SequenceProcessing.ExecuteSequenceItem"/> is called. They will not be validated here.
        /// </summary>
        /// <param name="name">A user friendly name</param>
        /// <param name="host">A host that will be contacted</param>
        /// <param name="sequence">The sequence how to contact the host (space separated)</param>
        /// <param name="programName">A program to start after knocking (empty for none)</param>
        /// <param name="programArgs">The program arguments (empty for none)</param>
        /// <param name="programDelay">A delay in milliseconds after knocking and before starting the program</param>
        /// <param name="checkHost">Host to check if knocking was successful</param>
        /// <param name="checkPort">TCP port that will be tested at check host</param>
        /// <param name="checkDelay">A time in milliseconds to wait for the check</param>
        /// <param name="programAfterCheck">If true, the program will be run only after the check is successful</param>
        /// <param name="hostAddressFamily">Address family for sequence host</param>
        /// <param name="checkHostAddressFamily">Address family for check host</param>
        public SequenceItem(string name, string host, string sequence,
            string programName, string programArgs, int programDelay,
            string checkHost, int checkPort, int checkDelay, bool programAfterCheck,
            AddressFamily hostAddressFamily, AddressFamily checkHostAddressFamily)
        {
            // The values must follow the column order of SequencesTable. Creating an item adds its
            // row to the shared settings table, and the address families are stored as "IPv4" or
            // "IPv6" text.
            dataRow = Settings.Instance.SequencesTable.Rows.Add(new object[] {

                name, host, sequence, programName, programArgs, programDelay,
                checkHost, checkPort, checkDelay, programAfterCheck,
                AddressFamilyToStr(hostAddressFamily), AddressFamilyToStr(checkHostAddressFamily)
            });
        }

        /// <summary>
        /// Create a new sequence item with a given <paramref name="dataRow"/> for initialization
        /// </summary>
        /// <param name="dataRow">The table data row from <seealso cref="Settings.SequencesTable"/></param>
        public SequenceItem(DataRow dataRow)
        {
            // The row is used as given and is not added to any table.
            this.dataRow = dataRow;
        }

        public override string ToString()
        {
            return SequenceName;
        }

        /// <summary>
        /// Modify all fields of this knock sequence item
        /// </summary>
        /// <param name="name">A user friendly name</param>
        /// <param name="host">A host that will be contacted</param>
        /// <param name="sequence">The sequence how to contact the host (space separated)</param>
        /// <param name="programName">A program to start after knocking (empty for none)</param>
        /// <param name="programArgs">The program arguments (empty for none)</param>
        /// <param name="programDelay">A delay in milliseconds after knocking and before starting the program</param>
        /// <param name="checkHost">Host to check if knocking was successful</param>
        /// <param name="checkPort">TCP port that will be tested at check host</param>
        /// <param name="checkDelay">A time in milliseconds to wait for the check</param>
        /// <param name="programAfterCheck">If true, the program will be run only after the check is successful</param>
        /// <param name="hostAddressFamily">Address family for sequence host</param>
        /// <param name="checkHostAddressFamily">Address family for check host</param>
        public void ModifyFields(string name, string host, string sequence,
            string programName, string programArgs, int programDelay,
            string checkHost, int checkPort, int checkDelay, bool programAfterCheck,
            AddressFamily hostAddressFamily, AddressFamily checkHostAddressFamily)
        {
            // BeginEdit and EndEdit group the twelve assignments, so the row commits them together
            // at EndEdit instead of one at a time.
            dataRow.BeginEdit();
            SequenceName = name;
            Host = host;
            HostAddressFamily = hostAddressFamily;
            Sequence = sequence;
            ProgramName = programName;
            ProgramArgs = programArgs;
            ProgramDelay = programDelay;
            CheckHost = checkHost;
            CheckHostAddressFamily = checkHostAddressFamily;
            CheckPort = checkPort;
            CheckDelay = checkDelay;
            ProgramAfterCheck = programAfterCheck;
            dataRow.EndEdit();
        }

        public string SequenceName
        {
            get { return dataRow[FName].ToString(); }
            set { dataRow[FName] = value; }
        }

        public string Host
        {
            get { return dataRow[FHost].ToString(); }
            set { dataRow[FHost] = value; }
        }

        public AddressFamily HostAddressFamily
        {
            // Empty or unknown text reads back as Unspecified.
            get { return AddressFamilyFromStr(dataRow[FHostAddressFamily].ToString()); }
            set { dataRow[FHostAddressFamily] = AddressFamilyToStr(value); }
        }

        public string Sequence
        {
            get { return dataRow[FSequence].ToString(); }
            set { dataRow[FSequence] = value; }
        }

        public string ProgramName
        {
            get { return dataRow[FProgramName].ToString(); }
            set { dataRow[FProgramName] = value; }
        }

        public string ProgramArgs
        {
            get { return dataRow[FProgramArgs].ToString(); }
            set { dataRow[FProgramArgs] = value; }
        }

        public int ProgramDelay
        {
            // Stored values are clamped when read, not when written. For example, 12000 reads as
            // 10000 and -5 reads as 0, while the setter stores any int.
            get { return GetIntAndVerifyRange(FProgramDelay, 0, 10000); }
            set { dataRow[FProgramDelay] = value; }
        }

        public string CheckHost
        {
            get { return dataRow[FCheckHost].ToString(); }
            set { dataRow[FCheckHost] = value; }
        }

        public AddressFamily CheckHostAddressFamily
        {
            get { return AddressFamilyFromStr(dataRow[FCheckHostAddressFamily].ToString()); }
            set { dataRow[FCheckHostAddressFamily] = AddressFamilyToStr(value); }
        }

        public int CheckPort
        {
            // Clamped to the TCP port range 0 to 65535.
            get { return GetIntAndVerifyRange(FCheckPort, 0, 65535); }
            set { dataRow[FCheckPort] = value; }
        }

        public int CheckDelay
        {
            get { return GetIntAndVerifyRange(FCheckDelay, 0, 10000); }
            set { dataRow[FCheckDelay] = value; }
        }

        public bool ProgramAfterCheck
        {
            get
            {
                // A null cell falls back to the column default, which Convert.ToBoolean parses
                // from text such as "True".
                return System.Convert.ToBoolean(dataRow.IsNull(FProgramAfterCheck) ?
                    GetDefault(FProgramAfterCheck) : dataRow[FProgramAfterCheck]);
            }
            set { dataRow[FProgramAfterCheck] = value; }
        }

        /// <summary>
        /// Return the respective DataRow if necessary
        /// </summary>
        /// <returns>DataRow</returns>
        public DataRow GetData()
        {
            return dataRow;
        }

        /// <summary>
        /// Mark next version to delete
        /// </summary>
        public void Remove()
        {
            // A row added since the last AcceptChanges leaves the table at once. Any other row
            // stays in the table marked Deleted until the changes are accepted.
            dataRow.Delete();
        }

        /// <summary>
        /// Return default value from Settings.SequenceTable
        /// </summary>
        /// <param name="name">The key name</param>
        /// <returns>string</returns>
        private string GetDefault(string name)
        {
            // Returns null when the table has no such column. A column without a default gives an
            // empty string.
            if (dataRow.Table.Columns[name] == null)
                return null;
            return dataRow.Table.Columns[name].DefaultValue.ToString();
        }

        /// <summary>
        /// Get int for name, convert and verify range
        /// </summary>
        /// <param name="name">Key name</param>
        /// <param name="min">Minimum</param>
        /// <param name="max">Maximum</param>
        /// <returns>Int value</returns>
        private int GetIntAndVerifyRange(string name, int min, int max)
        {
            // A null cell uses the column default. The result is then clamped into min to max
            // rather than rejected.
            int value = System.Convert.ToInt32(dataRow.IsNull(name) ? GetDefault(name) : dataRow[name]);
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }

        public static string AddressFamilyToStr(AddressFamily addressFamily)
        {
            // Every other family maps to an empty string, which AddressFamilyFromStr reads back as
            // Unspecified.
            switch (addressFamily)
            {
                case AddressFamily.InterNetworkV6:
                    return "IPv6";
                case AddressFamily.InterNetwork:
                    return "IPv4";
            }
            return "";
        }

        public static AddressFamily AddressFamilyFromStr(string s)
        {
            // The match ignores case, so "IPV4" and "ipv4" both give InterNetwork.
            if (s.ToLowerInvariant().Equals("ipv4"))
                return AddressFamily.InterNetwork;
            if (s.ToLowerInvariant().Equals("ipv6"))
                return AddressFamily.InterNetworkV6;
            return AddressFamily.Unspecified;
        }
    }
}
