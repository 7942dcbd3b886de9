/*
 * Models one taught-in EnOcean device slot, chosen by SubId, for viewing and editing.
 * ReadFromDevice reads that slot's ID, EEP bytes, sensor name, packed measurement types, two
 * measurement values and status through the crawler, and each setter raises notifications for its
 * derived display string. It then builds a type summary as the value and a display name. Both are
 * chosen by Identifier, where EditEnOceanDev1 to EditEnOceanDev8 map to slots 0 to 7, and both are
 * assigned on the UI dispatcher. WriteToDevice either writes a new sensor name to the slot or asks
 * the device to remove it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using HERMES.Common;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ParameterEnOceanDeviceEdit : EditableParameterBase
    {
        #region Properties

        public override string Name { get; set; }

        public string DisplayName { get; set; }

        public string DisplayValue { get; set; }

        public string Identifier { get; set; }

        public string FallbackValue { get; set; }

        /// <summary>
        /// Mirrors RawValue, which ReadFromDevice fills with the type summary from
        /// CreateActValueStringEnOcean.
        /// </summary>
        public string VirtualValue
        {
            get { return RawValue; }
        }
        /// <summary>
        /// Always returns the configured fallback text, not the device-derived name set in Name.
        /// </summary>
        public string VirtualName
        { get { return FallbackValue; } }

		public ParameterValueState SelectedSensorValue { get; set; } // Einstellwert für Geräte mit Typ=Taster

		public List<ParameterValueState> SensorTypesListed { get; set; }

		private byte _sensorName;
		public byte SensorName
		{
			get { return _sensorName; }
			set 
			{
				if (_sensorName != value)
				{
					_sensorName = value;

					OnPropertyChanged("SensorName");
					OnPropertyChanged("SensorNameString");
				}
			}
		}

		/// <summary>
		/// Looks up the label whose key parses to SensorName. Unparsable keys count as 0, and no
		/// match gives -.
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


		private UInt32 _deviceId;
		/// <summary>
		/// Eight upper-case hex digits, e.g. 0xABCDEF becomes 00ABCDEF.
		/// </summary>
		public string DeviceIdString
		{
			get 
			{
				return DeviceId.ToString("X8");
			}
		}

		/// <summary>
		/// Private, so only ReadFromDevice sets it; notifications fire only on a real change.
		/// </summary>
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
		/// Two-digit hex EEP bytes separated by four spaces, e.g. 165, 16, 3 gives A5    10    03.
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

		private UInt32 _measurement1Type; // 0x0 = kein Messwert; 0x1 = Taster TCode; 0x2 = Temperatur; 0x3 = Feuchkigkeit; 0x4 = CO2; 0x5 = VOC ppm; 0x6 = VOC Index
		/// <summary>
		/// Holds the low nibble of the packed measurement byte; see ReadFromDevice for the split.
		/// </summary>
		public UInt32 Measurement1Type
		{
			get { return _measurement1Type; }
			set
			{
				if (_measurement1Type != value)
				{
					_measurement1Type = value;
					
					OnPropertyChanged("Measurement1Type");
					OnPropertyChanged("Measurement1String");
				}
			}
		}
		
		/// <summary>
		/// Localized label for type codes 0 to 6; any other code shows an empty string.
		/// </summary>
		public string Measurement1String
		{
			get 
			{
				switch (Measurement1Type)
				{
					case 0:
						return App.Instance.TryFindResource("EnOceanKeinMesswert") as string;
					case 1:
						return App.Instance.TryFindResource("EnOceanTasterTCode") as string;
					case 2:
						return App.Instance.TryFindResource("EnOceanTemperatur") as string;
					case 3:
						return App.Instance.TryFindResource("EnOceanFeuchtigkeit") as string;
					case 4:
						return App.Instance.TryFindResource("EnOceanCo2ppm") as string;
					case 5:
						return App.Instance.TryFindResource("EnOceanVocppm") as string;
					case 6:
						return App.Instance.TryFindResource("EnOceanVocId") as string;
					default:
						return "";
				}
			}
		}
		private UInt32 _measurement2Type; // 0x0 = kein Messwert; 0x1 = Taster Dauer; 0x2 = Temperatur; 0x3 = Feuchkigkeit; 0x4 = CO2; 0x5 = VOC ppm; 0x6 = VOC Index
		/// <summary>
		/// Holds the high nibble of the packed measurement byte, shifted down to the range 0 to 15.
		/// </summary>
		public UInt32 Measurement2Type
		{
			get { return _measurement2Type; }
			set
			{
				if (_measurement2Type != value)
				{
					_measurement2Type = value;

					OnPropertyChanged("Measurement2Type");
					OnPropertyChanged("Measurement2String");
				}
			}
		}

		/// <summary>
		/// Same codes as Measurement1String, except that code 1 uses the EnOceanTasterDauer text.
		/// </summary>
		public string Measurement2String
		{
			get 
			{
				switch (Measurement2Type)
				{
					case 0:
						return App.Instance.TryFindResource("EnOceanKeinMesswert") as string;
					case 1:
						return App.Instance.TryFindResource("EnOceanTasterDauer") as string;
					case 2:
						return App.Instance.TryFindResource("EnOceanTemperatur") as string;
					case 3:
						return App.Instance.TryFindResource("EnOceanFeuchtigkeit") as string;
					case 4:
						return App.Instance.TryFindResource("EnOceanCo2ppm") as string;
					case 5:
						return App.Instance.TryFindResource("EnOceanVocppm") as string;
					case 6:
						return App.Instance.TryFindResource("EnOceanVocId") as string;
					default:
						return "";
				}
			}
		}

		private float _measurement1Value;
		public float Measurement1Value
		{
			get { return _measurement1Value; }
			set
			{
				if (_measurement1Value != value)
				{
					_measurement1Value = value;

					OnPropertyChanged("Measurement1Value");
					OnPropertyChanged("Measurement1ValueString");
				}
			}
		}

		/// <summary>
		/// Formats with one decimal place in the current culture, e.g. 21.46 becomes 21.5.
		/// </summary>
		public string Measurement1ValueString
		{
			get
			{
				return string.Format("{0:0.0}", Measurement1Value);
			}
		}

		private float _measurement2Value;
		public float Measurement2Value
		{
			get { return _measurement2Value; }
			set
			{
				if (_measurement2Value != value)
				{
					_measurement2Value = value;

					OnPropertyChanged("Measurement2Value");
					OnPropertyChanged("Measurement2ValueString");
				}
			}
		}

		/// <summary>
		/// Same one-decimal formatting as Measurement1ValueString.
		/// </summary>
		public string Measurement2ValueString
		{
			get
			{
				return string.Format("{0:0.0}", Measurement2Value);
			}
		}

		
		private byte _deviceStatus;
		public byte DeviceStatus
		{
			get { return _deviceStatus; }
			set
			{
				if (_deviceStatus != value)
				{
					_deviceStatus = value;

					OnPropertyChanged("DeviceStatus");
					OnPropertyChanged("DeviceStatusString");
				}
			}
		}

		/// <summary>
		/// Status codes 0 to 2 map to localized texts; anything else shows nothing.
		/// </summary>
		public string DeviceStatusString
		{
			get
			{
				switch (DeviceStatus)
				{
					case 0:
						return App.Instance.TryFindResource("GeraetOhneTimeout") as string;
					case 1:
						return App.Instance.TryFindResource("OK") as string;
					case 2:
						return App.Instance.TryFindResource("inaktiv") as string;
					default:
						return "";
				}
			}
		}

        /// <summary>
        /// The displayed value is the type summary built during ReadFromDevice.
        /// </summary>
        public override string Value
        {
            get { return RawValue; }
        }

		/// <summary>
		/// The EnOceanDevice* ids are read per slot with SubId. EnOceanEnabledParaId is read and
		/// EnOceanTeachOutDevice is written at sub id 0.
		/// </summary>
		public UInt16 EnOceanLearnModeParaId { get; set; }
		public UInt16 EnOceanTechID { get; set; }
		public UInt16 EnOceanTeachRorg { get; set; }
		public UInt16 EnOceanTeachFunc { get; set; }
		public UInt16 EnOceanTeachType { get; set; }
		public UInt16 EnOceanTeachRoom { get; set; }
		public UInt16 EnOceanTeachInAck { get; set; }
		public UInt16 EnOceanTeachOutDevice { get; set; }
		public UInt16 EnOceanEnabledParaId { get; set; }
		public UInt16 EnOceanDeviceIdParaId { get; set; }
		public UInt16 EnOceanDeviceMeasurementParaId { get; set; }
		public UInt16 EnOceanDeviceLearnmodeParaId { get; set; }
		public UInt16 EnOceanDeviceSensorNameParaId { get; set; }
		public UInt16 EnOceanDeviceRorgParaId { get; set; }
		public UInt16 EnOceanDeviceFuncParaId { get; set; }
		public UInt16 EnOceanDeviceTypParaId { get; set; }
		public UInt16 EnOceanDeviceValue1ParaId { get; set; }
		public UInt16 EnOceanDeviceValue2ParaId { get; set; }
		public UInt16 EnOceanDeviceStatusParaId { get; set; }
		#endregion

		public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
		{
			// Every read below uses this instance's SubId, so SubId must select the slot before
			// reading.
			DeviceId = crawler.ReadFromDevice<UInt32>(this.EnOceanDeviceIdParaId, this.SubId);

			eepRORG = crawler.ReadFromDevice<byte>(this.EnOceanDeviceRorgParaId, this.SubId);
			eepFUNC = crawler.ReadFromDevice<byte>(this.EnOceanDeviceFuncParaId, this.SubId);
			eepTYP = crawler.ReadFromDevice<byte>(this.EnOceanDeviceTypParaId, this.SubId);

			SensorName = crawler.ReadFromDevice<byte>(this.EnOceanDeviceSensorNameParaId, this.SubId);

			byte measurement = crawler.ReadFromDevice<byte>(this.EnOceanDeviceMeasurementParaId, this.SubId);

			// Splits the packed byte into two 4-bit type codes, e.g. 0x32 gives Measurement1Type 2
			// and Measurement2Type 3.
			Measurement1Type = ((uint)measurement & 0x0F);
			Measurement2Type = (((uint)measurement & 0xF0) >> 4);

			Measurement1Value = crawler.ReadFromDevice<float>(this.EnOceanDeviceValue1ParaId, this.SubId);
			Measurement2Value = crawler.ReadFromDevice<float>(this.EnOceanDeviceValue2ParaId, this.SubId);

			DeviceStatus = crawler.ReadFromDevice<byte>(this.EnOceanDeviceStatusParaId, this.SubId);

			// These two strings query the crawler again rather than using the properties set
			// above.
			string val = CreateValueString(Identifier, dev, crawler);
			string name = CreateNameString(Identifier, dev, crawler);

			// Both display strings are assigned on the UI dispatcher, and only when a WPF
			// application is running.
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

		/// <summary>
		/// Acts on ParameterCommand. A null command or device, or any other command, writes
		/// nothing.
		/// </summary>
		public override void WriteToDevice(Device dev)
		{
			if (ParameterCommand != null && dev != null)
			{

				switch (ParameterCommand)
				{

					case "SubmitSensorName":
						// SelectedSensorValue must be set; its Key is written to this slot's
						// sensor name parameter.
						dev.Parameters[EnOceanDeviceSensorNameParaId].WriteToDevice(
							SelectedSensorValue.Key, this.SubId);
						break;

					case "DeleteDevice":
						// The teach-out parameter takes a one-based slot number at sub id 0, so
						// SubId 2 writes 3.
						dev.Parameters[EnOceanTeachOutDevice].WriteToDevice<byte>((byte)(SubId + 1), 0);
						break;

				}
			}
		}

		#region PRIVATE METHODS

		/// <summary>
		/// Maps EditEnOceanDev1 to EditEnOceanDev8 onto slots 0 to 7; any other identifier keeps
		/// FallbackValue.
		/// </summary>
		private string CreateNameString(string Ident, Device dev, ParameterCrawler crawler)
		{
			switch (Ident)
			{

				case "EditEnOceanDev1":

					return CreateActNameStringEnOcean(dev, crawler, 0);
					


				case "EditEnOceanDev2":
					return CreateActNameStringEnOcean(dev, crawler, 1);
					


				case "EditEnOceanDev3":
					return CreateActNameStringEnOcean(dev, crawler, 2);
					


				case "EditEnOceanDev4":
					return CreateActNameStringEnOcean(dev, crawler, 3);



				case "EditEnOceanDev5":

					return CreateActNameStringEnOcean(dev, crawler, 4);



				case "EditEnOceanDev6":
					return CreateActNameStringEnOcean(dev, crawler, 5);



				case "EditEnOceanDev7":
					return CreateActNameStringEnOcean(dev, crawler, 6);



				case "EditEnOceanDev8":
					return CreateActNameStringEnOcean(dev, crawler, 7);


				default:
					return FallbackValue;
			}

		}

		/// <summary>
		/// erzeugt den Namen
		/// </summary>
		private string CreateActNameStringEnOcean(Device dev, ParameterCrawler crawler, ushort SubId)
		{
			// The name shows the slot's device ID only when the enabled parameter, read at sub id
			// 0, parses to more than 0 and the ID is non-zero. For example, ID 0x12AB gives the
			// DeviceID text followed by 000012AB. Otherwise, including when the enabled text does
			// not parse, FallbackValue is returned.
			UInt32 devID;
			string sRawValue = crawler.RawValue(this.EnOceanEnabledParaId, 0);

			UInt16 iRawValue = 0;
			UInt16.TryParse(sRawValue, out iRawValue);

			if (iRawValue > 0)
			{

				devID = crawler.ReadFromDevice<UInt32>(this.EnOceanDeviceIdParaId, SubId);
				if (devID > 0)
					return string.Format((App.Instance.TryFindResource("DeviceID") as string) + " {0:X8}", devID);

			}
			return FallbackValue;
		}

		/// <summary>
		/// Uses the same identifier-to-slot mapping as CreateNameString; unknown identifiers give
		/// an empty value.
		/// </summary>
		private string CreateValueString(string Ident, Device dev, ParameterCrawler crawler)
		{
			switch (Ident)
			{
				case "EditEnOceanDev1":

					return CreateActValueStringEnOcean(dev, crawler, 0);


				case "EditEnOceanDev2":
					return CreateActValueStringEnOcean(dev, crawler, 1);



				case "EditEnOceanDev3":
					return CreateActValueStringEnOcean(dev, crawler, 2);



				case "EditEnOceanDev4":
					return CreateActValueStringEnOcean(dev, crawler, 3);



				case "EditEnOceanDev5":

					return CreateActValueStringEnOcean(dev, crawler, 4);



				case "EditEnOceanDev6":
					return CreateActValueStringEnOcean(dev, crawler, 5);



				case "EditEnOceanDev7":
					return CreateActValueStringEnOcean(dev, crawler, 6);



				case "EditEnOceanDev8":
					return CreateActValueStringEnOcean(dev, crawler, 7);


				default:
					return "";
			}
		}

		private string CreateActValueStringEnOcean(Device dev, ParameterCrawler crawler, ushort SubId)
		{
			// Builds a summary starting with Typ:. When the enabled parameter at sub id 0 is not
			// above 0, the bare prefix is returned. Otherwise the measurement byte, read at this
			// instance's SubId, is examined.
			string sRawValue = crawler.RawValue(this.EnOceanEnabledParaId, 0);

			UInt16 iRawValue = 0;
			UInt16.TryParse(sRawValue, out iRawValue);

			string sInfo = "Typ:";
			if (iRawValue > 0)
			{
				byte Measurement = crawler.ReadFromDevice<byte>(this.EnOceanDeviceMeasurementParaId, this.SubId);

				// The low nibble gives the first type and the high nibble the second, e.g. 0x24
				// gives 4 and 2. A code of 7 or more in either nibble makes the whole summary
				// empty.
				uint iEnOceanDeviceType1 = (uint)Measurement & 0x0F;
				uint iEnOceanDeviceType2 = (uint)(Measurement & 0xF0) >> 4;

				// Prüfen ob gültige Werte
				if (iEnOceanDeviceType1 >= 7)
					return "";

				if (iEnOceanDeviceType2 >= 7)
					return "";


				// The first label follows the prefix directly, e.g. Typ:T. Codes without a case
				// add nothing.
				switch ((EnOceanDeviceType_e)iEnOceanDeviceType1)
				{
					case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
						sInfo = string.Format("{0}{1}", sInfo,
							App.Instance.TryFindResource("CO2") as string);
						break;

					case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
						sInfo = string.Format("{0}{1}", sInfo,
							(App.Instance.TryFindResource("rF") as string));
						break;

					case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
						sInfo = string.Format("{0}{1}", sInfo,
							(App.Instance.TryFindResource("VOC") as string));
						break;

					case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
						sInfo = string.Format("{0}{1}", sInfo,
							(App.Instance.TryFindResource("EnOceanTaster") as string));
						break;

					case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
						sInfo = string.Format("{0}{1}", sInfo, "T");
						break;

				}

				// The second label is appended after four spaces, e.g. Typ:T followed by the CO2
				// resource text. Codes without a case add nothing.
				switch ((EnOceanDeviceType_e)iEnOceanDeviceType2)
				{
					case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
						sInfo = string.Format("{0}    {1}", sInfo,
							App.Instance.TryFindResource("CO2") as string);
						break;

					case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
						sInfo = string.Format("{0}    {1}", sInfo,
							(App.Instance.TryFindResource("rF") as string));
						break;

					case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
						sInfo = string.Format("{0}    {1}", sInfo,
							(App.Instance.TryFindResource("VOC") as string));
						break;

					case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
						sInfo = string.Format("{0}    {1}", sInfo,
							(App.Instance.TryFindResource("EnOceanTaster") as string));
						break;

					case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
						sInfo = string.Format("{0}    {1}", sInfo, "T");
						break;

				}
			}

			return sInfo;
		}


		#endregion
	}
}
