/*
 * Keeps a list of vendors with their order URLs, read from and written to an XML file whose path
 * comes from an IDataModel. Load stores that data model, so Save and Delete reach the file only
 * after Load has been called. Vendor names are unique and are compared without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DRALAREN.WPF.Framework;
using MP = DRALAREN.WinPREP.ManagedCode;

namespace DRALAREN.Guide.Common
{
  public class VendorList
  {
    protected List<VendorInfo> m_vendorList;
    private IDataModel _dataModel;

    public VendorList() { m_vendorList = new List<VendorInfo>(); }

    public bool AddVendor(VendorInfo vendorInfo)
    {
      // Adds only when no vendor with that name exists; it returns false for a duplicate such as
      // "north" after "North".
      if (FindVendor(vendorInfo.Name) == null)
      {
        m_vendorList.Add(vendorInfo);
        return true;
      }
      return false;
    }

    public VendorInfo FindVendor(string vendorName)
    {
      return m_vendorList.Find(v => String.Compare(v.Name, vendorName, true, CultureInfo.CurrentCulture) == 0);
    }

    public bool Load(IDataModel dataModel)
    {
      bool rc = true;
      FileStream fsVendors = null;
      _dataModel = dataModel;
      try
      {
        fsVendors = new FileStream(_dataModel.GetVendorPath(_dataModel.GetWorkingDirectory()), FileMode.Open, FileAccess.Read);
        var xseVendors = new XmlSerializer(m_vendorList.GetType());
        // DTDs are rejected and no external resources are resolved, so reading a file that carries
        // a DTD fails and Load returns false.
        var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
        using (var xmlReader = XmlReader.Create(fsVendors, readerSettings))
        {
          m_vendorList = xseVendors.Deserialize(xmlReader) as List<VendorInfo>;
        }
      }
      catch (FileNotFoundException fnfe)
      {
        Trace.WriteLine(fnfe);
      }
      catch
      {
        rc = false;
      }
      finally
      {
        if (fsVendors != null)
        {
          fsVendors.Close();
          fsVendors.Dispose();
        }
      }
      return rc;
    }
    public bool Save()
    {
      bool rc = true;
      FileStream fsVendors = null;
      try
      {
        // FileMode.Create replaces any existing file. Without a prior Load the path is null, the
        // constructor throws, and Save returns false.
        fsVendors = new FileStream(_dataModel?.GetVendorPath(_dataModel.GetWorkingDirectory()), FileMode.Create);
        var xseVendors = new XmlSerializer(m_vendorList.GetType());
        xseVendors.Serialize(fsVendors, m_vendorList);
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.Message);
        rc = false;
      }
      finally
      {
        if (fsVendors != null)
        {
          fsVendors.Close();
          fsVendors.Dispose();
        }
      }
      return rc;
    }
    protected void Delete()
    {
      string path = _dataModel?.GetVendorPath(_dataModel.GetWorkingDirectory());
      if (File.Exists(path))
      {
        // Clearing the attributes first lets a read-only file be deleted.
        File.SetAttributes(path, FileAttributes.Normal);

        File.Delete(path);
      }
    }
  }
  public class VendorInfo
  {
    [XmlAttribute]
    public string Name { get; set; }

    public string OrderUrl { get; set; }

    /// <summary>
    /// Substitute partNumber into orderUrl, if possible,
    /// otherwise return OrderUrl.
    /// </summary>
    /// <param name="partNumber"></param>
    /// <returns></returns>
    public string OrderPartUrl(string partNumber)
    {
      // OrderUrl is used as a format string: "part {0}" with "A12" gives "part A12". If OrderUrl
      // is malformed or null, Format throws and OrderUrl is returned unchanged.
      try
      {
        return string.Format(CultureInfo.InvariantCulture, OrderUrl, partNumber);
      }
      catch
      {
      }
      return OrderUrl;
    }
    public VendorInfo() { }
  }

}
