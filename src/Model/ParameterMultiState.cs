using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace KwlInbetriebnahme.Model
{
	[Serializable]
	public class ParameterMultiState : EditableParameterBase
	{
		public override string Name { get; set; }
		public List<ParameterValueState> ParameterStates { get; set; }

		public ParameterValueState ActualState()
		{
			// Compares keys as exact strings, unlike Value, which compares parsed integers. For
			// example, RawValue "01" matches no state here but matches key "1" in Value.
			return ParameterStates.FirstOrDefault(x => x.Key == RawValue);
		}

		public override string Value
		{
			get
			{
				int val = 0;
				// Unparsable RawValue and unparsable keys both become 0. Empty text therefore
				// matches a state keyed "0", and the first matching state wins.
				int.TryParse(RawValue, out val);

				foreach (var state in ParameterStates)
				{
					int key = 0;
					int.TryParse(state.Key, out key);
					if (val == key) return state.Value;
				}
				return "-";
			}
		}
	}

	[Serializable]
	public class ParameterMultiStateWithEnterMsg : ParameterMultiState
	{
		/// <summary>
		/// Gets or sets the message displayed upon selecting a new value for this parameter.
		/// </summary>
		/// <remarks>
		/// This message is displayed whenever this parameter is enabled and the message dependency matches. If the message dependency
		/// is left empty or does not exist, this message is displayed unconditionally.
		/// </remarks>
		public string MessageOnEnter { get; set; }

		/// <summary>
		/// Returns or sets the message that is to be displayed currently if there is one.
		/// </summary>
		public string ActualMessage
		{
			get
			{
				return MessageOnEnter;
			}
			set
			{

			}
		}

		public ParameterCheck MessageDependency { get; set; }

		private bool ShouldShowMessage { get; set; }

		public bool ShowMessage()
		{
			return ShouldShowMessage;
		}

		/// <summary>
		/// Decides before the base read whether the message is shown. It is shown unless a
		/// dependency exists, a device is present, and the dependency's raw value differs.
		/// </summary>
		public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
		{
			if (MessageDependency != null)
			{
				if (dev != null)
				{
					try
					{
						ushort paraId = 0;
						// Unparsable ids fall back to 0, so parameter 0/0 is compared instead.
						ushort.TryParse(MessageDependency.ParaId, out paraId);
						ushort subId = 0;
						ushort.TryParse(MessageDependency.SubId, out subId);
						if (crawler.RawValue(paraId, subId) == MessageDependency.Value)
						{
							ShouldShowMessage = true;
						}
						else
						{
							ShouldShowMessage = false;
						}
					}
					catch
					{
						// A failed lookup errs toward showing the message.
						ShouldShowMessage = true;
					}
				}
				else
				{
					ShouldShowMessage = true;
				}
			}
			else
			{
				ShouldShowMessage = true;
			}

			base.ReadFromDevice(dev, crawler);
		}
	}

	[Serializable]
	public class ParameterMultiStateWithConfirmation : ParameterMultiState
	{
		/// <summary>
		/// Gets or sets the message displayed upon selecting a new value for this parameter.
		/// </summary>
		public string ConfirmMessage { get; set; }

		/// <summary>
		/// Returns or sets the message that is to be displayed currently if there is one.
		/// </summary>
		public string ActualMessage
		{
			get
			{
				return ConfirmMessage;
			}
			set
			{

			}
		}
	}
}
