using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace OBDAVIO.Lib.Utils
{
    public enum CMDLOGLevel
    {
        Low,
        Mid,
        High
    }

    public enum CMDLOGType
    {
        Note,
        Warning,
        Error
    }

    public class EXETracer
    {
        /// <summary>
        /// Log based on caller method name and signature
        /// </summary>
        public static void EventLog(string message, string PathName, string FileName)
        {
            EventLog(CMDLOGType.Error, CMDLOGLevel.High, message, PathName, FileName);
        }

        /// <summary>
        /// Log based on caller method name and signature
        /// </summary>
        public static void EventLog(CMDLOGType type, CMDLOGLevel level, string message, string PathName, string FileName)
        {
            StackFrame stackFrame = new StackTrace(true).GetFrames().First(f => f.GetMethod().DeclaringType != typeof(EXETracer));
            string completeFileName = Path.Combine(PathName, FileName);
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(completeFileName)))
                    Directory.CreateDirectory(Path.GetDirectoryName(completeFileName));

                string line = string.Empty;

                string methodName = string.Format(" [{0}:{1}#{2}]", Path.GetFileName(stackFrame.GetFileName()), stackFrame.GetMethod().Name, stackFrame.GetFileLineNumber());

                line = string.Format("[{0:yyyy/MM/dd HH:mm:ss}] {1} - {2}{3}\r\n", DateTime.Now, type.ToString().ToUpper(), message, methodName);

                File.AppendAllText(completeFileName, line);

                Console.Write(line);
            }
            catch { }
        }

        /// <summary>
        /// Converte il parametro SQL in una stringa, per il logging
        /// </summary>
        /// <param name="param">parametro sql per la conversione</param>
        /// <returns>corrispettivo stringa SQL del parametro</returns>
        private static string SQLValue(SqlParameter param)
        {
            string ret = string.Empty;

            // se valore == null o DBNULL la funzione ritorna NULL
            if ((param.Value == null) || (param.Value.Equals(DBNull.Value)))
                ret = "NULL";
            else
            {
                try
                {
                    // in base al tipo di parametro, 
                    // metto l'apice singolo se tipo è varchar, datetime, nvarchar
                    // altrir: quantità
                    switch (param.SqlDbType)
                    {
                        // bit: caso speciale con if interno
                        case SqlDbType.Bit:
                            ret = ((bool)param.Value) ? "1" : "0";
                            break;
                        // stringhe
                        case SqlDbType.Char:
                        case SqlDbType.Date:
                        case SqlDbType.DateTime:
                        case SqlDbType.DateTime2:
                        case SqlDbType.DateTimeOffset:
                        case SqlDbType.NChar:
                        case SqlDbType.NText:
                        case SqlDbType.NVarChar:
                        case SqlDbType.Text:
                        case SqlDbType.Time:
                        case SqlDbType.VarChar:
                        case SqlDbType.Xml:
                            ret = "N'" + param.Value.ToString().Replace("'", "''") + "'";
                            break;
                        // quantità
                        default:
                            ret = param.Value.ToString().Replace("'", "''");
                            break;
                    }
                }
#if DEBUG
                catch (Exception e) // excpetion debug
#else
                catch (Exception) // eccezione release
#endif
                {
                    // se ci sono errori di conversione,
                    // la funzione ritorna stringa vuota
                }
            }
            return ret;
        }
    }
}
