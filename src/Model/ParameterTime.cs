/*
 * Edits a time of day stored in parameter 92, with subids 3 for hours and 4 for minutes. A read
 * keeps them as "h|m" in RawValue, and Value shows them as hh:mm.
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
  public class ParameterTime : EditableParameterBase
  {
    public override string Name { get; set; }

    private TimeSpan _selectedTime;

    public TimeSpan SelectedTime
    {
      get { return _selectedTime; }
      set
      {
        _selectedTime = value;
        // Notifies on every assignment, even when the value is unchanged.
        OnPropertyChanged("SelectedTime");
      }
    }
    public override void WriteToDevice(Device dev)
    {
      dev.Parameters[92].WriteToDevice<ushort>((ushort)SelectedTime.Hours, 3);
      dev.Parameters[92].WriteToDevice<ushort>((ushort)SelectedTime.Minutes, 4);
      // Subid 5 is always written as 0, and ReadFromDevice never reads it.
      dev.Parameters[92].WriteToDevice<ushort>(0, 5);
    }

    public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
    {
      string val3 = crawler.RawValue(92, 3);
      string val4 = crawler.RawValue(92, 4);

      string val = val3 + "|" + val4;
      if (Application.Current != null)
      {
          try
          {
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
          ushort.TryParse(valuearray[i], out actualValue);
          if (i != 0) returnValue += ":";
          // E.g. "9|5" is shown as "09:05".
          returnValue += string.Format("{0:00.}", actualValue);
        }
        return returnValue;
      }
    }
    
    public ParameterTime()
    {
      // Starts at the current time of day; only its hours and minutes are ever written.
      SelectedTime = DateTime.Now.TimeOfDay;
    }
  }
}
