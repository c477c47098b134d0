// Stand-in for the vendor's system log: writes each line to standard error.
using System;

namespace Nova.LCT.GigabitSystem.Log
{
    public static class SystemLogCtrl
    {
        public static void Info(string msg)
        {
            Console.Error.WriteLine("[Info] " + DateTime.Now.ToString("HH:mm:ss.fff") + " " + msg);
        }

        public static void Error(string msg)
        {
            Console.Error.WriteLine("[Error] " + DateTime.Now.ToString("HH:mm:ss.fff") + " " + msg);
        }
    }
}
