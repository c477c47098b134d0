// Stand-in for the vendor's function-list accessors: the functions a sending or receiving card supports,
// read from the card's function-list register through the control system (one bit a function).
using System;
using System.Collections.Generic;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using Nova.Message.Common;

namespace Nova.LCT.GigabitSystem.HWConfigAccessor
{
    public class GetScannerFunctionListInfoEventArgs : EventArgs
    {
        public Dictionary<ScannerFunctionListEnum, bool> ScannerFunctionDic { get; set; }
    }

    public class ScannerFunctionManagmentAccessor
    {
        private readonly ILCTServerBaseProxy _proxy;

        public ScannerFunctionManagmentAccessor(ILCTServerBaseProxy proxy)
        {
            _proxy = proxy;
        }

        public void GetSannerFunctionList(string commPort, ScanBoardPosition position, Action<bool, GetScannerFunctionListInfoEventArgs> callback)
        {
            GetSannerFunctionListNew(commPort, position, _proxy, callback);
        }

        public void GetSannerFunctionListNew(string commPort, ScanBoardPosition position, ILCTServerBaseProxy proxy,
            Action<bool, GetScannerFunctionListInfoEventArgs> callback)
        {
            PackageRequestReadData request = TGProtocolParser.Read(commPort, position.SenderIndex, position.PortIndex,
                (ushort)position.ScanBdIndex, TGRegister.ScannerFunctionList, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                "GetSannerFunctionList", 4, null, null);
            proxy.SendRequestReadData(request);
            bool ok = request.PackResult == PackageResults.Success;
            callback(ok, new GetScannerFunctionListInfoEventArgs { ScannerFunctionDic = ok ? ToDictionary<ScannerFunctionListEnum>(request.Data) : null });
        }

        internal static Dictionary<T, bool> ToDictionary<T>(byte[] data)
        {
            int mask = BitConverter.ToInt32(data, 0);
            Dictionary<T, bool> functions = new Dictionary<T, bool>();
            foreach (T function in Enum.GetValues(typeof(T)))
            {
                functions[function] = (mask & (1 << Convert.ToInt32(function))) != 0;
            }
            return functions;
        }
    }

    public class SenderFunction
    {
        private readonly ILCTServerBaseProxy _proxy;

        public SenderFunction(ILCTServerBaseProxy proxy)
        {
            _proxy = proxy;
        }

        public class GetSenderFunctionListInfoEventArgs : EventArgs
        {
            public Dictionary<SenderFunctionListEnum, bool> SenderFunctionDic { get; set; }
        }

        public void GetSenderFunctionList(string commPort, byte senderIndex, Action<bool, GetSenderFunctionListInfoEventArgs> callback)
        {
            PackageRequestReadData request = TGProtocolParser.ReadSender(commPort, senderIndex, TGRegister.SenderFunctionList,
                CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "GetSenderFunctionList", 4, null, null);
            _proxy.SendRequestReadData(request);
            bool ok = request.PackResult == PackageResults.Success;
            callback(ok, new GetSenderFunctionListInfoEventArgs
            {
                SenderFunctionDic = ok ? ScannerFunctionManagmentAccessor.ToDictionary<SenderFunctionListEnum>(request.Data) : null
            });
        }
    }
}
