// Stand-in for the client of the host's monitoring service: keeps and logs what it is told.
using System.Collections.Generic;
using Nova.LCT.GigabitSystem.Log;

namespace Nova.LCT.GigabitSystem.MonitorClientManager
{
    public class MonitorClient
    {
        private static readonly MonitorClient _instance = new MonitorClient();

        private readonly HashSet<string> _stopped = new HashSet<string>();
        private readonly Dictionary<string, bool> _smartBright = new Dictionary<string, bool>();

        public static MonitorClient Instance()
        {
            return _instance;
        }

        /// <summary>
        /// 暂停监控数据发送的模块
        /// </summary>
        public bool IsMonitorDataStopped(string module)
        {
            lock (_stopped)
            {
                return _stopped.Contains(module);
            }
        }

        /// <summary>
        /// 智能亮度是否开启（未设置时为开）
        /// </summary>
        public bool IsSmartBrightEnabled(string commPort, int screenIndex)
        {
            lock (_smartBright)
            {
                bool enable;
                return !_smartBright.TryGetValue(commPort + "/" + screenIndex, out enable) || enable;
            }
        }

        public void StopMonitorDataSend(string module)
        {
            lock (_stopped)
            {
                _stopped.Add(module);
            }
            SystemLogCtrl.Info("MonitorClient StopMonitorDataSend " + module);
        }

        public void ResumeMonitorDataSend(string module)
        {
            lock (_stopped)
            {
                _stopped.Remove(module);
            }
            SystemLogCtrl.Info("MonitorClient ResumeMonitorDataSend " + module);
        }

        public void SetIsEnableSmartBright(string commPort, int screenIndex, bool isEnable)
        {
            lock (_smartBright)
            {
                _smartBright[commPort + "/" + screenIndex] = isEnable;
            }
            SystemLogCtrl.Info(string.Format("MonitorClient SetIsEnableSmartBright {0} screen {1} {2}", commPort, screenIndex, isEnable));
        }
    }
}
