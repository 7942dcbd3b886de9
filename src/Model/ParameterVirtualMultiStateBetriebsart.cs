/*
 * Betriebsart variant that skips writing states 4 and 5 while parameter 0x020B reads 0, and on
 * each read sets IstSommer to whether 0x20B equals 1 before the base read runs.
 */
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System;
using System.Windows;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ParameterVirtualMultiStateBetriebsart : ParameterVirtualMultiState
    {
        /// <summary>
        /// True for the same two states, "4" and "5", that WriteToDevice may skip.
        /// </summary>
        public bool CheckEcoBeforeChange()
        {
            if (RawValue == "5")
                return true;
            if (RawValue == "4")
                return true;

            return false;
        }
        /// <summary>
        /// Returns or sets the message that is to be displayed currently if there is one.
        /// </summary>
        public string ActualMessage { get; set; }

        public bool IstSommer { get; set; }

        public override void WriteToDevice(Device dev)
        {
            // Reads 0x020B from the device itself, not the crawler, on every write; dev must be
            // non-null.
            if (dev.Parameters[0x020B].ReadFromDevice<ushort>(0) == 0)
            {
                if (RawValue == "5")
                    return;
                if (RawValue == "4")
                    return;
            }
            base.WriteToDevice(dev);
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            var jahreszeit = crawler.ReadFromDevice<ushort>(0x20B, 0);
            IstSommer = jahreszeit == 1;
            base.ReadFromDevice(dev, crawler);
        }
    }
}
