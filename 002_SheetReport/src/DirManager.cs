/*
 * Builds the folder tree that reports are written into. DirDif takes the part of one path that is
 * not shared with the other. CreateDir joins a folder name, that relative part and a report-type
 * folder under the parent of the root path, then creates the result on disk. The ReportType
 * overload picks the type folder from the DirName constants.
 */
using System.IO;
using Sheet.Core.Data;

namespace Sheet.Report
{
    public class DirManager
    {
        /// <summary>
        /// Returns the other argument when either one is blank. Otherwise it strips the shorter
        /// path's text out of the longer one and drops leading backslashes. When the lengths are
        /// equal, Dir2 is stripped from Dir1. For example, Dir1 "C:\data" and Dir2
        /// "C:\data\sub\a.dbz" give "\sub\a.dbz", then "sub\a.dbz", then "sub\a".
        /// </summary>
        static public string DirDif( string Dir1, string Dir2)
        {
            if (string.IsNullOrWhiteSpace(Dir1))
                return Dir2;
            if (string.IsNullOrWhiteSpace(Dir2))
                return Dir1;

            var sourceURI = new DirectoryInfo(Dir1);
            var referenceURI = new DirectoryInfo(Dir2);
            string label = "";

            if (Dir2.Length > Dir1.Length)
            {
                label = Dir2.Replace(Dir1, "").TrimStart(new char[1] { '\\' });
            }
            else
            {
                label = Dir1.Replace(Dir2, "").TrimStart(new char[1] { '\\' });
            }
            // Every occurrence of the extension text is removed, not just the trailing one. A
            // path with no extension keeps its tail as it is.
            if (referenceURI.Extension != "")
                label = label.Replace(referenceURI.Extension, "");

            return label;

        }
        static public DirectoryInfo CreateDir(string root_path, string dbz_path, string DirName, string TypeForm)
        {
            var root_Info = new DirectoryInfo(root_path);
            var dbz_Info = new DirectoryInfo(dbz_path);
            var dbz_File = new FileInfo(dbz_path);
            // dif_dir is only used when the root has a parent.
            string dif_dir = DirDif(root_Info.FullName, dbz_path);
            // A drive root has no parent. In that case the tree is placed two levels above the dbz
            // file and named after that file, without its extension.
            if (root_Info.Parent == null)
                return Directory.CreateDirectory(dbz_Info.Parent.Parent.FullName + "/" + DirName + "/" + Path.GetFileNameWithoutExtension(dbz_File.Name) + "/" + TypeForm);

            // Directory.CreateDirectory also creates any missing intermediate folders. It returns
            // the existing folder if the path is already there.
            return Directory.CreateDirectory(root_Info.Parent.FullName + "/" + DirName + "/" + dif_dir + "/" + TypeForm);
        }
        static public DirectoryInfo CreateDir(string root_path, string dbz_path, string DirName, ReportType RT)
        {
            // ReportType.Краткая and ReportType.Полная map to the SHORT and FULL folder names. Any
            // other value returns null and creates nothing.
            switch (RT)
            {
                case ReportType.Краткая:
                    return CreateDir(root_path, dbz_path, DirName, DirManager.DirName.SHORT);
                case ReportType.Полная:
                    return CreateDir(root_path, dbz_path, DirName, DirManager.DirName.FULL);
                default:
                    return null;
            }

        }
        /// <summary>
        /// These are folder names for the report tree. SHORT and FULL are the last path segment
        /// that CreateDir builds.
        /// </summary>
        public static class DirName
        {
        
            public const string DBZ = "ведомости ПС (dbz)";
            public const string RESULT = "Ведомость ПС (Результат)";
            public const string SHABLON = "Ведомость ПС (Шаблон)";

            public const string SHORT = "Краткая";
            public const string FULL = "Полная";
        }
    }
}
