/*
 * Holds nine descriptive strings and three timestamps for a file behind read-only accessor
 * methods. Within this class, only the constructor assigns anything, and it sets only the dates.
 */
namespace Metadata
{
  using System;
  
  internal class FileMetadata
  {
    private string title;
    private string version;
    private string vendor;
    private string product;
    private string company;
    private string copyright;
    private string trademark;
    private string comments;
    private string language;
    private DateTime createdAt;
    private DateTime modifiedAt;
    private DateTime accessedAt;
    
    public string Title()
    {
      return this.title;
    }
    
    public string Version()
    {
      return this.version;
    }
    
    public string Vendor()
    {
      return this.vendor;
    }
    
    public string Product()
    {
      return this.product;
    }
    
    public string Company()
    {
      return this.company;
    }
    
    public string Copyright()
    {
      return this.copyright;
    }
    
    public string Trademark()
    {
      return this.trademark;
    }
    
    public string Comments()
    {
      return this.comments;
    }
    
    public string Language()
    {
      return this.language;
    }
    
    public DateTime CreatedAt()
    {
      return this.createdAt;
    }
    
    public DateTime ModifiedAt()
    {
      return this.modifiedAt;
    }
    
    public DateTime AccessedAt()
    {
      return this.accessedAt;
    }
    
    public FileMetadata()
    {
      // DateTime.MinValue equals default(DateTime), so an unset date reads as MinValue either way,
      // and comparing against it detects a date that was never filled. The string fields are not
      // assigned here and stay null.
      this.createdAt = DateTime.MinValue;
      this.modifiedAt = DateTime.MinValue;
      this.accessedAt = DateTime.MinValue;
    }
  }
}
