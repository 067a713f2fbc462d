/*
 * Holds response shapes shared across modules: result carries a status flag and a message, and
 * menu_response extends it with a menu tree. The tree nests sys_menu, sys_submenu, sys_sub1menu
 * and sys_sub2menu, four levels deep. mdlMenuData is a flat record with parent, level and
 * display-order fields, and these are strings.
 */
using System.Collections.Generic;

namespace tellera.system.Models
{
    public class result
    {
        /// <summary>
        /// A bool defaults to false, so a result that is never set reads as unsuccessful.
        /// </summary>
        public bool status { get; set; }
        public string message { get; set; }
    }

    public class menu_response : result
    {
        public List<sys_menu> menu_list { get; set; }
    }

    public class sys_menu
    {
        public string text { get; set; }
        public string sref { get; set; }
        public string menu_indication { get; set; }
        public string menu_indication1 { get; set; }
        public string label { get; set; }
        public List<sys_submenu> submenu { get; set; }
    }

    public class sys_submenu
    {
        public string text { get; set; }
        public string sref { get; set; }
        public List<sys_sub1menu> sub1menu { get; set; }
    }

    public class sys_sub1menu
    {
        public string text { get; set; }
        public string sref { get; set; }
        public List<sys_sub2menu> sub2menu { get; set; }
    }

    /// <summary>
    /// This level has no child list, which stops the tree at four levels.
    /// </summary>
    public class sys_sub2menu
    {
        public string text { get; set; }
        public string sref { get; set; }
    }

    public class mdlMenuData
    {
        public string module_gid { get; set; }
        public string module_name { get; set; }
        public string sref { get; set; }
        public string menu_level { get; set; }
        public string module_gid_parent { get; set; }
        public string display_order { get; set; }
    }
}
