/*
 * Tests for ObroTo's device list, XML helpers, settings file, float parsing, stream parser,
 * Base32, resource strings, CRC and display units. Two tests switch the thread culture to de-DE,
 * and one changes the UnitsDisplayGlobalSettings instance. Each of these sets the value back in a
 * finally block so it does not leak into other tests.
 */
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using System.Xml;
using ObroTo;
using ObroTo.Attributes;
using ObroTo.Storage;
using ObroTo.Units;
using ObroTo.Xml;
using Xunit;

namespace Tests
{
    public class ObroToTests
    {
        [Fact]
        public void DeviceListSavesAndLoadsBackTcpIpAndSerialDevices()
        {
            // The random subfolder does not exist beforehand. The list starts empty, and Save has
            // to write the file there for the reload to find two devices.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Devices.xml");
            var devices = new AvDeviceConfigurations();
            devices.Load(path);
            AvDevice tcp = devices.CreateNewHardware("Bench");
            tcp.Model = AvDevice.DeviceModels.AT2500;
            tcp.Channel.ChannelType = AvCommunicationChannel.ChannelTypes.TCPIP;
            tcp.Channel.TCPIP.Address = "localhost";
            tcp.Channel.TCPIP.Port = 3002;
            AvDevice serial = devices.CreateNewHardware("Field");
            serial.Channel.ChannelType = AvCommunicationChannel.ChannelTypes.COM2;
            serial.Channel.Serial.BaudRate = 57600;
            // A second device with an existing name is refused with null, so the count stays at
            // two.
            Assert.Null(devices.CreateNewHardware("Bench"));
            devices.Save();

            var loaded = new AvDeviceConfigurations();
            loaded.Load(path);
            Assert.Equal(2, loaded.Count);
            Assert.Equal(AvDevice.DeviceModels.AT2500, loaded["Bench"].Model);
            // The loaded devices are read back through the connection-info interfaces they
            // implement.
            Assert.Equal("localhost", ((ITcpIpConnectionInfo)loaded["Bench"]).HostName);
            Assert.Equal((ushort)3002, ((ITcpIpConnectionInfo)loaded["Bench"]).Port);
            Assert.Equal(ConnectionTypes.Serial, ((IConnectionInfo)loaded["Field"]).Type);
            Assert.Equal(57600u, ((ISerialConnectionInfo)loaded["Field"]).BaudRate);
            // RetryDelay was never set, so 2000 is the value the serial device carries through the
            // save.
            Assert.Equal(2000u, ((IAtConnectionInfo)loaded["Field"]).RetryDelay);
        }

        [Fact]
        public void DalraNixUtilReadsValuesAndCreatesMissingNodes()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<Root Kind='plan' On='true'><Freq>55.25</Freq><Count>12</Count><Mode>Video</Mode></Root>");
            XmlNode root = doc.DocumentElement;

            Assert.Equal("plan", DalraNixUtil.GetNodeAttributeString(root, "Kind", ""));
            Assert.True(DalraNixUtil.GetNodeAttributeBool(root, "On", false));
            Assert.Equal(55.25, DalraNixUtil.GetNodePropertyDouble(root, "Freq", 0));
            Assert.Equal(12, DalraNixUtil.GetNodePropertyInt(root, "Count", 0));
            // A node that is missing yields the given default.
            Assert.Equal(7, DalraNixUtil.GetNodePropertyInt(root, "Missing", 7));
            // The lookup returns the index of the node's text in the array, and Video is at index
            // 1.
            Assert.Equal(1, DalraNixUtil.GetNodePropertyStringLookup(root, "Mode", new[] { "Analog", "Video" }, 0));

            // GetNodeRef creates the missing Channel and Video elements along the path, and a
            // second call returns the same node instead of adding another.
            XmlNode created = DalraNixUtil.GetNodeRef(root, "Channel/Video");
            DalraNixUtil.SetNodePropertyString(created, "Name", "CH2");
            Assert.Equal("CH2", root.SelectSingleNode("Channel/Video/Name").InnerText);
            Assert.Same(created, DalraNixUtil.GetNodeRef(root, "Channel/Video"));
        }

        [Fact]
        public void SettingsFileThatCannotBeReadIsStartedAfreshAndASavedObjectLoadsOverANullField()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The file holds broken XML, and the constructor still gives a settings object that
            // can be filled and saved.
            File.WriteAllText(path, "<Settings><broken");
            var settings = new ApplicationDataFile(path);

            settings.SetObject("Prefs", new Prefs { Name = "plan.scp", Window = new Bounds { Width = 640 } });
            settings.Save();
            var loaded = new ApplicationDataFile(path).GetObject(new Prefs(), "Prefs") as Prefs;

            // Name comes back from the file, while Window is read back as null even though it held
            // a Bounds with Width 640 when saved.
            Assert.Equal("plan.scp", loaded.Name);
            Assert.Null(loaded.Window);
        }

        /// <summary>
        /// Only Prefs is marked Serializable; Bounds is not.
        /// </summary>
        [System.Serializable]
        private class Prefs
        {
            public string Name;
            public Bounds Window;
        }

        private class Bounds
        {
            public int Width;
        }

        [Fact]
        public void DalraNixParserReadsBackFloatingValuesUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml("<Device/>");
                // AvDevice serves as the DalraNixParser over the Device element.
                DalraNixParser parser = new AvDevice(doc.DocumentElement, doc);
                parser.SetFloating("Freq", DalraNixParser.XmlElementType.Node, 55.25);

                // Under de-DE the value is still written with a point, and both GetDouble and
                // GetFloat parse it back.
                Assert.Equal("55.25", doc.DocumentElement.SelectSingleNode("Freq").InnerText);
                Assert.Equal(55.25, parser.GetDouble("Freq", DalraNixParser.XmlElementType.Node, 0));
                Assert.Equal(55.25f, parser.GetFloat("Freq", DalraNixParser.XmlElementType.Node, 0));
                Assert.Equal(1.5, parser.GetDouble("Missing", DalraNixParser.XmlElementType.Node, 1.5));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void StreamParserAtAnOffsetWritesWhereItReads()
        {
            var stream = new MemoryStream(new byte[100]);
            // Offsets are relative to 40, so offset 2 is stream byte 42. That byte holds 0x78, the
            // low byte, which shows the Int32 is stored little-endian.
            var parser = new StreamParser(stream, 40);
            parser.SetInt32(2, 0x12345678);

            Assert.Equal(0x12345678, parser.GetInt32(2));
            Assert.Equal(0x78, stream.ToArray()[42]);
        }

        [Fact]
        public void Base32EncodesTheGivenCountOfBytesFromTheOffset()
        {
            // Encodes the one byte at offset 2, 0xFF, and the two leading zero bytes are skipped.
            Assert.Equal("99", ObroTo.Text.Encoding.Base32.Encode(new byte[] { 0x00, 0x00, 0xFF }, 2, 1));
        }

        [Fact]
        public void ResourceStringsComeFromTheManagerGiven()
        {
            // Strings come from the manager passed in, and with null a text is still returned for
            // the key.
            var manager = new ResourceManager("QuareLix.QuareLix", typeof(QuareLix.AvResource).Assembly);
            Assert.Equal("Please select one of the options.", new AvResource(manager).GetString("ErrNoSelection"));
            Assert.Equal("N/A", new AvResource(null).GetString("NotAvailableText"));
        }

        [Fact]
        public void Crc32OfKnownInput()
        {
            // The reflected CRC-32 register without the final inversion: ~0xCBF43926.
            Assert.Equal(0x340BC6D9u, Crc32.Compute("123456789"));
        }

        [Fact]
        public void DisplayUnitsConvertDbmvToDbuvAndCelsiusToFahrenheit()
        {
            // Instance is shared, so the finally block sets both units back.
            var settings = UnitsDisplayGlobalSettings.Instance;
            try
            {
                settings.TensionUnits = TensionUnits.dBuV;
                settings.TemperatureUnits = TemperatureUnits.Farenheits;
                var props = System.ComponentModel.TypeDescriptor.GetProperties(typeof(Reading));

                // 0 dBmV shows as 60 dBuV and 25 °C as 77 °F, while Frequency in MHz is left
                // unchanged by these two settings.
                Assert.Equal(60.0, (double)UnitsAttribute.GetOutputConvertedValue(props["Level"], 0.0), 6);
                Assert.Equal("dBuV", UnitsAttribute.GetUnitsAbbreviationOfProperty(props["Level"]));
                Assert.Equal(77.0, (double)UnitsAttribute.GetOutputConvertedValue(props["Temperature"], 25.0), 6);
                Assert.Equal(10.0, (double)UnitsAttribute.GetOutputConvertedValue(props["Frequency"], 10.0));
            }
            finally
            {
                settings.TensionUnits = TensionUnits.dBmV;
                settings.TemperatureUnits = TemperatureUnits.Celsius;
            }
        }

        /// <summary>
        /// Each property's Units attribute names the units its value is stored in, and the test
        /// reads them through TypeDescriptor.
        /// </summary>
        private class Reading
        {
            [Units(DefaultUnits.dBmV)]
            public double Level { get; set; }

            [Units(DefaultUnits.Celsius)]
            public double Temperature { get; set; }

            [Units(DefaultUnits.MHz)]
            public double Frequency { get; set; }
        }
    }
}
