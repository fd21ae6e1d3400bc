/*
 * Holds a PC/SC reader name and a display name that starts as the reader name. verifyName rewrites
 * a listed leading prefix of the display name using the paired static lists in DeviceNameList.
 */
using System;

using SpringCardPCSC;

namespace CardLibrary.Readers 
{
    [Serializable()]
    public class DeviceName
    {
      private string _displayName = "";
      public string DisplayName
      {
        get
        {
          return _displayName;
        }
        set
        {
          _displayName = value;
        }
      }

      public string ReaderName
      {
        get
        {
          return _readerName;
        }
      }
      private string _readerName = "";

      public DeviceName()
        : base()
      { }

      public DeviceName(string readerName)
        : base()
      {
        _readerName = readerName;
        _displayName = readerName;
        verifyName();
      }

      /// <summary>
      /// Takes the first list entry the display name starts with and replaces that text with the
      /// entry at the same index in the paired list. Replace swaps every occurrence, not only the
      /// leading one. An empty name, or one with no listed prefix, stays unchanged.
      /// </summary>
      internal void verifyName()
      {
        int targetIndex = -1;

        targetIndex = DeviceNameList._blackList.FindIndex((string d) =>
          {
            return _displayName.StartsWith(d);
          });

        if (targetIndex != -1)
        {
          _displayName = _displayName.Replace(DeviceNameList._blackList[targetIndex], DeviceNameList._ownerDeviceNameList[targetIndex]);
        }
      }
    }
}
