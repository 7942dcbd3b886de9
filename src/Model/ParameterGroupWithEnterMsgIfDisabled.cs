using System;

namespace KwlInbetriebnahme.Model
{
	/// <summary>
	/// Parameter group that just displays attached parameters and display a bab icon if not all attached parameters are enabled.
	/// </summary>
	[Serializable]
	public class ParameterGroupWithEnterMsgIfDisabled : ParameterGroup
	{
		/// <summary>
		/// Gets or sets the icon that represents this group when it is disabled.
		/// </summary>
		public string IconDisabledPath { get; set; }
		/// <summary>
		/// Gets or sets the message displayed upon entering this group.
		/// </summary>
		public string MessageOnEnter { get; set; }
		/// <summary>
		/// Returns or sets the message that is to be displayed currently if there is one.
		/// </summary>
		public string ActualMessage
		{
			get
			{
				// The message is always MessageOnEnter; the setter discards assigned values, so it
				// exists only for binding.
				return MessageOnEnter;
			}
			set
			{
				
			}
		}
	}
}
