/*
 * String parameter that shows RawValue but writes SelectedValue, so edited text is kept apart from
 * the value read back.
 */
using HERMES.Interface;
using System;

namespace KwlInbetriebnahme.Model
{
	/// <summary>
	/// Represents a string parameter.
	/// </summary>
	[Serializable]
	public class ParameterString : EditableParameterBase
	{
		public override string Name { get; set; }
		public override string Value { get { return RawValue; } }
		public string SelectedValue { get; set; }

		public override void WriteToDevice(Device dev)
		{
			// Without a device nothing is written.
			if (dev != null)
				dev.Parameters[ParaId].WriteToDevice(SelectedValue, SubId);
		}
	}
}
