/*
 * Declares an engine-function class whose only member is an empty parameterless constructor, so
 * creating an instance sets no state and performs no work.
 */
using System.Windows.Forms;
using Nova.Control.ColorGamut;
using ICSharpCode.SharpZipLib.Zip;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Assistant;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.HardwareCaculator;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.LEDConfigAccessor;
using Nova.LCT.GigabitSystem.MonitorClientManager;
using Nova.LCT.GigabitSystem.PollingScannerRegister;
using Nova.Resource.Language;
using Nova.Windows.Forms;
using Nova.Message.Common;
using Nova.IO.Port;
using Newtonsoft.Json;

namespace ImagequalityEngine
{
    public class ImagequlityEngineFunction
    {       
        public ImagequlityEngineFunction()
        {
            
        }
    }
}
