// Stand-in: namespaces of the vendor framework that src names in its using lines; each holds one internal
// type so that the namespace exists for the compiler.

namespace Nova.Control.GradualColorPanel
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.Correct.ComputeCommon
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.Correct.Computing
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.CrystalButton
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.Equipment.Protocol
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.Equipment.ProtocolStruct.TGProtocol
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.Equipment.Protocol
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.Equipment.Protocol.Enum
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Assistant
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Canbus
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.CommandClass
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Common.Extend
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Common.Request
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.CommunicationMessageForm
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.CorrectionController
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.CorrectionController.Com
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.CorrectionController.FileOperatePackage.WriteFileOperator
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.DAO
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.DataClass
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.DataClass.Device
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.DataManageConstruct.LedDisplay
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Equipment.ConstValueConfig
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Equipment.ConstValueDef
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Equipment.DataClass
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Equipment.Interface
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Equipment.Manager
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Files.Assistant
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.HDR
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.HDR.ChipInf
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.HardwareFiles
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.HardwareFiles.Cabinet
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.HardwareManager
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.HardwareMode
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.ICaculator
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.ICaculator.CorrectBaseStruct
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Interface
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.LEDConfigAccessor
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.LS9926Calculate
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.LS9929Calculate
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.LS9930Calculate
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.LS9935Calculate
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Language
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.MonitorClientManager.CommonPackage
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Parameters.Config
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.PollingScannerRegisters
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Protocol
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Protocol.Esp
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.ProtocolConfigModel
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.ProtocolEnum
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.ScanBoardCapability
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Structure.ScanBoardStructure
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.SupperDisplayConstruct
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.TGProtocolCalculate
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Test.MonitorTest
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.UI.ApplicationEngine
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.UI.BaseGammerSetCommon
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.UI.Calculate.SelfCorrectTempAdap
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.UI.Structure
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.UI.Util
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.Utility
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.WorkingLib.Correction
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.LowestWorkingLib.Assistant
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.LowestWorkingLib.HardwareFiles
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.Monitor.Client
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.MonitorClient
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.MonitorClientManager
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.StyleTool
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.Transfer.Common
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.WindowsStyle
{
    internal static class NamespaceMarker
    {
    }
}

namespace NovaCommunicationProxyClient
{
    internal static class NamespaceMarker
    {
    }
}

namespace NovaLctFrameworkGlobal
{
    internal static class NamespaceMarker
    {
    }
}

namespace ScanBoardConfig.ThridLedGyConfig
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.ImagequalityEngine.ImageHelper.InterfaceObject
{
    internal static class NamespaceMarker
    {
    }
}

namespace Nova.LCT.GigabitSystem.ImagequalityEngine.ImageHelper.Utils
{
    internal static class NamespaceMarker
    {
    }
}
