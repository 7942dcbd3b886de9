using System;

namespace KwlInbetriebnahme.Generic
{
    /// <summary>
    /// Serial number of the connected unit, as held in its parameter 94.
    /// </summary>
    public class KwlSerial
    {
        private readonly string _serial;

        public KwlSerial(string serial)
        {
            _serial = serial;
        }

        public override string ToString()
        {
            return _serial;
        }
    }
}
