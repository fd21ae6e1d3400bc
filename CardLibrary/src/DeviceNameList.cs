/*
 * A list of DeviceName items whose Add, AddRange and Insert run verifyName on each item before
 * storing it. GetPCSCReaders fills a list from the PC/SC reader names.
 */
using System;
using System.Collections.Generic;

using SpringCardPCSC;
using System.Collections;

namespace CardLibrary.Readers 
{
    [Serializable()]
    public class DeviceNameList : List<DeviceName>
    {
      /// <summary>
      /// Matched by index with _ownerDeviceNameList. FindIndex takes the first hit, so the entry at
      /// index 0 must stay ahead of index 1, whose text is a prefix of it.
      /// </summary>
      internal static List<string> _blackList = new List<string>
      {
        "CASTLES EZ710BU_CL",
        "CASTLES EZ710BU"
      };

      internal static List<string> _ownerDeviceNameList = new List<string>
      {
        "LGM2200 CL",
        "LGM2200"
      };
      
      public DeviceNameList()
        : base()
      { }

      public new void AddRange(IEnumerable<DeviceName> col)
      {
        foreach (DeviceName devNam in col)
        {
          devNam.verifyName();
          base.Add(devNam);
        }
      }

      public static DeviceNameList GetPCSCReaders()
      {
        DeviceNameList retval = new DeviceNameList();
        for (int DeviceNum = 0; DeviceNum < SCARD.Readers.Length; DeviceNum++)
        {
          retval.Add(new DeviceName(SCARD.Readers[DeviceNum]));
        }

        return retval;
      }

      #region System.Collections.Generic.List overrides
      /// <summary>
      /// These members hide the List methods rather than override them, so calls made through a
      /// List&lt;DeviceName&gt; or interface reference skip verifyName.
      /// </summary>
      public new void Insert(int index, DeviceName item)
      {
        item.verifyName();
        base.Insert(index, item);
      }

      public new void Add(DeviceName item)
      {
        item.verifyName();
        base.Add(item);
      }
      #endregion
    }
}
