/*
 * Checks how GetDeviceType classifies a hardware config reply by its MaximumFrequency: 10 and 0
 * both give AT2000, while 7 gives Unknown.
 */
using TaldeTro.AvDrarorenProtocol;
using TaldeTro.RenvaVex.GeneralCommandParsers;
using WinCom2BLL;
using Xunit;

namespace Tests
{
    public class WinCom2BLLTests
    {
        [Fact]
        public void OlderAndUnknownHardwareAreToldApart()
        {
            var config = new HardwareConfigMessageParser(new DrarorenPacket());

            config.MaximumFrequency = 10;
            Assert.Equal(WcHardwareConfigResultManager.DeviceType.AT2000, WcHardwareConfigResultManager.GetDeviceType(config));
            config.MaximumFrequency = 0;
            Assert.Equal(WcHardwareConfigResultManager.DeviceType.AT2000, WcHardwareConfigResultManager.GetDeviceType(config));
            config.MaximumFrequency = 7;
            Assert.Equal(WcHardwareConfigResultManager.DeviceType.Unknown, WcHardwareConfigResultManager.GetDeviceType(config));
            // An argument that is not a config parser, here a string, also yields Unknown.
            Assert.Equal(WcHardwareConfigResultManager.DeviceType.Unknown, WcHardwareConfigResultManager.GetDeviceType("reply"));
        }
    }
}
