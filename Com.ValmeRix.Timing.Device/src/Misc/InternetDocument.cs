/*
 * Describes one support document by type, caption, file name and access level, and builds its URL
 * from these values whenever URL is read.
 */
using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
    public class InternetDocument
    {
      #region Constructor
      public InternetDocument(InternetDocumentType type, string caption, string filename, InternetDocumentAccess access = InternetDocumentAccess.Public)
      {
        Type = type;
        Caption = caption;
        Filename = filename;
        Access = access;
      }
      #endregion

      /// <summary>
      /// Recomputed on each read from the readonly fields set in the constructor.
      /// </summary>
      public string URL => TimingUtils.Support_Doc_URL(Type, Filename, Access);
      public readonly InternetDocumentType Type;
      public readonly string Caption;
      public readonly string Filename;
      public readonly InternetDocumentAccess Access;
    }
}
