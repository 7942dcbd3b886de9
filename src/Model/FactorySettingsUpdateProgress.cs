using System;

namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// Steps of the factory settings upload.
    /// </summary>
    public enum FactorySettingsUpdateState
    {
        UPLOADING_DATA,
        SAVING_SETTINGS,
        RESTORING_DEFAULT,
        RESTARTING_DEVICE
    }

    /// <summary>
    /// Step and uploaded entries of the factory settings upload.
    /// </summary>
    public class FactorySettingsUpdateProgress
    {
        public FactorySettingsUpdateState State { get; set; }
        public ProgressCounter Progress { get; set; } = new ProgressCounter();

        public class ProgressCounter
        {
            public int Maximum { get; set; }
            public int Value { get; set; }
        }
    }
}
