/*
 * Represents one scanned WLAN network, chosen by SubId, in a settings view. ReadFromDevice reads
 * its SSID, signal strength and encryption code through the crawler and turns them into display
 * strings. It then sets RawValue to a combined SSID and signal text, and Name to FallbackValue, on
 * the UI dispatcher. WriteToDevice can then send this SSID as the selected network.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System.Xml.Serialization;
using System.Windows.Markup;

namespace KwlInbetriebnahme.Model
{
	[Serializable]
	public class ParameterWlanSsidSelect : EditableParameterBase
	{


		#region Properties

		public override string Name { get; set; }

		public string DisplayName { get; set; }

		public string DisplayValue { get; set; }

		public string Identifier { get; set; }

		public string FallbackValue { get; set; }

		public string VirtualValue
		{
			get { return RawValue; }
		}
		public string VirtualName 
		{ 
			get { return FallbackValue; } 
		}




		/// <summary>
		/// Liste für Beschreibung erlaubter Verschlüsselungen
		/// </summary>
		public List<ParameterValueState> EnCryptionTypesListed { get; set; }

		/// <summary>
		/// Auf der Nabu eingestellte SSID
		/// </summary>
		public string SSIdString { get; set; } // aktuell eingestellte SSID

		public string EncryptionString;

		public UInt32 EncryptionType;

		/// <summary>
		/// Beschreibung für Verschlüsselung
		/// </summary>
		public string EncryptionTypeString { get; set; } // Beschreibung des Verschlüsselungstyps

		public string SignalStrengthString;

		public float SingnalStrength;

		/// <summary>
		/// Beschreibung der Signalstärke der gefundenen SSID
		/// </summary>
		public string SignalStrengthConvertedString { get; set; }

		public override string Value
		{
			get { return RawValue; }
		}

		public UInt16 SSidParaId { get; set; }
		public UInt16 SignalStrengthParaId { get; set; }
		public UInt16 EncryptionParaId { get; set; }
		public UInt16 SelectedSSidParaId { get; set; }

		#endregion

		/// <summary>
		/// Auslesen aus Nabu
		/// </summary>
		public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
			SSIdString = crawler.RawValue(this.SSidParaId, this.SubId);

			SignalStrengthString = crawler.RawValue(this.SignalStrengthParaId, this.SubId);
			// A signal text that does not parse leaves 0, shown as 0dB; a value of -67 becomes
			// -67dB.
			float.TryParse(SignalStrengthString, out SingnalStrength);
			SignalStrengthConvertedString = SingnalStrength.ToString() + "dB";

			EncryptionString = crawler.RawValue(this.EncryptionParaId, this.SubId);
			// Keys are compared as exact strings. If several keys match, the last one wins, and
			// with no match EncryptionTypeString keeps its previous value.
			foreach (ParameterValueState Item in EnCryptionTypesListed)
			{
				if (Item.Key == EncryptionString)
				{
					this.EncryptionTypeString = Item.Value;
				}
			}


			string val = CreateValueString(Identifier, dev, crawler);
			string name = CreateNameString(Identifier, dev, crawler);

			if (Application.Current != null)
			{
				try
				{
					Application.Current.Dispatcher.Invoke(
						new Func<string>(() =>
						{
							return RawValue = val;
						}));

					Application.Current.Dispatcher.Invoke(
						new Func<string>(() =>
						{
							return Name = name;
						}));
				}
				catch
				{

				}
			}
        }

		public string ParameterCommand { get; set; }

		public override void WriteToDevice(Device dev)
		{
			if (ParameterCommand != null && dev != null)
			{

				switch (ParameterCommand)
				{
					// Writes the SSID from the last read to sub id 0 of SelectedSSidParaId, so
					// ReadFromDevice must have run first.
					case "UseSelectedSSid":
						dev.Parameters[SelectedSSidParaId].WriteToDevice(
							this.SSIdString, 0); 
						break;

				}
			}
		}


		#region Private

		private string CreateNameString(string Ident, Device dev, ParameterCrawler crawler)
		{
			// Every identifier falls through to FallbackValue.
			switch (Ident)
			{

				default:
					return FallbackValue;
			}

		}

		private string CreateValueString(string Ident, Device dev, ParameterCrawler crawler)
		{
			
					// Gives e.g. Home,Signalstärke: -67dB. The signal text must already be set by
					// ReadFromDevice.
					return SSIdString + ",Signalstärke: " + SignalStrengthConvertedString;			
		}



		#endregion
	}
}
