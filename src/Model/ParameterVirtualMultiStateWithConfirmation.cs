/*
 * Adds a confirmation text to a virtual multi-state parameter; ActualMessage returns
 * ConfirmMessage and ignores any assignment.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using HERMES.Common;



namespace KwlInbetriebnahme.Model
{
	[Serializable]

	public class ParameterVirtualMultiStateWithConfirmation : ParameterVirtualMultiState
	{
		public string ConfirmMessage { get; set; }
		public string ActualMessage { get { return this.ConfirmMessage; } set { } }
	}
}
