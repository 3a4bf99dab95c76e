/*
 * Keeps the library's environment options and raises Changed after every property set, Assign and
 * Load. The options are the template version and variant, the temporary directory name, view and
 * formatting flags, the configuration keyword and the default folder. The constructor sets
 * defaults and takes the template version from the highest-versioned anonymised template in the
 * Templates folder beside the executable. Save and Load move the fields through a binary stream in
 * one fixed order. TemplateVFKFilename turns the version and the UsePseudoTemplate flag into a
 * full template path.
 */
using System;
using System.IO;
using RALRARIX.ISKNLib;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace RALRARIX.ISKNLib.Settings
{
  public class EnvironmentSettings
  {
    protected readonly String TEMPLATE_FILE_NAME_BASE = "template";
    protected readonly String TEMPLATE_ANONYM_FILE_END = "_a.vfk";
    protected readonly String TEMPLATE_FILE_END = ".vfk";

    /// <summary>
    /// Group 2 captures the version, a digit, a dot and a digit, optionally followed by "_gp";
    /// group 3 captures the suffix. For "template2.3_gp_a.vfk" group 2 is "2.3_gp". The pattern is
    /// not anchored, so it can also match inside a longer name.
    /// </summary>
    protected readonly String TEMPLATE_FILE_NAME_PATTERN = @"(template)(\d\.\d|\d\.\d_gp)(_a\.vfk|\.vfk)";
    /// <summary>
    /// Ends with a backslash so file names can be appended directly; it follows the executable's
    /// location, not the current directory.
    /// </summary>
    protected readonly String TEMPLATES_PATH = Application.StartupPath + "\\Templates\\";

    protected String _TemplateVFKVersion;
    protected String _TemporaryDirectoryName;
    protected Boolean _ShowFullNamesInFilesViews;
    protected Boolean _FormatAfterNewGDB;
    protected Boolean _OverwriteFeatureClassesWhileFormating;
    protected Boolean _SelectFeatureFactories;
    protected Boolean _SelectExportTables;
    protected Boolean _UsePseudoTemplate;
    protected String _ConfigKeyword;
    protected String _DefaultFolder;

    public event EventHandler Changed;

    public EnvironmentSettings()
    {
      // Stays null when the folder is missing or holds no anonymised template;
      // BaseTemplateFileName then leaves the version out of the name.
      _TemplateVFKVersion = GetRecentAnonTemplateVersion(TEMPLATES_PATH);
      _TemporaryDirectoryName = "Temp"; 
      _ShowFullNamesInFilesViews = false;
      _FormatAfterNewGDB = true;
      _OverwriteFeatureClassesWhileFormating = true;
      _SelectFeatureFactories = true;
      _SelectExportTables = false;
      _ConfigKeyword = "";
      _DefaultFolder = "";
      _UsePseudoTemplate = true;
    }

    protected void OnChanged(EventArgs e)
    {
      if (Changed != null) Changed(this, e);
    }

    /// <summary>
    /// Writes the fields directly rather than through the setters, so listeners get one Changed
    /// notification instead of one per property.
    /// </summary>
    public void Assign(EnvironmentSettings Source)
    {
      _TemplateVFKVersion = Source.TemplateVFKVersion;
      _TemporaryDirectoryName = Source.TemporaryDirectoryName;
      _ShowFullNamesInFilesViews = Source.ShowFullNamesInFilesViews;
      _FormatAfterNewGDB = Source.FormatAfterNewGDB;
      _OverwriteFeatureClassesWhileFormating = Source.OverwriteFeatureClassesWhileFormating;
      _SelectFeatureFactories = Source.SelectFeatureFactories;
      _SelectExportTables = Source.SelectExportTables;
      _ConfigKeyword = Source.ConfigurationKeyword;
      _DefaultFolder = Source.DefaultFolder;
      _UsePseudoTemplate = Source.UsePseudoTemplate;

      OnChanged(new EventArgs());
    }

    /// <summary>
    /// Field order and types here must match Load exactly, because the stream carries no field
    /// names. A null version is written as an empty string because BinaryWriter.Write(String) does
    /// not accept null.
    /// </summary>
    public void Save(BinaryWriter Writer)
    {
      Writer.Write(_TemplateVFKVersion ?? String.Empty);
      Writer.Write(_TemporaryDirectoryName);
      Writer.Write(_ShowFullNamesInFilesViews);
      Writer.Write(_FormatAfterNewGDB);
      Writer.Write(_OverwriteFeatureClassesWhileFormating);
      Writer.Write(_SelectFeatureFactories);
      Writer.Write(_SelectExportTables);
      Writer.Write(_ConfigKeyword);
      Writer.Write(_DefaultFolder);
      Writer.Write(_UsePseudoTemplate);
    }

    /// <summary>
    /// Reads the fields in the order Save wrote them. A version saved from null comes back as an
    /// empty string, which BaseTemplateFileName treats like null. Changed fires once, after all
    /// fields are set.
    /// </summary>
    public void Load(BinaryReader Reader)
    {
      _TemplateVFKVersion = Reader.ReadString();
      _TemporaryDirectoryName  = Reader.ReadString();
      _ShowFullNamesInFilesViews = Reader.ReadBoolean();
      _FormatAfterNewGDB  = Reader.ReadBoolean();
      _OverwriteFeatureClassesWhileFormating  = Reader.ReadBoolean();
      _SelectFeatureFactories = Reader.ReadBoolean();
      _SelectExportTables = Reader.ReadBoolean();
      _ConfigKeyword = Reader.ReadString();
      _DefaultFolder = Reader.ReadString();
      _UsePseudoTemplate = Reader.ReadBoolean();

      OnChanged(new EventArgs());
    }

    public String TemplateVFKVersion
    {
      get { return _TemplateVFKVersion; }
      set { _TemplateVFKVersion = value; OnChanged(new EventArgs()); }
    }

    public Boolean UsePseudoTemplate
    {
      get { return _UsePseudoTemplate; }
      set { _UsePseudoTemplate = value; OnChanged(new EventArgs()); }
    }

    /// <summary>
    /// With version "2.3" the pseudo variant is StartupPath\Templates\template2.3_a.vfk and the
    /// personal variant is StartupPath\Templates\template2.3.vfk. Without a version, both names
    /// drop the "2.3".
    /// </summary>
    public String TemplateVFKFilename()
    {
      if (!UsePseudoTemplate) return PersonalTemplateVfkFilename();
      return PseudoTemplateVfkkFilename();
    }

    public String PseudoTemplateVfkkFilename()
    {
      return BaseTemplateFileName() + TEMPLATE_ANONYM_FILE_END;
    }

    public String PersonalTemplateVfkFilename()
    {
      return BaseTemplateFileName() + TEMPLATE_FILE_END;
    }

    private String BaseTemplateFileName()
    {
      return TEMPLATES_PATH + TEMPLATE_FILE_NAME_BASE +
        (String.IsNullOrEmpty(TemplateVFKVersion) ? String.Empty : TemplateVFKVersion);
    }

    public String TemporaryDirectoryName
    {
      get { return _TemporaryDirectoryName; }
      set { _TemporaryDirectoryName = value; OnChanged(new EventArgs()); }
    }

    public Boolean ShowFullNamesInFilesViews
    {
      get { return _ShowFullNamesInFilesViews; }
      set { _ShowFullNamesInFilesViews = value; OnChanged(new EventArgs()); }
    }

    public Boolean FormatAfterNewGDB
    {
      get { return _FormatAfterNewGDB; }
      set { _FormatAfterNewGDB = value; OnChanged(new EventArgs()); }
    }

    public Boolean OverwriteFeatureClassesWhileFormating
    {
      get { return _OverwriteFeatureClassesWhileFormating; }
      set { _OverwriteFeatureClassesWhileFormating = value; OnChanged(new EventArgs()); }
    }

    public Boolean SelectFeatureFactories
    {
      get { return _SelectFeatureFactories; }
      set { _SelectFeatureFactories = value; OnChanged(new EventArgs()); }
    }

    public Boolean SelectExportTables
    {
      get { return _SelectExportTables; }
      set { _SelectExportTables = value; OnChanged(new EventArgs()); }
    }

    public String ConfigurationKeyword
    {
      get { return _ConfigKeyword; }
      set { _ConfigKeyword = value; OnChanged(new EventArgs()); }
    }

    public String DefaultFolder
    {
      get { return _DefaultFolder; }
      set { _DefaultFolder = value; OnChanged(new EventArgs()); }
    }

    /// <summary>
    /// Lists files ending in "_a.vfk", pulls the version group from each name and keeps the
    /// greatest by string.Compare, so "2.4" beats "2.3". Returns null when the folder is null or
    /// missing, or holds no such files.
    /// </summary>
    protected String GetRecentAnonTemplateVersion(String folder)
    {
      if (folder == null || !Directory.Exists(folder)) return null;

      DirectoryInfo directory = new DirectoryInfo(folder);
      var files = directory.GetFiles("*" + TEMPLATE_ANONYM_FILE_END);

      String val = null;
      
      foreach(var file in files) 
      {
        Match m = Regex.Match(file.Name, TEMPLATE_FILE_NAME_PATTERN);
        // The first file seeds the result so later names have something to compare against.
        if (val == null) {
          val = m.Groups[2].Value;
          continue;
        }
        if (string.Compare(m.Groups[2].Value, val) > 0) {
          val = m.Groups[2].Value;
        }
      }

      return val;
    }
  }
}
