using System;

namespace KwlInbetriebnahme.ViewModel
{
    /// <summary>
    /// View shown by the commissioning record.
    /// </summary>
    public enum InbetriebnahmeViewState
    {
        InbetriebnahmeViewState_Auswahl
    }

    /// <summary>
    /// Project details of the commissioning record.
    /// </summary>
    [Serializable]
    public class InbetriebnameProjekt
    {
    }

    [Serializable]
    public class InbetriebnamePlanerInfo
    {
    }

    [Serializable]
    public class InbetriebnameInstallateurInfo
    {
    }

    [Serializable]
    public class InbetriebnameKundeInfo
    {
    }
}
