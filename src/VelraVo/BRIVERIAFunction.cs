using System;
using System.IO;

namespace VelraVo
{
    public class BRIVERIAFunction
    {
        /// <summary>
        /// Leaves the wallpaper for the given language in BRIVERIAWallPaperDir under the fixed file
        /// name Name. Every failure is logged and swallowed, so callers get no signal that the
        /// wallpaper is missing.
        /// </summary>
        public static void BRIVERIAWallPaper(string DirPath, string Language, string BRIVERIAWallPaperDir, string Name)
        {
            try
            {
                CommonFunc.ShowLogMsg("InstFunction", "BRIVERIAWallPaper", "BRIVERIAWallPaper Execution. Language : " + Language, false, "");

                // The copy tool runs only when it is present, with the wallpaper folder as its
                // argument and a timeout value of 10; its result is ignored and the folder is
                // checked afterwards.
                if (new FileInfo(Path.Combine(DirPath, FilePath.AsModelCopy)).Exists)
                {
                    ProcessHandle.Start(DirPath, FilePath.AsModelCopy, BRIVERIAWallPaperDir, 10, false, false, false);
                }


                DirectoryInfo dir = new DirectoryInfo(BRIVERIAWallPaperDir);

                if (dir.Exists)
                {
                    // it is sporadic case that png file is contained. convert to jpg
                    CommonFunc.RenamePngToJpg(dir);

                    FileInfo[] filesInfo = dir.GetFiles("BRIVERIA_" + Language + ".jpg");
                    // With no language-specific file, the fallback is the file already named Name,
                    // which may not exist either; the Exists check below covers that case.
                    if (filesInfo.Length == 0)
                    {
                        // cannot find language jpg
                        filesInfo = new FileInfo[] { new FileInfo(Path.Combine(BRIVERIAWallPaperDir, Name)) };
                    }


                    if (filesInfo[0].Exists)
                    {
                        CommonFunc.ShowLogMsg("InstFunction", "BRIVERIAWallPaper", "BRIVERIAWallPaper Path : " + filesInfo[0].FullName, false, "");
                        // The language file replaces any existing Name file. MoveTo does not
                        // overwrite, so the old file has to be deleted first. For example,
                        // BRIVERIA_ENU.jpg becomes Name, and the language file is gone afterwards.
                        if (!filesInfo[0].Name.Equals(Name, StringComparison.OrdinalIgnoreCase))
                        {
                            if (File.Exists(Path.Combine(BRIVERIAWallPaperDir, Name)))
                            {
                                File.Delete(Path.Combine(BRIVERIAWallPaperDir, Name));
                            }
                            filesInfo[0].MoveTo(Path.Combine(BRIVERIAWallPaperDir, Name));
                        }
                    }

                    if (new FileInfo(Path.Combine(BRIVERIAWallPaperDir, Name)).Exists)
                    {
                        CommonFunc.ShowLogMsg("InstFunction", "BRIVERIAWallPaper", "BRIVERIAWallPaper " + Path.Combine(BRIVERIAWallPaperDir, Name) + " Exists.", false, "");
                    }
                }
                else
                {
                    CommonFunc.ShowLogMsg("InstFunction", "BRIVERIAWallPaper", "BRIVERIAWallPaper " + dir + " does not Exists.", false, "");
                }
            }
            catch (Exception ex)
            {
                CommonFunc.ShowLogMsg("InstFunction", "BRIVERIAWallPaper", "BRIVERIAWallPaper Exception. message : " + ex.Message, false, "");
            }
        }

        /// <summary>
        /// Runs the WHQL test, either through the sender, which gets the test's full path as its
        /// argument, or directly when no sender is present. Only an exit result of 0 counts as
        /// success. A missing test file returns false without running anything.
        /// </summary>
        public static bool CallTestWHQL(string dir)
        {
            FileInfo testWHQLFile = new FileInfo(Path.Combine(dir, FilePath.TestWHQL));
            if (!testWHQLFile.Exists)
            {
                CommonFunc.ShowLogMsg("InstFunction", "CallTestWHQL", "TestWHQLFile " + testWHQLFile.FullName + " does not Exists.", false, "");
                return false;
            }

            int result;
            FileInfo briveriaSenderFile = new FileInfo(Path.Combine(dir, FilePath.BRIVERIASender));
            if (!briveriaSenderFile.Exists)
            {
                CommonFunc.ShowLogMsg("InstFunction", "CallTestWHQL", "BriveriaSenderFile " + briveriaSenderFile.FullName + " does not Exists.", false, "");
                // Without the sender the test is started with a timeout value of 0 instead of 10.
                result = ProcessHandle.Start(testWHQLFile.Directory.FullName, testWHQLFile.Name, "", 0, false, false, false);
            }
            else
            {
                result = ProcessHandle.Start(briveriaSenderFile.Directory.FullName, briveriaSenderFile.Name, testWHQLFile.FullName, 10, false, false, false);
            }

            if (result == 0)
            {
                CommonFunc.ShowLogMsg("InstFunction", "CallTestWHQL", "Call TestWHQL Successful Execution.", false, "");
                return true;
            }
            else
            {
                CommonFunc.ShowLogMsg("InstFunction", "CallTestWHQL", "[Error] Call TestWHQL Fail. Return：" + result.ToString(), false, "");
                return false;
            }
        }
    }
}
