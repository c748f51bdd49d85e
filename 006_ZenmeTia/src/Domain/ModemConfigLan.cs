/*
 * Holds a modem's LAN settings as strings: address, mask, gateway, server URL, server IP and MAC.
 */
namespace ZenmeTia.Domain
    {
    public class ModemConfigLan
        {
       public string IP { get; set; }
       public string SubnetMask { get; set; }
       public string Gateway { get; set; }
       public string ServerURL { get; set; }
       public string ServerIP { get; set; }
       public string MACAddress { get; set; }
        }
    }
