using System;
using System.IO;
using Inst_ClassLibrary;
using InstClassLibrary;
using VelraVo;

namespace InstExample
{
    /// <summary>
    /// The caller's part of an install over VelraVo and InstClassLibrary: reads the Inst.ini of
    /// the driver CD folder given as the argument, checks that the CD fits this machine, and
    /// prints which stages fit. A CD that does not fit ends on the error screen.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: InstExample <driver CD folder>");
                return 2;
            }

            InstFilePath.Init();
            Property_Inst IP = new Property_Inst();
            IP.INIPath = Path.Combine(Path.GetFullPath(args[0]), "Inst.ini");
            INIReadHandle InstINI = new INIReadHandle();
            if (!InstINI.SetReadInIPath(IP.INIPath))
            {
                Console.WriteLine(IP.INIPath + " does not exist.");
                return 1;
            }

            if (!IP.SetOS(InstINI))
            {
                CommonFunc.ShowSERROR(Property_Inst.DirPath, ErrorMessage.OSInstallError);
            }
            Console.WriteLine("OS : " + IP.OS.OSVersion + " " + IP.OS.OSPlatform + "-bit, model : " + IP.ModelName);

            INIProperty_ScdInst SIP = new INIProperty_ScdInst(InstINI, IP);
            INIProperty_DriverCD DCD = new INIProperty_DriverCD(InstINI);
            if (!SIP.Run_INIProperty_ScdInst_Check_Exec() || !DCD.Run_DriverCD_Check_Exec(IP, SIP))
            {
                Console.WriteLine("The driver CD does not fit this machine.");
                CommonFunc.ShowSERROR(Property_Inst.DirPath, ErrorMessage.WrongEnvironment);
            }

            Property_Flow FP = new Property_Flow(IP);
            for (int num = 1; num <= 499; num++)
            {
                INIProperty_Stage stage = new INIProperty_Stage(num, InstINI, IP, SIP);
                if (!stage.StageExist)
                {
                    continue;
                }
                bool fits = stage.Run_INIStage_Environment_Check(IP, SIP, FP) && stage.Run_INIStage_Data_Check(IP, SIP);
                Console.WriteLine("Stage " + num + " " + stage.INI_APP_Name + " : " + (fits ? "fits" : "does not fit"));
            }
            return 0;
        }
    }
}
