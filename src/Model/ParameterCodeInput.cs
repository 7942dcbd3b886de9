/*
 * Editable parameter holding two flags, service mode and OEM mode, each raising a change
 * notification when set; reading from and writing to the device do nothing and Value is always
 * empty, so the flags change only through their setters.
 */
using System;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;

namespace KwlInbetriebnahme.Model
{
	[Serializable]
	public class ParameterCodeInput : EditableParameterBase
	{
		public override string Name { get; set; }

		public override void WriteToDevice (Device dev)
		{
			
		}

		private bool _isServiceModeEnabled;

		public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
		{
		}

		public bool IsServiceModeEnabled
		{
			get
			{
				return _isServiceModeEnabled;
			}
			set
			{
				_isServiceModeEnabled = value;
				OnPropertyChanged("IsServiceModeEnabled");
			}
		}


		private bool _isOemModeEnabled;

		public bool IsOemModeEnabled
		{
			get
			{
				return _isOemModeEnabled;
			}
			set
			{
				_isOemModeEnabled = value;
				OnPropertyChanged("IsOemModeEnabled");
			}
		}

		public override string Value
		{
			get
			{
				return "";
			}
		}
	}
}
