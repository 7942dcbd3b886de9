/*
 * Edits an IPv4 address stored as four byte subids, 0 to 3, of the parameter given by ParaId. A
 * read parses each subid into SelectedIp and keeps "a|b|c|d" as RawValue; a write sends
 * SelectedIp's four parts back. Value shows the parts dot-separated, each padded to three digits.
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
  public class ParameterIpAdr : EditableParameterBase
  {
    public override string Name { get; set; }

    public KwlIpAdr SelectedIp { get; set; }

    public override void WriteToDevice(Device dev)
    {
      // The casts to byte keep only the low 8 bits, e.g. 300 becomes 44.
      byte ip1 = (byte)SelectedIp.IpAdr1;
      byte ip2 = (byte)SelectedIp.IpAdr2;
      byte ip3 = (byte)SelectedIp.IpAdr3;
      byte ip4 = (byte)SelectedIp.IpAdr4;

      // With a null device nothing is written.
      if (dev != null)
      {
        dev.Parameters[this.ParaId].WriteToDevice<byte>(ip1, 0);
        dev.Parameters[this.ParaId].WriteToDevice<byte>(ip2, 1);
        dev.Parameters[this.ParaId].WriteToDevice<byte>(ip3, 2);
        dev.Parameters[this.ParaId].WriteToDevice<byte>(ip4, 3);
      }

    }

    public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
    {


      string val0 = crawler.RawValue(this.ParaId, 0);
      string val1 = crawler.RawValue(this.ParaId, 1);
      string val2 = crawler.RawValue(this.ParaId, 2);
      string val3 = crawler.RawValue(this.ParaId, 3);

      string val = val0 + "|" + val1 + "|" + val2 + "|" + val3;


      int rawvalue;
      // A failed parse stores 0 in that part of the address.
      int.TryParse(val0, out rawvalue);
      SelectedIp.IpAdr1 = rawvalue;
      int.TryParse(val1, out rawvalue);
      SelectedIp.IpAdr2 = rawvalue;
      int.TryParse(val2, out rawvalue);
      SelectedIp.IpAdr3 = rawvalue;
      int.TryParse(val3, out rawvalue);
      SelectedIp.IpAdr4 = rawvalue;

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
          if (i != 0) returnValue += ".";
          returnValue += string.Format("{0:000.}", actualValue);
        }
        return returnValue;
      }
    }
    public ParameterIpAdr()
    {
        // Default address used until the first read or an edit.
        SelectedIp = new KwlIpAdr(192, 168, 1, 100);
    }
  }
}
