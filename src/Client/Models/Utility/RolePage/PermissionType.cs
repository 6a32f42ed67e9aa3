/*
 * Holds one permission as a menu-permission enum value plus a string, both freely settable.
 */
using System.ComponentModel.DataAnnotations;

namespace VirgoUI.Client.Models.Utility.RolePage
{
    public  class PermissionType
    {
        public OpenSEMI.ClientBase.MenuPermissionEnum EnumPermission { get; set; }
        public string StringPermission { get; set; }
    }
}
