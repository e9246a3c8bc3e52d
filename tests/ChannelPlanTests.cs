using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ChannelPlan;
using QuareLix.Validation;
using Xunit;

namespace Tests
{
    public class ChannelPlanTests
    {
        static XmlDocument Templates()
        {
            var defn = new XmlDocument();
            defn.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "channelplan.defn"));
            return defn;
        }

        // A plan file with one channel: the editor's own NTSC-M template.
        static string WritePlan()
        {
            XmlDocument defn = Templates();
            XmlElement root = defn.DocumentElement;
            XmlNode plan = root.SelectSingleNode("channelplan");
            plan.SelectSingleNode("cpheader/name").InnerText = "Cable";
            foreach (XmlNode channel in plan.SelectNodes("channel[analog/modulation!='ntsc-m' or not(analog)]"))
                plan.RemoveChild(channel);
            root.SetAttribute("activeplan", "Cable");
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".scp");
            defn.Save(path);
            return path;
        }

        static object Call(object form, string name, params object[] args)
        {
            return typeof(FormChannelPlan).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(form, args);
        }

        static T Field<T>(object form, string name)
        {
            return (T)typeof(FormChannelPlan).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        // The editor as its Load event sets it up, with the plan opened and its first channel
        // selected.
        static FormChannelPlan OpenWithFirstChannel(string path)
        {
            var form = new FormChannelPlan();
            typeof(FormChannelPlan).GetProperty("PlanDefinition", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, Templates());
            typeof(FormChannelPlan).GetField("mFormValidator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, new AvValidation(form));
            Call(form, "InitializeResources");
            Call(form, "LoadConstants");
            Call(form, "InitializeUI");
            Call(form, "LoadChannelPlanFile", path, false);
            ListView list = Field<ListView>(form, "listChannels");
            Assert.NotEqual(IntPtr.Zero, list.Handle); // the list reports selected items once it has a window
            list.Items[0].Selected = true;
            Call(form, "OnSelectedChannelChanged");
            return form;
        }

        [Fact]
        public void EditedChannelNameAndFrequencyAreSavedToThePlanFile()
        {
            string path = WritePlan();
            using (FormChannelPlan form = OpenWithFirstChannel(path))
            {
                Assert.Equal("55.25", Field<TextBox>(form, "tbVideoFreq").Text);
                Field<TextBox>(form, "tbChName").Text = "Sports";
                Field<TextBox>(form, "tbVideoFreq").Text = "61.25";
                Assert.True(form.IsChannelDirty);
                Assert.True((bool)Call(form, "ValidateUIForm", true));

                Call(form, "OnSaveChannelPlanFile");

                Assert.False(form.IsDirty);
            }
            var saved = new XmlDocument();
            saved.Load(path);
            Assert.Equal("Sports", saved.SelectSingleNode("//channel/channelheader/name").InnerText);
            Assert.Equal("61250000", saved.SelectSingleNode("//channel/analog/videofreq").InnerText);
            Assert.Equal("ntsc-m", saved.SelectSingleNode("//channel/analog/modulation").InnerText);
        }

        [Fact]
        public void ChannelWithFrequencyOutOfRangeIsRefused()
        {
            using (FormChannelPlan form = OpenWithFirstChannel(WritePlan()))
            {
                Field<TextBox>(form, "tbVideoFreq").Text = "1600";

                Assert.False((bool)Call(form, "ValidateUIForm", true));
                Call(form, "UpdateCurrentChannel");

                Assert.Equal("55250000", form.ActiveChannel.SelectSingleNode("analog/videofreq").InnerText);
                Assert.True(form.IsChannelDirty);
            }
        }
    }
}
