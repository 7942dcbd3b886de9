/*
 * Models one switch test whose state comes from a dependency list that also covers other tests,
 * each element naming a test and whether it is active. ReadFromDevice derives every element's
 * state from device parameters and stores this test's own state in RawValue. IsEnabled is true
 * only when this test's element is active and no other element is. WriteToDevice writes the
 * parameter set that turns the test on or off, then flips IsEnabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;

namespace KwlInbetriebnahme.Model
{
	[Serializable]
	public class ParameterSchalttest : ParameterMultiState
	{
		protected bool _isEnabled;

		public string Identifier { get; set; }

		public List<ParameterDependencyElement> ParameterDependency { get; set; }

		/// <summary>
		/// Recomputed on every read, overwriting the stored field: any other active element forces
		/// false, otherwise this test's own element decides. Example: this test PtcRegister
		/// inactive with VentZuluft active gives false.
		/// </summary>
		public bool IsEnabled 
		{ 
			get 
			{
				if (CheckDependencyEnabled())
					this._isEnabled = false;
				else
					this._isEnabled = CheckEnabled(Identifier);

				return this._isEnabled;
			} 
			set
			{
				this._isEnabled = value;
				this.OnPropertyChanged("IsEnabled");
			}
		}

		/// <summary>
		/// Takes the first element whose Identifier matches; a missing identifier gives false.
		/// </summary>
		public bool CheckEnabled(string Ident)
		{
			bool result = false;
			ParameterDependencyElement selected = ParameterDependency.FirstOrDefault(x => x.Identifier == Ident);
			if (selected != null)
			{
				result = selected.IsEnabled;
			}
			return result;
		}

		public bool CheckDependencyEnabled()
		{
			bool result = false;
			
			foreach (ParameterDependencyElement item in ParameterDependency)
			{
				if (Identifier != item.Identifier)
					result |= CheckEnabled(item.Identifier);
			}
			
			return result;
		}
		
		/// <summary>
		/// Parses RawValue and each state key as integers, with a failed parse giving 0. Returns
		/// the text of the first state whose key matches, or "-" when none does.
		/// </summary>
		public override string Value 
		{ 
			get 
			{
				int id = 0;
				int.TryParse(this.RawValue, out id);
				foreach (ParameterValueState item in this.ParameterStates)
				{
					int key = 0;
					int.TryParse(item.Key, out key);
					if (id == key)
						return item.Value;
				}
				return "-";
			} 
		}

		public bool CanSwitchState()
		{
			if (!CheckDependencyEnabled())
				return true;
			else
				return false;
		}
			
		public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
		{
			uint VentDigZul = 0;
			byte VentProgramm = 0;
			byte ZusatzlueftungIn1 = 0;
			byte GsfCond = 0;
			byte AlarmKontakt = 0;
			byte VentOnOff = 0;

			// A failed parse leaves its variable at 0, the same as a device value of 0.
			uint.TryParse(crawler.RawValue(150, 0), out VentDigZul); 
			byte.TryParse(crawler.RawValue(151, 0), out VentProgramm);
			byte.TryParse(crawler.RawValue(152, 0), out ZusatzlueftungIn1);
			byte.TryParse(crawler.RawValue(155, 0), out VentOnOff);
			byte.TryParse(crawler.RawValue(157, 0), out AlarmKontakt);
			byte.TryParse(crawler.RawValue(156, 0), out GsfCond);

			for (int i = 0; i < ParameterDependency.Count; i++)
			{
				switch (ParameterDependency[i].Identifier)
				{
					// Active only when 151 is nonzero, 152 is zero and 155 equals 2; VentAbluft
					// needs 151 and 152 the other way round, so at most one of the two is active.
					case "VentZuluft": 
						if (VentProgramm != 0 && ZusatzlueftungIn1 == 0 && VentOnOff == 2)
							ParameterDependency[i].IsEnabled = true;
						else
							ParameterDependency[i].IsEnabled = false;
						break;
					case "VentAbluft":
						if (ZusatzlueftungIn1 != 0 && VentProgramm == 0 && VentOnOff == 2)
							ParameterDependency[i].IsEnabled = true;
						else
							ParameterDependency[i].IsEnabled = false;
						break;
					case "PtcRegister":
						if (GsfCond != 0)
							ParameterDependency[i].IsEnabled = true;
						else 
							ParameterDependency[i].IsEnabled = false;
						break;
					case "Alarmkontakt":
						if (AlarmKontakt != 0)
							ParameterDependency[i].IsEnabled = true;
						else 
							ParameterDependency[i].IsEnabled = false;
						break;
					default:
						ParameterDependency[i].IsEnabled = false;
						break;
				}
				// Mirrors this test's own element into IsEnabled and into RawValue as "1" or "0",
				// the key that Value looks up.
				if (ParameterDependency[i].Identifier == this.Identifier)
				{
					if (ParameterDependency[i].IsEnabled)
					{
						this.IsEnabled = true;
						RawValue = "1";
					}
					else
					{
						this.IsEnabled = false;
						RawValue = "0";
					}
				}
			}
		}

		public override void WriteToDevice(Device dev)
		{
			// IsEnabled is evaluated first, so when another test is active it reads false and the
			// switch-on values are written; CanSwitchState reports that case.
			switch (this.Identifier)
			{
				case "VentZuluft":
					if (this.IsEnabled)
					{
						dev.Parameters[151].WriteToDevice((byte)0);
						dev.Parameters[152].WriteToDevice((byte)0);
						dev.Parameters[155].WriteToDevice((byte)0);
					}
					else
					{
                        // Switch-on values 151=1, 152=0, 155=2 match the VentZuluft rule in
                        // ReadFromDevice, so the next read reports this test active.
                        dev.Parameters[151].WriteToDevice((byte)1);
						dev.Parameters[152].WriteToDevice((byte)0);
						dev.Parameters[155].WriteToDevice((byte)2);
					}
					break;
				case "VentAbluft":
					if (this.IsEnabled)
					{
						dev.Parameters[151].WriteToDevice((byte)0);
						dev.Parameters[152].WriteToDevice((byte)0);
						dev.Parameters[155].WriteToDevice((byte)0);
					}
					else
					{
						dev.Parameters[151].WriteToDevice((byte)0);
                        dev.Parameters[152].WriteToDevice((byte)1);
						dev.Parameters[155].WriteToDevice((byte)2);						
					}
					break;
				case "PtcRegister":
					if (this.IsEnabled)
					{
						dev.Parameters[156].WriteToDevice((byte)0);
						dev.Parameters[151].WriteToDevice((byte)0);
						dev.Parameters[155].WriteToDevice((byte)0);
					}
					else
					{
                        // Setting 155 to 3 moves it off the value 2 that both ventilation tests
                        // require, so those read back inactive, while 156=1 makes PtcRegister
                        // active.
                        dev.Parameters[151].WriteToDevice((byte)1);
						dev.Parameters[155].WriteToDevice((byte)3);
                        dev.Parameters[156].WriteToDevice((byte)1);
					}
					break;
				case "Alarmkontakt":
					if (this.IsEnabled)
					{
						dev.Parameters[157].WriteToDevice((byte)0);
					}
					else
					{
                        dev.Parameters[157].WriteToDevice((byte)1);
					}
					break;
			
			}
			// Flips the flag through the setter to raise a change notification, also for an
			// identifier no case matched. The getter still answers from the dependency list, which
			// this class changes only in ReadFromDevice.
			if (IsEnabled)
				this.IsEnabled = false;
			else
				this.IsEnabled = true;
		}
	}
}
