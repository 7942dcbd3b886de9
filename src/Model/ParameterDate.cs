/*
 * Edits a date stored in parameter 92, with subids 0, 1 and 2 holding year, month and day. A read
 * builds RawValue in reversed order as "day|month|year" on the WPF dispatcher, and Value shows it
 * dot-separated with at least two digits per part.
 */
using System;
using System.Linq;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using KwlInbetriebnahme.Steuerelemente.Picker;
using System.Windows;

namespace KwlInbetriebnahme.Model
{
  [Serializable]
  public class ParameterDate : EditableParameterBase
  {
    public override string Name { get; set; }

    public DateTime SelectedDate { get; set; }
    public override void WriteToDevice(Device dev)
    {
      dev.Parameters[92].WriteToDevice<ushort>((ushort)SelectedDate.Year, 0);
      dev.Parameters[92].WriteToDevice<ushort>((ushort)SelectedDate.Month, 1);
      dev.Parameters[92].WriteToDevice<ushort>((ushort)SelectedDate.Day, 2);
    }

    public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
    {
      string val1 = crawler.RawValue(92, 0);
      string val2 = crawler.RawValue(92, 1);
      string val3 = crawler.RawValue(92, 2);

      // E.g. year 2024, month 3 and day 7 give "7|3|2024", which Value renders as "07.03.2024".
      string val = val3 + "|" + val2 + "|" + val1;
      if (Application.Current != null)
      {
          try
          {
              // Exceptions from the dispatcher call are swallowed, leaving RawValue unchanged.
              Application.Current.Dispatcher.Invoke(new Func<string>(() => RawValue = val));
          }
          catch { }
      }
    }

    public override string Value
    {
      get
      {
        string returnValue = "";
        var valuearray = RawValue.Split('|');

        for (int i = 0; i < valuearray.Count(); i++)
        {
          ushort actualValue = 0;
          // A part that fails to parse counts as 0 and shows as "00".
          ushort.TryParse(valuearray[i], out actualValue);
          if (i != 0) returnValue += ".";
          returnValue += string.Format("{0:00.}", actualValue);
        }
        return returnValue;
      }
    }
    public ParameterDate()
    {
        // Defaults to today's date until a read or the user changes it.
        SelectedDate = DateTime.Now.Date;
    }
  }
}
