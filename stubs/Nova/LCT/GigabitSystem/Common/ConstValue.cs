// Stand-in for the vendor's folder and file-name constants: every folder lies under the host's own folder.
using System;
using System.IO;

namespace Nova.LCT.GigabitSystem.Common
{
    public static class ConstValue
    {
        public static readonly string CONFIG_FOLDER = MakeFolder("Config");

        public static readonly string TEMP_FOLDER = MakeFolder("Temp");

        public static readonly string TEMP_GAMMA_FILE = TEMP_FOLDER + "RedGamma.bin";

        public static readonly string TEMP_GREEN_GAMMA_FILE = TEMP_FOLDER + "GreenGamma.bin";

        public static readonly string TEMP_BLUE_GAMMA_FILE = TEMP_FOLDER + "BlueGamma.bin";

        public static readonly string TEMP_EXTEND_GAMMA_FILE = TEMP_FOLDER + "ExtendRedGamma.bin";

        public static readonly string TEMP_EXTEND_GREEN_GAMMA_FILE = TEMP_FOLDER + "ExtendGreenGamma.bin";

        public static readonly string TEMP_EXTEND_BLUE_GAMMA_FILE = TEMP_FOLDER + "ExtendBlueGamma.bin";

        private static string MakeFolder(string name)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static class SystemAddress
    {
        public const byte SENDER_BROADCAST_ADDRESS = 0xFF;

        public const byte PORT_BROADCAST_ADDRESS = 0xFF;

        public const ushort SCANBOARD_BROADCAST_ADDRESS = 0xFFFF;
    }

    public static class CommandTimeOut
    {
        public const int SENDER_SIMPLYCOMMAND_TIMEOUT = 500;

        public const int SENDER_SIMPLYFILE_TIMEOUT = 3000;
    }

    public static class CustomTransform
    {
        /// <summary>
        /// 系统控制器（发送卡）的模块号
        /// </summary>
        public const int SystemControllerModuleID = 0x01;

        public static bool IsSystemController(int moduleID)
        {
            return moduleID == SystemControllerModuleID;
        }

        /// <summary>
        /// 延时 ms 毫秒，每 step 毫秒一段
        /// </summary>
        public static void Delay(int ms, int step)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                System.Threading.Thread.Sleep(Math.Max(1, step));
            }
        }

        /// <summary>
        /// 芯片实际灰度位数：PWM 芯片最多 16 位，其余芯片最多 14 位
        /// </summary>
        public static byte GetChipGrayBit(ChipType chip, int grayDepth)
        {
            int max = (chip == ChipType.Unknown) ? 14 : 16;
            return (byte)Math.Max(8, Math.Min(max, grayDepth));
        }
    }
}
