/*
 * Checks each board's shipped ProtocolRtu.dat against the layout the program relies on. For each
 * board, the test points AccessHelper at that board's file and reads every table. It then checks
 * the columns each table must have, that register addresses run on without gaps, how the
 * pre-charge entry links to its control, and the byte offsets recorded for history replies. For
 * the BMS board it also matches the row counts against the parallel-bus ask numbers in Settings.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using DevBMSStudio.DataBLL;
using DevBMSStudio.Properties;
using Xunit;

namespace DevBMSStudio.Tests
{
    public class ProtocolFileTests
    {
        /// <summary>
        /// Columns shared by the numeric tables; SCA and SPA must hold these plus their own extra
        /// columns.
        /// </summary>
        private static readonly string[] digitColumns = { "ID", "rtuAddress", "caption_en", "caption_zh", "unit", "scale", "byte", "byteIndex", "hasSign", "inHistory", "datatype", "isDisplay" };

        private static DataTable Read(string table)
        {
            // Sorting by ID keeps rows in table order, which the address checks below compare
            // position by position.
            return AccessHelper.Adapter($"select * from [{table}] order by ID asc", new OdbcParameter[0]);
        }

        private static void AssertColumns(DataTable dt, params string[] columns)
        {
            // Checked first so that an empty table fails even when its columns exist.
            Assert.NotEmpty(dt.Rows);
            foreach (string column in columns)
                Assert.True(dt.Columns.Contains(column), column);
        }

        private static ushort[] Addresses(DataTable dt)
        {
            // rtuAddress is stored as hex text, so "1511" reads as 0x1511.
            return dt.Rows.Cast<DataRow>().Select(r => Convert.ToUInt16(r["rtuAddress"].ToString(), 16)).ToArray();
        }

        private static int Basic(DataTable basic, string name)
        {
            // Single throws if the name is missing or appears twice, so either case fails the
            // test.
            return Convert.ToInt32(basic.Rows.Cast<DataRow>().Single(r => r["name"].ToString() == name)["value"]);
        }

        [Theory]
        [InlineData("BMS")]
        [InlineData("ABU")]
        public void ShippedProtocolFileHoldsWhatTheProgramReads(string board)
        {
            // Must run before any Read, because every query goes through this one shared
            // connection string.
            AccessHelper.SetConnString(Path.Combine(AppContext.BaseDirectory, board, "ProtocolRtu.dat"));

            DataTable basic = Read("BASIC");
            AssertColumns(basic, "ID", "name", "value");
            DataTable pia = Read("PIA");
            AssertColumns(pia, digitColumns);
            DataTable pib = Read("PIB");
            AssertColumns(pib, digitColumns);
            DataTable pic = Read("PIC");
            AssertColumns(pic, "rtuAddress", "caption_en", "caption_zh", "byteIndex", "bitIndex", "datatype", "attribute", "linkAddress", "inHistory", "isDisplay");
            AssertColumns(Read("SCA"), digitColumns.Concat(new[] { "attribute", "Index" }).ToArray());
            DataTable spa = Read("SPA");
            AssertColumns(spa, digitColumns.Concat(new[] { "attribute" }).ToArray());
            AssertColumns(Read("SFA"), "rtuAddress", "caption_en", "caption_zh", "byteIndex", "bitIndex", "isDisplay");
            AssertColumns(Read("PCT"), "protocolName");

            // One register a row from the block start: the poll asks for as many registers as rows.
            Assert.Equal(Enumerable.Range(0x1000, pia.Rows.Count).Select(a => (ushort)a), Addresses(pia));
            Assert.Equal(Enumerable.Range(0x1100, pib.Rows.Count).Select(a => (ushort)a), Addresses(pib));
            Assert.Equal(Enumerable.Range(0x1300, spa.Rows.Count).Select(a => (ushort)a), Addresses(spa));
            // Each listed address must appear among the PIA rows, so removing any one of those
            // registers fails here.
            Assert.Subset(Addresses(pia).ToHashSet(), new ushort[] { 0x1000, 0x1001, 0x1002, 0x1003, 0x1005, 0x1006, 0x100C, 0x100D }.ToHashSet());
            Assert.Contains((ushort)0x1301, Addresses(spa));

            // The pre-charge state (linked to 0x1511) is shown on the control at 0x1515: its tick means closed.
            Assert.Contains(pic.Rows.Cast<DataRow>(), r => r["datatype"].ToString() == "ControlStatusInfo" && r["linkAddress"].ToString() == "1511");
            // Exactly one SCA row may sit at 1515.
            DataRow tiedControl = Read("SCA").Rows.Cast<DataRow>().Single(r => r["rtuAddress"].ToString() == "1515");
            Assert.Equal("OnOff", tiedControl["attribute"]);
            Assert.Equal("Pre-charge Relay Close", tiedControl["caption_en"]);

            // A history reply: count, time, then the PIA, PIB and PIC copies.
            Assert.Equal(12, Basic(basic, "HistoryPIADeviation"));
            // Each PIA value takes 2 bytes, so 20 PIA rows would put the PIB copy at 12 + 40 = 52.
            Assert.Equal(12 + 2 * pia.Rows.Count, Basic(basic, "HistoryPIBDeviation"));
            Assert.Equal(Basic(basic, "HistoryPIBDeviation") + 2 * pib.Rows.Count, Basic(basic, "HistoryPICDeviation"));
            // PIC rows are bits packed eight to a byte, so 16 rows add 2 bytes.
            Assert.Equal(Basic(basic, "HistoryPICDeviation") + pic.Rows.Count / 8, Basic(basic, "HistoryTotalNum"));
            Assert.InRange(Basic(basic, "HistoryTotalNum"), 1, 255);
            // A whole number of PIC bytes is needed, or the integer division above would drop
            // bits.
            Assert.Equal(0, pic.Rows.Count % 8);

            if (board == "BMS")
            {
                // Only the BMS board's counts are tied to the parallel-bus settings.
                Assert.Equal(pia.Rows.Count, Settings.Default.Parallel_PIA_AskNum);
                Assert.Equal(pib.Rows.Count, Settings.Default.Parallel_PIB_AskNum);
                Assert.Equal(pic.Rows.Count, Settings.Default.Parallel_PIC_AskNum);
            }
        }
    }
}
