/*
 * Home-screen group entry with a name and icon path whose Value returns RawValue unchanged and
 * whose IsVisible always reads true.
 */
using System;

namespace KwlInbetriebnahme.Model
{
	[Serializable]
	public class ParameterHomeLeftGroup : ParameterBase
	{
		public override string Name { get; set; }
		public bool IsVisible
		{
			get
			{
				return true;
			}
			set
			{
				
			}
		}

		public string IconPath { get; set; }
		public override string Value
		{
			get
			{
				return RawValue;
			}
		}
	}
}
