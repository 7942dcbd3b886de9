using System;
using System.Xml.Serialization;

namespace KwlInbetriebnahme.Model
{
	/// <summary>
	/// Represents a parameter that has two states: "0" and "1".
	/// </summary>
	[Serializable]
	public class ParameterBinary : EditableParameterBase
	{
		public override string Name { get; set; }
		/// <summary>
		/// The string that represents the "1" state.
		/// </summary>
		public string OnState { get; set; }
		/// <summary>
		/// The string that represents the "0" state.
		/// </summary>
		public string OffState { get; set; }

		public override string Value
		{
			get
			{
				float val = 0;
				// Any positive number counts as "1", e.g. "2" or "0.5". Empty or unparsable text
				// counts as "0".
				float.TryParse(RawValue, out val);
				if (val > 0)
					return OnState;
				else
					return OffState;
			}
		}

		/// <summary>
		/// Limits editing to the values 0 and 1 in steps of 1.
		/// </summary>
		public ParameterBinary()
		{
			MinValue = 0;
			MaxValue = 1;
			Increment = 1;
		}
	}
}
