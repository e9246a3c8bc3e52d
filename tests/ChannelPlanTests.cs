/*
 * Drives the channel plan editor and the AT2000 plan translator without showing any window. Plan
 * files are built from the editor's own template definition. The form's private setup steps and
 * event handlers are called through reflection, in the order its Load event uses. Tests then check
 * what reaches the plan XML: saved files, refused frequencies, new or copied plans, created
 * channels, the ACP export and import, and the symbol rate filled in for QAM.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using AvChannelPlan;
using ChannelPlan;
using QuareLix.Validation;
using Xunit;

namespace Tests
{
    public class ChannelPlanTests
    {
        /// <summary>
        /// Loads a new copy on every call, so each test may edit its result freely; the definition
        /// file must sit in the test output folder.
        /// </summary>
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
            // Removes every channel that has no analog section or whose analog modulation is not
            // ntsc-m, so only the NTSC-M template channel is left.
            foreach (XmlNode channel in plan.SelectNodes("channel[analog/modulation!='ntsc-m' or not(analog)]"))
                plan.RemoveChild(channel);
            // The loader opens the plan named by activeplan, which is why the header name is set
            // to the same "Cable" just above.
            root.SetAttribute("activeplan", "Cable");
            // Each call writes a new randomly named .scp file in the temp folder, so tests never
            // share a plan file.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".scp");
            defn.Save(path);
            return path;
        }

        /// <summary>
        /// The method is looked up on FormChannelPlan itself, public or not; the return value is
        /// null for void methods and must be cast by the caller otherwise.
        /// </summary>
        static object Call(object form, string name, params object[] args)
        {
            return typeof(FormChannelPlan).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(form, args);
        }

        static T Field<T>(object form, string name)
        {
            // The field is looked up on the object's own runtime type, so this works for
            // FormCreateChannels as well as the editor; only instance fields that are not public
            // are found.
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        // Each channel as its sorted "parent/leaf=value tag" entries, the channels sorted too.
        static string[] Channels(XmlDocument doc)
        {
            // Leaves are elements without child elements. Both the entries of a channel and the
            // channels themselves are sorted, so two documents compare equal whatever order their
            // channels or elements are stored in.
            return doc.SelectNodes("//channel").Cast<XmlNode>()
                .Select(c => string.Join(";", c.SelectNodes(".//*[not(*)]").Cast<XmlElement>()
                    .Select(e => e.ParentNode.Name + "/" + e.Name + "=" + e.InnerText + " " + e.GetAttribute("tag")).OrderBy(x => x)))
                .OrderBy(x => x).ToArray();
        }

        // The editor as its Load event sets it up, with the plan opened and its first channel
        // selected.
        static FormChannelPlan OpenWithFirstChannel(string path)
        {
            var form = new FormChannelPlan();
            // The definition must be in place before the steps below, which read it while building
            // the form's constants and UI.
            typeof(FormChannelPlan).GetProperty("PlanDefinition", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, Templates());
            var validator = new AvValidation(form);
            // Validation messages go to the form's status bar, which the out-of-range test reads.
            validator.SetErrorTextControl(Field<Control>(form, "statusBar"));
            typeof(FormChannelPlan).GetField("mFormValidator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, validator);
            Call(form, "InitializeResources");
            Call(form, "LoadConstants");
            Call(form, "InitializeUI");
            // Loads the plan file into the editor; the list below is filled from it.
            Call(form, "LoadChannelPlanFile", path, false);
            ListView list = Field<ListView>(form, "listChannels");
            Assert.NotEqual(IntPtr.Zero, list.Handle); // the list reports selected items once it has a window
            list.Items[0].Selected = true;
            // Selecting an item does not run the handler on its own here, so it is called directly
            // to load the channel into the edit boxes.
            Call(form, "OnSelectedChannelChanged");
            return form;
        }

        [Fact]
        public void EditedChannelNameAndFrequencyAreSavedToThePlanFile()
        {
            string path = WritePlan();
            using (FormChannelPlan form = OpenWithFirstChannel(path))
            {
                // The plan stores 55250000 and the box shows 55.25, so the editor displays the
                // frequency divided by a million.
                Assert.Equal("55.25", Field<TextBox>(form, "tbVideoFreq").Text);
                Field<TextBox>(form, "tbChName").Text = "Sports";
                Field<TextBox>(form, "tbVideoFreq").Text = "61.25";
                // Typing into the boxes alone marks the channel as changed.
                Assert.True(form.IsChannelDirty);
                Assert.True((bool)Call(form, "ValidateUIForm", true));

                Call(form, "OnSaveChannelPlanFile");

                // Saving the plan file clears the form's dirty flag.
                Assert.False(form.IsDirty);
            }
            var saved = new XmlDocument();
            saved.Load(path);
            Assert.Equal("Sports", saved.SelectSingleNode("//channel/channelheader/name").InnerText);
            // The typed 61.25 is stored as 61.25 × 1,000,000 = 61250000, while the untouched
            // modulation keeps its template value.
            Assert.Equal("61250000", saved.SelectSingleNode("//channel/analog/videofreq").InnerText);
            Assert.Equal("ntsc-m", saved.SelectSingleNode("//channel/analog/modulation").InnerText);
        }

        [Fact]
        public void ChannelWithFrequencyOutOfRangeIsRefused()
        {
            using (FormChannelPlan form = OpenWithFirstChannel(WritePlan()))
            {
                Field<TextBox>(form, "tbVideoFreq").Text = "1600";

                // Validation fails for 1600 and leaves a message in the status bar.
                Assert.False((bool)Call(form, "ValidateUIForm", true));
                Assert.NotEqual("", Field<Control>(form, "statusBar").Text);
                // Updating the channel after failed validation leaves the stored frequency at its
                // old 55250000, and the channel stays marked as changed.
                Call(form, "UpdateCurrentChannel");

                Assert.Equal("55250000", form.ActiveChannel.SelectSingleNode("analog/videofreq").InnerText);
                Assert.True(form.IsChannelDirty);
            }
        }

        [Fact]
        public void NewAndCopiedPlansAreAddedUnderNamesOfTheirOwn()
        {
            using (FormChannelPlan form = OpenWithFirstChannel(WritePlan()))
            {
                // The handlers take a sender and EventArgs and ignore the null sender. A copy is
                // named after its source with a number added ("Cable1"); new plans are numbered on
                // their own ("Plan1", "Plan2").
                Call(form, "evtCopyPlan", null, EventArgs.Empty);
                Call(form, "evtNewPlan", null, EventArgs.Empty);
                Call(form, "evtNewPlan", null, EventArgs.Empty);

                TabControl tabs = Field<TabControl>(form, "tabChannelPlans");
                Assert.Equal(new[] { "Cable", "Cable1", "Plan1", "Plan2" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                // Each tab's Tag holds that plan's XML node, so the copy carries the source's
                // channel with its frequency.
                XmlNode copy = (XmlNode)tabs.TabPages[1].Tag;
                Assert.Equal("Cable1", copy.SelectSingleNode("cpheader/name").InnerText);
                Assert.Equal("55250000", copy.SelectSingleNode("channel/analog/videofreq").InnerText);
                // The selected tab is the last plan created, which starts with no channels, and
                // its name fills the plan name box.
                Assert.Empty(((XmlNode)tabs.SelectedTab.Tag).SelectNodes("channel").Cast<XmlNode>());
                Assert.Equal("Plan2", Field<TextBox>(form, "tbPlanName").Text);
                Assert.True(form.IsDirty);
            }
        }

        [Fact]
        public void MultipleChannelsAreCreatedFromAStartFrequencyAndAStep()
        {
            // The dialog gets the editor's own resource manager and namespace manager, so it reads
            // the same resources and plan XML.
            using (FormChannelPlan form = OpenWithFirstChannel(WritePlan()))
            using (var dialog = new FormCreateChannels(Field<ResourceManager>(form, "mResMgr"), Field<XmlNamespaceManager>(form, "nsmgrCPlans"),
                new NewChannelDefaults { channelModulationXmlName = "ntsc-m" }))
            {
                // With the editor as owner, the dialog's OK adds the channels to the editor's
                // active plan, as the assertions below show.
                dialog.Owner = form;
                typeof(FormCreateChannels).GetMethod("FormCreateChannels_Load", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
                // Channels 10 to 12 from 100.25 MHz in steps of 6 MHz give 100.25, 106.25 and
                // 112.25, stored as 100250000, 106250000 and 112250000 after the existing channel
                // 2.
                Field<TextBox>(dialog, "tbChannelLow").Text = "10";
                Field<TextBox>(dialog, "tbChannelHigh").Text = "12";
                Field<TextBox>(dialog, "tbFreqStart").Text = "100.25";
                Field<TextBox>(dialog, "tbFreqStep").Text = "6";
                typeof(FormCreateChannels).GetMethod("btnOk_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });

                XmlNodeList channels = form.ActiveChannel.ParentNode.SelectNodes("channel");
                Assert.Equal(new[] { "2", "10", "11", "12" }, channels.Cast<XmlNode>().Select(c => c.SelectSingleNode("channelheader/number").InnerText));
                Assert.Equal(new[] { "55250000", "100250000", "106250000", "112250000" }, channels.Cast<XmlNode>().Select(c => c.SelectSingleNode("analog/videofreq").InnerText));
                // The last channel created becomes the active channel.
                Assert.Equal("12", form.ActiveChannel.SelectSingleNode("channelheader/number").InnerText);
            }
        }

        [Fact]
        public void PlanExportedToAcpImportsBackWithTheSameChannels()
        {
            // The whole template definition is exported, so the imported document names its plan
            // "Templates" and keeps all its channels.
            XmlDocument plan = Templates();
            string acp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".acp");
            var translator = new At2000Translator();

            translator.Export(acp, plan);
            XmlDocument imported = translator.ImportFromACP(acp);

            Assert.Equal("Templates", imported.DocumentElement.GetAttribute("activeplan"));
            Assert.Equal(20, imported.SelectNodes("//channel").Count);
            // Compares every leaf value and tag of every channel, so the ACP round trip may
            // reorder channels but must not change them.
            Assert.Equal(Channels(plan), Channels(imported));
        }

        [Fact]
        public void FileHoldingNoPlanImportsAsNothing()
        {
            // An .scp plan file is XML, not an ACP file, and importing it yields null instead of
            // throwing.
            Assert.Null(new At2000Translator().ImportFromACP(WritePlan()));
        }

        [Fact]
        public void QamOrderAndAnnexFillTheSymbolRate()
        {
            string path = WritePlan();
            var doc = new XmlDocument();
            doc.Load(path);
            // The template's digital channel is appended to the plan file, so the list holds the
            // analog channel at index 0 and this one at index 1.
            XmlNode digital = Templates().SelectSingleNode("//channel[digital]");
            doc.SelectSingleNode("//channelplan").AppendChild(doc.ImportNode(digital, true));
            doc.Save(path);
            using (FormChannelPlan form = OpenWithFirstChannel(path))
            {
                ListView list = Field<ListView>(form, "listChannels");
                list.Items[1].Selected = true;
                Call(form, "OnSelectedChannelChanged");
                TextBox rate = Field<TextBox>(form, "tbSymbRate");

                Field<RadioButton>(form, "radioAnnexA").Checked = true;
                // Choosing an annex writes a symbol rate derived from the annex and the QAM order
                // shown.
                Assert.Equal("6.952000", rate.Text);
                Field<ComboBox>(form, "cbOrder").SelectedIndex = 1; // 256-QAM
                Field<RadioButton>(form, "radioAnnexB").Checked = true;
                Assert.Equal("5.360537", rate.Text);
                rate.Text = "5.1";
                Field<RadioButton>(form, "radioAnnexNone").Checked = true;
                // With no annex, a rate typed by hand is left as it is.
                Assert.Equal("5.1", rate.Text);
            }
        }
    }
}
