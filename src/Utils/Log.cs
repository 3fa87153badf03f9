using System;
using System.IO;

namespace OBDAVIO.Lib.Utils
{

    public class Log
    {
        private string nomeFile
        {
            get;
            set;
        }

        public Log(string PathName, string FileName)
        {
            nomeFile = Path.Combine(PathName, FileName);
        }
        /// <summary>
        /// Scrive il testo sul file di log
        /// </summary>
        /// <param name="testo"></param>
        public void scrivi(string testo)
        {
            if (!Directory.Exists(Path.GetDirectoryName(nomeFile)))
                Directory.CreateDirectory(Path.GetDirectoryName(nomeFile));

            string testoToWrite = testo.ToString();

            lock (locker)
            {
                if (!File.Exists(nomeFile))
                {
                    using (StreamWriter wrr = File.CreateText(nomeFile))
                    {
                        try
                        {
                            wrr.WriteLine(testoToWrite);
                            wrr.Close();
                        }
#if DEBUG
                        catch (Exception e)
#else
                        catch (Exception)
#endif
                        {
                            //errore fs
                        }
                    }
                }
                else
                {
                    using (StreamWriter wrr = File.AppendText(nomeFile))
                    {
                        wrr.WriteLine(testoToWrite);
                    }
                }
            }
        }

        public string leggLog()
        {
            string ret = "";
            string strLog = "";

            using (StreamReader reader = File.OpenText(nomeFile))
            {
                try
                {
                    while ((strLog = reader.ReadLine()) != null)
                    {
                        ret = ret + strLog + "\r\n";
                    }
                }
#if DEBUG
                catch (Exception e)
#else
                catch (Exception)
#endif
                {
                    //errore fs
                }
            }

            return ret;
        }

        private static readonly object locker = new object();
    }
}
