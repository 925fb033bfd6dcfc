using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using static PortKnocking.ParameterParser;

namespace PortKnocking
{
    /// <summary>
    /// Process-wide settings: the configuration DataSet, file paths, logging setup and encryption
    /// material. The single instance is created either by SetCmdLineArgs or on first access to
    /// Instance.
    /// </summary>
    public class Settings
    {
        private static Settings instance;

        private const string pkName = "PortKnockingTool";
        private const string xmlExt = ".xml";
        private const string xmlFileName = pkName + xmlExt;
        private const string encryptExt = ".epk";
        /// <summary>
        /// An encrypted file starts with these four ASCII bytes followed by a two-byte big-endian
        /// version. These six bytes stay unencrypted.
        /// </summary>
        private const string encryptTag = "EPK\0";
        private const UInt16 encryptVersion = 0;
        /// <summary>
        /// A 256-bit key with a 128-bit block is AES, so the derived key is 32 bytes and the IV 16
        /// bytes.
        /// </summary>
        private const int encryptKeySize = 256;
        private const int encryptBlockSize = 128;

        // placeholder salt
        public static readonly byte[] encryptSalt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// These stay null until SetEncryptPassword succeeds. Both LoadEncrypt and SaveEncrypt
        /// throw without them.
        /// </summary>
        private byte[] encryptKey;
        private byte[] encryptIV;
        private byte[] encryptIntegrity;

        private const string logFileName = pkName + ".log";
        private LoggerLevel logLevel;
        /// <summary>
        /// Level, Time and Method together give the bitmask 7; the logoptions start parameter
        /// replaces it.
        /// </summary>
        private LoggerOptions logOptions = LoggerOptions.Level | LoggerOptions.Time | LoggerOptions.Method;

        public class ParserInfo
        {
            public ParameterParser Parser;
            public string[] Args;
            public bool SkipFirstArg;
            public ParserInfo(ParameterParser parser = null, string[] args = null, bool skipFirstArg = false)
            {
                Parser = parser ?? new ParameterParser(); // initialize to empty parser, ready to use
                Args = args ?? new string[0];
                SkipFirstArg = skipFirstArg;
            }
        }

        /// <summary>
        /// Set only until ProcessStartParameter has run, then dropped so the arguments are parsed
        /// once.
        /// </summary>
        private ParserInfo parserInfo = null;

        private string pkLibDir = ""; // folder of PortKnockingTool.exe
        private string defaultDir = ""; // default folder for xml file configuration
        private string xmlFilePath = ""; // full path for xml file configuration
        private string loadedFilePath = ""; // loaded file path (for save it might be moved)
        private string logFilePath = ""; // full path of log file
        private bool useXml = true; //  or encrypted

        private readonly MainDataSet mainDataSet = new MainDataSet()
        {
            DataSetName = pkName
        };

        private Settings()
        {
        }

        /// <summary>
        /// Set command line arguments parser with argument array for handling start parameter and configuration.<para/>
        /// This method can be called only the very first time before the instance is initialized. All parameters
        /// will be processed by it.<para/>
        /// Available arguments with short unique naming:<para/>
        /// portable : 0 Is portable version without using local application data? <para/>
        /// configfile : string Full xml or epk configuration file path (if not given it belongs to portable) <para/>
        /// logfile : string Full logging file path (if not given it belongs to portable) <para/>
        /// loglevel : Off Error Warning Info Verbose Log level <para/>
        /// logoptions : 0-15 Log options, bitmask of flags: Time = 0x1, Method = 0x2, Level = 0x4, CallStack = 0x8 <para/>
        /// </summary>
        /// <param name="parser">ParameterParser instance. Use it to register some ParseList with name and function delegate</param>
        /// <param name="args">Command line parameters</param>
        /// <param name="skipFirstArg"> Skip first args, because of start program path</param>
        public static void SetCmdLineArgs(ParameterParser parser, string[] args, bool skipFirstArg = false)
        {
            // This has to run before anything reads Instance. Instance builds a settings object
            // without arguments, and the command line could no longer be applied after that.
            if (instance != null)
                throw new PortKnockingException("SetCmdLineArgs() can only be called first.");
            // parserInfo is assigned before Init, so ProcessStartParameter uses this parser and
            // these arguments.
            instance = new Settings
            {
                parserInfo = new ParserInfo(parser, args, skipFirstArg)
            };
            instance.Init();
        }

        public static Settings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Settings();
                    instance.Init();
                }
                return instance;
            }
        }

        /// <summary>
        /// First row in settings table
        /// </summary>
        private DataRow row
        {
            get
            {
                // Only the first row is ever used. After Unload clears the set, the next access
                // adds an empty row whose columns take their defaults.
                DataTable settings = mainDataSet.Tables[TSettings];
                if (settings.Rows.Count == 0)
                    settings.Rows.Add();
                return settings.Rows[0];
            }
        }

        public string XmlFilePath { get { return xmlFilePath; } }

        public string LoadedFilePath { get { return loadedFilePath; } }

        /// <summary>
        /// Return true if config file next to PortKnockingTool.exe should be placed
        /// </summary>
        public bool IsPortable { get; private set; }

        public bool IsModified { set; get; }

        #region Member access
        public const string TSettings = "Settings";

        public const string TSequences = "Sequences";

        public const string FDelayBetweenPackets = "DelayBetweenPackets";
        public const string FUsePcap = "UsePcap";
        public const string FIdleTime = "IdleTime";
        public const string FFormSave = "FormSave";
        public const string FFormLeft = "FormLeft";
        public const string FFormTop = "FormTop";
        public const string FFormWidth = "FormWidth";
        public const string FFormHeight = "FormHeight";
        public const string FUpdateDays = "UpdateDays";
        public const string FUpdateNext = "UpdateNext";

        public bool FormSave
        {
            get { return GetBool(FFormSave); }
            set { Modify(FFormSave, value); }
        }

        public int FormLeft
        {
            get { return GetInt(FFormLeft); }
            set { Modify(FFormLeft, value); }
        }

        public int FormTop
        {
            get { return GetInt(FFormTop); }
            set { Modify(FFormTop, value); }
        }

        public int FormWidth
        {
            get { return GetInt(FFormWidth); }
            set { Modify(FFormWidth, value); }
        }

        public int FormHeight
        {
            get { return GetInt(FFormHeight); }
            set { Modify(FFormHeight, value); }
        }

        public int DelayBetweenPackets
        {
            get { return GetInt(FDelayBetweenPackets); }
            set { Modify(FDelayBetweenPackets, value); }
        }

        public int IdleTime
        {
            get { return GetInt(FIdleTime); }
            set { Modify(FIdleTime, value); }
        }

        public int UpdateDays
        {
            get { return GetInt(FUpdateDays); }
            set { Modify(FUpdateDays, value); }
        }

        public int UpdateNext
        {
            get { return GetInt(FUpdateNext); }
            set { Modify(FUpdateNext, value); }
        }

        public bool IsEncrypted
        {
            get { return !useXml; }
        }

        private bool? decryptValid;
        /// <summary>
        /// Return true if encryption password was correct after the configuration was loaded (null if not encrypted)
        /// </summary>
        public bool? IsDecryptValid
        {
            get { return decryptValid; }
        }

        public DataTable SequencesTable
        {
            get { return mainDataSet.Tables[TSequences]; }
        }
        #endregion

        #region Load and Save

        private void Init()
        {
            // get executing directory for config file in standard dir or directly with portable exe
            pkLibDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Non-portable configuration and log files live under the user's local application
            // data folder.
            defaultDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zennonia");
            // settings override defaults and could override defaults for logging
            ProcessStartParameter(Path.Combine(pkLibDir, pkName + ".cfg"));

            // initialize log first to document configuration loading
            if (string.IsNullOrEmpty(logFilePath))
                logFilePath = Path.Combine(IsPortable ? pkLibDir : defaultDir, logFileName);
            // The logger starts before the configuration path is resolved so that loading gets
            // logged. logLevel stays Off, its first enum value, unless loglevel is given.
            Logger.Init(logFilePath, logLevel, logOptions);
            Logger.AutoFlush = true;

            // prepare xml configuration file (not loaded yet, but file existing is tested)
            // default with precedence encrypt or save without encryption
            if (string.IsNullOrEmpty(xmlFilePath))
            {
                // Without a configfile parameter, an existing .epk file next to the default .xml
                // takes precedence over the .xml.
                xmlFilePath = IsPortable ? Path.Combine(pkLibDir, xmlFileName) : Path.Combine(defaultDir, xmlFileName);
                string encryptFilePath = Path.ChangeExtension(xmlFilePath, encryptExt);
                useXml = !File.Exists(encryptFilePath);
                if (!useXml)
                {
                    xmlFilePath = encryptFilePath;
                    // useXml stays false here, so a password has to be set through
                    // SetEncryptPassword before Load can read the file.
                    return; // prepared-encrypted
                }
            }
            else
                useXml = Path.GetExtension(xmlFilePath).Equals(xmlExt, StringComparison.OrdinalIgnoreCase);
        }

        private void ProcessStartParameter(string cfgFilePath)
        {
            if (parserInfo == null)
                parserInfo = new ParserInfo(); // initialize to empty parser, ready to use

            // Each handler only stores a value; Init reads those values after Parse returns.
            // Arguments from the cfg file are added before the command line arguments.
            parserInfo.Parser
                .Add("portable", v => { IsPortable = ValueAsBoolean(v); })
                .Add("configfile", v => { xmlFilePath = v; })
                .Add("logfile", v => { logFilePath = v; })
                .Add("loglevel", v => { logLevel = Logger.StringToLevel(v); })
                .Add("logoptions", v => { logOptions = Logger.StringToOptions(v); })
            ;
            parserInfo.Parser.AddArgumentsFromFile(cfgFilePath);
            parserInfo.Parser.AddArguments(parserInfo.Args, parserInfo.SkipFirstArg);
            parserInfo.Parser.Parse();
            parserInfo = null;
        }

        public bool Load()
        {
            // Pending changes are saved first. If that save fails, nothing is loaded and the
            // current settings stay in place.
            if (!Unload())
                return false;

            bool ok = true;
            // Reset so that a result from an earlier encrypted load isn't reported for this load.
            decryptValid = null;
            Logger.Info("Settings file \"" + xmlFilePath + "\" is loaded.");
            // A missing file is not an error; the settings stay empty and read their column
            // defaults.
            if (File.Exists(xmlFilePath))
            {
                try
                {
                    if (useXml)
                        mainDataSet.ReadXml(new PKTXmlReader(xmlFilePath));
                    else
                        LoadEncrypt();
                    loadedFilePath = xmlFilePath;
                    Logger.Info("Settings file loaded successfully.");
                }
                catch (Exception e)
                {
                    ok = false;
                    // A false value means the integrity block didn't match, which is logged as a
                    // short message instead of the exception.
                    if (decryptValid == false)
                        Logger.Info("Decryption password is incorrect.");
                    else
                        Logger.Warn(e.ToString());
                }
            }

            // reset bad numbers to their defaults
            if (!Between(GetInt(FDelayBetweenPackets), 0, 1000))
                row[FDelayBetweenPackets] = row.Table.Columns[FDelayBetweenPackets].DefaultValue;
            // These range checks also run after a failed or skipped load. A value outside its
            // range, such as IdleTime 20000, is replaced by the column default.
            if (!Between(GetInt(FIdleTime), 0, 10000))
                row[FIdleTime] = row.Table.Columns[FIdleTime].DefaultValue;
            if (!Between(GetInt(FUpdateDays), 0, 365))
                row[FUpdateDays] = row.Table.Columns[FUpdateDays].DefaultValue;
            return ok;
        }

        /// <summary>
        /// Save and clear the settings; false, with the settings kept, if they can't be saved
        /// </summary>
        public bool Unload()
        {
            Logger.Info("Settings are unloaded.");
            if (!Save())
                return false;
            // Clears every table, including the sequences. The settings row comes back with
            // defaults on the next access through row.
            mainDataSet.Clear();
            loadedFilePath = "";
            IsModified = false;
            return true;
        }

        /// <summary>
        ///  This method will throw an exception if anything goes wrong, so caller can handle
        /// </summary>
        private void LoadEncrypt()
        {
            if (encryptKey == null || encryptIV == null)
                throw new PortKnockingException("No encrpytion key or vector is available.");
            using (RijndaelManaged rm = NewRijndaelManaged())
            {
                // rm.Key and rm.IV are the key and IV derived from the password.
                ICryptoTransform inboundTransform = rm.CreateDecryptor(rm.Key, rm.IV);

                using (FileStream fileStream = File.OpenRead(xmlFilePath))
                {
                    // raw read only version info, without any decrypting
                    byte[] buffer16 = new byte[16];
                    // The buffer is 16 bytes so that it can be reused for the decrypted integrity
                    // block below.
                    fileStream.Read(buffer16, 0, 6);
                    string tag = Encoding.ASCII.GetString(buffer16, 0, 4);
                    // Big-endian: the bytes 0x00 0x01 give version 1.
                    UInt16 version = (UInt16)((buffer16[4] << 8) + buffer16[5]);
                    if (!tag.Equals(encryptTag) || version != encryptVersion)
                        throw new PortKnockingException("Not a valid encrypted PortKnocking file: " + xmlFilePath);

                    using (CryptoStream decryptedStream = new CryptoStream(fileStream, inboundTransform, CryptoStreamMode.Read))
                    {
                        // first 16 bytes are integrity check first (decrypt first block)
                        decryptValid = decryptedStream.Read(buffer16, 0, 16) == 16 && CompareBytes(buffer16, encryptIntegrity);
                        // decryptValid is set before throwing so that Load can report a wrong
                        // password. The first plaintext block must equal the integrity bytes
                        // derived from the same password.
                        if (decryptValid == true)
                            mainDataSet.ReadXml(decryptedStream);
                        else
                            throw new PortKnockingException("Decryption password is incorrect.");
                    }
                }
            }
        }

        private bool CompareBytes(byte[] b1, byte[] b2, int length = -1)
        {
            // Without a valid length, the arrays must have equal lengths and are compared in full.
            if (length < 0 || length > b1.Length || length > b2.Length)
            {
                if (b1.Length == b2.Length)
                    length = b1.Length;
                else
                    return false;
            }
            for (int i = 0; i < length; i++)
                if (!b1[i].Equals(b2[i]))
                    return false; // not equal
            return true; // until now all equal
        }

        public bool Save(bool force = false)
        {
            // Unmodified settings are not written unless force is true.
            if (!force && !IsModified) // only save when modified
                return true;

            // ensure directory exits
            string dir = Path.GetDirectoryName(xmlFilePath);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            bool ok = true;
            // The new content goes to a .tmp file first, and the existing file is replaced only
            // after the new one is complete.
            string saveFilePath = xmlFilePath + ".tmp";
            Logger.Info("Settings file is saved.");
            try
            {
                if (useXml)
                {
                    // Removes a .tmp file left behind by an earlier failed save; File.Delete does
                    // nothing when the file is absent.
                    File.Delete(saveFilePath);
                    mainDataSet.WriteXml(saveFilePath);
                }
                else
                    SaveEncrypt(saveFilePath);

                // delete orginal and rename to prevent damage in case of fail during save
                File.Delete(xmlFilePath);
                File.Move(saveFilePath, xmlFilePath);
                // remove loaded irregular file and set new file path
                if (!string.IsNullOrEmpty(loadedFilePath) && !loadedFilePath.Equals(xmlFilePath))
                {
                    File.Delete(loadedFilePath);
                    loadedFilePath = xmlFilePath;
                }

                // successful saved
                IsModified = false;
                Logger.Info("Settings file was saved successfully.");
            }
            catch (Exception e)
            {
                ok = false;
                Logger.Warn(e.ToString());
            }
            return ok;
        }

        private void SaveEncrypt(string filePath)
        {
            if (encryptKey == null || encryptIV == null)
                throw new PortKnockingException("Encrpytion key or vector is not available.");
            using (RijndaelManaged rm = NewRijndaelManaged())
            {
                ICryptoTransform outboundTransform = rm.CreateEncryptor(rm.Key, rm.IV);

                using (FileStream fileStream = File.Create(filePath))
                {
                    // raw write
                    byte[] buffer6 = new byte[6];
                    // Bytes 4 and 5 stay zero, which LoadEncrypt reads as version 0, matching
                    // encryptVersion.
                    Encoding.ASCII.GetBytes(encryptTag).CopyTo(buffer6, 0);

                    fileStream.Write(buffer6, 0, 6);
                    using (CryptoStream encryptedStream = new CryptoStream(fileStream, outboundTransform, CryptoStreamMode.Write))
                    {
                        // The 16 integrity bytes fill exactly one 128-bit block, so they are the
                        // first block LoadEncrypt decrypts.
                        encryptedStream.Write(encryptIntegrity, 0, 16); // write integrity check first
                        // Disposing the CryptoStream writes the final padded block and closes
                        // fileStream.
                        mainDataSet.WriteXml(encryptedStream);
                    }
                }
            }
        }

        private RijndaelManaged NewRijndaelManaged()
        {
            return new RijndaelManaged
            {
                KeySize = encryptKeySize,
                BlockSize = encryptBlockSize,
                Key = encryptKey,
                IV = encryptIV
            };
        }
        /// <summary>
        /// Encrypt XML file with AES-256, use empty or null password to decrypt and save with XML file extension
        /// </summary>
        /// <param name="password">Password for encryption</param>
        public void EnableEncryptXml(string password)
        {
            // A null, empty or whitespace-only password switches back to plain XML.
            useXml = !SetEncryptPassword(password);
            // reset vectors if saved XML, so there is no encryption info saved at all
            if (useXml)
            {
                encryptKey = null;
                encryptIV = null;
                encryptIntegrity = null;
            }
            // The extension follows the mode. The file under the old name is removed by the next
            // successful Save through loadedFilePath.
            xmlFilePath = Path.ChangeExtension(xmlFilePath, useXml ? xmlExt : encryptExt);
            // Forces a save even when no data changed, so the file is rewritten in the new format.
            IsModified = true; // force to save next time
        }

        /// <summary>
        /// Set password key and IV and return true if filled, otherwise false
        /// </summary>
        /// <param name="password">Password</param>
        /// <returns>True if set</returns>
        public bool SetEncryptPassword(string password)
        {
            bool ok = !string.IsNullOrWhiteSpace(password);
            if (ok)
            {
                // Successive GetBytes calls continue one derived stream, so the order key, IV,
                // integrity decides all three values. Reordering them would make existing files
                // unreadable. The salt is fixed, so the same password always gives the same bytes.
                Rfc2898DeriveBytes password2key = new Rfc2898DeriveBytes(password, encryptSalt);
                encryptKey = password2key.GetBytes(encryptKeySize / 8);
                encryptIV = password2key.GetBytes(encryptBlockSize / 8);
                encryptIntegrity = password2key.GetBytes(16); // 128 bits
            }
            return ok;
        }
        #endregion

        #region PortKnockingSequence

        /// <summary>
        /// Every settings setter goes through here, which marks the settings for the next Save.
        /// </summary>
        private void Modify(string name, object value)
        {
            row[name] = value;
            IsModified = true;
        }

        /// <summary>
        /// Get default of a given key and table, just rely on existing
        /// </summary>
        /// <param name="name">Key name to find</param>
        /// <param name="table">Where to look at</param>
        /// <returns>string</returns>
        public string GetDefault(string name, string table = TSettings)
        {
            return mainDataSet.Tables[table].Columns[name].DefaultValue.ToString();
        }

        private string GetString(string name)
        {
            // A null cell falls back to the column default as text, which GetInt and GetBool then
            // parse.
            return row.IsNull(name) ? GetDefault(name, TSettings) : row[name].ToString();
        }

        private int GetInt(string name)
        {
            return Convert.ToInt32(GetString(name));
        }

        private bool GetBool(string name)
        {
            // bool.Parse accepts "True" or "False" in any case and throws for any other text.
            return bool.Parse(GetString(name));
        }

        private bool Between(int value, int min, int max)
        {
            return value >= min && value <= max;
        }
        #endregion
    }

    /// <summary>
    /// Fix a wrong el.TargetNamespace and remove the tool's own xml namespace
    /// </summary>
    public class PKTXmlReader : StringReader
    {
        public PKTXmlReader(string filepath)
            : base(LoadAndConvert(filepath))
        {
        }

        private static string LoadAndConvert(string filepath)
        {
            // Removes the tool's own default namespace attribute so that the DataSet reads the
            // elements without a namespace. The whole file is read into memory.
            return File.ReadAllText(filepath).Replace(" xmlns=\"http://zennonia.de/PortKnockingTool.xsd\"", "");
        }
    }
}
