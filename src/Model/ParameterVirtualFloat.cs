/*
 * A float parameter whose raw value and name come from other device parameters, chosen by
 * Identifier. For "HomeTemperatur", RawValue is read from parameter 550 and VirtualName from
 * parameter 552, rounded to half steps. Any other identifier gets an empty raw value and
 * FallbackValue as its name. Both are assigned on the dispatcher before the inherited
 * ReadFromDevice runs.
 */
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System;
using System.Windows;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ParameterVirtualFloat : ParameterFloat
    {

        /// <summary>
        /// Used as the name for every identifier that CreateNameString does not handle.
        /// </summary>
        public string FallbackValue;

        public string Identifier;

        public string VirtualName { get; set; }
        public string VirtualValue { get; set; }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            string val = CreateValueString(this.Identifier, dev, crawler);
            string name = CreateNameString(this.Identifier, dev, crawler);
            if (System.Windows.Application.Current != null)
            {
                try
                {
                    // Exceptions are swallowed; if the first call throws, VirtualName is not set
                    // either.
                    Application.Current.Dispatcher.Invoke(new Func<string>(() => RawValue = val));
                    Application.Current.Dispatcher.Invoke(new Func<string>(() => VirtualName = name));
                }
                catch { }
            }
            base.ReadFromDevice(dev, crawler);
        }

        private string CreateNameString(string Ident, Device dev, Generic.ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "HomeTemperatur":

                    float rawval;
                    // A failed parse gives 0, which takes the else branch and yields 0.
                    float.TryParse(crawler.RawValue(552, 0, false), out rawval);

                    // Converts to 16.16 fixed point. The masked upper 16 bits hold the floored
                    // whole part, and the lower 16 hold the fraction in units of 1/65536.
                    int fixedPoint = (int)(rawval * 65536);
                    int integerPart = (int)(fixedPoint & 0xffff0000);
                    int fraction = fixedPoint & 0x0000ffff;
                    
                    if (rawval > 0)
                    {
                        // Only the top two fraction bits are kept, i.e. the quarter the fraction
                        // lies in. Below .25 drops to .0, .25 up to .75 becomes .5, and .75 and
                        // above carries to the next whole number. E.g. 21.3 has fraction 0x4CCC,
                        // quarter 0x4000, result 21.5; 21.8 has quarter 0xC000, result 22.0.
                        switch (fraction & 0xC000)
                        {
                            case 0x0000:
                                fraction = 0x0000;
                                break;
                            case 0x4000:
                                fraction = 0x8000;
                                break;
                            case 0x8000:
                                fraction = 0x8000;
                                break;
                            case 0xC000:
                                fraction = 0x0000;
                                integerPart += 0x10000;
                                break;
                        }
                    }
                    else
                    {
                        // For zero or negative values integerPart is floored and fraction lies above
                        // it, so rounding carries as in the positive branch, e.g. -1.1 becomes -1.0
                        // and -1.6 becomes -1.5.
                        switch (fraction & 0xC000)
                        {
                            case 0x0000:
                                fraction = 0x0000;
                                break;
                            case 0x4000:
                                fraction = 0x8000;
                                break;
                            case 0x8000:
                                fraction = 0x8000;
                                break;
                            case 0xC000:
                                fraction = 0x0000;
                                integerPart += 0x10000;
                                break;
                        }
                    }
                    // Rebuilds the rounded value from its fixed-point parts before formatting with
                    // the inherited Format.
                    rawval = ((float)integerPart + fraction) / 65536.0f;
                    return string.Format(this.Format, rawval);

                default:
                    return this.FallbackValue;
            }
        }

        private string CreateValueString(string Ident, Device dev, Generic.ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "HomeTemperatur":
                    // The raw value is taken as unparsed text from parameter 550, subid 0.
                    return crawler.RawValue(550, 0, false);

                default: 
                    return "";
            }
        }

    }
}
