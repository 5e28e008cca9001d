/*
 * Reads one numbered "Stage N" section of the install INI into fields and checks whether it can
 * run. The constructor does all the reading. If the section is absent, it sets StageExist to false
 * and stops. Otherwise it reads the start folder and command, using the key names Property_Inst
 * picks for 32- or 64-bit systems, plus the As64Force and AsTimeOut options, and splits the
 * command into a program path and its arguments. Run_INIProperty_SysPrep_Check_Run reads AsType
 * again from the same INI. Run_INIProperty_SysPrep_Check_Exec checks the fields the constructor
 * set and that the program exists under the start folder.
 */
using VelraVo;

namespace InstClassLibrary
{
    public class INIProperty_SysPrep
    {
        public int StageNumber;
        public string INI_Start;
        public string INI_Cmd;
        public string FilePath;
        public string Param;
        public bool b64Force;
        public int dwTimeOut = 10;
        /// <summary>
        /// Only the constructor clears this, when the section is missing; the other string fields
        /// then stay null, so Check_Exec fails at its INI_Start test.
        /// </summary>
        public bool StageExist = true;

        /// <summary>
        /// num selects the section, so 3 reads "Stage 3"; IP supplies only the key names used for
        /// the start folder and the command.
        /// </summary>
        public INIProperty_SysPrep(INIReadHandle InstINI,Property_Inst IP, int num)
        {
            StageNumber = num;
            // A null key reads the section's key names, so an empty result means the section is
            // absent or empty.
            if (InstINI.IniReadValue("Stage " + StageNumber, null).Equals(""))
            {
                CommonFunc.ShowLogMsg("INIProperty_SysPrep", "Run_INIProperty_SysPrep_Check_Exist", "INIProperty_SysPrep Stage : " + StageNumber + " not exist", false, "");
                StageExist = false;
                return;
            }

            CommonFunc.ShowLogMsg("INIProperty_SysPrep", "INIProperty_SysPrep", "INIProperty_SysPrep Executing", false, "");

            //Read INI INI_Start STAGE
            INI_Start = InstINI.IniReadValue("Stage " + StageNumber, IP.AsStartINIKey);
            CommonFunc.ShowLogMsg("INIProperty_SysPrep", "INIProperty_SysPrep", "INI_Start : " + INI_Start, false, "");

            //Read INI INI_Cmd STAGE
            INI_Cmd = InstINI.IniReadValue("Stage " + StageNumber, IP.AsCmdINIKey);
            CommonFunc.ShowLogMsg("INIProperty_SysPrep", "INIProperty_SysPrep", "INI_Cmd : " + INI_Cmd, false, "");

            string INI_As64Force = InstINI.IniReadValue("Stage " + StageNumber, "As64Force");
            CommonFunc.ShowLogMsg("INIProperty_SysPrep", "INIProperty_SysPrep", "INI_As64Force : " + INI_As64Force, false, "");
            // Only "y" or "Y" turns the flag on; "yes", "1" or an empty value leave it false.
            if(INI_As64Force.Equals("y",System.StringComparison.OrdinalIgnoreCase))
            {
                b64Force = true;
            }

            string INI_AsTimeOut = InstINI.IniReadValue("Stage " + StageNumber, "AsTimeOut");
            CommonFunc.ShowLogMsg("INIProperty_SysPrep", "INIProperty_SysPrep", "INI_AsTimeOut : " + INI_AsTimeOut, false, "");
            // A non-numeric, zero or negative AsTimeOut keeps the default of 10.
            int timeOut;
            if (int.TryParse(INI_AsTimeOut, out timeOut) && timeOut > 0)
            {
                dwTimeOut = timeOut;
            }


            //Read INI_Cmd FilePath Param
            int index;
            // The quoted form lets the path hold spaces. For example, "x y.exe" /s gives FilePath
            // x y.exe and Param " /s", keeping the space that follows the closing quote.
            if (INI_Cmd.StartsWith("\""))
            {
                index = INI_Cmd.IndexOf("\"", 1,System.StringComparison.OrdinalIgnoreCase);
                if (index > -1)
                {
                    FilePath = INI_Cmd.Substring(1, index - 1);
                    Param = INI_Cmd.Substring(index + 1, INI_Cmd.Length - index - 1);
                }
                else
                {
                    // With no closing quote, everything after the opening quote becomes the path
                    // and Param stays null.
                    FilePath = INI_Cmd.Substring(1, INI_Cmd.Length - 1);
                }
            }
            else
            {
                // The unquoted form splits at the first space, so setup.exe /s /q gives FilePath
                // setup.exe and Param /s /q; with no space the whole command is the path and Param
                // stays null.
                index = INI_Cmd.IndexOf(" ", System.StringComparison.OrdinalIgnoreCase);
                if (index > -1)
                {
                    FilePath = INI_Cmd.Substring(0, index);
                    Param = INI_Cmd.Substring(index + 1, INI_Cmd.Length - index - 1);
                }
                else
                {
                    FilePath = INI_Cmd;
                }
            }
             CommonFunc.ShowLogMsg("INIProperty_SysPrep", "INIProperty_SysPrep", "ReadStageINI FileName : " + FilePath + " FileParam : " + Param, false, "");
        }

        public bool Run_INIProperty_SysPrep_Check_Run(INIReadHandle InstINI)
        {
            CommonFunc.ShowLogMsg("INIProperty_SysPrep", "Run_INIProperty_SysPrep_Check_Exist", "Run_INIProperty_SysPrep_Check_Exist Executing", false, "");
            //Check idetify Stage INI IS SCDINST
            string INI_AsType = InstINI.IniReadValue("Stage " + StageNumber, "AsType");
            CommonFunc.ShowLogMsg("INIProperty_SysPrep", "Run_INIProperty_SysPrep_Check_Exist", "INI_AsType : " + INI_AsType, false, "");
            // The comparison ignores case, so scdinst also passes; an empty value fails.
            if (!INI_AsType.Equals("SCDINST", System.StringComparison.OrdinalIgnoreCase))
            {
                CommonFunc.ShowLogMsg("INIProperty_SysPrep", "Run_INIProperty_SysPrep_Check_Exist", "[Error] AsType is not SCDINST. ", false, "");
                return false;
            }
            return true;
        }

        public bool Run_INIProperty_SysPrep_Check_Exec()
        {
            CommonFunc.ShowLogMsg("INIProperty_SysPrep", "Run_INIProperty_SysPrep_Check_Exec", "Run_INIProperty_ScdInst_Check_Exec Executing", false, "");

            if (INI_Start == null || INI_Start.Equals(""))
            {
                CommonFunc.ShowLogMsg("INIProperty_SysPrep", "Run_INIProperty_SysPrep_Check_Exec", "[Error] INI_Start is empty. ", false, "");
                return false;
            }

            if (INI_Cmd == null || INI_Cmd.Equals(""))
            {
                CommonFunc.ShowLogMsg("INIProperty_SysPrep", "Run_INIProperty_SysPrep_Check_Exec", "[Error] INI_Cmd is empty. ", false, "");
                return false;
            }

            // Path.Combine joins the start folder and the program path, so D:\Stage with setup.exe
            // gives D:\Stage\setup.exe; a rooted FilePath replaces INI_Start entirely.
            System.IO.FileInfo SCDInstFile = new System.IO.FileInfo(System.IO.Path.Combine(INI_Start, FilePath));
            if (!SCDInstFile.Exists)
            {
                CommonFunc.ShowLogMsg("INIProperty_SysPrep", "Run_INIProperty_SysPrep_Check_Exec", "[Error]The file : " + SCDInstFile.FullName + "dose not exist!!", false, "");
                return false;
            }     
            return true;
        }
    }
}
