/*
 * Groups standard operating procedure rules under a header name; each rule carries a group name,
 * information text and a display colour.
 */
using Microsoft.Maui.Graphics;
using System.Collections.Generic;

namespace CybeTra.Core.Models
{
    public class StandardOperatingProceduresRulesHeaderInfo
    {
        public string HeaderName { get; set; }
        public List<StandardOperatingProceduresRulesInfoItem> Rules { get; set; }
    }

    public class StandardOperatingProceduresRulesInfoItem
    {
        public string GroupName { get; set; }
        public string Information { get; set; }
        public Color DisplayColour { get; set; }
    }
}
