/*
 * Turns CSV text into DataTables and back. OpenCSV reads one record at a time through ReadRecord,
 * taking the first record as the column names and each later one as a row. SaveCSV writes the
 * header and the rows, passing every value through ToField, whose quoting ReadRecord undoes, so a
 * saved table reads back with the same fields. SaveFileCSV asks for a path, writes a copy of the
 * table on a worker thread, and can report the outcome with texts from the merged language
 * resources.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace DevBMSStudio.Common
{
    /// <summary>
    /// CSV files: the header row holds the column names. Compiled into UpdateBMS, whose windows
    /// save with it; DevBMSStudio reaches it through that reference.
    /// </summary>
    public static class CSVFileHelper
    {
        public static DataTable OpenCSV(string filePath)
        {
            var dt = new DataTable();
            using (var reader = new StreamReader(filePath, Encoding.UTF8))
            {
                // An empty file gives null here, so the table comes back with no columns and no
                // rows.
                List<string> fields = ReadRecord(reader);
                if (fields == null)
                    return dt;
                foreach (string name in fields)
                    dt.Columns.Add(name);
                while ((fields = ReadRecord(reader)) != null)
                {
                    // A blank line reads as a single empty field; it is skipped rather than added
                    // as a row of blanks.
                    if (fields.Count == 1 && fields[0] == "")
                        continue;
                    // Take drops fields past the header's count, so a long line cannot make
                    // Rows.Add throw for too many values.
                    dt.Rows.Add(fields.Take(dt.Columns.Count).ToArray());
                }
            }
            return dt;
        }

        /// <summary>
        /// One record; quoted fields may hold commas, doubled quotes and line breaks.
        /// </summary>
        private static List<string> ReadRecord(TextReader reader)
        {
            // Null only when nothing is left, so a line break at the very end of the file does not
            // yield an extra empty record.
            if (reader.Peek() < 0)
                return null;
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            int c;
            while ((c = reader.Read()) >= 0)
            {
                // Inside quotes, commas and line breaks are kept, a doubled quote adds one quote
                // and a single quote ends the quoting: "a""b",c reads as the fields a"b and c.
                if (quoted)
                {
                    if (c != '"')
                        field.Append((char)c);
                    else if (reader.Peek() == '"')
                        field.Append((char)reader.Read());
                    else
                        quoted = false;
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n')
                    break;
                else if (c != '\r')
                    field.Append((char)c);
            }
            // The last field is always added, even when empty: "a," gives two fields and a blank
            // line gives one. A '\r' outside quotes is dropped, so CRLF and LF lines read alike.
            fields.Add(field.ToString());
            return fields;
        }

        private static string ToField(object value)
        {
            string text = Convert.ToString(value);
            // Quotes only text holding a comma, quote or line break, doubling inner quotes: say
            // "hi" is written as "say ""hi""".
            return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        public static bool SaveCSV(DataTable dt, string fullPath)
        {
            try
            {
                using (var writer = new StreamWriter(fullPath, false, Encoding.UTF8))
                {
                    writer.WriteLine(string.Join(",", dt.Columns.Cast<DataColumn>().Select(col => ToField(col.ColumnName))));
                    foreach (DataRow row in dt.Rows)
                        writer.WriteLine(string.Join(",", row.ItemArray.Select(ToField)));
                }
                return true;
            }
            catch (Exception)
            {
                // Any write failure, such as a locked file, comes back as false instead of an
                // exception, so the caller picks the message.
                return false;
            }
        }

        /// <summary>
        /// Asks where to save the table, then writes it away from the UI thread; showResult tells
        /// the user how it went.
        /// </summary>
        public static async Task SaveFileCSV(string fileName, DataTable dt, bool showResult)
        {
            var dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = fileName;
            dlg.Filter = "CSV(*.csv)|*.csv";
            // Cancelling the dialog returns without writing and without any message.
            if (dlg.ShowDialog() != true)
                return;

            // The worker thread writes a copy, so the table the UI holds is not read off its
            // thread while it may still change.
            DataTable copy = dt.Copy();
            bool saved = await Task.Run(() => SaveCSV(copy, dlg.FileName));
            if (showResult)
            {
                MessageBox.Show((string)Application.Current.Resources[saved ? "CSSuccess" : "UISaveFileFailed"], (string)Application.Current.Resources["CSPrompt"]);
            }
        }
    }
}
