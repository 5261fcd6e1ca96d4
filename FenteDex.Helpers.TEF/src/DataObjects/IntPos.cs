/*
 * Exchanges an IntPos.001 data file and an IntPos.STS status file with an external program through
 * a request folder and a response folder. Write turns ObjFile into "description = value" lines,
 * using each IntPosData property's Description attribute as the key, after clearing both folders
 * of .001 and .STS files. Wait and WaitAsync poll for a data or status file, checking whether the
 * program at sAppGP is running, and pass the file to Read. Read maps each line back onto a new
 * IntPosData by matching the line's leading code against property-name prefixes. Numbers are
 * written with a comma as the decimal separator and are read back the same way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FenteDex.Helpers.TEF.Enums;
using FenteDex.Library.Extensions;
using NLog;
using FenteDex.Helpers.Tef;

namespace FenteDex.Helpers.TEF.DataObjects
{
    /// <summary>
    /// Holds the two folder paths, the program path and the log flag given to the constructor.
    /// ObjFile is the only public state and is what Write serializes.
    /// </summary>
    public class IntPos
    {
        /// <summary>
        /// File name of the data file, combined with either folder by the path properties below.
        /// </summary>
        const string CONST_IntPos_001 = "IntPos.001";
        /// <summary>
        /// File name of the status file, combined the same way as the data file name.
        /// </summary>
        const string CONST_IntPos_Sts = "IntPos.STS";
        /// <summary>
        /// Request folder. The FileTx_* properties and DeleteAll(TipoPath.Req) build their paths
        /// from it.
        /// </summary>
        private string sPathReq;
        private string sPathResp;
        /// <summary>
        /// Full path of the external program's executable, which ProgramIsRunning checks while the
        /// wait methods poll.
        /// </summary>
        private string sAppGP;
        /// <summary>
        /// When true, non-status files that are read or written are also copied to the FileTmp
        /// path.
        /// </summary>
        private bool isSaveLog;
        /// <summary>
        /// Gives the IntPos.001 path in the response folder. Every read of this property calls the
        /// Create extension on the combined path before returning it, as do the three properties
        /// below.
        /// </summary>
        private string FileRx_001
        {
            get
            {
                string _File = Path.Combine(sPathResp, CONST_IntPos_001);
                _File.Create();
                return _File;
            }
        }
        private string FileRx_Sts
        {
            get
            {
                string _File = Path.Combine(sPathResp, CONST_IntPos_Sts);
                _File.Create();
                return _File;
            }
        }
        private string FileTx_001
        {
            get
            {
                string _File = Path.Combine(sPathReq, CONST_IntPos_001);
                _File.Create();
                return _File;
            }
        }
        private string FileTx_Sts
        {
            get
            {
                string _File = Path.Combine(sPathReq, CONST_IntPos_Sts);
                _File.Create();
                return _File;
            }
        }

        /// <summary>
        /// This is the object that Write serializes. Read does not fill it; it returns a new
        /// IntPosData instead.
        /// </summary>
        public IntPosData ObjFile { get; set; }

        private readonly Logger Logger;

        /// <summary>
        /// sReq and sResp are folders. They are stored as given and only combined with the file
        /// names later.
        /// </summary>
        public IntPos(string sReq, string sResp, string sGP,bool isSaveLogTemp)
        {
            sPathResp = sResp;
            sPathReq = sReq;
            sAppGP = sGP;
            isSaveLog = isSaveLogTemp;
            Logger = LogManager.GetLogger(GetType().FullName);
        }

        private string File001(TipoPath ePath)
        {
            // Gives the request-folder path only for TipoPath.Req; any other value selects the
            // response folder.
            return ePath == TipoPath.Req ? FileTx_001 : FileRx_001;
        }
        private string FileTmp(TipoPath ePath)
        {
            // Appends "_IntPos.001" to the Utils temporary name chosen by direction. Only data
            // files, never status files, are copied here.
            return (ePath == TipoPath.Req ? Utils.FileTx_Tmp : Utils.FileRx_Tmp) + "_" + CONST_IntPos_001;
        }
        private string FileSts(TipoPath ePath)
        {
            return ePath == TipoPath.Req ? FileTx_Sts : FileRx_Sts;
        }
        /// <summary>
        /// Aguador a criação do arquivo de resposta, isso faz um looping eterno...
        /// </summary>
        public Task<IntPosData> Wait(TipoPath ePath, TimeSpan? timeWait = default, bool IsSts = false)
        {
            // All work runs on the calling thread before the task is returned, so the task is
            // already completed or faulted. Errors reach the caller through the task instead of
            // being thrown.
            var tcs = new TaskCompletionSource<IntPosData>();
            try
            {
                if (!timeWait.HasValue)
                {
                    // Default limits are 10 seconds for a status file and 30 seconds for a data
                    // file.
                    timeWait = IsSts ? TimeSpan.FromSeconds(10) : TimeSpan.FromSeconds(30);
                }
                IntPosData oRetorno = null;
                var File = IsSts ? FileSts(ePath) : File001(ePath);
                // For a status wait, a status file left in the request folder is first moved onto
                // the status path for ePath. For a Resp wait, this is how a request-side status
                // file becomes readable.
                if (IsSts)
                {
                    var f = FileSts(TipoPath.Req);
                    if (System.IO.File.Exists(f))
                    {
                        System.IO.File.Move(f, File);
                    }
                }
                var _watchTotal = new Stopwatch();
                _watchTotal.Start();
                // This loop polls with no delay between checks. It ends when the file exists and
                // Read returns, or when an exception is thrown.
                while (true)
                {
                    if (System.IO.File.Exists(File))
                    {
                        oRetorno = Read(ePath, timeWait.Value, IsSts);
                        break;
                    }
                    else
                    {
                        // While the program at sAppGP is found running, elapsed time is never
                        // compared with timeWait, so the wait lasts as long as that program runs
                        // without a file appearing.
                        if (ProgramIsRunning(sAppGP))
                        {
                            Console.Write("Nada faz!");
                        }
                        else
                        {
                            // The limit only counts while the program is not running. For example,
                            // with the 30 second default, a data wait fails once just over 30
                            // seconds have passed and the program is then not found.
                            if (_watchTotal.Elapsed.TotalSeconds > timeWait.Value.TotalSeconds)
                            {
                                if (IsSts)
                                {
                                    throw new Exception($"Gerenciador Padrão não encontra-se ativo (TIME OUT), excedeu {timeWait.Value.TotalSeconds} segundos...");
                                }
                                else
                                {
                                    // The program may have started between the two checks; that
                                    // case selects the plain TIME OUT message.
                                    if (ProgramIsRunning(sAppGP))
                                    {
                                        throw new Exception($"TIME OUT, excedeu {timeWait.Value.TotalSeconds} segundos...");
                                    }
                                    else
                                    {
                                        throw new Exception("Gerenciador Padrão não encontra-se ativo...");
                                    }
                                }
                            }
                        }
                    }
                }
                _watchTotal.Stop();
                // oRetorno is null if the file disappeared between the existence check and Read,
                // which returns null for a missing file.
                tcs.SetResult(oRetorno);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                tcs.SetException(exception);
            }
            return tcs.Task;
        }
        /// <summary>
        /// Aguador a criação do arquivo de resposta, lança exception quando dá TIMEOUT
        /// </summary>
        public IntPosData WaitAsync(TipoPath ePath, bool IsSts = false)
        {
            // Like Wait, but returns the parsed data directly and rethrows errors after logging
            // them. It always uses the 10 or 30 second limits.
            var _watchTotal = new Stopwatch();
            try
            {
                TimeSpan timeWait = IsSts ? TimeSpan.FromSeconds(10) : TimeSpan.FromSeconds(30);
                var File = IsSts ? FileSts(ePath) : File001(ePath);
                if (IsSts)
                {
                    var f = FileSts(TipoPath.Req);
                    // The request-folder status file is moved only after WaitLocked reports it
                    // present and no longer locked.
                    if (WaitLocked(f, timeWait))
                    {
                        if (System.IO.File.Exists(f))
                        {
                            System.IO.File.Move(f, File);
                        }
                    }
                }
                _watchTotal.Start();
                while (true)
                {
                    // WaitLocked sleeps 3 seconds when the file is missing, which paces this loop.
                    // It also returns false when a lock outlasts timeWait, so a file that stays
                    // locked keeps the loop going.
                    if (WaitLocked(File, timeWait) && System.IO.File.Exists(File))
                    {
                        return Read(ePath, timeWait, IsSts);
                    }
                    else
                    {
                        // As in Wait, while the program is running the timeout below is not
                        // checked.
                        if (ProgramIsRunning(sAppGP))
                        {
                            Console.Write("Nada faz!");
                        }
                        else
                        {
                            // Timeout applies only when the program is not found. The type of
                            // exception differs from Wait, but the messages are the same.
                            if (_watchTotal.Elapsed.TotalSeconds > timeWait.TotalSeconds)
                            {
                                if (IsSts)
                                {
                                    throw new InvalidOperationException($"Gerenciador Padrão não encontra-se ativo (TIME OUT), excedeu {timeWait.TotalSeconds} segundos...");
                                }
                                else
                                {
                                    if (ProgramIsRunning(sAppGP))
                                    {
                                        throw new InvalidOperationException($"TIME OUT, excedeu {timeWait.TotalSeconds} segundos...");
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException("Gerenciador Padrão não encontra-se ativo...");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                throw;
            }
            finally
            {
                _watchTotal.Stop();
            }

        }
        /// <summary>
        /// Returns true once an existing file is no longer reported locked by the IsLocked
        /// extension, checking once per second. It returns false after a 3 second sleep when the
        /// file does not exist. It also returns false when the lock lasts past timeWait, because
        /// the timeout exception is caught below. For example, with timeWait of 10 s and a lock
        /// held for 4 s, it returns true after about 4 seconds.
        /// </summary>
        public bool WaitLocked(string sFile, TimeSpan timeWait)
        {
            var _watchTotal = new Stopwatch();
            try
            {
                if (System.IO.File.Exists(sFile))
                {
                    _watchTotal.Start();
                    while (sFile.IsLocked())
                    {
                        if (_watchTotal.Elapsed.TotalSeconds > timeWait.TotalSeconds)
                        {
                            throw new Exception($"TIME OUT, excedeu {timeWait.TotalSeconds} segundos...");
                        }
                        else
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(1));
                        }
                    }
                    return true;
                }
                else
                {
                    Thread.Sleep(TimeSpan.FromSeconds(3));
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The '.' in the format is the current culture's decimal separator, and any '.' in the
        /// result becomes ','. So 12.5 with two places gives "12,50" under either separator. The
        /// format has no group separator, so 1234.5 gives "1234,50".
        /// </summary>
        private string ConvertDouble(double value, int casasdecimais = 2)
        {
            string sCasasDecimais = new string('0', casasdecimais);
            return (value.ToString("0." + sCasasDecimais)).Replace(".", ",");
        }
        /// <summary>
        /// Decimal version of ConvertDouble, with the same format and the same comma replacement.
        /// </summary>
        private string ConvertDecimal(decimal value, int casasdecimais = 2)
        {
            string sCasasDecimais = new string('0', casasdecimais);
            return (value.ToString("0." + sCasasDecimais)).Replace(".", ",");
        }

        /// <summary>
        /// Looks up processes named like the executable's file name without its extension, in lower
        /// case. A process counts as a match only if its main module path starts with the
        /// executable's folder. Any exception is logged and rethrown, which ends the calling wait.
        /// </summary>
        private bool ProgramIsRunning(string FullPath)
        {
            try
            {
                string path = Path.GetDirectoryName(FullPath);
                string name = Path.GetFileNameWithoutExtension(FullPath).ToLower();
                bool isRunning = false;
                Process[] processes = Process.GetProcessesByName(name);
                foreach (Process process in processes)
                {
                    if (process.MainModule.FileName.StartsWith(path, StringComparison.InvariantCultureIgnoreCase))
                    {
                        isRunning = true;
                        break;
                    }
                }
                return isRunning;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                throw;
            }

        }

        /// <summary>
        /// Appends one converted value to the list already on the property, creating the list on
        /// first use. As a result, repeated codes in one file accumulate in file order.
        /// </summary>
        private void ReadFile_AddGenericType<T>(ref object objeto, PropertyInfo property, object value)
        {
            IList<T> ListResult = property.GetValue(objeto) as IList<T>;
            if (ListResult == null)
            {
                ListResult = new List<T>();
            }
            ListResult.Add((T)Convert.ChangeType(value, typeof(T)));
            property.SetValue(objeto, ListResult);
        }
        /// <summary>
        /// For decimal or double text with no separator and more than one character, a comma is
        /// inserted before the last two characters. For example, "1250" becomes "12,50" and "50"
        /// becomes ",50". A single character such as "5" is left alone. Convert.ChangeType then
        /// parses with the current culture, so the comma is read as the decimal separator only
        /// where that culture uses it.
        /// </summary>
        private T ReadFile_Convert<T>(string value)
        {
            if ((value.Length > 1) && !value.Contains(",") && !value.Contains(".") && new[] { typeof(decimal), typeof(double) }.Contains(typeof(T)))
            {
                value = value.Insert(value.Length - 2, ",");
            }
            return (T)Convert.ChangeType(value.Replace(".", ","), typeof(T));
        }
        /// <summary>
        /// Writes one line per list item, keyed by the property's Description attribute.
        /// </summary>
        private void Write_GenericType<T>(PropertyInfo property, object value, StringBuilder sbrFile)
        {
            var Desctiption = (DescriptionAttribute)property.GetCustomAttribute(typeof(DescriptionAttribute));
            var ListDynamic = (List<T>)value;
            int i = 0;
            foreach (T item in ListDynamic)
            {
                string valTemp = string.Empty;
                i += 1;
                switch (typeof(T))
                {
                    case Type tType when tType == typeof(Boolean):
                        // Booleans are written as "1" or "0".
                        valTemp = bool.Parse(item.ToString()) ? "1" : "0";
                        break;
                    case Type tType when tType == typeof(Decimal):
                        valTemp = ConvertDecimal(item.ToString().ToDecimal());
                        break;
                    // Reached by double lists; decimal lists already stop at the case above.
                    case Type tType when (tType == typeof(Decimal) || tType == typeof(Double)):
                        valTemp = ConvertDouble(item.ToString().ToDouble());
                        break;
                    default:
                        // String, int and DateTime items are written through ToString and
                        // RemoveSpecialChars.
                        valTemp = item.ToString().RemoveSpecialChars();
                        break;

                }
                // "XXX" in the description is replaced by the 1-based item index padded to three
                // digits, giving 001, 002 and so on for successive items.
                sbrFile.AppendLine(Desctiption.Description.Replace("XXX", i.ToString("000")) + " = " + valTemp);
            }
        }

        /// <summary>
        /// Spins with no delay and no time limit until the file is not reported locked, then
        /// deletes it. File.Delete does nothing when the file is absent.
        /// </summary>
        public void Delete(TipoPath ePath, bool IsSts = false)
        {
            string sFile = IsSts ? FileSts(ePath) : File001(ePath);
            do
            {
            } while (sFile.IsLocked());
            File.Delete(sFile);
        }
        /// <summary>
        /// Deletes only files whose extension is .STS or .001 in any letter case. A file that fails
        /// to delete is logged and skipped, and the rest are still processed.
        /// </summary>
        public void DeleteAll(TipoPath ePath)
        {
            DirectoryInfo diTemp = new DirectoryInfo(ePath == TipoPath.Req ? sPathReq : sPathResp);
            foreach (FileInfo f in diTemp.GetFiles())
            {
                try
                {
                    if (new string[] { ".STS", ".001" }.Contains(f.Extension.ToUpper()))
                    {
                        f.Delete();
                    }
                }
                catch (Exception exception)
                {
                    Logger.Error(exception);
                }
            }
        }
        /// <summary>
        /// Returns null when the data or status file is missing. Otherwise parses it line by line into a new
        /// IntPosData, ignoring unmatched codes and read-only properties.
        /// </summary>
        private IntPosData Read(TipoPath ePath, TimeSpan timeWait, bool IsSts)
        {
            #region "Ler Campos"
            string sPath = IsSts ? FileSts(ePath) : File001(ePath);
            if (File.Exists(sPath))
            {
                // Waits for the writer to release the file. A false result, such as a lock still
                // held after timeWait, is ignored and reading goes ahead.
                WaitLocked(sPath, timeWait);
                if (isSaveLog && !IsSts)
                {
                    File.Copy(sPath, FileTmp(ePath), true);
                }
                // ReadLines streams the file lazily while the loop below consumes it.
                var linhas = File.ReadLines(sPath);
                object objRetorno = Activator.CreateInstance(typeof(IntPosData));
                // Properties are ordered by their PropertyAttributes flags. Where several names
                // share a prefix, the first in this order wins.
                var AllProperties = objRetorno.GetType().GetProperties().OrderBy(a => a.Attributes);
                foreach (string item in linhas)
                {
                    // Every line needs at least 7 characters. Shorter lines, including empty ones,
                    // make Substring throw, and the exception propagates out of the wait methods.
                    string CODE = item.Substring(0, 7);
                    // Content is everything after the first '=' with all double quotes removed. A
                    // line with no '=' gets IndexOf -1, so the whole line becomes the content.
                    string CONTENT = item.Substring(item.IndexOf("=") + 1).Replace("\"", "");
                    // For example, code "ABC-DEF" looks for a property name starting with
                    // "_ABC_DEF_".
                    string contains = "_" + CODE.Replace("-", "_") + "_";
                    var PropertyInfo = AllProperties.FirstOrDefault(a => a.Name.StartsWith(contains));
                    if (PropertyInfo == null)
                    {
                        // Fallback on the first three characters: "ABC-DEF" then looks for a name
                        // starting with "_ABC_".
                        contains = "_" + CODE.Substring(0, 3) + "_";
                        PropertyInfo = AllProperties.FirstOrDefault(a => a.Name.StartsWith(contains));
                    }
                    if ((PropertyInfo != null) && (PropertyInfo.CanWrite))
                    {
                        // List<string> values keep their leading spaces; every other type loses
                        // them here.
                        if (!new[] { typeof(List<string>) }.Contains(PropertyInfo.PropertyType))
                        {
                            CONTENT = CONTENT.TrimStart();
                        }
                        if (PropertyInfo.PropertyType.IsGenericType)
                        {
                            switch (PropertyInfo.PropertyType)
                            {
                                // Nullable properties are recognised by their generic type name,
                                // "Nullable`".
                                case var p when PropertyInfo.PropertyType.Name.IndexOf("Nullable`", StringComparison.Ordinal) > -1:
                                    {
                                        if (CONTENT == null)
                                        {
                                            PropertyInfo.SetValue(objRetorno, null);
                                        }
                                        else
                                        {
                                            switch (PropertyInfo.PropertyType)
                                            {
                                                case var tType when tType == typeof(Nullable<int>):
                                                    // Blank content gives 0 rather than null.
                                                    PropertyInfo.SetValue(objRetorno, string.IsNullOrEmpty(CONTENT.Trim()) ? 0 : int.Parse(CONTENT.Trim()));
                                                    break;
                                                case var tType when tType == typeof(Nullable<Decimal>):
                                                    PropertyInfo.SetValue(objRetorno, ReadFile_Convert<Decimal>(CONTENT));
                                                    break;
                                                case var tType when tType == typeof(Nullable<Double>):
                                                    PropertyInfo.SetValue(objRetorno, ReadFile_Convert<Double>(CONTENT));
                                                    break;
                                                // Numeric content is true only for "1"; non-numeric
                                                // content, in the next case, is true only for "S".
                                                // Anything else gives false.
                                                case var tType when tType == typeof(Nullable<Boolean>) && CONTENT.IsNumeric():
                                                    PropertyInfo.SetValue(objRetorno, CONTENT == "1" ? true : false);
                                                    break;
                                                case var tType when tType == typeof(Nullable<Boolean>) && !CONTENT.IsNumeric():
                                                    PropertyInfo.SetValue(objRetorno, CONTENT == "S" ? true : false);
                                                    break;
                                                case var tType when tType == typeof(Nullable<DateTime>):
                                                    // Slashes are inserted so that eight characters
                                                    // abcdefgh become ab/cd/efgh. Convert.ToDateTime
                                                    // then parses that text with the current culture.
                                                    PropertyInfo.SetValue(objRetorno, Convert.ToDateTime(CONTENT.Insert(4, "/").Insert(2, "/")));
                                                    break;
                                                // Other nullable types receive the trimmed string,
                                                // which SetValue accepts only where the property
                                                // type allows it.
                                                default:
                                                    PropertyInfo.SetValue(objRetorno, CONTENT.Trim());
                                                    break;
                                            }
                                        }
                                        break;
                                    }
                                // Each list case adds one element per matching line. Generic types
                                // not listed here are left unset.
                                case var p when PropertyInfo.PropertyType == typeof(List<string>):
                                    ReadFile_AddGenericType<string>(ref objRetorno, PropertyInfo, CONTENT);
                                    break;
                                case var p when PropertyInfo.PropertyType == typeof(List<int>):
                                    ReadFile_AddGenericType<int>(ref objRetorno, PropertyInfo, int.Parse(CONTENT.Trim()));
                                    break;
                                case var p when PropertyInfo.PropertyType == typeof(List<decimal>):
                                    ReadFile_AddGenericType<decimal>(ref objRetorno, PropertyInfo, ReadFile_Convert<decimal>(CONTENT));
                                    break;
                                case var p when PropertyInfo.PropertyType == typeof(List<double>):
                                    ReadFile_AddGenericType<double>(ref objRetorno, PropertyInfo, ReadFile_Convert<double>(CONTENT));
                                    break;
                                case var p when PropertyInfo.PropertyType == typeof(List<bool>) && CONTENT.IsNumeric():
                                    ReadFile_AddGenericType<bool>(ref objRetorno, PropertyInfo, CONTENT == "1" ? true : false);
                                    break;
                                case var p when PropertyInfo.PropertyType == typeof(List<bool>) && (!CONTENT.IsNumeric()):
                                    ReadFile_AddGenericType<bool>(ref objRetorno, PropertyInfo, CONTENT == "S" ? true : false);
                                    break;
                                case var p when PropertyInfo.PropertyType == typeof(List<DateTime>):
                                    ReadFile_AddGenericType<DateTime>(ref objRetorno, PropertyInfo, Convert.ToDateTime(CONTENT.Insert(4, "/").Insert(2, "/")));
                                    break;
                            }
                        }
                        else
                        {
                            switch (PropertyInfo.PropertyType)
                            {
                                case Type tType when tType == typeof(TipoPath):                                    
                                    // TipoPath.Get returns null when no name matches the content
                                    // exactly.
                                    PropertyInfo.SetValue(objRetorno, TipoPath.Get(CONTENT));
                                    break;
                                case Type tType when tType == typeof(TipoOperacao):
                                    PropertyInfo.SetValue(objRetorno, TipoOperacao.Get(CONTENT));
                                    break;
                                case Type tType when tType == typeof(string):
                                    PropertyInfo.SetValue(objRetorno, CONTENT);
                                    break;
                                case Type tType when tType == typeof(int):
                                    PropertyInfo.SetValue(objRetorno, int.Parse(CONTENT.Trim()));
                                    break;
                                case Type tType when tType == typeof(Decimal):
                                    PropertyInfo.SetValue(objRetorno, ReadFile_Convert<Decimal>(CONTENT));
                                    break;
                                case Type tType when tType == typeof(Double):
                                    PropertyInfo.SetValue(objRetorno, ReadFile_Convert<Double>(CONTENT));
                                    break;
                                case Type tType when tType == typeof(Boolean) && CONTENT.IsNumeric():
                                    PropertyInfo.SetValue(objRetorno, CONTENT == "1" ? true : false);
                                    break;
                                case Type tType when tType == typeof(Boolean) && !CONTENT.IsNumeric():
                                    PropertyInfo.SetValue(objRetorno, CONTENT == "S" ? true : false);
                                    break;
                                case Type tType when tType == typeof(DateTime):
                                    PropertyInfo.SetValue(objRetorno, Convert.ToDateTime(CONTENT.Insert(4, "/").Insert(2, "/")));
                                    break;
                                default:
                                    // Types with no case of their own receive the trimmed content
                                    // string.
                                    PropertyInfo.SetValue(objRetorno, CONTENT.Trim());
                                    break;

                            }
                        }
                    }
                }
                return (IntPosData)objRetorno;
            }
            else
            {
                return null;
            }

            #endregion
        }
        public void Write(TipoPath ePath, bool IsSts = false)
        {
            // Both folders are cleared of .001 and .STS files first, even when ObjFile is null and
            // nothing is written afterwards.
            DeleteAll(TipoPath.Req);
            DeleteAll(TipoPath.Resp);
            if (ObjFile != null)
            {
                object objRetorno = Activator.CreateInstance(typeof(IntPosData));
                // Properties are walked in PropertyAttributes order, which sets the line order of
                // the file. Their values are read from ObjFile.
                var AllProperties = objRetorno.GetType().GetProperties().OrderBy(a => a.Attributes);
                StringBuilder sbrFile = new StringBuilder();
                foreach (var Property in AllProperties)
                {
                    object value = Property.GetValue(ObjFile, null);
                    if (Property.PropertyType.IsGenericType)
                    {
                        PropertyInfo PropertyInfoTemp = typeof(IntPosData).GetProperty(Property.Name);
                        DescriptionAttribute descriptionAttribute =
                                PropertyInfoTemp.GetCustomAttribute<DescriptionAttribute>();
                        object temp = Property.GetValue(ObjFile, null);
                        // A null generic value produces no line.
                        if (temp == null)
                        {
                            Console.Write("nada faz!");
                        }
                        else
                        {
                            // IsNullableProperty separates single nullable values from lists. Each
                            // nullable value is written as one line.
                            if (Property.IsNullableProperty())
                            {
                                switch (Property.PropertyType)
                                {
                                    case Type tType when tType == typeof(Nullable<bool>):
                                        sbrFile.AppendLine(descriptionAttribute.Description + " = " + (bool.Parse(Property.GetValue(ObjFile, null).ToString()) ? "1" : "0"));
                                        break;
                                    case Type tType when tType == typeof(Nullable<decimal>):
                                        sbrFile.AppendLine(descriptionAttribute.Description + " = " + ConvertDecimal(Property.GetValue(ObjFile, null).ToString().ToDecimal()));
                                        break;
                                    case Type tType when tType == typeof(Nullable<double>):
                                        sbrFile.AppendLine(descriptionAttribute.Description + " = " + ConvertDouble(Property.GetValue(ObjFile, null).ToString().ToDouble()));
                                        break;
                                    // Other nullable types, such as int or DateTime, are written
                                    // through ToString and RemoveSpecialChars.
                                    default:
                                        sbrFile.AppendLine(descriptionAttribute.Description + " = " + Property.GetValue(ObjFile, null).ToString().RemoveSpecialChars());
                                        break;
                                }
                            }
                            else
                            {
                                // Lists with element types not listed below produce no lines.
                                switch (Property.PropertyType)
                                {
                                    case Type tType when tType == typeof(List<string>):
                                        Write_GenericType<string>(Property, temp, sbrFile);
                                        break;
                                    case Type tType when tType == typeof(List<int>):
                                        Write_GenericType<int>(Property, temp, sbrFile);
                                        break;
                                    case Type tType when tType == typeof(List<decimal>):
                                        Write_GenericType<decimal>(Property, temp, sbrFile);
                                        break;
                                    case Type tType when tType == typeof(List<double>):
                                        Write_GenericType<double>(Property, temp, sbrFile);
                                        break;
                                    case Type tType when tType == typeof(List<bool>):
                                        Write_GenericType<bool>(Property, temp, sbrFile);
                                        break;
                                    case Type tType when tType == typeof(List<DateTime>):
                                        Write_GenericType<DateTime>(Property, temp, sbrFile);
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-generic value is skipped only when it is null or its text is
                        // empty. So 0 is still written, and false is written as "0".
                        if (!string.IsNullOrEmpty(value?.ToString()))
                        {
                            switch (Property.PropertyType)
                            {
                                case Type tType when tType == typeof(TipoPath):
                                    var pTemp1 = typeof(IntPosData).GetProperty(Property.Name);
                                    var descriptionAttribute1 =
                                        pTemp1.GetCustomAttribute<DescriptionAttribute>();
                                    // TipoPath and TipoOperacao values are written by their Name,
                                    // which Read turns back into an instance through Get.
                                    sbrFile.AppendLine(descriptionAttribute1.Description + " = " + TipoPath.GetName(Property.GetValue(ObjFile, null)));
                                    break;
                                case Type tType when tType == typeof(TipoOperacao):
                                    var pTemp2 = typeof(IntPosData).GetProperty(Property.Name);
                                    var descriptionAttribute2 =
                                        pTemp2.GetCustomAttribute<DescriptionAttribute>();
                                    sbrFile.AppendLine(descriptionAttribute2.Description + " = " + TipoOperacao.GetName(Property.GetValue(ObjFile, null)));
                                    break;
                                case Type tType when tType == typeof(Boolean):
                                    var pTemp3 = typeof(IntPosData).GetProperty(Property.Name);
                                    var descriptionAttribute3 =
                                        pTemp3.GetCustomAttribute<DescriptionAttribute>();
                                    sbrFile.AppendLine(descriptionAttribute3.Description + " = " + (bool.Parse(Property.GetValue(ObjFile, null).ToString()) ? "1" : "0"));
                                    break;
                                case Type tType when tType == typeof(Decimal):
                                    var pTemp4 = typeof(IntPosData).GetProperty(Property.Name);
                                    var descriptionAttribute4 =
                                        pTemp4.GetCustomAttribute<DescriptionAttribute>();
                                    sbrFile.AppendLine(descriptionAttribute4.Description + " = " + ConvertDecimal(Property.GetValue(ObjFile, null).ToString().ToDecimal()));
                                    break;
                                case Type tType when tType == typeof(Double):
                                    var pTemp5 = typeof(IntPosData).GetProperty(Property.Name);
                                    var descriptionAttribute5 =
                                        pTemp5.GetCustomAttribute<DescriptionAttribute>();
                                    sbrFile.AppendLine(descriptionAttribute5.Description + " = " + ConvertDouble(Property.GetValue(ObjFile, null).ToString().ToDouble()));
                                    break;
                                default:
                                    var pTemp = typeof(IntPosData).GetProperty(Property.Name);
                                    var descriptionAttribute =
                                        pTemp.GetCustomAttribute<DescriptionAttribute>();
                                    sbrFile.AppendLine(descriptionAttribute.Description + " = " + Property.GetValue(ObjFile, null).ToString().RemoveSpecialChars());
                                    break;
                            }
                        }
                    }
                }
                // WriteAllText replaces any existing file at the status or data path for ePath.
                System.IO.File.WriteAllText(IsSts ? FileSts(ePath) : File001(ePath), sbrFile.ToString());
                if (!IsSts && isSaveLog)
                {
                    // The log copy holds exactly the same text as the data file.
                    System.IO.File.WriteAllText(FileTmp(ePath), sbrFile.ToString());
                }

            }
        }
    }
}
