// Stand-in for the host's connection to the LED control system: ILCTServerBaseProxy, and LCTServerProxy,
// a simulated control system. The host configures its communication ports and screens; every card keeps a
// register memory. Each package is executed on every card it addresses (broadcast addresses reach all): a
// write stores its bytes, a read returns what is stored, else the card's initial configuration. Replies
// come at once, or after ReplyDelay ms (a slow link), when the caller's wait may have ended already.
using System;
using System.Collections.Generic;
using System.Linq;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Log;
using Nova.Message.Common;

namespace Nova.LCT.Message.Client
{
    public interface ILCTServerBaseProxy
    {
        Dictionary<string, EquipmentInfo> EquipmentTable { get; }

        object EquimentObject { get; }

        void SetAutoConnectSwitch(bool isAutoConnect);

        bool SendRequestReadData(PackageRequestReadData request);

        bool SendRequestWriteData(PackageRequestWriteData request);

        bool SendRequestWriteFile(PackageRequestWriteFile request);
    }

    /// <summary>
    /// 一个通讯端口上的设备
    /// </summary>
    public class EquipmentInfo
    {
        public EquipmentInfo(int moduleID)
        {
            ModuleID = moduleID;
        }

        public int ModuleID { get; private set; }
    }

    public class LCTServerProxy : ILCTServerBaseProxy
    {
        private const int SenderBlockLength = 16;

        private readonly Dictionary<string, List<ILEDDisplayInfo>> _screens = new Dictionary<string, List<ILEDDisplayInfo>>();
        private readonly Dictionary<string, Dictionary<uint, byte[]>> _memory = new Dictionary<string, Dictionary<uint, byte[]>>();

        public Dictionary<string, EquipmentInfo> EquipmentTable { get; } = new Dictionary<string, EquipmentInfo>();

        public object EquimentObject { get; } = new object();

        public bool IsAutoConnect { get; private set; } = true;

        /// <summary>
        /// 链路延时（毫秒）：大于0时，包执行后过这么久才回应（完成事件在另一线程上）
        /// </summary>
        public int ReplyDelay { get; set; }

        /// <summary>
        /// 每个通讯端口的屏体
        /// </summary>
        public Dictionary<string, List<ILEDDisplayInfo>> Screens
        {
            get { return _screens; }
        }

        public void AddCommPort(string portName, int moduleID, params LEDDisplayInfo[] screens)
        {
            lock (EquimentObject)
            {
                EquipmentTable[portName] = new EquipmentInfo(moduleID);
                _screens[portName] = screens.Cast<ILEDDisplayInfo>().ToList();
            }
        }

        public void SetAutoConnectSwitch(bool isAutoConnect)
        {
            IsAutoConnect = isAutoConnect;
            SystemLogCtrl.Info("SetAutoConnectSwitch " + isAutoConnect);
        }

        public bool SendRequestWriteData(PackageRequestWriteData request)
        {
            return Execute(request, request.Data);
        }

        public bool SendRequestWriteFile(PackageRequestWriteFile request)
        {
            byte[] data;
            try
            {
                data = request.ReadFileData();
            }
            catch (Exception ex)
            {
                SystemLogCtrl.Error("WriteFile " + request.FilePath + ": " + ex.Message);
                request.Complete(this, false);
                return false;
            }
            return Execute(request, data);
        }

        public bool SendRequestReadData(PackageRequestReadData request)
        {
            return Execute(request, null);
        }

        /// <summary>
        /// 某张卡某个寄存器当前的内容
        /// </summary>
        public byte[] ReadRegister(string portName, byte sender, byte port, ushort scanner, uint register, int length)
        {
            ScannerInfo card = Scanners(portName).FirstOrDefault(s => s.SenderIndex == sender && s.PortIndex == port && s.ScannerIndex == scanner);
            return card == null ? null : ReadCard(portName, card, register, length);
        }

        public byte[] ReadSenderRegister(string portName, byte sender, uint register, int length)
        {
            return ReadMemory(SenderKey(portName, sender), register, length, null, TGRegister.SenderABLParms, SenderBlockLength, null);
        }

        private IEnumerable<ScannerInfo> Scanners(string portName)
        {
            List<ILEDDisplayInfo> screens;
            if (portName == null || !_screens.TryGetValue(portName, out screens))
            {
                return Enumerable.Empty<ScannerInfo>();
            }
            return screens.OfType<LEDDisplayInfo>().SelectMany(s => s.Scanners);
        }

        private bool Execute(PackageBase request, byte[] writeData)
        {
            bool ok;
            lock (_memory)
            {
                ok = request.ToSender ? ExecuteOnSenders(request, writeData) : ExecuteOnScanners(request, writeData);
            }
            if (ReplyDelay > 0)
            {
                System.Threading.Tasks.Task.Delay(ReplyDelay).ContinueWith(t => request.Complete(this, ok));
                return true;
            }
            request.Complete(this, ok);
            return ok;
        }

        private bool ExecuteOnSenders(PackageBase request, byte[] writeData)
        {
            List<byte> senders = Scanners(request.CommPort).Select(s => s.SenderIndex).Distinct()
                .Where(s => request.SenderIndex == SystemAddress.SENDER_BROADCAST_ADDRESS || s == request.SenderIndex).ToList();
            foreach (byte sender in senders)
            {
                string key = SenderKey(request.CommPort, sender);
                Log(request, "sender " + sender, writeData);
                if (writeData != null)
                {
                    WriteMemory(key, request.Register, writeData, TGRegister.SenderABLParms, SenderBlockLength, null);
                }
                else
                {
                    PackageRequestReadData read = (PackageRequestReadData)request;
                    read.Data = ReadMemory(key, request.Register, read.DataLength, null, TGRegister.SenderABLParms, SenderBlockLength, null);
                    return true;
                }
            }
            return senders.Count > 0;
        }

        private bool ExecuteOnScanners(PackageBase request, byte[] writeData)
        {
            List<ScannerInfo> cards = Scanners(request.CommPort).Where(s =>
                (request.SenderIndex == SystemAddress.SENDER_BROADCAST_ADDRESS || s.SenderIndex == request.SenderIndex) &&
                (request.PortIndex == SystemAddress.PORT_BROADCAST_ADDRESS || s.PortIndex == request.PortIndex) &&
                (request.ScanBoardIndex == SystemAddress.SCANBOARD_BROADCAST_ADDRESS || s.ScannerIndex == request.ScanBoardIndex)).ToList();
            foreach (ScannerInfo card in cards)
            {
                Log(request, string.Format("sender {0} port {1} card {2}", card.SenderIndex, card.PortIndex, card.ScannerIndex), writeData);
                if (writeData != null)
                {
                    WriteCard(request.CommPort, card, request.Register, writeData);
                }
                else
                {
                    PackageRequestReadData read = (PackageRequestReadData)request;
                    read.Data = ReadCard(request.CommPort, card, request.Register, read.DataLength);
                    return true;
                }
            }
            return cards.Count > 0;
        }

        private void WriteCard(string portName, ScannerInfo card, uint register, byte[] data)
        {
            WriteMemory(ScannerKey(portName, card), register, data, TGRegister.ParamBlock, ScanBoardProperty.ParamLength, card.Property.ToArray());
        }

        private byte[] ReadCard(string portName, ScannerInfo card, uint register, int length)
        {
            string key = ScannerKey(portName, card);
            if (register == TGRegister.ColorManageCoef)
            {
                register += (uint)ReadMemory(key, TGRegister.ReadColorCoefSelect, 1, null)[0] * 0x1000;
            }
            byte[] initial = null;
            if (register == TGRegister.RedGamma || register == TGRegister.GreenGamma || register == TGRegister.BlueGamma)
            {
                initial = card.Property.RedGammaTable;
            }
            if (register >= TGRegister.ColorManageCoef && register < TGRegister.ColorManageCoef + 0x2000)
            {
                initial = card.SoftSpaces[(register - TGRegister.ColorManageCoef) / 0x1000];
            }
            if (register == TGRegister.ScannerFunctionList)
            {
                initial = BitConverter.GetBytes(card.Property.Functions.Where(f => f.Value).Aggregate(0, (mask, f) => mask | (1 << (int)f.Key)));
            }
            return ReadMemory(key, register, length, initial, TGRegister.ParamBlock, ScanBoardProperty.ParamLength, card.Property.ToArray());
        }

        /// <summary>
        /// 块内的寄存器（接收卡参数块、发送卡亮度参数块）是整块中的一段
        /// </summary>
        private void WriteMemory(string key, uint register, byte[] data, uint blockBase, int blockLength, byte[] blockInitial)
        {
            if (register >= blockBase && register < blockBase + blockLength)
            {
                byte[] block = ReadMemory(key, blockBase, blockLength, blockInitial);
                int offset = (int)(register - blockBase);
                Array.Copy(data, 0, block, offset, Math.Min(data.Length, blockLength - offset));
                Memory(key)[blockBase] = block;
                return;
            }
            Memory(key)[register] = (byte[])data.Clone();
        }

        private byte[] ReadMemory(string key, uint register, int length, byte[] initial, uint blockBase, int blockLength, byte[] blockInitial)
        {
            if (register >= blockBase && register < blockBase + blockLength)
            {
                byte[] block = ReadMemory(key, blockBase, blockLength, blockInitial);
                byte[] field = new byte[length];
                int offset = (int)(register - blockBase);
                Array.Copy(block, offset, field, 0, Math.Min(length, blockLength - offset));
                return field;
            }
            return ReadMemory(key, register, length, initial);
        }

        private byte[] ReadMemory(string key, uint register, int length, byte[] initial)
        {
            byte[] stored;
            if (!Memory(key).TryGetValue(register, out stored))
            {
                stored = initial ?? new byte[0];
            }
            byte[] data = new byte[length > 0 ? length : stored.Length];
            Array.Copy(stored, data, Math.Min(stored.Length, data.Length));
            return data;
        }

        private Dictionary<uint, byte[]> Memory(string key)
        {
            Dictionary<uint, byte[]> memory;
            if (!_memory.TryGetValue(key, out memory))
            {
                memory = new Dictionary<uint, byte[]>();
                _memory[key] = memory;
            }
            return memory;
        }

        private static string ScannerKey(string portName, ScannerInfo card)
        {
            return string.Format("{0}/{1}/{2}/{3}", portName, card.SenderIndex, card.PortIndex, card.ScannerIndex);
        }

        private static string SenderKey(string portName, byte sender)
        {
            return string.Format("{0}/{1}", portName, sender);
        }

        private static void Log(PackageBase request, string target, byte[] writeData)
        {
            string bytes = writeData == null ? "read " + ((PackageRequestReadData)request).DataLength
                : "write " + BitConverter.ToString(writeData, 0, Math.Min(16, writeData.Length)) + (writeData.Length > 16 ? "... (" + writeData.Length + ")" : "");
            SystemLogCtrl.Info(string.Format("[LCT] {0} {1} reg 0x{2:X8} {3}", request.CommPort, target, request.Register, bytes));
        }
    }
}
