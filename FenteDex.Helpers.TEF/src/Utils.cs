/*
 * Builds folder paths under the user's temp directory for TEF request files, response files and
 * logs, creating each folder level on first use and giving the current Windows user access to it.
 * SaveLogsTef appends a message to a text file named for the day in the log folder, then deletes
 * that folder's subfolders older than five days. Before appending, the writer waits until it can
 * open the file exclusively. Errors during writing or cleanup are swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace FenteDex.Helpers.Tef
{
    public static class Utils
    {

        public static string FileRx_Tmp
        {
            get
            {
                // Each CreatePath call returns the folder without its trailing separator, so the
                // next Combine adds exactly one level. The result is a file name such as 140509
                // inside a folder named by the day, with no extension; two calls in the same
                // second give the same path.
                var file = CreatePath(Path.Combine(Path.GetTempPath(), "NorthwindTmp\\"));
                file = CreatePath(Path.Combine(file, "TEF\\"));
                file = CreatePath(Path.Combine(file, "Resp\\"));
                file = CreatePath(Path.Combine(file, $"{DateTime.Now:ddMMyy}\\"));
                return Path.Combine(file, $"{DateTime.Now:HHmmss}");

            }
        }

        public static string FileTx_Tmp
        {
            get
            {
                var file = CreatePath(Path.Combine(Path.GetTempPath(), "NorthwindTmp\\"));
                file = CreatePath(Path.Combine(file, "TEF\\"));
                file = CreatePath(Path.Combine(file, "Req\\"));
                file = CreatePath(Path.Combine(file, $"{DateTime.Now:ddMMyy}\\"));
                return Path.Combine(file, $"{DateTime.Now:HHmmss}");
            }
        }

        /// <summary>
        /// Unlike the request and response paths, this returns the log folder itself, with no day
        /// or time part.
        /// </summary>
        public static string File_Tmp
        {
            get
            {
                var file = CreatePath(Path.Combine(Path.GetTempPath(), "NorthwindTmp\\"));
                file = CreatePath(Path.Combine(file, "TEF\\"));
                file = CreatePath(Path.Combine(file, "DLL\\"));
                return file;
            }
        }

        /// <summary>
        /// The argument must end with a separator. GetDirectoryName then strips only that
        /// separator: "...\NorthwindTmp\" gives "...\NorthwindTmp", which is created if missing and
        /// returned.
        /// </summary>
        public static string CreatePath(string sPath)
        {
            sPath = System.IO.Path.GetDirectoryName(sPath);
            if (!Directory.Exists(sPath))
            {
                Directory.CreateDirectory(sPath);
                // The rule is added only when the folder is newly created and is inherited by its
                // subfolders and files.
                var dInfo = Directory.GetAccessControl(sPath);
                var currentUser = WindowsIdentity.GetCurrent().User;
                dInfo.AddAccessRule(
                    new FileSystemAccessRule(currentUser,
                                             FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize,
                                             InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                             PropagationFlags.None, AccessControlType.Allow));
                Directory.SetAccessControl(sPath, dInfo);
            }

            return sPath;
        }

        public static void SaveLogsTef(string Mensagem)
        {
            var filePath = Path.Combine(File_Tmp, DateTime.Now.ToString("ddMMyyyy") + ".txt");

            if (!string.IsNullOrEmpty(Mensagem))
            {
                SetWriteContent_Txt(filePath, Mensagem);
            }

            // The cleanup runs even when the message is empty. It looks only at subfolders, so the
            // day log files in this folder are not removed.
            FoldersClear(File_Tmp, 5);
        }

        /// <summary>
        /// Ids restart at 1 in each recursive call, so they are unique only within one folder
        /// level.
        /// </summary>
        static List<Proxy_FilesLog> GetPathsLogs(string sPath, bool IsRecursive = false)
        {
            var filesLog = new List<Proxy_FilesLog>();
            var x = 1;
            string[] paths = Directory.GetDirectories(sPath);
            foreach (var item in paths)
            {
                filesLog.Add(new Proxy_FilesLog { Id = x++, Dir = new DirectoryInfo(item) });

                if (IsRecursive && (Directory.GetDirectories(item).Count() > 0))
                {
                    filesLog.AddRange(GetPathsLogs(item, IsRecursive));
                }
            }

            return filesLog;
        }

        static void FoldersClear(string sPath, int days = 1)
        {
            try
            {
                var filesLog = GetPathsLogs(sPath);
                // The age test is strict: with days = 5, a folder must be more than five full days
                // old to be deleted.
                var findDir = filesLog.Where(a => (DateTime.Now - a.Dir.CreationTime).TotalDays > days).OrderByDescending(a => a.Dir.CreationTime).ToList();

                foreach (var item in findDir)
                {
                    item.Dir.Delete(true);
                }
            }
            catch (Exception)
            {

            }
        }

        static void SetWriteContent_Txt(string filePath, string content)
        {
            try
            {
                // This loops with no delay and stops only once CanReadFile reports that no other
                // handle blocks the file.
                while (!CanReadFile(filePath))
                {

                }

                using (StreamWriter sw = new StreamWriter(filePath, true))
                {
                    sw.WriteLine(content);
                }
            }
            catch
            {

            }
        }

        private static bool IsFileLocked(Exception exception)
        {
            // The low 16 bits of the HRESULT hold the Win32 code. For example, 0x80070020 & 0xFFFF
            // gives 32, which is a sharing violation.
            int errorCode = Marshal.GetHRForException(exception) & ((1 << 16) - 1);
            return errorCode == ERROR_SHARING_VIOLATION || errorCode == ERROR_LOCK_VIOLATION;
        }

        private const int ERROR_SHARING_VIOLATION = 32;
        private const int ERROR_LOCK_VIOLATION = 33;

        /// <summary>
        /// This returns false only for a sharing or lock violation. A missing file or any other
        /// IOException returns true, and exceptions that are not IOExceptions propagate to the
        /// caller.
        /// </summary>
        internal static bool CanReadFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                    using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        if (stream != null)
                            stream.Close();
                    }
            }
            catch (IOException ex)
            {
                if (IsFileLocked(ex))
                {
                    return false;
                }
            }

            return true;
        }
    }

    public class Proxy_FilesLog
    {
        public int Id { get; set; }
        public DirectoryInfo Dir { get; set; }
    }
}
