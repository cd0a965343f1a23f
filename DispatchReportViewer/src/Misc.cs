/*
 * Plain data holders: display items for combo boxes and lists, plus map position, text, image and
 * style settings. ComboItem and ListItem override ToString, so a control that shows them directly
 * renders their name. The settings classes expose public fields and have empty parameterless
 * constructors. Text and image settings nest KEY/VALUE pairs inside arrays of wrapper objects.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ReportEngine;
using DispatchReportViewer.Properties;


namespace DispatchReportViewer
{
    /// <summary>
    /// Pairs an untyped id with a display name, and both are fixed at construction because the
    /// setters are private.
    /// </summary>
    public class ComboItem
    {
        /// <summary>
        /// Returns Name as is, so an item built with a null name yields null.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
        public ComboItem(object id, string name)
        {
            this.Name = name;
            this.id = id;
        }
        public Object id
        {
            get;
            private set;
        }
        public string Name
        {
            get;
            private set;
        }
    }

    public class TheamComboItem
    {
        public TheamComboItem()
        {
        }
        public Object Id { get; set; }
        public string Value { get; set; }
    }

    public class ListItem
    {
        public string ColumnName { get; set; }
        public string ColumnId { get; set; }
        public ListItem()
        {
        }

        /// <summary>
        /// Because string.Format renders a null ColumnName as an empty string, this never returns
        /// null.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}", ColumnName);
        }
    }

    public class MapSetting
    {
        public string zoom;
        public string lat;
        public string lon;

        public MapSetting()
        {
        }
    }
    public class CMapSettings
    {
        public string KEY;
        public string VALUE;
        public CMapSettings()
        {
        }
    }
    public class CMapTextSettings
    {
        /// <summary>
        /// Each wrapper creates its own CMapSettings, so KEY and VALUE can be assigned without a
        /// null check.
        /// </summary>
        public CMapSettings TEXTMAPSETTING = new CMapSettings();
        public CMapTextSettings()
        {
        }
    }
    public class CTextSetting
    {
        /// <summary>
        /// The array is not initialised here and stays null until assigned.
        /// </summary>
        public CMapTextSettings[] TextMember { get; set; }
        public CTextSetting()
        {
        }
    }

    public class CImageMapSettings
    {
        public CMapSettings IMAGEMAPSETTING = new CMapSettings();
        public CImageMapSettings()
        {
        }
    }
    public class CImageSetting
    {
        public CImageMapSettings[] ImageMember { get; set; }
        public CImageSetting()
        {
        }
    }
    public class MapStyle
    {
        public string LANG;
        public bool AUTOTRACK;
        public string SEL_BGCOL;
        public string SETT_BGCOL;
        public string SEL_FSIZE;
        public string SETT_FSIZE;
        /// <summary>
        /// Opacities are decimals, while colours and font sizes are kept as strings.
        /// </summary>
        public decimal SEL_OPACITY;
        public decimal SETT_OPACITY;

        public MapStyle()
        {
            
        }
    }
}
