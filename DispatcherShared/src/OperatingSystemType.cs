/*
 * Maps Windows releases to fixed numeric values, each tagged with a Description string.
 */
namespace DispatcherShared
{
    using System.ComponentModel;

    public enum OperatingSystemType
    {
        [Description("Windows2000")]
        Windows2000 = 500,

        [Description("WindowsXP")]
        WindowsXP = 501,

        [Description("WindowsVista")]
        WindowsVista = 600,

        [Description("Windows7")]
        Windows7 = 601,
        
        [Description("Windows8")]
        Windows8 = 602,

        /// <summary>
        /// Identifiers cannot contain dots, so only this description differs from its member name.
        /// </summary>
        [Description("Windows8.1")]
        Windows81 = 603,
    }
}
