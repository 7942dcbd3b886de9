/*
 * Group entry with a name and icon path; Value returns RawValue unchanged.
 */
using System;

namespace KwlInbetriebnahme.Model
{
	[Serializable]
	public class ParameterHomeRightGroup : ParameterBase
	{
		public override string Name { get; set; }
		public string IconPath { get; set; }
		public override string Value { get { return RawValue; } }
	}
}
