/*
 * Copies the files of a model-specific subfolder into a target folder, then deletes listed model
 * folders, but only when ByModel.txt exists in the working directory. Main first takes the target
 * folder from the command line through DetectionArgs; without one, DirPath falls back to the
 * executable's folder. ModelName reads the board's product name through WMI (Win32_BaseBoard).
 * Main picks the first subfolder whose underscore-separated name parts include ModelName and
 * copies its files up. Each line of ByModel.txt then names a subfolder of DirPath to delete
 * recursively, and every step is logged through Log.Write.
 */
using System;
using System.Management;
using System.Reflection;
using System.IO;


namespace AsModelCopy
{
    class Program
    {
        public static string ByModelFileName = "ByModel.txt";

        public static string _modelName;

        private static string _filePath;

        /// <summary>
        /// Main sets this from the argument before anything reads DirPath. Left null, DirPath falls
        /// back to the executable's folder.
        /// </summary>
        private static string _dirPath;


        static void Main(string[] args)
        {
            try
            {
                string dirArgsPath = DetectionArgs(args);
                if (dirArgsPath != null && !dirArgsPath.Equals(""))
                {
                    _dirPath = dirArgsPath;
                }

                // The relative name resolves against the current working directory, not DirPath,
                // so the work runs only when the program is launched from a folder holding
                // ByModel.txt.
                var byModelFile = new FileInfo(ByModelFileName);
                if (byModelFile.Exists)
                {
                    Log.Write(nameof(AsModelCopy), nameof(Main), $@"{ByModelFileName} Exist.");

                    // By Modelディレクトリのチェック
                    var dir = new DirectoryInfo(DirPath);
                    foreach (var nextDir in dir.GetDirectories())
                    {
                        // A folder matches when any underscore-separated part of its name equals
                        // the model name, ignoring case and surrounding spaces. For example,
                        // "X1_AB12 " splits into "X1" and "AB12 " and matches model "ab12". A null
                        // model matches nothing.
                        if (StringMatchList(nextDir.Name.Split(new char[]{ '_' }), ModelName))
                        {
                            Log.Write(nameof(AsModelCopy), nameof(Main), $@"{nextDir.FullName} Exist.");
                            // Only files directly inside the matched folder are copied,
                            // overwriting same-named files in DirPath. Subfolders are not copied,
                            // and the source files stay in place despite the "Move" log text.
                            foreach (var file in nextDir.GetFiles())
                            {
                                file.CopyTo(Path.Combine(DirPath, file.Name),true);
                                Log.Write(nameof(AsModelCopy), nameof(Main), $@"Move File : {file.Name}");

                            }
                            // Only the first matching folder in enumeration order is used.
                            break;
                        }
                    }

                    // ByModel.txt記載のモデル名が存在したら削除
                    var map = File.ReadAllLines(ByModelFileName);
                    foreach (var modelName in map)
                    {
                        // Each line is taken as a folder name under DirPath, untrimmed; a blank
                        // line names no folder and is passed over, so DirPath itself is kept.
                        if (string.IsNullOrWhiteSpace(modelName))
                        {
                            continue;
                        }
                        // Deletion comes after the copy, so a model folder listed here has its
                        // files copied into DirPath before it is removed with all its contents.
                        var modelNameDir = new DirectoryInfo(Path.Combine(DirPath, modelName));
                        if (modelNameDir.Exists)
                        {
                            Log.Write(nameof(AsModelCopy), nameof(Main), $@"Import Model : {modelName} Delete.");
                            modelNameDir.Delete(true);
                        }
                    }
                }
                else
                {
                    Log.Write(nameof(AsModelCopy), nameof(Main), $@"{ByModelFileName} does not Exist.");
                }
            }
            catch (Exception e)
            {
                // Any failure ends the run with only the message logged, and steps already done
                // stay done.
                Log.Write(nameof(AsModelCopy), nameof(Main), $@"AsModelCopy Exception. message : {e.Message}");
            }

        }

        /// <summary>
        /// パス取得
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string DetectionArgs(string[] args)
        {
            Log.Write(nameof(AsModelCopy), nameof(DetectionArgs), $@"Detection Args Executing");
            // With no arguments, Main keeps the default DirPath.
            if (args.Length <= 0)
            {
                Log.Write(nameof(AsModelCopy), nameof(DetectionArgs), $@"Args is empty.");
                return null;
            }

            int exeIndex = 0;

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                Log.Write("Property_Inst", nameof(DetectionArgs), $@"Args = {arg}");
                // When the executable name appears with an argument after it, that following
                // argument is the path, and the last such occurrence wins. Otherwise the first
                // argument is used: {"AsModelCopy.exe","D:\M"} picks index 1, while {"D:\M"} picks
                // index 0.
                if (arg.Equals(@"AsModelCopy.exe",StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
                {
                    exeIndex = i + 1;
                }
            }

            DirectoryInfo dir = new DirectoryInfo(args[exeIndex]);
            if (dir.Exists)
            {
                Log.Write(nameof(AsModelCopy), nameof(DetectionArgs), $@"Detection Args Successful Execution. Dir Path : {dir.FullName}");
                // A relative argument comes back resolved against the current directory. A
                // directory that does not exist gives null, so DirPath keeps its default.
                return dir.FullName;
            }
            else
            {
                Log.Write(nameof(AsModelCopy), nameof(DetectionArgs), $@"Args Dir Path : {dir.FullName} does not Exists.");
                return null;
            }
        }

        /// <summary>
        /// モデル名取得
        /// </summary>
        public static string ModelName
        {
            // Queried once and cached; with several baseboard rows the last one wins, and a null
            // Product leaves it null.
            get {
                if (_modelName == null)
                {
                    using (var productSearcher = new ManagementObjectSearcher("SELECT Product FROM Win32_BaseBoard"))
                    using (ManagementObjectCollection productObject = productSearcher.Get())
                    {
                        foreach (ManagementObject obj in productObject)
                        {
                            using (obj)
                            {
                                _modelName = obj.Properties["Product"].Value?.ToString();
                                Log.Write("Property_Inst", nameof(ModelName), $@"Set ModelName = {_modelName}");
                            }
                        }
                    }
                }

                return _modelName;
            }
        }

        /// <summary>
        /// アセンブリのパス
        /// </summary>
        public static string FilePath {
            get {
                if (_filePath == null)
                {
                    // This is cached after the first read as the entry assembly's file location.
                    _filePath = Assembly.GetEntryAssembly().Location;
                    Log.Write("Property_Inst", nameof(FilePath), $@"Set FilePath = {_filePath}");
                }
                return _filePath;
            }
        }

        /// <summary>
        /// ディレクトリ名
        /// </summary>
        public static string DirPath {
            get {
                if (_dirPath == null)
                {
                    // This is the folder holding the executable.
                    _dirPath = Path.GetDirectoryName(FilePath);
                    Log.Write("Property_Inst", nameof(DirPath), $@"Set DirPath = {_dirPath}");
                }
                return _dirPath;
            }
        }

        /// <summary>
        /// 指定した文字列が配列アイテムに存在するかチェック
        /// </summary>
        /// <param name="list">配列</param>
        /// <param name="str">文字列</param>
        public static bool StringMatchList(string[] list,string str)
        {
            foreach (var item in list)
            {
                // Entries and the searched string are both trimmed.
                if (item.Trim().Equals(str?.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
