using System;
using System.IO;
using System.Text;

using ObroTo.Storage;

namespace DeviceInfo.Monitoring
{
    /// <summary>
    /// A specific case of an alarm not linked to the A900 devices.
    /// System alarms are not linked to a specific AT2000 device, so
    /// the information retrieved from the integrals and number files may
    /// not be accurate.
    /// </summary>
    public class SystemAlarm : Alarm
    {
        /// <summary>
        /// The description of the alarm
        /// </summary>
        private string mDescription = null;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SystemAlarm() { }

        /// <summary>
        /// Gets or sets the description of a system alarm.
        /// </summary>
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                mDescription = value;
            }
        }

        /// <inheritdoc/>
        protected override void ReadFromBlock(Block sourceBlock)
        {
            if (IsBlockCompatible(sourceBlock))
            {
                // The text sits at offset 4 of the complementary block, up to 255 characters. An
                // incompatible block leaves the description unchanged.
                this.mDescription = sourceBlock.ComplementaryBlock.GetString(4, 255);
            }
        }

        /// <inheritdoc/>
        public override void WriteToStream(Stream stream)
        {
            DrarorenFileWriter fileWriter = new DrarorenFileWriter(stream);

            // Type 3 is the complement type that IsBlockCompatible requires, and the 0xFF size
            // matches the 255 characters read back.
            fileWriter.WriteBlockHeader(0x0003, 0x00Ff);
            // COMPLEMENT
            fileWriter.WriteString(this.mDescription, 0x00Ff);
        }

        /// <summary>
        /// Indicates if a block is compatible with this type.
        /// </summary>
        /// <param name="sourceBlock">The source block from a stream.</param>
        /// <returns>Returns if its compaitble or not.</returns>
        internal static bool IsBlockCompatible(Block sourceBlock)
        {
            bool blocksAreCompatible = false; // Default assumption

            // The null check must come before the type check; the && short-circuit keeps a missing
            // complementary block from being dereferenced.
            if (Alarm.IsBlockCompatible(sourceBlock) && sourceBlock.ComplementaryBlock != null && 
                sourceBlock.ComplementaryBlock.Type == 0x03) // Complement
            {
                blocksAreCompatible = true;
            }

            return blocksAreCompatible;
        }
    }
}
