using System;
using System.Data;

namespace PortKnocking
{
    /// <summary>
    /// What the settings file holds: one row of settings and the table of sequences (no XML namespace)
    /// </summary>
    public class MainDataSet : DataSet
    {
        public MainDataSet()
        {
            DataTable settings = Tables.Add(Settings.TSettings);
            AddColumn(settings, Settings.FDelayBetweenPackets, 100);
            AddColumn(settings, Settings.FUsePcap, false);
            AddColumn(settings, Settings.FIdleTime, 0);
            AddColumn(settings, Settings.FFormSave, false);
            AddColumn(settings, Settings.FFormLeft, -1);
            AddColumn(settings, Settings.FFormTop, -1);
            AddColumn(settings, Settings.FFormWidth, -1);
            AddColumn(settings, Settings.FFormHeight, -1);
            AddColumn(settings, Settings.FUpdateDays, 0);
            AddColumn(settings, Settings.FUpdateNext, 0);

            // SequenceItem adds rows by position, so the order of the columns counts
            DataTable sequences = Tables.Add(Settings.TSequences);
            AddColumn(sequences, SequenceItem.FName, "");
            AddColumn(sequences, SequenceItem.FHost, "");
            AddColumn(sequences, SequenceItem.FSequence, "");
            AddColumn(sequences, SequenceItem.FProgramName, "");
            AddColumn(sequences, SequenceItem.FProgramArgs, "");
            AddColumn(sequences, SequenceItem.FProgramDelay, 0);
            AddColumn(sequences, SequenceItem.FCheckHost, "");
            AddColumn(sequences, SequenceItem.FCheckPort, 0);
            AddColumn(sequences, SequenceItem.FCheckDelay, 1000);
            AddColumn(sequences, SequenceItem.FProgramAfterCheck, false);
            AddColumn(sequences, SequenceItem.FHostAddressFamily, "IPv4");
            AddColumn(sequences, SequenceItem.FCheckHostAddressFamily, "IPv4");
        }

        private static void AddColumn(DataTable table, string name, object defaultValue)
        {
            table.Columns.Add(name, defaultValue.GetType()).DefaultValue = defaultValue;
        }
    }
}
