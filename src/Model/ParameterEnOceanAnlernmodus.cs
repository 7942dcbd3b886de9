/*
 * Models the EnOcean teach-in screen for one device. ReadFromDevice pulls the learn-mode state,
 * the received device ID, the three EEP bytes and the sensor name byte through the crawler, and
 * each setter raises change notifications for the display strings that depend on it. The
 * learn-state byte drives the texts and buttons: 0 reads as off, 1 to 3 as on, only 2 enables
 * saving, and 1 to 6 each select their own info text. WriteToDevice acts on whichever
 * ParameterCommand is set, writing to the parameter ids held in the EnOcean* properties at sub id
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using HERMES.Common;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;

namespace KwlInbetriebnahme.Model
{
	[Serializable]
	public class ParameterEnOceanAnlernmodus : ParameterMultiState
	{
		#region Properties

		public string FallbackValue;
		public string Identifier;

		public string IconPath { get; set; }

		private bool _isLearnmodeActive;
		/// <summary>
		/// Setting this raises ButtonState and InfoState even when the value is unchanged, so the
		/// toggle button text follows every read.
		/// </summary>
		public bool IsLearnmodeActive
		{
			get { return _isLearnmodeActive; }
			set
			{
				_isLearnmodeActive = value;

				OnPropertyChanged("ButtonState");
				OnPropertyChanged("InfoState");
			}
		}

		private byte _learnState;
		/// <summary>
		/// Raw learn-mode byte from the device. It is private, so only ReadFromDevice changes it,
		/// and notifications for the dependent texts and the save button fire only on an actual
		/// change.
		/// </summary>
		private byte LearnState
		{
			get { return _learnState; }
			set
			{
				if (_learnState != value)
				{
					_learnState = value;
					
					OnPropertyChanged("LearnState");
					OnPropertyChanged("LearnStateString");
					OnPropertyChanged("InfoText");
					OnPropertyChanged("ButtonSaveEnabled");
				}
			}
		}
		/// <summary>
		/// Maps the learn state to a localized on/off word. 1, 2 and 3 all read as on, and any
		/// value above 3 shows the error resource.
		/// </summary>
		public string LearnStateString
		{
			get 
			{
				switch (LearnState)
				{
					case 0:
						return App.Instance.TryFindResource("AUS") as string;
					case 1:
					case 2:
					case 3:
						return App.Instance.TryFindResource("EIN") as string;
					default:
						return App.Instance.TryFindResource("Fehler") as string;
				}
			}
		}

		/// <summary>
		/// Same mapping as LearnStateString, but using the differently cased resource keys.
		/// </summary>
		public string VirtualValue
		{
			get 
			{
				switch (LearnState)
				{
					case 0:
						return App.Instance.TryFindResource("Aus") as string;
					case 1:
					case 2:
					case 3:
						return App.Instance.TryFindResource("Ein") as string;
					default:
						return App.Instance.TryFindResource("Fehler") as string;
				}
			}
		}

		/// <summary>
		/// Saving is offered only in state 2, the same condition that IsTeachInOkVisible checks.
		/// </summary>
		public bool ButtonSaveEnabled
		{ 
			get { if (LearnState == 2)
				{
					return true;
				}
			return false;
			}
		}

		public string ButtonState
		{
			get
			{
				if (IsLearnmodeActive)
				{
					return App.Instance.TryFindResource("deaktivieren") as string;
				}
				else
				{
					return App.Instance.TryFindResource("aktivieren") as string;
				}
			}
		}

		/// <summary>
		/// Shows the received ID as eight upper-case hex digits, e.g. 0x1A2B becomes 00001A2B.
		/// </summary>
		public string DeviceIdString
		{
			get
			{
				return DeviceId.ToString("X8");
			}
		}

		private UInt32 _deviceId;
		private UInt32 DeviceId
		{
			get { return _deviceId; }
			set
			{
				if (_deviceId != value)
				{
					_deviceId = value;

					OnPropertyChanged("DeviceId");
					OnPropertyChanged("DeviceIdString");
				}
			}

		}

		public string VirtualName { get; set; }

		public ParameterValueState SelectedSensorValue { get; set; } // Einstellwert für Geräte mit Typ=Taster

		public List<ParameterValueState> SensorTypesListed { get; set; }

		private byte _sensorName;
		public byte SensorName
		{
			get { return _sensorName; }
			set {
				if (_sensorName != value)
				{
					_sensorName = value;

					OnPropertyChanged("SensorName");
					OnPropertyChanged("SensorNameString");
				}
			}
		}

		/// <summary>
		/// Finds the entry in SensorTypesListed whose key parses to SensorName. Keys that fail to
		/// parse count as 0, so with SensorName 0 the first unparsable key matches. Returns - when
		/// nothing matches.
		/// </summary>
		public string SensorNameString
		{
			get
			{
				foreach (ParameterValueState Item in SensorTypesListed)
				{
					int iVal = 0;
					int.TryParse(Item.Key, out iVal);
					if (SensorName == iVal)
					{
						return Item.Value;
					}
				}
				return "-";
			}
		}


		private byte _eepRORG;
		public byte eepRORG
		{
			get { return _eepRORG; }
			set
			{
				if (_eepRORG != value)
				{
					_eepRORG = value;

					OnPropertyChanged("eepRORG");
					OnPropertyChanged("EEPstring");
				}
			}
		}
		private byte _eepFUNC;
		public byte eepFUNC
		{
			get { return _eepFUNC; }
			set
			{
				if (_eepFUNC != value)
				{
					_eepFUNC = value;

					OnPropertyChanged("eepFUNC");
					OnPropertyChanged("EEPstring");
				}
			}
		}
		private byte _eepTYP;
		public byte eepTYP
		{
			get { return _eepTYP; }
			set
			{
				if (_eepTYP != value)
				{
					_eepTYP = value;

					OnPropertyChanged("eepTYP");
					OnPropertyChanged("EEPstring");
				}
			}
		}

		/// <summary>
		/// Joins the three EEP bytes as two-digit hex separated by four spaces, e.g. 165, 2, 5
		/// gives A5    02    05.
		/// </summary>
		public string EEPstring
		{
			get
			{
				return eepRORG.ToString("X2") + "    " +
						eepFUNC.ToString("X2") + "    " +
						eepTYP.ToString("X2");
			}
		}

		public byte SelectedEEpRORG { get; set; } // Einstellwert für Anlernwarteschlange
		public byte SelectedEEpFUNC { get; set; } // Einstellwert für Anlernwarteschlange
		public byte SelectedEEpTYP { get; set; } // Einstellwert für Anlernwarteschlange

		public bool IsTeachInOkVisible()
		{
			if (this.LearnState == 2)
			{
				return true;
			}

			return false;

		}

		/// <summary>
		/// Info line for the current learn state. State 0 and anything above 6 show an empty text.
		/// </summary>
		public string InfoText
		{
			get
			{
				switch (LearnState)
				{
					case 0: // keine Info anzeigen
						return ""; // leerer String
					case 1:
						return App.Instance.TryFindResource("EinlerntasteDruecken") as string;
					case 2:
						return App.Instance.TryFindResource("EEpUeberpruefen") as string;
					case 3:
						return App.Instance.TryFindResource("EEpEingeben") as string;
					case 4:
						return App.Instance.TryFindResource("GeraetNichtUnterstuetzt") as string;
					case 5:
						return App.Instance.TryFindResource("GeraetBereitsVorhanden") as string;
					case 6:
						return App.Instance.TryFindResource("GeraeteListeVoll") as string;
					default:
						return ""; // leerer String
				}
			}
		}

		/// <summary>
		/// Translates RawValue into the label of the ParameterStates entry whose key has the same
		/// integer value, so a raw value of 1 matches a key of 01, and unparsable text counts as 0.
		/// Disabled elements and unmatched values show -.
		/// </summary>
		public override string Value
		{
			get
			{
				if (!isElementEnabled)
				{
					return "-";
				}
				else
				{

					int iVal = 0;
					int.TryParse(RawValue, out iVal);

					foreach (ParameterValueState Item in ParameterStates)
					{
						int iValState = 0;
						int.TryParse(Item.Key, out iValState);

						if (iVal == iValState)
						{
							return Item.Value;
						}
					}
				}
				return "-";
			}
		}

		public string ParameterCommand { get; set; }

		public UInt16 EnOceanLearnModeParaId { get; set; }
		public UInt16 EnOceanTechID { get; set; }
		public UInt16 EnOceanTeachRorg { get; set; }
		public UInt16 EnOceanTeachFunc { get; set; }
		public UInt16 EnOceanTeachType { get; set; }
		public UInt16 EnOceanTeachRoom { get; set; }
		public UInt16 EnOceanTeachInAck { get; set; }
		#endregion

		#region Write to Device

		/// <summary>
		/// Runs the action named by ParameterCommand. Nothing is written when the command or device
		/// is null or the command is unknown.
		/// </summary>
		public override void WriteToDevice(HERMES.Interface.Device dev)
		{
			if (ParameterCommand != null && dev != null)
			{

				switch (ParameterCommand)
				{
					
					
					case "SwitchLearnMode":
						// Writes the opposite of the current flag, so IsLearnmodeActive must
						// reflect the last read for the toggle to go the right way.
						if (this.IsLearnmodeActive)
						{
							dev.Parameters[this.EnOceanLearnModeParaId].WriteToDevice("0", 0);
						}
						else
						{
							dev.Parameters[this.EnOceanLearnModeParaId].WriteToDevice("1", 0);
						}
						break;

					case "DropLastReceivedData":
						#region reset status received device
						// Keeps learn mode at 1 and resets the stored ID, EEP bytes and room value
						// to 0.
						dev.Parameters[EnOceanLearnModeParaId].WriteToDevice<byte>(1, 0);
						dev.Parameters[EnOceanTechID].WriteToDevice<UInt32>(0, 0);

						dev.Parameters[EnOceanTeachRorg].WriteToDevice<byte>(0, 0);
						dev.Parameters[EnOceanTeachFunc].WriteToDevice<byte>(0, 0);
						dev.Parameters[EnOceanTeachType].WriteToDevice<byte>(0, 0);
						dev.Parameters[EnOceanTeachRoom].WriteToDevice<byte>(0, 0);
					
						#endregion
						break;

					case "SaveDeviceData":
						dev.Parameters[EnOceanTeachInAck].WriteToDevice<byte>(1, 0);
						break;



					// Sends the values held in the SelectedEEp properties in place of the received
					// EEP bytes.
					case "SubmitEEpData":
						dev.Parameters[EnOceanTeachRorg].WriteToDevice<byte>(SelectedEEpRORG, 0);
						dev.Parameters[EnOceanTeachFunc].WriteToDevice<byte>(SelectedEEpFUNC, 0);
						dev.Parameters[EnOceanTeachType].WriteToDevice<byte>(SelectedEEpTYP, 0);
						break;

					// SelectedSensorValue must be set before this command runs; its Key string is
					// written as the room value.
					case "SubmitSensorName":
						dev.Parameters[EnOceanTeachRoom].WriteToDevice(
							SelectedSensorValue.Key, 0);
						break;



				}
			}
		}

		/// <summary>
		/// Only IsOkButtonVisible is answered, as a boxed bool; every other name returns null.
		/// </summary>
		public override object GetProperty(string Property)
		{
			switch (Property)
			{
				case "IsOkButtonVisible":
					return this.IsTeachInOkVisible();
			}

			return null;
		}
		#endregion

		#region Read from Device

		public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
		{
			// Text that does not parse as a byte, including values above 255, yields 0 and so
			// leaves learn mode inactive. Any non-zero state, including 4 to 6, marks learn mode
			// as active.
			string sRawValue = crawler.RawValue(this.EnOceanLearnModeParaId, 0);
			byte temp = 0;
			byte.TryParse(sRawValue, out temp);
			LearnState = temp;

			if (LearnState == 0)
			{
				IsLearnmodeActive = false;
			}
			else
			{
				IsLearnmodeActive = true;
			} 

			DeviceId = crawler.ReadFromDevice<UInt32>(this.EnOceanTechID);

			eepRORG = crawler.ReadFromDevice<byte>(this.EnOceanTeachRorg);
			eepFUNC = crawler.ReadFromDevice<byte>(this.EnOceanTeachFunc);
			eepTYP = crawler.ReadFromDevice<byte>(this.EnOceanTeachType);

			SensorName = crawler.ReadFromDevice<byte>(this.EnOceanTeachRoom);


			// RawValue is set on the UI dispatcher thread and only when a WPF application exists;
			// the properties above are filled either way.
			if (Application.Current != null)
			{
				try
				{
					Application.Current.Dispatcher.Invoke(
						new Func<string>(() =>
						{
							return RawValue = sRawValue;
						}));
				}
				catch 
				{
					
				}
			}

		}
		#endregion
		

	}
}
