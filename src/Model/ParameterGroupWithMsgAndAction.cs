using System;

namespace KwlInbetriebnahme.Model
{
	/// <summary>
	/// Represents a group with displays a message upon entering and calls an action when leaving it.
	/// </summary>
	[Serializable]
	public class ParameterGroupWithMsgAndAction : ParameterGroup
	{
		/// <summary>
		/// Selects which message ActualMessage returns. Both leave states, back and home, share
		/// MessageOnLeave.
		/// </summary>
		public enum ViewState_e
		{
			ViewState_MessageOnEnter,
			ViewState_GroupEntered,
			ViewState_MessageOnLeaveBack,
			ViewState_MessageOnLeaveHome
		}

		public ViewState_e ViewState;

		/// <summary>
		/// Gets or sets the icon that represents this element when its parameters are disabled.
		/// </summary>
		public string IconDisabledPath { get; set; }
		/// <summary>
		/// Gets or sets the message displayed upon entering this group.
		/// </summary>
		public string MessageOnEnter { get; set; }
		/// <summary>
		/// Gets or sets the message displayed upon leaving this group.
		/// </summary>
		public string MessageOnLeave { get; set; }
		/// <summary>
		/// Returns or sets the message that is to be displayed currently if there is one.
		/// </summary>
		public string ActualMessage
		{
			get
			{
				switch (ViewState)
				{
					case ViewState_e.ViewState_MessageOnEnter:
						return MessageOnEnter;
					case ViewState_e.ViewState_MessageOnLeaveBack:
						return MessageOnLeave;
					case ViewState_e.ViewState_MessageOnLeaveHome:
						return MessageOnLeave;
					// While the group is entered, no message is shown, so the empty string is
					// returned.
					default:
						return "";
				}
				
			}
			// Assignments are ignored; the value is derived only from ViewState.
			set
			{
				
			}
		}
		/// <summary>
		/// Gets or sets the action executed upon entering this group.
		/// </summary>
		public ParameterAction ActionOnEnter { get; set; }
		/// <summary>
		/// Gets or sets the action executed upon leaving this group.
		/// </summary>
		public ParameterAction ActionOnLeave { get; set; }
	}
}
