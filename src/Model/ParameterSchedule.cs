/*
 * Models a device schedule of two seasons with seven days each and four segments per day, each
 * segment holding a start, end and level byte, kept on the device as one packed block in parameter
 * 549. ReadFromDevice unpacks that block into ZeitprogrammDaten. The selected day entry then
 * drives the current-day and segment properties and the day text, and CreateGraphDataFromSchedule
 * turns a day into four plotted outlines. WriteToDevice re-reads the block, overwrites the days
 * chosen in StoreZp with its edited day and writes everything back. ParameterScheduleCopy picks
 * target days across both seasons, and the other subclasses add nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;

namespace KwlInbetriebnahme.Model
{
	[Serializable]
	public class ParameterScheduleEdit : EditableParameterBase
	{		
		public ZpSelectedElementType ZpElemtenType;
		public ZpViewState_e ViewState;
		public Zeitprogramm ZeitprogrammDaten; 
		
		public override string Name { get; set; }

        public MultiDataValue[] ZpGraphDataSeg1 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg2 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg3 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg4 { get; set; }

        public ZpDisplayStyle ZpGraphDataSeg1Style { get; set; }
        public ZpDisplayStyle ZpGraphDataSeg2Style { get; set; }
        public ZpDisplayStyle ZpGraphDataSeg3Style { get; set; }
        public ZpDisplayStyle ZpGraphDataSeg4Style { get; set; }

        /// <summary>
        /// Holds the edited day (Tag) and the day flags that WriteToDevice copies onto the device
        /// schedule.
        /// </summary>
        public ZeitprogrammEdit StoreZp { get; set; }

        public List<ParameterValueStateSelection> ParameterStatesSelection { get; set; }

        /// <summary>
        /// Returns the first selection whose Key equals RawValue, or null when none does.
        /// </summary>
        public ParameterValueStateSelection ActualState()
        {
            return ParameterStatesSelection.FirstOrDefault(x => x.Key == this.RawValue);
        }

        private bool[] _auswahlTageBoolean;

		public string Identifier { get; set; }

		/// <summary>
		/// Parses the Key of the first selected entry as the day index, with a failed parse giving
		/// day 0. Picks season 0 when Identifier is "Winter" and season 1 otherwise. With nothing
		/// selected, the Key access throws a NullReferenceException.
		/// </summary>
		public ZeitprogrammTag ZeitprogrammAktuellerTag
		{
			get
			{
				uint value;
				uint.TryParse(ParameterStatesSelection.FirstOrDefault(x => x.Selected).Key, out value);
				if (Identifier == "Winter")
					return this.ZeitprogrammDaten.Jahreszeit[0].Tag[value];
				else
					return this.ZeitprogrammDaten.Jahreszeit[1].Tag[value];
			}
		}

		/// <summary>
		/// Builds a fresh seven-entry array, so entry n is true when a selection with key "n" is
		/// selected. Keys outside 0 to 6 are skipped, and a key that fails to parse counts as 0.
		/// Example: keys "1" and "5" selected give true at indices 1 and 5.
		/// </summary>
		public bool[] AuswahlTageBoolean
		{
			get
			{
				bool[] result = new bool[7];
				List<ParameterValueStateSelection> tmp = new List<ParameterValueStateSelection>();
				tmp.AddRange(this.ParameterStatesSelection.Where(x => x.Selected));
				foreach (ParameterValueStateSelection item in tmp)
				{
					int value;
					int.TryParse(item.Key, out value);
					if (value < result.Length && value >= 0)
						result[value] = true;
				}
				return result;
			}
			set
			{
				this._auswahlTageBoolean = value;
			}
		}

		/// <summary>
		/// Joins the selected entries with commas. More than three selections use the short
		/// day-name resources for keys "0" to "6"; otherwise each selection's own Value text is
		/// used. Example: keys 1, 2, 3 and 4 give four short names, keys 1 and 2 give their two
		/// Value texts, and nothing selected gives an empty string.
		/// </summary>
		public string AuswahlTage
		{
			get
			{
				string result = "";
                List<ParameterValueStateSelection> tmp = new List<ParameterValueStateSelection>();
                tmp.AddRange(this.ParameterStatesSelection.Where(x => x.Selected));
                
                if (tmp.Count > 3)
                {
                    for (int i = 0; i < tmp.Count; i++)
                    {
                        if (i != 0)
                            result += ",";
                        // A key outside "0" to "6" adds no name but still gets its separating
                        // comma.
                        switch (tmp[i].Key)
                        {
                            case "0":
                                result += App.Instance.TryFindResource("SonntagKurz") as String;
                                break;
                            case "1":
                                result += App.Instance.TryFindResource("MontagKurz") as String;
                                break;
                            case "2":
                                result += App.Instance.TryFindResource("DienstagKurz") as String;
                                break;
                            case "3":
                                result += App.Instance.TryFindResource("MittwochKurz") as String;
                                break;
                            case "4":
                                result += App.Instance.TryFindResource("DonnerstagKurz") as String;
                                break;
                            case "5":
                                result += App.Instance.TryFindResource("FreitagKurz") as String;
                                break;
                            case "6":
                                result += App.Instance.TryFindResource("SamstagKurz") as String;
                                break;
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < tmp.Count; i++)
                    {
                        if (i != 0)
                            result += ",";
                        result += tmp[i].Value;
                    }
                }

				return result;
			}
		}

		/// <summary>
		/// Label looked up from the application's resources; the as-cast gives null when the
		/// resource is not a string.
		/// </summary>
		public string Zone1Text
		{
			get
			{
				return App.Instance.TryFindResource("Zone1") as String;
			}
		}

		public string Zone2Text
		{
			get
			{
				return App.Instance.TryFindResource("Zone2") as String;
			}
		}

		public string ZoneSensorText
		{
			get
			{
				return App.Instance.TryFindResource("ZoneSensor") as String;
			}
		}

        public bool IsZonenbetrieb { get; set; }

		/// <summary>
		/// The four segment properties index the current day's segments 0 to 3, so they share
		/// ZeitprogrammAktuellerTag's need for a selected entry.
		/// </summary>
		public ZeitProgrammSegment AktuellesSegment1
		{
			get
			{
				return ZeitprogrammAktuellerTag.Segment[0];
			}
		}

		public ZeitProgrammSegment AktuellesSegment2
		{
			get
			{
				return ZeitprogrammAktuellerTag.Segment[1];
			}
		}

		public ZeitProgrammSegment AktuellesSegment3
		{
			get
			{
				return ZeitprogrammAktuellerTag.Segment[2];
			}
		}

		public ZeitProgrammSegment AktuellesSegment4
		{
			get
			{
				return ZeitprogrammAktuellerTag.Segment[3];
			}
		}
    
    /// <summary>
    /// Unpacks the uint block of parameter 549 into bytes and walks them three at a time. Each
    /// triple is one segment's start, end and level; four segments make a 12-byte day, seven days
    /// make an 84-byte season, and the first half of the block is season 0. Example with 168 bytes:
    /// i = 99 gives segment 33 % 4 = 1, day 8 % 7 = 1, season 99 / 84 = 1.
    /// </summary>
    public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
		{
            uint[] tmpData = crawler.ReadFromDevice<uint[]>(549);

            byte[] tmp = new byte[tmpData.Length * 4];
            // Buffer.BlockCopy copies raw memory, so the byte order inside each uint is the
            // machine's own.
            System.Buffer.BlockCopy(tmpData, 0, tmp, 0, tmp.Length);

            // The mapping lines up only for a 168-byte block (42 uints). A larger block wraps days
            // through % 7, and a byte count not divisible by 3 makes tmp[i + 1] or tmp[i + 2] run
            // past the end.
            for (uint i = 0; i < tmp.Length; i += 3)
            {
                uint segment = (i / 3) % 4;
                uint tag = (i / 12) % 7;
                uint jahreszeit = i / ((uint)tmp.Length / 2);
                this.ZeitprogrammDaten.Jahreszeit[jahreszeit].Tag[tag].Segment[segment].StartZeit = tmp[i];
                this.ZeitprogrammDaten.Jahreszeit[jahreszeit].Tag[tag].Segment[segment].EndZeit = tmp[i + 1];
                this.ZeitprogrammDaten.Jahreszeit[jahreszeit].Tag[tag].Segment[segment].Luftstufe = tmp[i + 2];
            }
		}

        /// <summary>
        /// Read-modify-write that decodes the device's current block into a fresh schedule rather
        /// than ZeitprogrammDaten, so the other season and every unselected day keep the device's
        /// values. It then overwrites each day flagged in StoreZp.AuswahlTage within the season
        /// chosen by Identifier and writes the whole block back. ZeitprogrammDaten itself is left
        /// unchanged.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
			Zeitprogramm AltesZeitprogramm = new Zeitprogramm();

			int jahreszeit = 0;

            // "Winter" selects season 0; any other identifier, including null, selects season 1.
            if (Identifier == "Winter")
				jahreszeit = 0;
			else
				jahreszeit = 1;

            uint[] tmpData = dev.Parameters[549].ReadFromDevice<uint>();

            byte[] tmp = new byte[tmpData.Length * 4];
            System.Buffer.BlockCopy(tmpData, 0, tmp, 0, tmp.Length);

			for (uint i = 0; i < tmp.Length; i += 3)
			{
				uint segment = (i / 3) % 4;
				uint tag = (i / 12) % 7;
				uint jahr = i / ((uint)tmp.Length / 2);
				AltesZeitprogramm.Jahreszeit[jahr].Tag[tag].Segment[segment].StartZeit = tmp[i];
				AltesZeitprogramm.Jahreszeit[jahr].Tag[tag].Segment[segment].EndZeit = tmp[i + 1];
				AltesZeitprogramm.Jahreszeit[jahr].Tag[tag].Segment[segment].Luftstufe = tmp[i + 2];
			}

			// Flag index i is used directly as the day index within the chosen season. Example:
			// only flag 1 set with Identifier "Winter" replaces season 0, day 1, which packs into
			// bytes 12 to 23.
			for (int i = 0; i < this.StoreZp.AuswahlTage.Length; i++)
			{
				if (this.StoreZp.AuswahlTage[i])
				{
					// All four segments of StoreZp.Tag are copied, so a selected day takes the
					// edited day in full.
					for (int seg = 0; seg < 4; seg++)
					{
						AltesZeitprogramm.Jahreszeit[jahreszeit].Tag[i].Segment[seg].StartZeit = this.StoreZp.Tag.Segment[seg].StartZeit;
						AltesZeitprogramm.Jahreszeit[jahreszeit].Tag[i].Segment[seg].EndZeit = this.StoreZp.Tag.Segment[seg].EndZeit;
						AltesZeitprogramm.Jahreszeit[jahreszeit].Tag[i].Segment[seg].Luftstufe = this.StoreZp.Tag.Segment[seg].Luftstufe;
					}
				}
			}

			// Packs the schedule back with the same index mapping as the decode loop; if the two
			// loops differ, days shift on the device.
			for (uint i = 0; i < tmp.Length; i += 3)
			{
				uint segment = (i / 3) % 4;
				uint tag = (i / 12) % 7;
				uint jahr = i / ((uint)tmp.Length / 2);
				tmp[i] = AltesZeitprogramm.Jahreszeit[jahr].Tag[tag].Segment[segment].StartZeit;
				tmp[i + 1] = AltesZeitprogramm.Jahreszeit[jahr].Tag[tag].Segment[segment].EndZeit;
				tmp[i + 2] = AltesZeitprogramm.Jahreszeit[jahr].Tag[tag].Segment[segment].Luftstufe;
			}

            // Copies the bytes back over the uints just read, so the written array keeps the
            // length read from the device.
            System.Buffer.BlockCopy(tmp, 0, tmpData, 0, tmp.Length);

            dev.Parameters[549].WriteToDevice(tmpData);
        }

        /// <summary>
        /// Builds four-point outlines for the day's four segments: x values are start, start, end,
        /// end, each scaled by 15, and y values are 0, level, level, 0. Luftstufe 5, 6 and 7 select
        /// the Zone1, Zone2 and ZoneSensor styles at a fixed height of 3; every other value uses
        /// the normal style at its own height. Example: start 24, end 40, level 2 gives (360,0),
        /// (360,2), (600,2), (600,0).
        /// </summary>
        public void CreateGraphDataFromSchedule(ZeitprogrammTag Tag)
        {
            ZpGraphDataSeg1 = new MultiDataValue[4];

            for (int i = 0; i < this.ZpGraphDataSeg1.Length; i++)
            {
                ZpGraphDataSeg1[i] = new MultiDataValue();
            }

            switch (Tag.Segment[0].Luftstufe)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                default:
                    ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleNormal;
                    ZpGraphDataSeg1[1].DependentValue = Tag.Segment[0].Luftstufe;
                    ZpGraphDataSeg1[2].DependentValue = Tag.Segment[0].Luftstufe;
                    break;
                case 5:
                    ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleZone1;
                    ZpGraphDataSeg1[1].DependentValue = 0x3;
                    ZpGraphDataSeg1[2].DependentValue = 0x3;
                    break;
                case 6:
                    ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleZone2;
                    ZpGraphDataSeg1[1].DependentValue = 0x3;
                    ZpGraphDataSeg1[2].DependentValue = 0x3;
                    break;
                case 7:
                    ZpGraphDataSeg1Style = ZpDisplayStyle.ZpDisplayStyleZoneSensor;
                    ZpGraphDataSeg1[1].DependentValue = 0x3;
                    ZpGraphDataSeg1[2].DependentValue = 0x3;
                    break;
            }

            // The first and last points sit at zero so the outline drops to the baseline at the
            // segment's start and end.
            ZpGraphDataSeg1[0].DependentValue = 0x0;
            ZpGraphDataSeg1[3].DependentValue = 0x0;
            ZpGraphDataSeg1[0].IndependentValue = Tag.Segment[0].StartZeit * 15;
            ZpGraphDataSeg1[1].IndependentValue = Tag.Segment[0].StartZeit * 15;
            ZpGraphDataSeg1[2].IndependentValue = Tag.Segment[0].EndZeit * 15;
            ZpGraphDataSeg1[3].IndependentValue = Tag.Segment[0].EndZeit * 15;

            // Segments 2 to 4 repeat the same construction for Segment[1] to Segment[3].
            ZpGraphDataSeg2 = new MultiDataValue[4];

            for (int i = 0; i < this.ZpGraphDataSeg2.Length; i++)
            {
                ZpGraphDataSeg2[i] = new MultiDataValue();
            }

            switch (Tag.Segment[1].Luftstufe)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                default:
                    ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleNormal;
                    ZpGraphDataSeg2[1].DependentValue = Tag.Segment[1].Luftstufe;
                    ZpGraphDataSeg2[2].DependentValue = Tag.Segment[1].Luftstufe;
                    break;
                case 5:
                    ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleZone1;
                    ZpGraphDataSeg2[1].DependentValue = 0x3;
                    ZpGraphDataSeg2[2].DependentValue = 0x3;
                    break;
                case 6:
                    ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleZone2;
                    ZpGraphDataSeg2[1].DependentValue = 0x3;
                    ZpGraphDataSeg2[2].DependentValue = 0x3;
                    break;
                case 7:
                    ZpGraphDataSeg2Style = ZpDisplayStyle.ZpDisplayStyleZoneSensor;
                    ZpGraphDataSeg2[1].DependentValue = 0x3;
                    ZpGraphDataSeg2[2].DependentValue = 0x3;
                    break;
            }

            ZpGraphDataSeg2[0].DependentValue = 0x0;
            ZpGraphDataSeg2[3].DependentValue = 0x0;
            ZpGraphDataSeg2[0].IndependentValue = Tag.Segment[1].StartZeit * 15;
            ZpGraphDataSeg2[1].IndependentValue = Tag.Segment[1].StartZeit * 15;
            ZpGraphDataSeg2[2].IndependentValue = Tag.Segment[1].EndZeit * 15;
            ZpGraphDataSeg2[3].IndependentValue = Tag.Segment[1].EndZeit * 15;

            ZpGraphDataSeg3 = new MultiDataValue[4];

            for (int i = 0; i < this.ZpGraphDataSeg3.Length; i++)
            {
                ZpGraphDataSeg3[i] = new MultiDataValue();
            }

            switch (Tag.Segment[2].Luftstufe)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                default:
                    ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleNormal;
                    ZpGraphDataSeg3[1].DependentValue = Tag.Segment[2].Luftstufe;
                    ZpGraphDataSeg3[2].DependentValue = Tag.Segment[2].Luftstufe;
                    break;
                case 5:
                    ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleZone1;
                    ZpGraphDataSeg3[1].DependentValue = 0x3;
                    ZpGraphDataSeg3[2].DependentValue = 0x3;
                    break;
                case 6:
                    ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleZone2;
                    ZpGraphDataSeg3[1].DependentValue = 0x3;
                    ZpGraphDataSeg3[2].DependentValue = 0x3;
                    break;
                case 7:
                    ZpGraphDataSeg3Style = ZpDisplayStyle.ZpDisplayStyleZoneSensor;
                    ZpGraphDataSeg3[1].DependentValue = 0x3;
                    ZpGraphDataSeg3[2].DependentValue = 0x3;
                    break;
            }

            ZpGraphDataSeg3[0].DependentValue = 0x0;
            ZpGraphDataSeg3[3].DependentValue = 0x0;
            ZpGraphDataSeg3[0].IndependentValue = Tag.Segment[2].StartZeit * 15;
            ZpGraphDataSeg3[1].IndependentValue = Tag.Segment[2].StartZeit * 15;
            ZpGraphDataSeg3[2].IndependentValue = Tag.Segment[2].EndZeit * 15;
            ZpGraphDataSeg3[3].IndependentValue = Tag.Segment[2].EndZeit * 15;

            ZpGraphDataSeg4 = new MultiDataValue[4];

            for (int i = 0; i < this.ZpGraphDataSeg4.Length; i++)
            {
                ZpGraphDataSeg4[i] = new MultiDataValue();
            }

            switch (Tag.Segment[3].Luftstufe)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                default:
                    ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleNormal;
                    ZpGraphDataSeg4[1].DependentValue = Tag.Segment[3].Luftstufe;
                    ZpGraphDataSeg4[2].DependentValue = Tag.Segment[3].Luftstufe;
                    break;
                case 5:
                    ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleZone1;
                    ZpGraphDataSeg4[1].DependentValue = 0x3;
                    ZpGraphDataSeg4[2].DependentValue = 0x3;
                    break;
                case 6:
                    ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleZone2;
                    ZpGraphDataSeg4[1].DependentValue = 0x3;
                    ZpGraphDataSeg4[2].DependentValue = 0x3;
                    break;
                case 7:
                    ZpGraphDataSeg4Style = ZpDisplayStyle.ZpDisplayStyleZoneSensor;
                    ZpGraphDataSeg4[1].DependentValue = 0x3;
                    ZpGraphDataSeg4[2].DependentValue = 0x3;
                    break;
            }

            ZpGraphDataSeg4[0].DependentValue = 0x0;
            ZpGraphDataSeg4[3].DependentValue = 0x0;
            ZpGraphDataSeg4[0].IndependentValue = Tag.Segment[3].StartZeit * 15;
            ZpGraphDataSeg4[1].IndependentValue = Tag.Segment[3].StartZeit * 15;
            ZpGraphDataSeg4[2].IndependentValue = Tag.Segment[3].EndZeit * 15;
            ZpGraphDataSeg4[3].IndependentValue = Tag.Segment[3].EndZeit * 15;
        }

		public override string Value
		{
			get 
			{
				return "";
			}
		}

        /// <summary>
        /// Deselects every day entry and returns the view to day selection.
        /// ZeitprogrammAktuellerTag and the segment properties then throw until a day is selected
        /// again.
        /// </summary>
        public void ClearSelection()
        {
            foreach (ParameterValueStateSelection parameterElement in this.ParameterStatesSelection)
                parameterElement.Selected = false;
            ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
        }

        /// <summary>
        /// ZeitprogrammDaten must exist before ReadFromDevice writes into its days and segments.
        /// </summary>
        public ParameterScheduleEdit()
        {
            ZeitprogrammDaten = new Zeitprogramm();
        }
    }

    public enum ZpSelectedElementType
    {
        None,
        Segment,
        Diff,
        Customer,
        New
    }

    public enum ZpViewState_e
    {
        ZP_VIEW_STATE_DAY_SELECTION,
        ZP_VIEW_STATE_SEGMENT_SETUP
    };

    /// <summary>
    /// Per-segment drawing style chosen by CreateGraphDataFromSchedule from the segment's
    /// Luftstufe.
    /// </summary>
    public enum ZpDisplayStyle
    {
        ZpDisplayStyleNormal,
        ZpDisplayStyleZone1,
        ZpDisplayStyleZone2,
        ZpDisplayStyleZoneSensor,
        ZpDisplayStyleZoneUnused
    };

    /// <summary>
    /// Adds only a constructor calling the base one; its distinct type is its only difference from
    /// ParameterScheduleEdit.
    /// </summary>
    [Serializable]
    public class ParameterScheduleZoneEdit : ParameterScheduleEdit
    {
        public ParameterScheduleZoneEdit()
            : base()
        {
        }
    }

    /// <summary>
    /// Like ParameterScheduleZoneEdit, this is only a distinct type over ParameterScheduleEdit.
    /// </summary>
    [Serializable]
    public class ParameterScheduleZoneShow : ParameterScheduleEdit
    {
        public ParameterScheduleZoneShow()
            : base()
        {
        }
    }

    [Serializable]
    public class ParameterScheduleShow : ParameterScheduleEdit
    {
        public ParameterScheduleShow()
            : base()
        {
        }
    }

    /// <summary>
    /// Variant whose write copies the edited day to target days spread over both seasons instead of
    /// to selected days of one season.
    /// </summary>
    [Serializable]
    public class ParameterScheduleCopy : ParameterScheduleEdit
    {
        private bool[] _auswahlZielTageBoolean;

        /// <summary>
        /// Builds a fourteen-entry flag array from the selected ParameterTargetSelection keys, the
        /// same way AuswahlTageBoolean does for seven entries.
        /// </summary>
        public bool[] AuswahlZielTageBoolean
        {
            get
            {
                bool[] result = new bool[14];
                List<ParameterValueStateSelection> tmp = new List<ParameterValueStateSelection>();
                tmp.AddRange(this.ParameterTargetSelection.Where(x => x.Selected));
                foreach (ParameterValueStateSelection item in tmp)
                {
                    int value;
                    int.TryParse(item.Key, out value);
                    if (value < result.Length && value >= 0)
                        result[value] = true;
                }
                return result;
            }
            set
            {
                this._auswahlZielTageBoolean = value;
            }
        }

        public List<ParameterValueStateSelection> ParameterTargetSelection { get; set; }

        /// <summary>
        /// Same read-modify-write as the base WriteToDevice, but ignores Identifier: target flag i
        /// in StoreZp.AuswahlTargetTage selects season i / 7 and day i % 7. Example: i = 9 writes
        /// season 1, day 2, which packs into bytes 84 + 24 = 108 to 119.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            Zeitprogramm AltesZeitprogramm = new Zeitprogramm();

            uint[] tmpData = dev.Parameters[549].ReadFromDevice<uint>();

            byte[] tmp = new byte[tmpData.Length * 4];
            System.Buffer.BlockCopy(tmpData, 0, tmp, 0, tmp.Length);

            for (uint i = 0; i < tmp.Length; i += 3)
            {
                uint segment = (i / 3) % 4;
                uint tag = (i / 12) % 7;
                uint jahreszeit = i / ((uint)tmp.Length / 2);
                AltesZeitprogramm.Jahreszeit[jahreszeit].Tag[tag].Segment[segment].StartZeit = tmp[i];
                AltesZeitprogramm.Jahreszeit[jahreszeit].Tag[tag].Segment[segment].EndZeit = tmp[i + 1];
                AltesZeitprogramm.Jahreszeit[jahreszeit].Tag[tag].Segment[segment].Luftstufe = tmp[i + 2];
            }

            for (int i = 0; i < this.StoreZp.AuswahlTargetTage.Length; i++)
            {
                if (this.StoreZp.AuswahlTargetTage[i])
                {
                    for (int seg = 0; seg < 4; seg++)
                    {
                        AltesZeitprogramm.Jahreszeit[i / 7].Tag[i % 7].Segment[seg].StartZeit = this.StoreZp.Tag.Segment[seg].StartZeit;
                        AltesZeitprogramm.Jahreszeit[i / 7].Tag[i % 7].Segment[seg].EndZeit = this.StoreZp.Tag.Segment[seg].EndZeit;
                        AltesZeitprogramm.Jahreszeit[i / 7].Tag[i % 7].Segment[seg].Luftstufe = this.StoreZp.Tag.Segment[seg].Luftstufe;
                    }
                }
            }

            // Re-encodes with the decode mapping so untouched days go back exactly as read.
            for (uint i = 0; i < tmp.Length; i += 3)
            {
                uint segment = (i / 3) % 4;
                uint tag = (i / 12) % 7;
                uint jahreszeit = i / ((uint)tmp.Length / 2);
                tmp[i] = AltesZeitprogramm.Jahreszeit[jahreszeit].Tag[tag].Segment[segment].StartZeit;
                tmp[i + 1] = AltesZeitprogramm.Jahreszeit[jahreszeit].Tag[tag].Segment[segment].EndZeit;
                tmp[i + 2] = AltesZeitprogramm.Jahreszeit[jahreszeit].Tag[tag].Segment[segment].Luftstufe;
            }
            
            System.Buffer.BlockCopy(tmp, 0, tmpData, 0, tmp.Length);

            dev.Parameters[549].WriteToDevice(tmpData);
        }
    }

}
