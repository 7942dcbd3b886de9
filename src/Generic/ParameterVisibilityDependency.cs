/*
 * Computes a boolean State for one dependency rule and keeps it for later reads. When
 * ParameterOperation is set, State comes from comparing one device parameter, read as text through
 * the crawler, with a configured value. Otherwise a textual Identifier selects a fixed answer, a
 * mode flag passed in by the caller, or a check of device status parameters. CheckDependency must
 * run before GetDependencyInfo returns anything current, because the latter only reports the
 * stored State. Two instances count as equal when their Identifier strings match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using HERMES.Interface;

namespace KwlInbetriebnahme.Generic
{
    [Serializable]
    public class ParameterVisibilityDependency
    {
        /// <summary>
        /// One comparison between the raw value of parameter ParaId/ParaSubId and Value, selected
        /// by the OperationInstruction text.
        /// </summary>
        public class Operation
        {

            public ushort ParaId { get; set; }
            public ushort ParaSubId { get; set; }

            public string OperationInstruction { get; set; }

            public string Value { get; set; }

            /// <summary>
            /// Returns false when dev is null, when OperationInstruction matches no case, or when
            /// any exception is thrown while reading or parsing, for example a null raw value
            /// reaching Contains.
            /// </summary>
            public bool ExecuteOperation(Device dev, ParameterCrawler crawler)
            {
                if (dev != null)
                {
                    try
                    {
                        switch (OperationInstruction)
                        {
                            // True when the text is non-zero read either as hex or as float.
                            // "0x1A" becomes "1A": hex gives 26 and float fails to 0, so the hex
                            // branch returns true. "0.5" fails as hex but gives 0.5 as float, so
                            // it also returns true.
                            case "IsNotZero":
                                string read_value = crawler.RawValue(ParaId, ParaSubId, false);
                                // Remove(0, 2) strips the first two characters, so this assumes
                                // "0x" sits at the start of the text.
                                if (read_value.Contains("0x"))
                                {
                                    read_value = read_value.Remove(0, 2);
                                }
                                uint value_as_uint;
                                float value_as_float;
                                // Failed parses leave 0, so text that parses in neither form
                                // counts as zero here.
                                uint.TryParse(read_value, NumberStyles.HexNumber, null, out value_as_uint);
                                float.TryParse(read_value, out value_as_float);
                                if (read_value != null && value_as_float != 0.0f)
                                {
                                    return true;
                                }
                                else if (read_value != null && value_as_uint != 0)
                                {
                                    return true;
                                }

                                break;
                            case "IsZero":
                                string read_value_zero = crawler.RawValue(ParaId, ParaSubId, false);
                                if (read_value_zero.Contains("0x"))
                                {
                                    read_value_zero = read_value_zero.Remove(0, 2);
                                }
                                uint value_as_uint_zero;
                                float value_as_float_zero;
                                // As with IsNotZero, the text is parsed both as hex and as float,
                                // and it counts as zero only when both results are 0.
                                uint.TryParse(read_value_zero, NumberStyles.HexNumber, null, out value_as_uint_zero);
                                float.TryParse(read_value_zero, out value_as_float_zero);
                                // Example: "0" gives 0 both ways and returns true, while "A" fails
                                // as float (0) but gives 10 as hex, so it returns false.
                                if (read_value_zero != null && value_as_float_zero == 0.0f && value_as_uint_zero == 0)
                                {
                                    return true;
                                }
                                break;
                            case "HasValue":
                                string read_value_eq = crawler.RawValue(ParaId, ParaSubId, false);
                                float value_as_float_eq;
                                // The device text is read in the current culture, the rule's Value
                                // from the definitions with a dot as decimal separator. If either
                                // side fails to parse it becomes 0, so two unparsable values
                                // compare as equal.
                                float.TryParse(read_value_eq, out value_as_float_eq);
                                float set_value_eq;
                                float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out set_value_eq);
                                // Exact float equality, so "2.50" on the device matches a Value of
                                // "2.5", but values that differ only in rounding do not.
                                if (set_value_eq == value_as_float_eq)
                                {
                                    return true;
                                }
                                break;
                            case "IsLower":
                                float value_as_float_lower;
                                // Unlike the zero checks, no "0x" prefix is stripped, so hex text
                                // fails to parse and compares as 0.
                                float.TryParse(crawler.RawValue(ParaId, ParaSubId, false), out value_as_float_lower);
                                float set_value_lower;
                                float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out set_value_lower);
                                // Example: device "1" and Value "2.5" give 1 < 2.5, so the result
                                // is true. An unparsable device value is 0 and is lower than any
                                // positive Value.
                                if (value_as_float_lower < set_value_lower)
                                {
                                    return true;
                                }
                                break;
                            case "IsGreater":
                                float set_value_greater, value_as_float_greater;
                                float.TryParse(crawler.RawValue(ParaId, ParaSubId, false), out value_as_float_greater);
                                float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out set_value_greater);
                                // Strictly greater: a device value equal to Value returns false.
                                if (value_as_float_greater > set_value_greater)
                                {
                                    return true;
                                }
                                break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                  
                }
                return false;
            }


        }

        /// <summary>
        /// Not read by any code in this class.
        /// </summary>
        public int DeviceParameterAccessType { get; set; }
        public Operation ParameterOperation { get; set; }
        public string Identifier { get; set; }
        /// <summary>
        /// Holds the last result of CheckDependency and keeps its old value when neither
        /// ParameterOperation nor Identifier is set.
        /// </summary>
        public bool State { get; set; }



        /// <summary>
        /// ParameterOperation takes precedence over Identifier. A leading underscore in Identifier
        /// inverts the result of the named check, and any name not listed yields true.
        /// </summary>
        public void CheckDependency(ParameterCrawler crawler, Device dev, bool IsServiceMode, bool IsOemMode)
        {
            bool tmpState = false;

            bool isInverted = false;

            if (null != ParameterOperation)
            {
                State = ParameterOperation.ExecuteOperation(dev, crawler);
            }
            else if (null != Identifier)
            {
                string tmpStr = Identifier;

                if (null != tmpStr)
                {
                    // Example: "_ServiceMode" with IsServiceMode true strips to "ServiceMode",
                    // tmpState becomes true, and State ends up false.
                    if (tmpStr.Length > 0 && tmpStr.ElementAt(0) == '_')
                    {
                        isInverted = true;
                        tmpStr = tmpStr.Remove(0, 1);
                    }
                    else
                    {
                        isInverted = false;
                    }

                    switch (tmpStr)
                    {
                        case "TestIdent":
                            tmpState = false;
                            break;
                        case "TestFalse":
                            tmpState = false;
                            break;
                        case "TestTrue":
                            tmpState = true;
                            break;

                        case "DuoFilterVerschmutzt":
                            tmpState = DuoFilterVerschmutzt(crawler);
                            break;

                        case "IstDuoHinweiseAktiv":
                            tmpState = IstDuoHinweiseAktiv(crawler);
                            break;

                        case "IstHinweiseAktiv":
                            tmpState = IstHinweiseAktiv(crawler);
                            break;

                        case "IstFehlerAktiv":
                            tmpState = IstFehlerAktiv(crawler);
                            break;

                        case "ServiceMode":
                            tmpState = IsServiceMode;
                            break;

                        case "NotServiceMode":
                            tmpState = !IsServiceMode;
                            break;

                        case "OemMode":
                            tmpState = IsOemMode;
                            break;

                        case "NotOemMode":
                            tmpState = !IsOemMode;
                            break;

                        // Unknown names, including an empty string, count as satisfied, so an
                        // inverted unknown name such as "_Xyz" always gives false.
                        default:
                            tmpState = true;
                            break;
                    }

                    // Inversion is applied here for every named case, including the fixed test
                    // names.
                    State = isInverted ? !tmpState : tmpState;
                }
            }
        }

        /// <summary>
        /// Compares only Identifier, so two instances with different operations but the same or
        /// both null Identifier are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ParameterVisibilityDependency dependency = obj as ParameterVisibilityDependency;
            return null != dependency && ObjectCompare(this.Identifier, dependency.Identifier);
        }

        /// <summary>
        /// Null-aware equality: both null gives true, exactly one null gives false, and otherwise
        /// the result of first.Equals(second).
        /// </summary>
        protected bool ObjectCompare(Object first, Object second)
        {
            if (first == null)
            {
                if (second == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (second == null)
                {
                    return false;
                }
                else
                {
                    if (first.Equals(second))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }


        /// <summary>
        /// Does not re-evaluate anything, so the result is stale until CheckDependency runs again.
        /// </summary>
        public bool GetDependencyInfo()
        {
            return State;
        }

        #region Visibility Identifier Checker

        /// <summary>
        /// True when any of three byte status parameters is non-zero. A null crawler or a failed
        /// read gives false rather than an exception.
        /// </summary>
        private bool DuoFilterVerschmutzt(ParameterCrawler crawler)
        {
            if (null != crawler)
            {
                try
                {
                    Byte Status_Verschmutzung_LB = crawler.ReadFromDevice<Byte>(2801, 0);
                    Byte Status_Verschmutzung_FB = crawler.ReadFromDevice<Byte>(2804, 0);
                    Byte Status_Verschmutzung_AB = crawler.ReadFromDevice<Byte>(2807, 0);

                    if (Status_Verschmutzung_FB != 0 || Status_Verschmutzung_AB != 0 || Status_Verschmutzung_LB != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private bool IstHinweiseAktiv(ParameterCrawler crawler)
        {
            if (null != crawler)
            {
                try
                {
                    UInt32 Aktive_Hinweise = crawler.ReadFromDevice<UInt32>(521, 0);
                    // The mask clears bits 0 to 4 (0xFFFFFFE0), so only bits 5 and above count.
                    // For example, 0x11 masks to 0 and gives false, while 0x21 masks to 0x20 and
                    // gives true.
                    const UInt32 mask = 0xffffffff ^ ((1u << 0) | (1u << 1) | (1u << 2) | (1u << 3) | (1u << 4));
                    Aktive_Hinweise &= mask;
                    if (Aktive_Hinweise != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private bool IstDuoHinweiseAktiv(ParameterCrawler crawler)
        {
            if (null != crawler)
            {
                try
                {
                    bool ret = false;
                    // Reads a byte array without a sub-index. A null result makes the foreach
                    // throw, which the catch turns into false.
                    Byte[] Aktive_Hinweise = crawler.ReadFromDevice<Byte[]>(1502);
                    
                    // The loop checks every byte, so any non-zero byte gives true and an empty
                    // array gives false.
                    foreach (Byte b in Aktive_Hinweise)
                    {
                        if (b != 0)
                        {
                            ret |= true;
                        }
                    }
                    return ret;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        private bool IstFehlerAktiv(ParameterCrawler crawler)
        {
            if (null != crawler)
            {
                try
                {
                    // A single byte status flag: any non-zero value gives true, and a read failure
                    // gives false.
                    Byte Status_Fehlerflag = crawler.ReadFromDevice<Byte>(300, 0);

                    if (Status_Fehlerflag != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion


    }
}
