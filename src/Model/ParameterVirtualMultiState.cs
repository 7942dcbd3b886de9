/*
 * Editable multi-state entry whose Identifier selects how its state is read from, and written back
 * to, specific device parameters. ReadFromDevice computes the raw state with CreateValueString,
 * then the label with CreateNameString, and hands both to the UI dispatcher. Value maps the raw
 * state to a ParameterStates label, and VirtualValue replaces that with resource texts for some
 * identifiers. WriteToDevice turns RawValue back into one or more device writes, sometimes zeroing
 * other parameters first. Identifiers a switch does not list fall to defaults: FallbackValue as
 * the name, an empty raw state and no write.
 */
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ParameterVirtualMultiState : EditableParameterBase
    {
        /// <summary>
        /// Label returned by CreateNameString for identifiers it does not list.
        /// </summary>
        public string FallbackValue;
        public string Identifier;

        public override string Name { get; set; }
        public string IconPath { get; set; }

        public string VirtualName { get; set; }

        /// <summary>
        /// Identifiers that break out of the switch, and unlisted ones, show Value; assignments are
        /// ignored.
        /// </summary>
        public string VirtualValue
        {
            get
            {
                switch (Identifier)
                {
                    case "Schaltkontakt":
                        // Schaltkontakt shows Bypass only while the element is disabled; otherwise
                        // it shows the mapped state.
                        if (!IsElementEnabled)
                            return App.Instance.TryFindResource("Bypass") as string;
                        break;
                    case "WebserverReset":
                        return "";
                    // These action-style entries show no value text.
                    case "Werkseinstellung":
                    case "FilterRaum":
                    case "FilterGeraet":
                    case "FilterAussen":
                    case "EnOceanDeleteAll":
                    case "Anleitung":
                        return "";
                    case "Geraetefilter":
                    case "Aussenfilter":
                    case "Raumfilter":
                        // Only the exact string "1" gives Verschmutzt; "0", empty or any other
                        // string gives InOrdnung.
                        if (RawValue == "1")
                        {
                            return App.Instance.TryFindResource("Verschmutzt") as string;
                        }
                        else
                        {
                            return App.Instance.TryFindResource("InOrdnung") as string;
                        }
                    case "HomeLuftstufe":
                        if (!IsElementEnabled)
                            return App.Instance.TryFindResource("DruckkonstantBetrieb") as string;
                        break;
                    case "DuoCfgSensor1JaNein":
                        // Raw values other than "0", "1" and "2" leave the switch and show the
                        // Value label.
                        switch (RawValue)
                        {
                            case "0":
                                return App.Instance.TryFindResource("nein") as string;
                            case "1":
                                return App.Instance.TryFindResource("ja") as string;
                            // Raw values 1 and 2 both mean yes: for sensor 2, reading shows 1 and
                            // writing stores 2.
                            case "2":
                                return App.Instance.TryFindResource("ja") as string;
                        }
                        break;
                    case "DuoCfgSensor2JaNein":
                        switch (RawValue)
                        {
                            case "0":
                                return App.Instance.TryFindResource("nein") as string;
                            case "1":
                                return App.Instance.TryFindResource("ja") as string;
                            case "2":
                                return App.Instance.TryFindResource("ja") as string;
                        }
                        break;
                    default:
                        break;
                }

                return Value;
            }
            set
            {
            }
        }

        /// <summary>
        /// Must be set before Value or ActualState is used; both iterate it, and a null list
        /// throws.
        /// </summary>
        public List<ParameterValueState> ParameterStates { get; set; }

        public ParameterValueState ActualState()
        {
            // Matches keys as exact strings, so "01" finds no key "1" here although Value would
            // match it; returns null when nothing matches.
            return ParameterStates.FirstOrDefault(x => x.Key == RawValue);
        }

        public override string Value
        {
            get
            {
                int val = 0;
                // RawValue and keys are compared as integers, and anything unparsable counts as 0,
                // so an empty RawValue picks the state with key "0"; the first match wins.
                int.TryParse(RawValue, out val);

                foreach (var state in ParameterStates)
                {
                    int key = 0;
                    int.TryParse(state.Key, out key);
                    if (val == key) return state.Value;
                }
                // Reached only when no state matched: a disabled HomeLuftstufe shows
                // DruckkonstantBetrieb, anything else "-".
                if (Identifier == "HomeLuftstufe" && !IsElementEnabled)
                    return App.Instance.TryFindResource("DruckkonstantBetrieb") as string;

                return "-";
            }
        }


        /// <summary>
        /// dev must be non-null for every identifier that writes; within a case the writes run in
        /// the order shown, so the listed parameters are zeroed before the selected value is
        /// written.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            switch (Identifier)
            {
                case "HomeBetriebsart":
                    // 0x00E5 is zeroed before the value goes to 0x020A, the same id
                    // CreateValueString reads it from.
                    dev.Parameters[0x00E5].WriteToDevice<byte>(0, 0);
                    dev.Parameters[0x020A].WriteToDevice(RawValue, 0);
                    break;
                case "DuoHomeBetriebsart":
                    dev.Parameters[0x01F9].WriteToDevice<byte>(0, 0);
                    dev.Parameters[0x01FE].WriteToDevice<byte>(0, 0);
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "DuoCfgSensor1JaNein":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "DuoCfgSensor2JaNein":
                    if (RawValue == "1")
                        RawValue = "2";
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "HomeLuftstufe":
                    // States 0 to 4 zero 0x00E5 and write the state to 0xE1; state 5 only sets
                    // 0x00E5 to 1. Any other value, including the "6" CreateValueString can
                    // return, writes nothing.
                    switch (RawValue)
                    {
                        case "0":
                        case "1":
                        case "2":
                        case "3":
                        case "4":
                            dev.Parameters[0x00E5].WriteToDevice<byte>(0, 0);
                            dev.Parameters[0xe1].WriteToDevice(RawValue, 0);
                            break;
                        case "5":
                            dev.Parameters[0x00E5].WriteToDevice<byte>(1, 0);
                            break;
                    }
                    break;
                case "DuoHomeLuftstufe":
                    // The flag being set is preceded by clearing its partner: 5 clears 0x1FE then
                    // sets 0x1F9, 6 does the reverse, and 0 to 4 clear both before writing the
                    // state to ParaId.
                    switch (RawValue)
                    {
                        case "0":
                        case "1":
                        case "2":
                        case "3":
                        case "4":
                            dev.Parameters[0x1F9].WriteToDevice<byte>(0, 0);
                            dev.Parameters[0x1FE].WriteToDevice<byte>(0, 0);
                            dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                            break;
                        case "5":
                            dev.Parameters[0x1FE].WriteToDevice<byte>(0, 0);
                            dev.Parameters[0x1F9].WriteToDevice<byte>(1, 0);
                            break;
                        case "6":
                            dev.Parameters[0x1F9].WriteToDevice<byte>(0, 0);
                            dev.Parameters[0x1FE].WriteToDevice<byte>(1, 0);
                            break;
                    }
                    break;
                case "HomeJahreszeit":
                    dev.Parameters[0x20B].WriteToDevice(RawValue, 0);
                    break;
                case "Schaltkontakt":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "Werkseinstellung":
                    // Always subindex 0, whatever SubId holds.
                    dev.Parameters[ParaId].WriteToDevice(RawValue, 0);
                    break;
                case "FilterGeraet":
                case "FilterAussen":
                case "FilterRaum":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "DuoCfgSensor1":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "Geraetefilter":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "Aussenfilter":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "Raumfilter":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "WebserverReset":
                case "EnOceanDeleteAll":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "Anleitung":
                    // RawValue is passed to Process.Start as the file to open; an empty value does
                    // nothing, and a failed start shows a message box instead of throwing.
                    if (RawValue != "")
                    {
                        try
                        {
                            System.Diagnostics.Process pdf = new System.Diagnostics.Process();
                            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(RawValue);
                            pdf.StartInfo = info;
                            pdf.Start();
                        }
                        catch
                        {
                            System.Windows.Forms.MessageBox.Show("Datei konnte nicht geöffnet werden");
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            // Both helpers run on the calling thread and only the final assignments are
            // marshalled. Example for HomeLuftstufe with old RawValue "2", 0x1E5 "0" and 0xE5 "1":
            // val is "5", CreateNameString sets RawValue to "5" and returns its label, and because
            // "2" differs from "5" the dispatched assignment and the VirtualValue notification
            // still follow.
            var val = CreateValueString(Identifier, crawler);
            var alterWert = RawValue;
            // CreateNameString may itself assign RawValue for some identifiers, so the comparison
            // below uses the value from before it.
            var name = CreateNameString(Identifier, crawler);

            // Without a running application nothing is stored; exceptions from either dispatcher
            // call are swallowed.
            if (App.Current != null)
            {
                try
                {
                    if (alterWert != val)
                    {
                        App.Current.Dispatcher.Invoke(() => RawValue = val);
                        OnPropertyChanged("VirtualValue");
                    }


                    // VirtualName is assigned on every read, even when the raw state is unchanged.
                    App.Current.Dispatcher.Invoke(() => VirtualName = name);
                }
                catch { }
            }
        }

        /// <summary>
        /// For the Betriebsart and Luftstufe identifiers this also assigns RawValue directly on the
        /// calling thread and returns the matching state label through Value; the others return
        /// Name or FallbackValue.
        /// </summary>
        private string CreateNameString(string Ident, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "HomeBetriebsart":
                    RawValue = crawler.RawValue(0x20A, 0);
                    return this.Value;
                case "DuoHomeBetriebsart":
                    RawValue = crawler.RawValue(ParaId, SubId);
                    return this.Value;
                case "HomeLuftstufe":
                    // When 0x1E5 is "1", RawValue is left alone and Name is returned; otherwise
                    // 0xE5 "1" forces state "5", else the value of 0xE2 is used.
                    if (crawler.RawValue(0x1E5, 0) == "1")
                    {
                        OnPropertyChanged("VirtualValue");
                        return Name;
                    }
                    else
                        if (crawler.RawValue(0xE5, 0) == "1")
                        RawValue = "5";
                    else
                        RawValue = crawler.RawValue(0xe2, 0);
                    return this.Value;
                case "DuoHomeLuftstufe":
                    // 0x1F9 is checked before 0x1FE, so if both read "1" the state is "5".
                    if (crawler.RawValue(0x1F9, 0) == "1")
                        RawValue = "5";
                    else if (crawler.RawValue(0x1FE, 0) == "1")
                        RawValue = "6";
                    else
                        RawValue = crawler.RawValue(0x1f6, SubId);
                    return this.Value;
                case "Schaltkontakt":
                    return Name;
                case "WebserverReset":
                    return Name;
                case "EnOceanDeleteAll":
                    return Name;
                case "DuoCfgSensor1JaNein":
                    return Name;
                case "DuoCfgSensor2JaNein":
                    return Name;
                default:
                    return this.FallbackValue;
            }
        }
        /// <summary>
        /// Reads the raw state for each identifier from the crawler without changing this object;
        /// unlisted identifiers such as Werkseinstellung and Anleitung yield an empty string.
        /// </summary>
        private string CreateValueString(string Ident, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "HomeBetriebsart":
                    return crawler.RawValue(0x20A, 0).ToString();
                case "DuoHomeBetriebsart":
                    return crawler.RawValue(ParaId, SubId).ToString();
                case "HomeLuftstufe":
                    // Checked in order: 0x1E5 "1" gives "6", else 0xE5 "1" gives "5", else the
                    // value of 0xE2. Example: "0", "0" and "3" give "3".
                    if (crawler.RawValue(0x1E5, 0) == "1")
                        return "6";
                    if (crawler.RawValue(0xE5, 0) == "1")
                        return "5";
                    return crawler.RawValue(0xe2, 0).ToString();
                case "DuoHomeLuftstufe":
                    if (crawler.RawValue(0x1F9, 0) == "1")
                        return "5";
                    if (crawler.RawValue(0x1FE, 0) == "1")
                        return "6";
                    return crawler.RawValue(0x1f6, SubId).ToString();
                case "HomeJahreszeit":
                    return crawler.RawValue(0x20B, 0).ToString();
                case "Schaltkontakt":
                    return crawler.RawValue(ParaId, SubId).ToString();
                case "WebserverReset":
                    return crawler.RawValue(ParaId, SubId);
                case "FilterGeraet":
                case "FilterAussen":
                case "FilterRaum":
                    return crawler.RawValue(ParaId, SubId);
                case "DuoCfgSensor1":
                    // Any value other than "0", including an empty one, reads as "1".
                    if (crawler.RawValue(ParaId, SubId) == "0")
                        return "0";
                    else return "1";
                case "Geraetefilter":
                    // These filter states come from fixed ids with subindex 0, not from ParaId.
                    return crawler.RawValue(0xAF1, 0);
                case "Aussenfilter":
                    return crawler.RawValue(0xAF4, 0);
                case "Raumfilter":
                    return crawler.RawValue(0xAF7, 0);
                case "EnOceanDeleteAll":
                    // Always "0", so each read resets RawValue to "0".
                    return "0";
                case "DuoCfgSensor1JaNein":
                    if (crawler.RawValue(ParaId, SubId) == "0")
                        return "0";
                    else return "1";
                case "DuoCfgSensor2JaNein":
                    // Only a device value of "2" reads as "1"; everything else reads as "0".
                    if (crawler.RawValue(ParaId, SubId) == "2")
                        return "1";
                    else return "0";
                default:
                    return "";
            }
        }
    }
}
